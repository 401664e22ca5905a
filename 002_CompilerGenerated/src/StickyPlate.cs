/*
 * Tints the stickyPlateTex child green and plays a sound when the object named PSHEMprefab 2
 * enters this trigger, and restores white when any collider leaves.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StickyPlate : MonoBehaviour
{
    public AudioClip stickyPSHEMSound;

    private Transform Tex;

    /// <summary>
    /// Start must run before any trigger event, since both handlers dereference Tex.
    /// </summary>
    public virtual void Start() => this.Tex = this.transform.Find("stickyPlateTex");

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.name == "PSHEMprefab 2")
        {
            this.Tex.renderer.material.SetColor("_TintColor", new Color(0f, 0.45f, 0f, 1f));
            this.audio.PlayOneShot(this.stickyPSHEMSound);
        }
    }

    public virtual void OnTriggerExit(Collider other) => Tex.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 1f));

    public virtual void Main()
    {
    }
}
