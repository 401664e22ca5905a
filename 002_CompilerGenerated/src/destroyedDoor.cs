/*
 * Holds only a destroySound audio clip set in the Inspector; it has no behaviour.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class destroyedDoor : MonoBehaviour
{
    public AudioClip destroySound;

    public virtual void Main()
    {
    }
}
