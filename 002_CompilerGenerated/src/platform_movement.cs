/*
 * Moves a platform along the one axis named by ax. Awake records the platform's coordinate on that
 * axis in startPos, and Start then launches the platform coroutine. movePlatform is a second
 * coroutine, and dir and timer are writable state fields.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class platform_movement : MonoBehaviour
{
	public float theSpeed = 20;
	public string ax = "y";
	public float delayAtEnd = 0.5f;
	public float initDelay = 0;
	/// <summary>
	/// theDistance, tmin and startPos have getters only, so code outside this class can read them
	/// but not set them.
	/// </summary>
	private int mtheDistance = 100;
    internal int theDistance{
        get{return this.mtheDistance;}
    }

	private int mtmin = 0;
    internal int tmin{
        get{return this.mtmin;}
    }

	private float mstartPos = 0;
    internal float startPos{
        get{return this.mstartPos;}
    }

	private bool mdir = false;
    internal bool dir{
        set{this.mdir=value;}
        get{return this.mdir;}
    }

	private float mtimer = 0;
    internal float timer{
        set{this.mtimer=value;}
        get{return this.mtimer;}
    }

	public platform_movement()
	{
	}

	public void Awake()
	{
		// ax is compared exactly, so only the lowercase values x, y and z match. Any other value
		// leaves startPos at 0.
		if (this.ax == "x")
		{
			this.mstartPos = ((Component)this).transform.position.x;
		}
		else if (this.ax == "y")
		{
			this.mstartPos = ((Component)this).transform.position.y;
		}
		else if (this.ax == "z")
		{
			this.mstartPos = ((Component)this).transform.position.z;
		}
		return;
	}

	public void Start()
	{
		this.StartCoroutine("platform");
		return;
	}

	public IEnumerator platform()
	{
		return new CompilerGenerated.PlatformMovementPlatformRoutine(this).GetEnumerator();
	}

	public IEnumerator movePlatform()
	{
		return new CompilerGenerated.PlatformMovementMovePlatformRoutine(this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
