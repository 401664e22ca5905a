using System.Collections;
using UnityEngine;

/// <summary>
/// The black screen on GUICameraBLACK: animateOver fades its texture to an alpha over some seconds.
/// </summary>
[System.Serializable]
public class InteractFadeTexture : MonoBehaviour
{
	public void animateOver(float alpha, float seconds)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(alpha, seconds));
	}

	private IEnumerator Fade(float alpha, float seconds)
	{
		float from = guiTexture.color.a;
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			SetAlpha(Mathf.Lerp(from, alpha, t / seconds));
			yield return null;
		}
		SetAlpha(alpha);
	}

	private void SetAlpha(float alpha)
	{
		Color color = guiTexture.color;
		color.a = alpha;
		guiTexture.color = color;
	}
}
