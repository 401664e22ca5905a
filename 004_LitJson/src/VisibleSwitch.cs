/*
 * Enables the assigned behaviour while any camera sees this renderer, and disables it otherwise.
 */
using UnityEngine;

public class VisibleSwitch : MonoBehaviour
{
	public MonoBehaviour switchable;

	void OnBecameVisible()
	{
		if(switchable)
		{
			switchable.enabled = true;
		}
	}

	void OnBecameInvisible()
	{
		if(switchable)
		{
			switchable.enabled = false;
		}
	}
}
