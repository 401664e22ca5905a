/*
 * Four frames after starting, cuts the velocity and angular velocity of each child rigidbody to 15
 * percent, one body per frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WeightlessRagdoll : MonoBehaviour
{
    public WeightlessRagdoll()
    {
    }
    
    public IEnumerator Start()
    {
        Rigidbody[] rigidbodies = this.GetComponentsInChildren<Rigidbody>();
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        for (int i = 0; i < rigidbodies.Length; ++i)
        {
            Rigidbody r = rigidbodies[i];
            Vector3 v1 = r.velocity * 0.15f;
            Vector3 v2 = r.angularVelocity * 0.15f;
            // The reduced values are computed before this wait and applied after it, so they come
            // from the previous frame.
            yield return null;
            r.velocity = v1;
            r.angularVelocity = v2;
        }
    }
    
    public void Main()
    {
    }
}
