/*
 * Scrolls the main texture vertically over time, and sends uitdoven to any object tagged
 * explosiveBoxOnFire that enters the water.
 */
using UnityEngine;

public class waterScroll : MonoBehaviour
{
    public float scrollSpeed = 0.5f;

    public virtual void Update()
    {
        float offset;
        // The offset grows without bound; for example, at 4 seconds with speed 0.5 it is 2.
        offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("explosiveBoxOnFire"))
            other.BroadcastMessage("uitdoven");
    }

    public virtual void Main()
    {
    }
}
