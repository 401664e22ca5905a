/*
 * Spins this object about the enabled axes, either at a constant speed in degrees per second or by
 * a random jump each frame. With smoothRandom it also sets the local rotation from per-axis speeds
 * that ease toward randomly wandering targets. Start seeds those speeds and targets, and Update
 * does the rest.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotator : MonoBehaviour
{
    public bool x;

    public bool y;

    public bool z;

    /// <summary>
    /// Degrees per second in constant mode, and the base for every random range, which spans
    /// -speed/2 to speed/2.
    /// </summary>
    public float speed;

    public bool random;

    public bool smoothRandom;

    /// <summary>
    /// Rate factor for both the targets' random walk and the easing toward them.
    /// </summary>
    public float sharpness;

    /// <summary>
    /// Wandering target speeds that xs, ys and zs ease toward.
    /// </summary>
    private float xa;

    private float ya;

    private float za;

    /// <summary>
    /// Current smooth-random speeds in degrees per second, added to localEuler each frame.
    /// </summary>
    private float xs;

    private float ys;

    private float zs;

    private Vector3 localEuler;

    public void Start()
    {
        if (this.smoothRandom)
        {
            // Speed 90 seeds each value between -45 and 45.
            this.xs = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
            this.ys = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
            this.zs = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
            this.xa = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
            this.ya = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
            this.za = UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f);
        }
    }

    public void Update()
    {
        if (this.smoothRandom)
        {
            this.xa += UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f) * UnityEngine.Time.deltaTime * this.sharpness;
            this.ya += UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f) * UnityEngine.Time.deltaTime * this.sharpness;
            this.za += UnityEngine.Random.Range(this.speed * -1f / 2f, this.speed / 2f) * UnityEngine.Time.deltaTime * this.sharpness;
            // The lerp factor is deltaTime times sharpness; sharpness 5 at 0.02 s moves each speed
            // 10% of the way to its target.
            this.xs = Mathf.Lerp(this.xs, this.xa, UnityEngine.Time.deltaTime * this.sharpness);
            this.ys = Mathf.Lerp(this.ys, this.ya, UnityEngine.Time.deltaTime * this.sharpness);
            this.zs = Mathf.Lerp(this.zs, this.za, UnityEngine.Time.deltaTime * this.sharpness);
            // Clamped, not wrapped, so each angle stops at 0 or 360 instead of turning past it.
            this.localEuler.x = Mathf.Clamp(this.localEuler.x + this.xs * UnityEngine.Time.deltaTime, 0f, 360f);
            this.localEuler.y = Mathf.Clamp(this.localEuler.y + this.ys * UnityEngine.Time.deltaTime, 0f, 360f);
            this.localEuler.z = Mathf.Clamp(this.localEuler.z + this.zs * UnityEngine.Time.deltaTime, 0f, 360f);
            // Overwrites the local rotation; the Rotate calls below are applied on top in the same
            // frame.
            this.transform.localRotation = Quaternion.Euler(this.localEuler);
        }
        if (this.random)
        {
            if (this.x)
            {
                // Integer Range excludes its maximum, so each jump is a whole number from -360 to
                // 359 degrees.
                this.transform.Rotate(Vector3.right * (float)UnityEngine.Random.Range(-360, 360));
            }
            if (this.y)
            {
                this.transform.Rotate(Vector3.up * (float)UnityEngine.Random.Range(-360, 360));
            }
            if (this.z)
            {
                this.transform.Rotate(Vector3.forward * (float)UnityEngine.Random.Range(-360, 360));
            }
        }
        else
        {
            if (this.x)
            {
                // Speed 90 at 0.02 s per frame turns 1.8 degrees.
                this.transform.Rotate(Vector3.right * this.speed * UnityEngine.Time.deltaTime);
            }
            if (this.y)
            {
                this.transform.Rotate(Vector3.up * this.speed * UnityEngine.Time.deltaTime);
            }
            if (this.z)
            {
                this.transform.Rotate(Vector3.forward * this.speed * UnityEngine.Time.deltaTime);
            }
        }
    }

    public void Main()
    {
    }
}
