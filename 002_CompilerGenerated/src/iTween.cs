using System.Collections;
using UnityEngine;

/// <summary>
/// The one tween the game uses: PunchPosition shakes an object by an amount and lets it settle back
/// over `time` seconds.
/// </summary>
public class iTween : MonoBehaviour
{
	public static void PunchPosition(GameObject target, Vector3 amount, float time)
	{
		iTween tween = (iTween)target.AddComponent(typeof(iTween));
		tween.StartCoroutine(tween.Punch(amount, time));
	}

	private IEnumerator Punch(Vector3 amount, float time)
	{
		Vector3 start = transform.position;
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			// A damped wave: full amount at first, fading to nothing by the end.
			transform.position = start + amount * Mathf.Sin(t / time * Mathf.PI * 4) * (1 - t / time);
			yield return null;
		}
		transform.position = start;
		Destroy(this);
	}
}
