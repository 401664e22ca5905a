/*
 * Destroys this object once it has stayed off-screen for more than offScreenTime seconds; the
 * timer restarts whenever it becomes invisible and pauses while it is visible.
 */
using System;
using UnityEngine;

[Serializable]
public class RagdollCleanup : MonoBehaviour
{
    private bool vis = true;

    public float offScreenTime;

    private float timer;

    public void OnBecameVisible()
    {
        this.vis = true;
    }

    public void OnBecameInvisible()
    {
        this.vis = false;
        this.timer = 0f;
    }

    public void Update()
    {
        if (!this.vis)
        {
            this.timer += UnityEngine.Time.deltaTime;
        }
        if (this.timer > this.offScreenTime)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public void Main()
    {
    }
}
