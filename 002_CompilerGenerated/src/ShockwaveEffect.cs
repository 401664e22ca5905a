/*
 * Grows this object each frame by growSpeed times its starting scale per second, while growSpeed
 * rises by growAcceleration per second; Main records the starting scale and speed.
 */
using System;
using UnityEngine;

[Serializable]
public class ShockwaveEffect : MonoBehaviour
{
    public float initialGrowSpeed;

    public float growAcceleration;

    private float growSpeed;

    private Vector3 initialScale;

    public void Update()
    {
        this.transform.localScale += this.initialScale * this.growSpeed * UnityEngine.Time.deltaTime;
        this.growSpeed += this.growAcceleration * UnityEngine.Time.deltaTime;
    }

    public void Main()
    {
        this.growSpeed = this.initialGrowSpeed;
        this.initialScale = this.transform.localScale;
    }
}
