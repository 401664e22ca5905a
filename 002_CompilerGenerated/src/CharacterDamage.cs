using System.Collections;
using UnityEngine;

/// <summary>
/// Hit points of a character; at zero it dies, leaving its dead replacement (a ragdoll posed like it).
/// </summary>
[System.Serializable]
public class CharacterDamage : MonoBehaviour
{
	public float hitPoints = 100;
	public Transform deadReplacement;
	public AudioClip dieSound;
	public bool weightlessSec = false;
	public Absorber absorber;
	private Transform deadReplacementInstance;

	public void ApplyDamage(float damage)
	{
		if (hitPoints <= 0) return;
		hitPoints -= damage;
		if (hitPoints <= 0) StartCoroutine(Die());
	}

	/// <summary>
	/// Pushes the ragdoll once the character has died.
	/// </summary>
	public void ApplyDamageForce(Vector3 force)
	{
		if (!deadReplacementInstance) return;
		foreach (Rigidbody body in deadReplacementInstance.GetComponentsInChildren(typeof(Rigidbody)))
			body.AddForce(force, ForceMode.Impulse);
	}

	public IEnumerator Die()
	{
		return new CompilerGenerated.CharacterDamageRoutine(this).GetEnumerator();
	}

	internal void SetDeadReplacementInstance(Transform instance)
	{
		deadReplacementInstance = instance;
	}

	/// <summary>
	/// Poses dst like src: its position and rotation, and those of each child of the same name.
	/// </summary>
	public static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst)
		{
			Transform curSrc = src.Find(child.name);
			if (curSrc) CopyTransformsRecurse(curSrc, child);
		}
	}
}
