/*
 * Handles the player taking damage and showing game over. startFlicker plays the hit clip, waits,
 * and then toggles the mesh renderer every 0.1 seconds while keeping the walker's ishurt flag
 * true, clearing the flag at the end. For damage of 300 or less it also removes a heart through
 * char_GLOBALS. Start hides the game-over texture by zeroing its alpha, and fadeGameOverGUI raises
 * and then lowers that alpha in small timed steps.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class char_hurt : MonoBehaviour 
{
	public GameObject myPlayerMain;
	
	public GameObject myPlayerMesh;
	
	public GameObject myPlayerAnim;
	
	// seconds to wait until enemy deals damage
	public int howLongToWait = 2;
	
	// seconds to wait until deal damage is reset
	public int howLongToWaitStart = 2;
	
	// global overlay containing hearts
	public char_GLOBALS playerGUI;
	
	public AudioClip[] ouch;
	
	public GUITexture GUI_gameover;
	
	public string gameoverAudioFileName = string.Empty;
	
	public void OnTriggerStay(Collider other)
	{
		// Contact with a donottouch object only reacts while the walker is not already hurt, read
		// through a lookup by property name.
		if (other.gameObject.CompareTag("donottouch") && RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(this.myPlayerMain.GetComponent(typeof(char_walker)), "ishurt"), false))
		{
			this.StartCoroutine_Auto(this.igothurt());
		}
	}
	
	public void Start()
	{
		this.StartCoroutine_Auto(this.igotpaused());
		float xxxAlpha = 0f;

		Color cg = this.GUI_gameover.color;

		cg.a = xxxAlpha;

		this.GUI_gameover.color = cg;
	}
	
	// wait for enemy to hurt
	public IEnumerator igothurt()
	{
		yield return new WaitForSeconds(0.1f);
	}
	
	// delayed walking
	public IEnumerator delayedWalking(char_walker comp)
	{
		yield return new WaitForSeconds(0.7f);
		comp.ishurt = false;
	}
	
	// fade in and out game over overlay
	public IEnumerator fadeGameOverGUI()
	{
		float currentAlpha = 0.0f;
		// Alpha climbs by 0.005 every 0.3 seconds up to 5, which is 1000 steps or about 300
		// seconds, and then falls back at the same rate.
		float maxAlpha = 5.0f;

		while (currentAlpha < maxAlpha)
		{
			currentAlpha += 0.005f;
			Color fadeInColor = this.GUI_gameover.color;
			fadeInColor.a = currentAlpha;
			this.GUI_gameover.color = fadeInColor;
			yield return new WaitForSeconds(0.3f);
		}

		float curAlpho = 5.0f;
		float minAlpha = 0.0f;

		while (curAlpho > minAlpha)
		{
			curAlpho -= 0.005f;
			Color fadeOutColor = this.GUI_gameover.color;
			fadeOutColor.a = curAlpho;
			this.GUI_gameover.color = fadeOutColor;
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	// check for dead
	public IEnumerator iamdead()
	{
		// start coroutine to fade gui on top
		this.StartCoroutine("fadeGameOverGUI");

		yield return new WaitForSeconds(3);
	}
	
	public IEnumerator igotpaused()
	{
		yield break;
	}
	
	// hurt flicker
	public IEnumerator startFlicker(object h)
	{
		int flicks = 10;
		int doflick = 0;
		// Damage tiers: above 300 no heart is lost and the previous wait is kept. From 101 to 300
		// a heart is lost, the wait is damage/100 seconds and there are damage/5 flickers (250
		// gives 2 seconds and 50 flickers). At 100 or less a heart is lost, the wait is 1 second
		// and there are 10 flickers.
		int damage = System.Convert.ToInt32(h);

		if (damage > 300)
		{
			// hit damage attack-down
			flicks = damage / 5;
		}
		else if (damage > 100)
		{
			this.playerGUI.removeHeart();
			this.howLongToWaitStart = damage / 100;
			flicks = damage / 5;

			this.myPlayerAnim.animation.CrossFade("hit", 0f);
		}
		else
		{
			this.playerGUI.removeHeart();
			this.howLongToWaitStart = 1;

			this.myPlayerAnim.animation.CrossFade("hit", 0f);
		}
		// wait until deal damage
		yield return new WaitForSeconds(this.howLongToWaitStart);

		// invincible
		while (doflick < flicks)
		{
			if (doflick == flicks - 3)
			{
				this.howLongToWait = 1;
			}
			else if (doflick == flicks - 7)
			{
				this.howLongToWait = 2;
			}
			((char_walker)this.myPlayerMain.GetComponent(typeof(char_walker))).ishurt = true;

			// ishurt is set again on every step, so the player stays marked as hurt for the whole
			// flicker. Each flicker call inverts visibility, so an even count such as the default
			// 10 ends with the mesh as it started.
			this.flicker();

			yield return new WaitForSeconds(0.1f);

			doflick++;

			if (doflick == flicks - 4)
			{
				this.StartCoroutine(this.iamdead());
			}
		}

		// flickering done, reset wait time
		this.howLongToWait = 2;

		((char_walker)this.myPlayerMain.GetComponent(typeof(char_walker))).ishurt = false;
	}
	
	public void flicker()
	{
		if (RuntimeServices.EqualityOperator(this.myPlayerMesh.renderer.enabled, false))
		{
			this.myPlayerMesh.renderer.enabled = true;
		}
		else
		{
			this.myPlayerMesh.renderer.enabled = false;
		}
	}
}
