/*
 * Moves this object to target's position each frame and then lifts it 2.417684 units on y, so it
 * stays at that height above the target.
 */
using System;
using UnityEngine;

[Serializable]
public class lightFollowPlayer : MonoBehaviour
{
	public Transform target = (Transform)null;
	public lightFollowPlayer()
	{
	}

	public void Update()
	{
		((Component)this).transform.position = target.position;
		Vector3 position = ((Component)this).transform.position;
		position.y = position.y + 2.417684f;
		((Component)this).transform.position = position;
		return;
	}

	public void Main()
	{
		return;
	}
}
