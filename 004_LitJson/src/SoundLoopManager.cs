using UnityEngine;

/// <summary>
/// Starts and stops an environment loop: it plays while SoundUtil lets a sound play at its
/// position (near the listener, within the sound budget) and stops when that no longer holds, so
/// far-off loops take no sound slot.
/// </summary>
public class SoundLoopManager : MonoBehaviour
{
	void Update()
	{
		if (audio == null || audio.clip == null)
			return;

		bool audible = SoundUtil.IsPlayable(transform.position);
		if (audible && !audio.isPlaying)
		{
			audio.Play();
			SoundUtil.IncSndCount(gameObject);
		}
		else if (!audible && audio.isPlaying)
		{
			audio.Stop();
			SoundUtil.DecSndCount(gameObject);
		}
	}
}
