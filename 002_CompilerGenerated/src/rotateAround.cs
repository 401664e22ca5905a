/*
 * Spins this object about the world up axis through its own position at 20 degrees per second,
 * scaled by frame time.
 */
using System;
using UnityEngine;

[Serializable]
public class rotateAround : MonoBehaviour
{
	public rotateAround()
	{
	}

	public void Update()
	{
		((Component)this).transform.RotateAround(((Component)this).transform.position, Vector3.up, 20 * Time.deltaTime);
		return;
	}

	public void Main()
	{
		return;
	}
}
