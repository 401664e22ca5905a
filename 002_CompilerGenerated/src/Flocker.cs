using UnityEngine;

/// <summary>
/// Drifts a rigidbody about at random, pulled back toward where it started when it strays.
/// </summary>
[System.Serializable]
public class Flocker : MonoBehaviour
{
	public float randomForce = 1;
	public float randomFreq = 1;
	public float toOriginRange = 5;
	public float toOriginForce = 1;
	private Vector3 origin;

	public void Start()
	{
		origin = transform.position;
		StartCoroutine(new CompilerGenerated.FlockerRoutine(this).GetEnumerator());
	}

	// The random push.
	internal void em(Vector3 force) { rigidbody.AddForce(force); }
	// The point it is pulled back to.
	internal Vector3 en() { return origin; }
	// The pull back.
	internal void eo(Vector3 force) { rigidbody.AddForce(force); }
}
