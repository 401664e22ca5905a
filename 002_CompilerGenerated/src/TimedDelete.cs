using System.Collections;
using UnityEngine;

/// <summary>
/// Deletes its object after `time` seconds, fading it out over `fadeTime` first; ForceFade starts the fade at once.
/// </summary>
[System.Serializable]
public class TimedDelete : MonoBehaviour
{
	public float time = 5;
	public float fadeTime = 1;
	private bool fading = false;

	public void Start()
	{
		Invoke("ForceFade", Mathf.Max(0, time - fadeTime));
	}

	public void ForceFade()
	{
		if (fading) return;
		fading = true;
		StartCoroutine(Fade());
	}

	private IEnumerator Fade()
	{
		for (float t = 0; t < fadeTime; t += Time.deltaTime)
		{
			if (renderer)
			{
				Color color = renderer.material.color;
				color.a = 1 - t / fadeTime;
				renderer.material.color = color;
			}
			yield return null;
		}
		Destroy(gameObject);
	}
}
