/*
 * Starts a new MenuCircle coroutine on every frame, so several run at once if it lasts more than a
 * frame.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public partial class emitCircleMenu : MonoBehaviour
{
    public float colorTime = 0.5f;

    public virtual void Start()
    {
    }

    public virtual void Update() => StartCoroutine_Auto(this.MenuCircle());

    public virtual void Main()
    {
    }
}
