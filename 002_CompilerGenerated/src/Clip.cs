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
	// Takes the shots fired from the clip.
	public void Fire(int shots)
	{
		shotsInClip = Mathf.Max(0, shotsInClip - shots);
	}

	// Fills the clip from the spare ammo, as far as it goes.
	public void Reload()
	{
		int taken = Mathf.Min(clipSize - shotsInClip, ammo);
		shotsInClip += taken;
		ammo -= taken;
	}

	internal void ResetState()
	{
		clipSize = 0;
		shotsInClip = 0;
		ammo = 0;
		maxAmmo = 0;
	}
}
