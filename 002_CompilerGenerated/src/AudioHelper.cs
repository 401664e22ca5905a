using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a clip named by its resource name on an object's audio source, for `time` seconds.
/// </summary>
public static class AudioHelper
{
	public static IEnumerator PlayClipfor(GameObject go, string clipName, float time)
	{
		AudioSource source = go.audio;
		AudioClip clip = (AudioClip)Resources.Load(clipName, typeof(AudioClip));
		if (!source || !clip) yield break;
		source.clip = clip;
		source.Play();
		yield return new WaitForSeconds(time);
		source.Stop();
	}
}
