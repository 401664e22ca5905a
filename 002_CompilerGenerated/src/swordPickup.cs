/*
 * Gives the player a sword on touching this pickup: the mesh is hidden at once, the weapon
 * script's hasSwordInHand coroutine runs to completion, and then the pickup object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class swordPickup : MonoBehaviour
{
    public char_weaponhandling weaponHandlingScript;

    public GameObject tmesh;

    public virtual void OnTriggerEnter(Collider other)
    {
        // The visible renderer doubles as a not-yet-taken flag, so later contacts during the
        // pickup are ignored.
        if (other.CompareTag("Player") && tmesh.renderer.enabled)
            StartCoroutine("pickupProcedure");
    }

    public virtual IEnumerator pickupProcedure()
    {
        tmesh.renderer.enabled = false;
        yield return StartCoroutine_Auto(weaponHandlingScript.hasSwordInHand(true));
        Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
