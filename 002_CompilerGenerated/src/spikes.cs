/*
 * Raises and lowers a spike mesh. Start records the resting y in upY, starts the spikey cycle and
 * sets meshHeight to 7. It then either turns mesh into a solid blocker with a tenfold-tall
 * collider and an enemyBlocker-tagged triggermesh, or destroys triggermesh. spikey, comeUp,
 * comeDown and comeDownAndDestroy are coroutines, and spikeyStatus and meshHeight are writable
 * fields.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class spikes : MonoBehaviour
{
	public float speed = 2;
	public GameObject mesh = (GameObject)null;
	public GameObject triggermesh = (GameObject)null;
	public bool behaveAsBlocker = false;
	private bool mspikeyStatus = false;
    internal bool spikeyStatus{
        set{this.mspikeyStatus=value;}
        get{return this.mspikeyStatus;}
    }

	private float upY = 0;
	private float mmeshHeight = 0;
    internal float meshHeight{
        set{this.mmeshHeight=value;}
        get{return this.mmeshHeight;}
    }

	public spikes()
	{
	}

	public void Start()
	{
		this.upY = ((Component)this).transform.position.y;
		// When speed is nonzero, one cycle starts at once and InvokeRepeating runs spikey every
		// speed seconds after 2 seconds; with speed 0 the spikes do not cycle.
		if (!(this.speed == 0f))
		{
			this.StartCoroutine("spikey");
			this.InvokeRepeating("spikey", (float)2, (float)this.speed);
		}
		this.meshHeight = 7;
		if (this.behaveAsBlocker)
		{
			// Clearing isTrigger makes the mesh collider physically block bodies instead of only
			// reporting overlaps.
			RuntimeServices.SetProperty(this.mesh.collider, "isTrigger", (object)false);
			this.triggermesh.transform.tag = "enemyBlocker";
			// Only y of the collider size is multiplied by 10, so (1, 0.5, 1) becomes (1, 5, 1).
			// The collider must expose a size property for this lookup by name.
			RuntimeServices.SetProperty(this.mesh.collider, "size", new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(this.mesh.collider, "size"), "x")), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetProperty(RuntimeServices.GetProperty(this.mesh.collider, "size"), "y"), 10)), RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(this.mesh.collider, "size"), "z"))));
		}
		else
		{
			// Without blocker mode, triggermesh is removed, and Unity destroys it at the end of
			// the frame.
			UnityEngine.Object.Destroy(this.triggermesh);
		}
		return;
	}

	public IEnumerator spikey()
	{
		return new CompilerGenerated.SpikesSpikeyRoutine(this).GetEnumerator();
	}

	public IEnumerator comeUp()
	{
		return new CompilerGenerated.SpikesComeUpRoutine(this).GetEnumerator();
	}

	public IEnumerator comeDown()
	{
		return new CompilerGenerated.SpikesComeDownRoutine(this).GetEnumerator();
	}

	public IEnumerator comeDownAndDestroy()
	{
		return new CompilerGenerated.SpikesComeDownAndDestroyRoutine(this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
