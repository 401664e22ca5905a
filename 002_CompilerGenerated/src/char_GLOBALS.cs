/*
 * Keeps the player's heart display, coin and weapon counters, and the pause state for the scene.
 * Awake lays the full and grey heart textures out in one row, and Start takes two hearts away.
 * removeHeart and addHeart each fade one heart and move currentHealth, so it counts the hearts
 * still shown. Update toggles pause by flipping the time scale and the status overlay, and allows
 * leaving the level only while paused.
 */
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class char_GLOBALS : MonoBehaviour 
{
	public GUITexture[] values;
	
	public GUITexture[] greyValue;
	
	public int currentHealth = 0;
	
	public int currentCoins = 0;
	
	public int activeWeapon = 0;
	
	public GameObject DisplayGameStatus;
	
	public void Awake()
	{
		// Health starts at one per heart texture, so the array length is the maximum health.
		this.currentHealth = this.values.Length;
		// position hearts on the screen
		int xone = -30;
		foreach (GUITexture xPos in this.values)
		{
			// Offsets step 20 pixels from -30, giving insets of -10, 10, 30 and so on.
			xone = xone + 20;
			int xtwo = xone;
			Rect inset = xPos.pixelInset;
			inset.x = xtwo;
			xPos.pixelInset = inset;
			xPos.transform.position = new Vector3(0.04f, 0.97f, 3f);
		}
		// The grey hearts reuse the same x offsets, so each sits in the same spot as its full
		// heart but at depth 2 instead of 3.
		xone = -30;
		GUITexture[] items = this.greyValue;
		int i = 0;
		int length = items.Length;
		while (i < length)
		{
			GUITexture xPosTwo = items[i];
			xone = xone + 20;
			int xtwoaone = xone;
			Rect greyInset = xPosTwo.pixelInset;
			greyInset.x = xtwoaone;
			xPosTwo.pixelInset = greyInset;
			xPosTwo.transform.position = new Vector3(0.04f, 0.97f, 2f);
			i++;
		}
	}
	
	public void Start()
	{
		Time.timeScale = 1.3f;
		Time.fixedDeltaTime = 0.02f;
		// Two calls leave health at values.Length - 2, for example 3 with five hearts.
		this.removeHeart();
		this.removeHeart();
	}
	
	public void removeHeart()
	{
		// The heart to fade is at index currentHealth - 1, the last one shown; at zero health
		// nothing happens.
		int newhealth = this.currentHealth;
		newhealth--;

		if (newhealth > -1)
		{
			GUITexture[] hearts = this.values;

			GUITexture xPos = hearts[RuntimeServices.NormalizeArrayIndex(hearts, newhealth)];

			this.StartCoroutine("fadeOutHeart", xPos);

			this.currentHealth--;
		}
	}
	
	public void addHeart()
	{
		int newhealth = this.currentHealth;

		if (newhealth < this.values.Length)
		{
			GUITexture[] hearts = this.values;

			GUITexture xPos = hearts[RuntimeServices.NormalizeArrayIndex(hearts, newhealth)];

			this.StartCoroutine("fadeInHeart", xPos);

			this.currentHealth++;
		}
	}
	
	public IEnumerator fadeOutHeart(object whichObject)
	{
		GUITexture heart = (GUITexture)whichObject;
		float alpha = 1.0f;

		while (alpha > 0)
		{
			alpha -= 0.01f;
			Color heartColor = heart.color;
			heartColor.a = alpha;
			heart.color = heartColor;
			yield return null;
		}
	}
	
	public IEnumerator fadeInHeart(object whichObject)
	{
		GUITexture heart = (GUITexture)whichObject;
		float alpha = 0f;

		while (alpha < 1)
		{
			alpha += 0.01f;
			Color heartColor = heart.color;
			heartColor.a = alpha;
			heart.color = heartColor;
			yield return null;
		}
	}
	
	public void Update()
	{
		// 1.3 minus the current scale switches between 1.3 (running, matching Start) and 0
		// (paused), which is the only state in which the q key is checked.
		if (Input.GetButtonDown("Pause") || Input.GetKeyDown("escape"))
		{
			// toggle pause
			Time.timeScale = 1.3f - Time.timeScale;
			this.DisplayGameStatus.active = !this.DisplayGameStatus.active;

			if (this.DisplayGameStatus.active)
			{
				this.DisplayGameStatus.SetActiveRecursively(true);
			}

			else
			{
				this.DisplayGameStatus.SetActiveRecursively(false);
			}
		}
		else if (Input.GetKeyDown("q") && Time.timeScale == 0f)
		{
			// leave level
			Application.LoadLevel("_startgame");
		}
	}
}
