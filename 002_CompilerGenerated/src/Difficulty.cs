/*
 * Stores a game-wide difficulty level from 0 to 3 in a static field and scales values by it.
 * Increase multiplies by 0.25, 0.5, 1 or 2, and Decrease by the inverse factors 4, 2, 1 or 0.5.
 */
using System;
using UnityEngine;

[Serializable]
public class Difficulty : MonoBehaviour {
    public static int level = 1;

    public void Start () {
        DontDestroyOnLoad(gameObject);
    }

    public static float Increase(float a) {
        // A level outside 0 to 3 matches no branch, so b stays 0 and the result is 0.
        float b = 0;
        if (level == 0)
            b = a * 0.25f;
        else if (level == 1) {
            b = a * 0.5f;
        } else if (level == 2) {
            b = a * 1f;
        } else if (level == 3) {
            b = a * 2f;
        }
        return b;
    }

    public static float Decrease(float a) {
        float b = 0;
        if (level == 0)
            b = a * 4;
        else if (level == 1) {
            b = a * 2;
        } else if (level == 2) {
            b = a * 1f;
        } else if (level == 3) {
            b = a * 0.5f;
        }
        return b;
    }
}
