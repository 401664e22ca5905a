/*
 * Base component for level interaction elements; its behavior depends on triggerType. Player
 * contact becomes SendMessage calls to the player object: interaction registration, UseEp,
 * UseRing, InsideJumppadRange or SwitchOn. Some branches cast this to a subclass, so triggerType
 * must match the concrete component. Switches drive a linked target's Active and Deactive, while
 * rings play a pop, fly-to-player and fade coroutine and then hide, with Active restoring their
 * saved pose and materials. InitFlag and InitTime rebuild state from server flags and an
 * accumulated time in milliseconds.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class EpTrigger : MonoBehaviour
{
	/// <summary>
	/// Values count up from None = 0, so Belt is 13 and MaxEpType is 14; the two aliases reuse the
	/// values of Zipline and Launcher and add no kinds.
	/// </summary>
	public enum TriggerType
	{
		None			= 0,
		Slope,
		Zipline,
		Launcher,
		Platform,
		Jumppad,
		Door,
		Trap,
		Switch,
		Ecom,
		Xcom,
		Ring,
		Rope,
		Belt,

		MaxEpType,
		// The two kinds that send UseEp to the player (EpTrigger.Use).
		EP_START = Zipline,
		EP_LAUNCHER = Launcher
	};
	public TriggerType triggerType = TriggerType.None;					
	public Vector3 startPosition = new Vector3();

	public float radius = 0.0f;		
	/// <summary>
	/// Reset to 0 by Active; InitTime sets it from server time and keeps it within one leg, using
	/// firstStep to tell the outward leg from the return.
	/// </summary>
	protected float timer = 0.0f;
	protected bool switchedOn = false;
	
	public int objectId = -1;	
	public int serverId = -1;
	public int cneId	= -1;

	protected bool	updateTransformPosition = true;
	protected bool    firstStep = true;
	protected bool    activated = true;

	// Ring: touch-inflate + collection animation
	const float RingTouchScale = 1.6f;
	/// <summary>
	/// Makes InflateRingTouchArea one-shot, since the init, reset and activate passes all call it.
	/// </summary>
	bool  ringTouchInflated = false;
	const float RingPunchTime = 0.10f;	// pop-scale phase before flying to player
	const float RingPullTime  = 0.30f;	// ease-in fly + shrink into the player
	bool    ringCollecting = false;	// collection already in progress
	bool    ringOrigSaved = false;	// original pose captured (restore after a fresh Active())
	Vector3 ringOrigPos;
	Vector3 ringOrigScale;
	bool        ringFading = false;	// alpha fade active during the collection
	/// <summary>
	/// Per-renderer arrays of per-material entries, filled on the first fade; ringOrigShaders and
	/// ringOrigColors use the same indices.
	/// </summary>
	Material[][] ringMats;
	Shader[][]  ringOrigShaders;
	Color[][]   ringOrigColors;

	protected void UseTriggerEnter(Collider hit)
	{
		if (hit.gameObject.tag == "Player")
		{
			if (triggerType == TriggerType.Slope )
				hit.gameObject.SendMessage("EnteredSlopeHeadWaypoint", this);
			else
				hit.gameObject.SendMessage("RegisterForUserInteraction", this);
		}
	}

	protected void UseTriggerExit(Collider hit)
	{
		if (hit.gameObject.tag == "Player")
		{
			hit.gameObject.SendMessage("UnregisterForUserInteraction", this);
		}
	}

	/// <summary>
	/// Returns true only on the Switch path, which passes on SwitchOn's result. Zipline and
	/// Launcher only message the player and return false, and nothing happens while the trigger is
	/// deactivated.
	/// </summary>
	public bool Use(GameObject go)
	{	
		if( activated )
		{
			if( triggerType == TriggerType.Switch )
			{
				// The cast requires Switch to be set only on an EpSwitchTrigger; a switch that is
				// already on, or has no target, is ignored.
				if( switchedOn == false && ((EpSwitchTrigger)this).targetElementTrigger != null )
				{
				if (go.tag == "Player")
					go.SendMessage("SwitchOn", this);

					return SwitchOn();
				}
			}
			else if (triggerType == TriggerType.Zipline)
			{
				if( go.tag == "Player" )
				{
					go.SendMessage("UseEp", this);
				}
			}
			else if( triggerType == TriggerType.Launcher )
			{
				if( go.tag == "Player" )
				{
					Debug.Log("Using Launcher");
					go.SendMessage("UseEp", this);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Contact-based use: jump pads pass their addPower to the player and rings are collected. It
	/// always returns false.
	/// </summary>
	protected bool CrashUse(GameObject go)
	{
		if (activated)
		{
			if (triggerType == TriggerType.Jumppad)
			{
				if (go.tag == "Player")
				{
					float addPower = ((EpJumppadTrigger)this).addPower;
					go.SendMessage("InsideJumppadRange", addPower);
				}
			}
			else if (triggerType == TriggerType.Ring)
			{
				if (go.tag == "Player" && !ringCollecting)
				{
					// collection already running -> only the first contact counts
					go.SendMessage("UseRing", this);
					BeginRingCollect(go.transform);		// visual collection playback
				}
			}
		}
		return false;
	}

	public bool SwitchOff()
	{
		if (triggerType == TriggerType.Switch)
		{
			// Lowered 0.5 when on and raised back when off; moving only on a real state change
			// keeps repeated calls from drifting the position.
			if (switchedOn)
			{
				Vector3 pos = transform.position;
				pos.y += 0.5f;
				transform.position = pos;
			}
			
			switchedOn = false;
			// The target is deactivated even if the switch was already off, and the caller
			// receives the target's Deactive result.
			if (((EpSwitchTrigger)this).targetElementTrigger)
			{
				Logger.Log("@@@ switch off!");
				return ((EpSwitchTrigger)this).targetElementTrigger.Deactive();
			}
		}

		return false;
	}
	
	public bool SwitchOn()
	{
		if (triggerType == TriggerType.Switch)
		{
			if (switchedOn == false)
			{
				Vector3 pos = transform.position;
				pos.y -= 0.5f;
				transform.position = pos;
			}
			
			switchedOn = true;
			if (((EpSwitchTrigger)this).targetElementTrigger)
			{
				Logger.Log("@@@ switch on!");
				return ((EpSwitchTrigger)this).targetElementTrigger.Active();
			}
		}	
		
		return false;
	}
	
	/// <summary>
	/// A ring is shown again, and any collection in progress is stopped before the pose is
	/// restored, even when it is already active. The result is true only if the activated flag
	/// changed.
	/// </summary>
	public bool Active()
	{
		if ( triggerType == TriggerType.Ring )
		{
			gameObject.SetActiveRecursively(true);
			gameObject.active = true;
			if ( ringCollecting )
				StopAllCoroutines();
			ResetRingCollect();	// ring reappears in its original pose
		}

		if (activated == false)
		{
			enabled = true;
			activated = true;
			firstStep = true;
			timer = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Hides a ring's object; like Active, it returns true only on an actual change, and the
	/// component itself stays enabled.
	/// </summary>
	public bool Deactive()
	{
		if ( triggerType == TriggerType.Ring )
		{
			gameObject.SetActiveRecursively(false);
			gameObject.active = false;	
		}

		if (activated == true)
		{
			enabled = true;
			activated = false;
			firstStep = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only colliders on this GameObject are touched. For example, a sphere radius of 0.5 becomes
	/// 0.8, boxes scale all three size axes, and capsules scale both radius and height.
	/// </summary>
	public void InflateRingTouchArea()
	{
		if ( ringTouchInflated || triggerType != TriggerType.Ring )
			return;

		ringTouchInflated = true;

		Component[] cols = GetComponents(typeof(Collider));
		for (int i = 0; i < cols.Length; ++i)
		{
			SphereCollider sc = cols[i] as SphereCollider;
			if (sc != null)
			{
				sc.radius *= RingTouchScale;
				continue;
			}
			BoxCollider bc = cols[i] as BoxCollider;
			if (bc != null)
			{
				bc.size = bc.size * RingTouchScale;
				continue;
			}
			CapsuleCollider cc = cols[i] as CapsuleCollider;
			if (cc != null)
			{
				cc.radius *= RingTouchScale;
				cc.height *= RingTouchScale;
			}
		}
	}

	void BeginRingCollect(Transform player)
	{
		if ( ringCollecting )
			return;

		// Captured only on the first collection, so later ones restore the spawn pose and not a
		// pose left by an interrupted flight.
		if ( !ringOrigSaved )
		{
			ringOrigSaved = true;
			ringOrigPos = transform.position;
			ringOrigScale = transform.localScale;
		}
		ringCollecting = true;
		StartCoroutine(RingCollectFly(player));
	}

	/// <summary>
	/// First about 0.1 s of ease-out growth to 1.25x, then about 0.3 s of cubic ease-in flight
	/// toward a point 0.75 above the player while shrinking to 0.4x and fading. At t = 0.5 in the
	/// second phase, o = 0.125, so the ring has covered an eighth of the distance at 0.925 of the
	/// punch scale.
	/// </summary>
	IEnumerator RingCollectFly(Transform player)
	{
		Vector3 scale = transform.localScale;

		// Intro: quick pop-scale
		float t = 0.0f;
		while ( t < 1.0f )
		{
			t += Time.deltaTime / RingPunchTime;
			if ( t > 1.0f )
				t = 1.0f;
			// Ease-out: t = 0.5 gives o = 0.75, so most of the growth comes early.
			float o = 1.0f - (1.0f - t) * (1.0f - t);
			transform.localScale = scale * (1.0f + 0.25f * o);
			transform.Rotate(0.0f, 360.0f * Time.deltaTime, 0.0f);
			yield return 0;
		}

		Vector3 punchPos   = transform.position;
		Vector3 punchScale = transform.localScale;

		t = 0.0f;
		BeginRingFade();	// alpha fade together with shrink (transparent effect)
		while ( t < 1.0f && player != null )	// player gone -> skip
		{
			t += Time.deltaTime / RingPullTime;
			if ( t > 1.0f )
				t = 1.0f;
			float o = t * t * t;	// ease-in: stays near the spot briefly then flies toward the player
			Vector3 target = player.position + Vector3.up * 0.75f;
			if ( target.y > punchPos.y )	// never fly above the starting height
				target.y = punchPos.y;
			transform.position   = Vector3.Lerp(punchPos, target, o);
			transform.localScale = punchScale * (1.0f - 0.6f * o);
			transform.Rotate(0.0f, 1080.0f * Time.deltaTime, 0.0f);
			// Alpha falls linearly with t while the position follows t cubed.
			SetRingFadeAlpha(1.0f - t);
			yield return 0;
		}

		// Done (or skipped): restore the original pose for the next Active() + deactivate
		ResetRingCollect();

		// Runs after the reset, so the hidden ring already has its original pose and materials
		// when Active shows it again.
		Deactive();
	}

	// Swap to a transparent shader per material + alpha multiplier (child renderers fade too)
	void BeginRingFade()
	{
		// If the shader is not found, ringFading stays false and the alpha and reset helpers do
		// nothing, so the ring only flies and shrinks.
		Shader transparent = Shader.Find("Transparent/Diffuse");
		if ( transparent == null )
			return;

		// Captured once and reused; materials without _Color record white as their original color.
		if ( ringMats == null )
		{
			Component[] rends = GetComponentsInChildren(typeof(Renderer));
			ringMats = new Material[rends.Length][];
			ringOrigShaders = new Shader[rends.Length][];
			ringOrigColors = new Color[rends.Length][];
			for (int i = 0; i < rends.Length; i++)
			{
				Material[] mats = ((Renderer)rends[i]).materials;	// instance (original material asset untouched)
				ringMats[i] = mats;
				ringOrigShaders[i] = new Shader[mats.Length];
				ringOrigColors[i] = new Color[mats.Length];
				for (int m = 0; m < mats.Length; m++)
				{
					ringOrigShaders[i][m] = mats[m].shader;
					ringOrigColors[i][m] = mats[m].HasProperty("_Color") ? mats[m].color : Color.white;
				}
			}
		}

		ringFading = true;
		for (int i = 0; i < ringMats.Length; i++)
			for (int m = 0; m < ringMats[i].Length; m++)
				ringMats[i][m].shader = transparent;
	}

	void SetRingFadeAlpha(float alpha)
	{
		if ( !ringFading )
			return;
		for (int i = 0; i < ringMats.Length; i++)
		{
			for (int m = 0; m < ringMats[i].Length; m++)
			{
				// Scales the saved alpha, not the current one, so calls don't compound: an
				// original alpha of 0.8 at 0.5 gives 0.4.
				Color c = ringOrigColors[i][m];
				c.a *= alpha;
				ringMats[i][m].color = c;
			}
		}
	}

	void ResetRingFade()
	{
		if ( !ringFading )
			return;
		ringFading = false;
		for (int i = 0; i < ringMats.Length; i++)
		{
			for (int m = 0; m < ringMats[i].Length; m++)
			{
				ringMats[i][m].shader = ringOrigShaders[i][m];
				if ( ringMats[i][m].HasProperty("_Color") )
					ringMats[i][m].color = ringOrigColors[i][m];
			}
		}
	}

	// ---- Restore the original pose if collected/flying ------------------
	void ResetRingCollect()
	{
		if ( ringOrigSaved )
		{
			transform.position = ringOrigPos;
			transform.localScale = ringOrigScale;
		}
		ResetRingFade();
		ringCollecting = false;
	}

		/// <summary>
		/// Sets the flags directly and does not call SwitchOn or Active, so neither the 0.5 offset
		/// nor the ring handling applies here; switches with a target then run CheckSwitch.
		/// </summary>
		public void InitFlag(bool bSwitch, bool bActive, ulong uiAccumTime){
		    switchedOn = bSwitch;
		    activated = bActive;

            if( triggerType == TriggerType.Switch )
            {
				if( ((EpSwitchTrigger)this).targetElementTrigger )
					((EpSwitchTrigger)this).CheckSwitch();
            }

			InitTime(uiAccumTime);
		}

        public void InitTime(ulong uiAccumTime)
        {
            // Elements with this flag cleared keep their current transform.
            if(!updateTransformPosition)
                return;

            if( triggerType == TriggerType.Platform )
		    {
		        EpPlatformTrigger epPlatform =  (EpPlatformTrigger)this;
                // A full out-and-back cycle in ms: velocity 0.5 gives 4000. Accumulated 9000
                // leaves 1000 after two whole cycles, so timer = 0.5 * 1.0 = 0.5, halfway along
                // the outward leg.
                ulong eachEleTime = (ulong)(2000.0f / epPlatform.velocity + 0.05f);
                ulong numCount = (uiAccumTime) / (eachEleTime);
                uiAccumTime -= (numCount * eachEleTime);
                float dFac = (float)uiAccumTime;
                
                timer = epPlatform.velocity * (dFac/1000.0f);


                // Check Path Platform
                if(
                    epPlatform.moveType == EpPlatformTrigger.MoveType.Line_Path || 
                    epPlatform.moveType == EpPlatformTrigger.MoveType.xRotate_Path || 
                    epPlatform.moveType == EpPlatformTrigger.MoveType.zRotate_Path)
                {
                    firstStep = true;
                    // Path platforms keep the computed timer but always start with firstStep true.
                    epPlatform.MovePath(0.0f);
                    return;
                }

                else
                {
                    if(timer < 1.0f)
                    {
                        firstStep = true;
                        epPlatform.MoveToTo(0.0f);
                    }
                    else
                    {
                        // Past 1 means the return leg: 1.5 becomes 0.5 with firstStep false.
                        timer = 2.0f - timer;
                        firstStep = false;
                        epPlatform.MoveToFrom(0.0f);
                    }
                }
            }
            else if( triggerType == TriggerType.Door )
            {
				EpDoorTrigger epDoor = (EpDoorTrigger)this;
				// Doors snap fully open or shut (argument 1.0) according to the activated flag.
				if (activated)
				    epDoor.OpenDoor(1.0f);
				else
				    epDoor.CloseDoor(1.0f);
            }
		}

}
