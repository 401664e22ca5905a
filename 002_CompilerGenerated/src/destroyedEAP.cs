/*
 * Holds a destroySound clip and a static emitter reference shared by all instances; it defines no
 * behaviour.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class destroyedEAP : MonoBehaviour
{
    public AudioClip destroySound;

    public static GameObject emitter;

    private System.Object colorArray;

    private float randomColor;

    public virtual void Main()
    {
    }
}
