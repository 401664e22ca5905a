/*
 * Shows the tip on this object and its children whenever something whose root is tagged Player
 * collides with it.
 */
using UnityEngine;

public class toofaraway : MonoBehaviour
{
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.root.CompareTag("Player"))
            BroadcastMessage("showTip");
    }

    public virtual void Main()
    {
    }
}
