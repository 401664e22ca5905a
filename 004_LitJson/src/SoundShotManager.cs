using UnityEngine;

/// <summary>
/// Looks after a one-shot sound: once bPlay says the clip was started, the sound object is
/// untracked and destroyed when its AudioSource has finished. A UI sound (bUISound) stays at the
/// listener's position while it plays, so it is heard wherever the camera goes.
/// </summary>
public class SoundShotManager : MonoBehaviour
{
	public bool bPlay = false;
	public bool bUISound = false;

	void Update()
	{
		if (!bPlay)
			return;

		if (audio == null || !audio.isPlaying)
		{
			SoundUtil.DecSndCount(gameObject);
			Destroy(gameObject);
			return;
		}

		if (bUISound)
			transform.position = SoundUtil.GListenerPosition();
	}
}
