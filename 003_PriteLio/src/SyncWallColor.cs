/*
 * Copies the parent wall's material colour onto this object's material once, at start.
 */
using UnityEngine;

public class SyncWallColor : MonoBehaviour {

	public Transform parentWall;

	// Use this for initialization
	void Start () {
		transform.renderer.material.color = parentWall.renderer.material.color;
	}
}
