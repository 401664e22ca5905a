/*
 * Test driver that starts a trail with emission on and swings the object named SwordObject around
 * the world origin every frame.
 */
using UnityEngine;

public class SwordTrailTestUtil : MonoBehaviour {
	private GameObject sword;
	// Use this for initialization
	void Start () {
		((SwordTrailController)GetComponent(typeof(SwordTrailController))).Init(true);
		sword = GameObject.Find("SwordObject");
	}
	
	void Update () {
		// Traces a circle of radius 1.5 in the XZ plane at 40 radians per second.
		sword.transform.position = Mathf.Sin(Time.time * 40) * Vector3.right * 1.5f + Mathf.Cos(Time.time * 40) * Vector3.forward * 1.5f;
	}
}
