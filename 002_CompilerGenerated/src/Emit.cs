using UnityEngine;

/// <summary>
/// Turns its particle emitter on after `time` seconds.
/// </summary>
[System.Serializable]
public class Emit : MonoBehaviour
{
	public float time = 1;

	public void Start()
	{
		StartCoroutine(new CompilerGenerated.EmitRoutine(this).GetEnumerator());
	}
}
