/*
 * On each frame the 1 key goes down, creates one copy of RagdollPrefab at this object's position
 * and rotation.
 */
using UnityEngine;

[System.Serializable]
public class RagdollSpawn : MonoBehaviour {
	public GameObject RagdollPrefab;
	public RagdollSpawn() {
	}
	public virtual void Update() {
		if (Input.GetKeyDown("1")) {
			Object.Instantiate(RagdollPrefab, transform.position, transform.rotation);
		}
	}
	public virtual void Main() {
	}
}
