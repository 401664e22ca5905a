using System;
using UnityEngine;
using Object = System.Object;

[Serializable]
public class Clip : MonoBehaviour
{
	public int clipSize;
	public int shotsInClip;
	public int ammo;
	public int maxAmmo;
	public Clip()
	{
		ResetState();
	}
	public void Main()
	{
		// Reloads only an empty clip, and only when spare ammo covers a full clip.
		if (shotsInClip == 0 && !((int)ammo < (int)clipSize))
		{
			shotsInClip = clipSize;
			ammo = checked(ammo - clipSize);
		}
	}
	internal void ResetState()
	{
		clipSize = 0;
		shotsInClip = 0;
		ammo = 0;
		maxAmmo = 0;
	}
}
