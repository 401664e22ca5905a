/*
 * Drives a platform that starts totalAmount below its placed position and is moved by the
 * raiseOrLower coroutine. That coroutine takes a mod argument, and the state field is writable.
 * playerState switches the char_walker and char_hurt components on the object named _PLAYER on or
 * off together.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class platformRaiseOrLower : MonoBehaviour
{
	public float stepAmount = 0.1f;
	public float totalAmount = 1.5f;
	private float mstate = 0;
    internal float state{
        set{this.mstate=value;}
        get{return this.mstate;}
    }

	public bool playAudio = false;
	public platformRaiseOrLower()
	{
	}

	public void Start()
	{
		Vector3 position = ((Component)this).transform.position;
		// For example, with totalAmount 1.5 a platform placed at y 10 begins at y 8.5.
		position.y = position.y - this.totalAmount;
		((Component)this).transform.position = position;
		return;
	}

	public IEnumerator raiseOrLower(object mod)
	{
		return new CompilerGenerated.PlatformRaiseOrLowerRoutine(mod, this).GetEnumerator();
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
