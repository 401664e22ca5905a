/*
 * Loads an audio clip through WWW, either at Start from preURL followed by audioFileName or in
 * feed from an address passed in, and plays it once the clip is ready. Update starts playback
 * whenever the source is idle and the clip reports isReadyToPlay, so a finished clip plays again.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class loadMusicAndPlayAtSource : MonoBehaviour
{
	public string audioFileName = string.Empty;
	public string preURL = "http://www.shockwave.com/content/dravevel/sis/";
	public loadMusicAndPlayAtSource()
	{
	}

	public void feed(object filename)
	{
		((Component)this).audio.Stop();
		WWW theLoadedMusic = new WWW((string)RuntimeServices.Coerce(filename, typeof(string)));
		((Component)this).audio.clip = theLoadedMusic.audioClip;
		return;
	}

	public void Start()
	{
		WWW theLoadedMusic = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.preURL, string.Empty), this.audioFileName));
		((Component)this).audio.clip = theLoadedMusic.audioClip;
		return;
	}

	public void Update()
	{
		if (!((Component)this).audio.isPlaying && ((Component)this).audio.clip.isReadyToPlay)
		{
			((Component)this).audio.Play();
		}
		return;
	}

	public void Main()
	{
		return;
	}
}
