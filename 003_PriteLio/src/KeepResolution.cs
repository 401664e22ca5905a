/*
 * Every frame, leaves fullscreen mode while keeping the current width and height.
 */
using UnityEngine;

public class KeepResolution : MonoBehaviour
{
	void Update ()
	{
		if (Screen.fullScreen)
		{
			Screen.SetResolution(Screen.width, Screen.height, false);
		}
	}
}
