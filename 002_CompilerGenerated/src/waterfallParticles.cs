/*
 * Enables this component only while its renderer is seen by some camera, and disables it
 * otherwise.
 */
using UnityEngine;

public class waterfallParticles : MonoBehaviour
{
    public virtual void OnBecameVisible()
    {
        enabled = true;
    }

    public virtual void OnBecameInvisible()
    {
        enabled = false;
    }

    public virtual void Main()
    {
    }
}
