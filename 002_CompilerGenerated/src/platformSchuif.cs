/*
 * Drives a platform that starts pushed back by totalAmount along its own forward axis and is moved
 * by the raiseOrLower coroutine. The writable state and pos fields go with that coroutine. Start
 * also makes the collider three times taller. playerState switches char_walker and char_hurt on
 * the _PLAYER object on or off together.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class platformSchuif : MonoBehaviour
{
	public float stepAmount = 0.1f;
	public float totalAmount = 1.5f;
	private float mstate = 0;
    internal float state{
        set{this.mstate=value;}
        get{return this.mstate;}
    }

	public bool playAudio = false;
	private Vector3 mpos = Vector3.zero;
    internal Vector3 pos{
        set{this.mpos=value;}
        get{return this.mpos;}
    }

	public platformSchuif()
	{
	}

	public void Start()
	{
		// TransformDirection turns the local forward offset into world space. For example, with
		// totalAmount 1.5 and the object's forward axis facing world +x, pos is (1.5, 0, 0) and
		// the platform starts 1.5 units toward -x.
		this.pos = ((Component)this).transform.TransformDirection(new Vector3((float)0, (float)0, this.totalAmount));
		((Component)this).transform.position = ((Component)this).transform.position - this.pos;
		// The collider's size is read and written through a runtime property lookup, so the
		// collider must have a size property. Only y is tripled: a size of (2, 0.5, 2) becomes (2,
		// 1.5, 2).
		RuntimeServices.SetProperty(((Component)this).collider, "size", new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(((Component)this).collider, "size"), "x")), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetProperty(RuntimeServices.GetProperty(((Component)this).collider, "size"), "y"), 3)), RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(((Component)this).collider, "size"), "z"))));
		return;
	}

	public IEnumerator raiseOrLower(object mod)
	{
		return new CompilerGenerated.PlatformSchuifRaiseOrLowerRoutine(mod, this).GetEnumerator();
	}

	public void playerState(bool b)
	{
		RuntimeServices.SetProperty(GameObject.Find("_PLAYER").GetComponent(typeof(char_walker)), "enabled", (object)b);
		RuntimeServices.SetProperty(GameObject.Find("_PLAYER").GetComponent(typeof(char_hurt)), "enabled", (object)b);
		return;
	}

	public void Main()
	{
		return;
	}
}
