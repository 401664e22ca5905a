/*
 * Carries the player along waterDirection while inside the trigger. Walking is disabled on entry
 * and restored on exit, and each stay pushes the controller and holds the stand animation.
 */
using UnityEngine;

public class waterfall : MonoBehaviour
{
    public char_walker walker;

    public Vector3 waterDirection = Vector3.zero;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            walker.maywalk = false;
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Scaling by deltaTime makes the push a rate: over one second of stay it adds up to
            // 160 times waterDirection.
            walker.forceMoveController(waterDirection * Time.deltaTime * 160);
            walker.myPlayerAnim.animation.CrossFade("stand");
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
            walker.maywalk = true;
    }

    public virtual void OnDrawGizmosSelected()
    {
        if (waterDirection != Vector3.zero)
        {
            Gizmos.color = Color.blue;
            // The gizmo ray is ten times waterDirection, so its heading is visible in the editor.
            Gizmos.DrawRay(transform.position, waterDirection * 10);
        }
    }

    public virtual void Main()
    {
    }
}
