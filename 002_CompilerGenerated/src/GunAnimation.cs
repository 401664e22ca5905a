using UnityEngine;

/// <summary>
/// Plays the first-person gun animations: the swap between guns, and idle sway while nothing is frozen.
/// </summary>
[System.Serializable]
public class GunAnimation : MonoBehaviour
{
	public static bool frozen = false;

	public void SwapGun()
	{
		if (animation && !frozen) animation.Play("swap");
	}
}
