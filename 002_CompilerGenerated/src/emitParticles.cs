/*
 * Turns off the particle emitter's automatic emission at start; nothing else happens here.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class emitParticles : MonoBehaviour
{
    public virtual void Start() => this.particleEmitter.emit = false;

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
