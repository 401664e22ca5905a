/*
 * Publishes the most recent instance to run Awake through a static field, giving static code a
 * scene component to reach.
 */
using UnityEngine;

public class CoroutineStarter : MonoBehaviour
{
    public static CoroutineStarter Instance;

    private void Awake()
    {
        Instance = this;
    }
}
