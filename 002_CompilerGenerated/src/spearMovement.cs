/*
 * Flies a spear. startMoving turns it toward the object named _PLAYER, lifts it one unit and sets
 * thrown. From then on Update moves it along its own forward axis at spearSpeed units per second.
 * It destroys itself on entering any collider not tagged enemy or enemyBlocker.
 */
using System;
using UnityEngine;

[Serializable]
public class spearMovement : MonoBehaviour
{
	public bool thrown = false;
	public GameObject spearmesh = (GameObject)null;
	public float spearSpeed = 10;
	public spearMovement()
	{
	}

	public void Update()
	{
		if (this.thrown)
		{
			Vector3 theTransformDirection = ((Component)this).transform.TransformDirection(Vector3.forward);
			((Component)this).transform.position = ((Component)this).transform.position + theTransformDirection * Time.deltaTime * this.spearSpeed;
		}
		return;
	}

	public void startMoving()
	{
		((Component)this).transform.LookAt(GameObject.Find("_PLAYER").transform.position);
		Vector3 position = ((Component)this).transform.position;
		position.y = position.y + 1;
		((Component)this).transform.position = position;
		this.thrown = true;
		return;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!((Component)other).CompareTag("enemy") && !((Component)other).CompareTag("enemyBlocker"))
		{
			UnityEngine.Object.Destroy(((Component)this).gameObject);
		}
		return;
	}

	public void Main()
	{
		return;
	}
}
