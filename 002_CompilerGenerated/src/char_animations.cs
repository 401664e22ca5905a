/*
 * Picks the character's animation on each physics step from the walker's input axes and its
 * grounded, swim and jump flags, and from whether the pickup script holds an object. Carrying
 * swaps the walk and stand clips for carry versions. Swimming keeps the swim clip running at a
 * speed set by input. Walk, stand, jump and fall cross-fades are skipped while sword, gun, throw
 * or hit clips play, so those can finish first. hurtAnimation forces the hit clip from outside.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class char_animations : MonoBehaviour 
{
	public GameObject animationObject;
	
	private char_walker controlChar;
	
	public char_pickup pickupChar;
	
	private string walkanim = string.Empty;
	
	private string standanim = string.Empty;
	
	public void Start()
	{
		this.controlChar = ((char_walker)(this.GetComponent(typeof(char_walker))));
	}
	
	public void FixedUpdate()
	{
		// Once the walker reports death nothing changes, so the last clip keeps playing.
		if (this.controlChar.isdead)
		{
			return;
		}

		if (this.pickupChar.activeobj)
		{
			this.walkanim = "walkcarry";
			this.standanim = "standcarry";
		}
		else
		{
			this.walkanim = "walk";
			this.standanim = "stand";
		}

		if (this.controlChar.maywalk)
		{
			if (this.controlChar.swimmode && !this.animationObject.animation.IsPlaying("swim"))
			{
				this.animationObject.animation.wrapMode = WrapMode.Loop;
				this.animationObject.animation.CrossFade("swim");
				this.animationObject.animation["swim"].speed = 1f;
			}

			// Axis values within ±0.2 count as idle, and the swim clip then slows to 0.2 instead
			// of stopping. Vertical input only counts here while swimming.
			if (Mathf.Abs(this.controlChar.axH) > 0.2f || (Mathf.Abs(this.controlChar.axV) > 0.2f && this.controlChar.swimmode))
			{
				this.animationObject.animation["swim"].speed = 1f;
			}
			else
			{
				this.animationObject.animation["swim"].speed = 0.2f;
			}
			if (Mathf.Abs(this.controlChar.axH) > 0.2f || Mathf.Abs(this.controlChar.axV) > 0.2f)
			{
				if (this.controlChar.maywalk && this.controlChar.iamgrounded)
				{
					// Clip speed follows the walker's speed but never drops below normal: speed 6
					// gives 0.6, which is raised to 1, and speed 15 gives 1.5.
					float walkspeed = this.controlChar.speed / 10;

					if (walkspeed < 1)
					{
						walkspeed = 1;
					}

					if (!this.controlChar.swimmode && this.controlChar.maywalk && !this.animationObject.animation.IsPlaying("sword1") && !this.animationObject.animation.IsPlaying("sword2") && !this.animationObject.animation.IsPlaying("gun"))
					{
						this.animationObject.animation.wrapMode = WrapMode.Loop;
						this.animationObject.animation.CrossFade(this.walkanim, 0.35f);

						this.animationObject.animation[this.walkanim].speed = walkspeed;
					}
				}
			}
			else if (this.controlChar.iamgrounded)
			{
				if (this.controlChar.iamgrounded && !this.animationObject.animation.IsPlaying("throw") && !this.animationObject.animation.IsPlaying("sword1") && !this.animationObject.animation.IsPlaying("sword2") && !this.animationObject.animation.IsPlaying("hit") && !this.animationObject.animation.IsPlaying("gun"))
				{
					// ClampForever holds the stand pose on its last frame instead of looping it.
					this.animationObject.animation.wrapMode = WrapMode.ClampForever;
					this.animationObject.animation.CrossFade(this.standanim);
				}
			}
			if (Input.GetButton("Jump"))
			{
				// Jumping with an object in hand never plays jumpup; the carry stand clip is shown
				// instead.
				if (!this.animationObject.animation.IsPlaying("sword1") && !this.animationObject.animation.IsPlaying("sword2") && !this.pickupChar.activeobj && this.controlChar.mayDelayedJump && this.controlChar.mayjump)
				{
					this.animationObject.animation["jumpup"].speed = 1f;
					this.animationObject.animation.wrapMode = WrapMode.ClampForever;
					this.animationObject.animation.CrossFade("jumpup");
				}
				else if (!this.animationObject.animation.IsPlaying("sword1") && !this.animationObject.animation.IsPlaying("sword2") && this.pickupChar.activeobj)
				{
					this.animationObject.animation["standcarry"].speed = 1f;
					this.animationObject.animation.wrapMode = WrapMode.ClampForever;
					this.animationObject.animation.CrossFade("standcarry");
				}
			}
			else if (!this.controlChar.iamgrounded && !this.animationObject.animation.IsPlaying("sword1") && !this.animationObject.animation.IsPlaying("sword2") && !this.pickupChar.activeobj && this.controlChar.moveDirection.y < -3)
			{
				// The falling clip plays only once downward speed passes 3, so short drops keep
				// their current clip.
				this.animationObject.animation.wrapMode = WrapMode.ClampForever;
				this.animationObject.animation.CrossFade("jumpdown");
			}
		}
	}
	
	public void hurtAnimation()
	{
		this.animationObject.animation["hit"].speed = 1f;
		this.animationObject.animation.wrapMode = WrapMode.ClampForever;
		this.animationObject.animation.CrossFade("hit");
	}
}
