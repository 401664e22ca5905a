/*
 * Plays sounds by loading AudioClips through AssetLoader in coroutines, and caps them with a
 * static list of sounding GameObjects. Static calls first check IsPlayable, which prunes that list
 * through GetSndCount. They then start a coroutine on the instance stored in Awake, so one
 * instance must have awoken first. Each coroutine creates or reuses an AudioSource, plays the clip
 * and registers its object, while CountReset periodically rebuilds the list from the scene.
 */
using UnityEngine;
using System.Collections;

public class SoundUtil : MonoBehaviour {
	static SoundUtil ms_this;
	/// <summary>
	/// A count above this blocks playback in IsPlayable, and half of it (6 for 12, by integer
	/// division) selects the shorter distance range.
	/// </summary>
	static public int iMaxCount = 12;
	/// <summary>
	/// Tracked sound objects. Add does not check for duplicates, and destroyed or stopped entries
	/// stay until GetSndCount or StopSound prunes them.
	/// </summary>
	static private ArrayList SoundList = new ArrayList();

	static public void IncSndCount(GameObject kSndObject)
	{
		SoundList.Add (kSndObject);
	}

	/// <summary>
	/// Stops every playing AudioSource in the scene, tracked or not, then empties the list.
	/// </summary>
	static public void StopAllSound()
	{
		Object[] slist = Object.FindObjectsOfType(typeof(AudioSource));
		foreach (AudioSource sound in slist){ 
			if(sound.isPlaying)
			{
				sound.Stop ();
			}
		}
		SoundList.Clear ();
	}

	static public void LogSoundCount()
	{
		// Counting runs only inside the editor.
		if (Application.isEditor == false)
						return;

		Object[] slist = Object.FindObjectsOfType(typeof(AudioSource));

		int size = 0, size1 = 0;
		foreach (AudioSource sound in slist){ 
			if(sound.name == "MusicSource" || sound.name == "AmbientSource")
				continue;
		
			if(sound.clip) size ++;
			if(sound.isPlaying) size1 ++;
		}
	}

	IEnumerator CountReset()
	{
		while(true)
		{
			// Fires 300 seconds after the last rebuild, first at 300 seconds of game time, or
			// earlier once IsPlayable has set bCheckCount.
			if(Time.time - fLastCheckTime >= 300 || bCheckCount)
			{
				SoundList.Clear ();

				Object[] slist = Object.FindObjectsOfType(typeof(AudioSource));
				
				int size = 0, size1 = 0;
				foreach (AudioSource sound in slist){ 
					// Sources named MusicSource or AmbientSource are neither counted nor tracked.
					if(sound.name == "MusicSource" || sound.name == "AmbientSource")
						continue;
					
					if(sound.clip) size ++;
					if(sound.isPlaying) size1 ++;

					// Stopped sources are added too, and GetSndCount drops them on its next call.
					SoundList.Add (sound.gameObject);
				}
				Logger.Log("Sound Clip is : " + size + ", Play Sound count : " + size1 + ", Sound Count : " + GetSndCount());
				// Resetting the timer and the flag sends the next pass to the yielding branch, so
				// the loop does not spin within one frame.
				fLastCheckTime = Time.time;
				bCheckCount = false;
			}
			else
			{
				yield return 0;
			}
		}
	}

	void Start()
	{
		StartCoroutine("CountReset");
	}

	static public void DecSndCount(GameObject kSndObject)
	{
		// Removes only the first matching entry.
		SoundList.Remove (kSndObject);
	}

	static public void ClearSndCount()
	{
	}

	bool bCheckCount = false;
	float fLastCheckTime = 0.0f;

	/// <summary>
	/// Returns how many tracked objects still have a playing AudioSource and removes the others.
	/// After each RemoveAt, i is stepped back so the element shifted into slot i is still checked.
	/// Example: [A playing, B destroyed, C stopped] becomes [A], and the method returns 1.
	/// </summary>
	static public int GetSndCount()
	{
		for (int i = 0; i < SoundList.Count;i++) {
			GameObject kObj = ((GameObject)SoundList[i]);
					
			if(kObj == null)
			{
				SoundList.RemoveAt(i);
				i -- ;
				continue;
			}

			AudioSource kSound = kObj.GetComponent(typeof(AudioSource)) as AudioSource;
			
			if(kSound)
			{
				if(kSound.isPlaying == false)
				{
					SoundList.RemoveAt(i);
					i -- ;
					continue;
				}
			}
			else
			{
				SoundList.RemoveAt(i);
				i -- ;
				continue;
			}
		}

		return SoundList.Count;
	}

	static public Transform ListenPlayer;

	static public void SetPlayer(Transform tr)
	{
		ListenPlayer = tr;
	}

	/// <summary>
	/// Uses the main camera when no player transform is set.
	/// </summary>
	static public Vector3 GListenerPosition()
	{
		if(ListenPlayer)
		{
			return ListenPlayer.position;
		}
		return Camera.main.transform.position;
	}

	/// <summary>
	/// The allowed range is 18 units from the player while fewer than half of iMaxCount sounds
	/// play, and 16 otherwise. With no player it is 40 and 30 units from the main camera. Example:
	/// 7 sounds and a source 17 units from the player gives false.
	/// </summary>
	static public bool IsPlayable(Vector3 pos)
	{
		int size = GetSndCount ();
		// The test is strictly greater, so exactly iMaxCount sounds still pass, and the flag asks
		// CountReset for an early rebuild.
		if(size > iMaxCount)
		{
			ms_this.bCheckCount = true;
			Debug.Log("Sound Counter is Overflow !! " + size+ " position : " + pos.ToString() );
			return false;
		}
		else
		{
			if(ListenPlayer)
			{
				if(size < iMaxCount/2)
				{
					if( (pos - ListenPlayer.position).magnitude < 18.0f)
						return true;
				}	
				else
				{
					if( (pos - ListenPlayer.position).magnitude < 16.0f)
						return true;
				}
			}
			else
			{
				if(size < iMaxCount/2)
				{
					if( (pos - Camera.main.transform.position).magnitude < 40.0f)
						return true;
				}	
				else
				{
					if( (pos - Camera.main.transform.position).magnitude < 30.0f)
						return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Prunes the list like GetSndCount, and also stops and untracks playing sources whose clip
	/// name equals name. Their objects are not destroyed.
	/// </summary>
	static public void StopSound( string name )
	{
		for (int i = 0; i < SoundList.Count; i++) {
			GameObject kObj = ((GameObject)SoundList [i]);
			
			if (kObj == null) {
				SoundList.RemoveAt (i);
				i --;
				continue;
			}
			
			AudioSource kSound = kObj.GetComponent (typeof(AudioSource)) as AudioSource;
			
			if (kSound) {
				if (kSound.isPlaying == false) {
					SoundList.RemoveAt (i);
					i --;
					continue;
				}
				
				if (kSound.clip && kSound.clip.name == name) {
					kSound.Stop ();
					SoundList.RemoveAt (i);
					i --;
					Logger.Log (name + "sound dupplicate delete");
				}
				continue;
			} else {
				SoundList.RemoveAt (i);
				i --;
				continue;
			}
		}
	}

	/// <summary>
	/// Applies the count limit only, with no distance test.
	/// </summary>
	static public bool IsPlayable(bool isOnce = false)
	{
		int size = GetSndCount ();
		if(size > iMaxCount )
		{
			ms_this.bCheckCount = true;
			Debug.Log("UI Sound Counter is Overflow !! " + size);
			return false;
		}
		else
		{
			return true;
		}
	}

	void Awake()
	{
		ms_this = this;
	}
	
	void Update()
	{
		// Clearing the clip after playback ends keeps this condition false afterwards, so the
		// object is untracked once per finished play.
		if(repeatSound && repeatSound.audio && repeatSound.audio.clip && repeatSound.audio.isPlaying == false)
		{
			repeatSound.audio.clip = null;
			DecSndCount(repeatSound);
		}
	}

	static public void ButtonSound()
	{
		if(IsPlayable() == false) return;

		// Integer Random.Range excludes its upper bound, so the clip suffix is 1 to 5. The sound
		// plays one unit ahead of the main camera at 70% of the SFX volume.
		PlayUISoundAtPoint("ui sound/mouse_click0" + (Random.Range(0,5)+1) +".wav", Camera.main.transform.position+ Camera.main.transform.forward, "SFXSound", false, cnOption.soundOption.GetSFXVolume()*0.7f);
	}

	static public void MoneySound()
	{
		if(IsPlayable() == false) return;
		
		PlayUISoundAtPoint("ui sound/Money_Misc0" + (Random.Range(0,3)+1) +".wav", Camera.main.transform.position+ Camera.main.transform.forward, "SFXSound", false, cnOption.soundOption.GetSFXVolume()*0.7f);
	}

	static GameObject repeatSound;
	static public void RepeatSound(string name)
	{
		if(IsPlayable() == false) return;
		
		if(repeatSound == null)
		{
			repeatSound = new GameObject();
			
			repeatSound.AddComponent(typeof(AudioSource));
		}
		
		if(repeatSound)
		{
			repeatSound.transform.position = (Camera.main.transform.position) + Camera.main.transform.forward;
			
			// Calls made while the previous clip still plays are ignored.
			if(repeatSound.audio.isPlaying == false)
			{
				PlayUIsound (repeatSound.transform, "ui sound/" + name + ".wav", cnOption.soundOption.GetSFXVolume());
				IncSndCount(repeatSound);		
			}
		}
	}

	static public void Playsound(Transform tr, string name)
	{
		PlayUISoundAtPoint("ui sound/" + name + ".wav", tr.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume()*0.7f);	
	}

	static public void Playsound(string name)
	{
		PlayUISoundAtPoint("ui sound/" + name + ".wav", Camera.main.transform.position + Camera.main.transform.forward, "SFXSound", false, cnOption.soundOption.GetSFXVolume()*0.7f);	
	}

	static public void PlaySoundAtPoint (string sound, Vector3 p, string tag, bool loop, float volume)
	{
		if(IsPlayable(p))
		{
			ms_this.StartCoroutine(ms_this.PlaySountAt(sound, p, tag, loop, volume));
		}
	}

	static public void PlaySoundAtPoint (string sound, Vector3 p, string tag, bool loop, float volume, bool randPitch, Vector2 pitchGap = default(Vector2))
	{
		if(IsPlayable(p))
		{
			// Zero components of pitchGap become 9 and 13, so the pitch defaults to a random value
			// between 0.9 and 1.3.
			ms_this.StartCoroutine(ms_this.PlaySountAt(sound, p, tag, loop, volume, randPitch, new Vector2(pitchGap.x==0? 9:pitchGap.x, pitchGap.y==0? 13:pitchGap.y)));
		}
	}

	/// <summary>
	/// Container for the one UI loop. Its child holds the AudioSource, so destroying the container
	/// ends that loop.
	/// </summary>
	static GameObject uiSound = null;

	static public void PlayUIModeSound()
	{
		if(IsPlayable() == false) return;
		
		if(uiSound)
		{
			// Any previous UI loop is destroyed first, so only one exists at a time.
			Destroy(uiSound);
		}
		
		uiSound = null;
		
		uiSound = new GameObject();
		
		ms_this.StartCoroutine(ms_this.PlaySountAtChild(uiSound.transform, "ui sound/InvenLooping.wav", Camera.main.transform.position + Camera.main.transform.forward, "SFXSound", true, cnOption.soundOption.GetSFXVolume()*0.7f));
	}

	static public void PlayLoopSound(string name)
	{
		if(IsPlayable() == false) return;

		if(uiSound)
		{
			foreach (AudioSource sound in uiSound.GetComponentsInChildren(typeof(AudioSource))){ 
				// name is a full asset path, so finding a playing child clip's name inside it
				// keeps the current loop running instead of restarting it.
				if(sound.clip && sound.isPlaying && name.Contains(sound.clip.name))
				{
					return;
				}
			}
			Destroy(uiSound);
		}
		
		uiSound = null;
		
		uiSound = new GameObject();
		
		ms_this.StartCoroutine(ms_this.PlaySountAtChild(uiSound.transform, name, Camera.main.transform.position + Camera.main.transform.forward, "SFXSound", true, cnOption.soundOption.GetSFXVolume()*0.7f));
	}

	static public void StopUIModeSound()
	{
		if(uiSound != null)
		{
			Destroy(uiSound);
			uiSound = null;
		}
	}

	static public void PlayUISoundAtPoint(string sound, Vector3 p, string tag, bool loop, float volume)
	{
		if(IsPlayable() == false) return;

		ms_this.StartCoroutine (ms_this.PlayUISountAt(sound, p, tag, loop, volume));
	}


	IEnumerator PlaySountAt (string sound, Vector3 p, string tag, bool loop, float volume, bool randPitch = false, Vector2 pitchGap = default(Vector2))
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		// If holder yields no AudioClip, nothing is created.
		yield return AssetLoader.RequestLoad(sound, typeof(AudioClip), holder);
			
		AudioClip result = holder.result as AudioClip;

		if (result != null) 
		{
			GameObject go = new GameObject(tag + " " + sound);
			
			go.AddComponent(typeof(AudioSource));
			
			// Unity throws if this tag is not defined in the project.
			go.tag = tag;
			
			go.audio.loop = loop;
			
			if(loop == false)
			{
				// Only one-shot sounds get a SoundShotManager, and its bPlay is raised after Play.
				go.AddComponent(typeof(SoundShotManager));
			}
			
			go.transform.position = p;
			
			if(randPitch == true)
			{
				go.audio.pitch = Random.RandomRange(pitchGap.x==0? 8:pitchGap.x, pitchGap.y==0? 13:pitchGap.y) * 0.1f;
			}
			
			go.audio.playOnAwake = false;
			go.audio.volume = volume;
			go.audio.maxVolume = volume;
			go.audio.rolloffFactor = 0.1f;
			
			// Reparenting keeps the world position just set, and from then on the sound follows
			// the main camera.
			go.transform.parent = Camera.main.transform;
			
			go.audio.clip = result;
			go.audio.Play ();

			SoundShotManager mgr = go.GetComponent(typeof(SoundShotManager)) as SoundShotManager;
			if(mgr)
			{
				mgr.bPlay = true;
			}
			IncSndCount (go);
		}
	}

	IEnumerator PlayUISountAt (string sound, Vector3 p, string tag, bool loop, float volume)
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad(sound, typeof(AudioClip), holder);
		
		AudioClip result = holder.result as AudioClip;
		
		if (result != null) 
		{
			GameObject go = new GameObject(tag + " " + sound);
			
			go.AddComponent(typeof(AudioSource));
			
			go.tag = tag;
				
			go.audio.loop = loop;
			
			if(loop == false)
			{
				SoundShotManager mgr = go.AddComponent(typeof(SoundShotManager)) as SoundShotManager;
				mgr.bUISound = true;
			}
			
			go.audio.playOnAwake = false;
			
			go.transform.position = p;
			go.audio.volume = volume;
			go.audio.maxVolume = volume;
			// Uses zero rolloff and no camera parent, unlike PlaySountAt.
			go.audio.rolloffFactor = 0.0f;

			go.audio.clip = result;
			go.audio.Play ();
			
			SoundShotManager mgr1 = go.GetComponent(typeof(SoundShotManager)) as SoundShotManager;
			if(mgr1)
			{
				mgr1.bPlay = true;
			}
			IncSndCount (go);
		}
	}
	
	
	static public void PlaySoundAtPoint (Transform parents, string sound, Vector3 p, string tag, bool loop, float volume)
	{
		if(IsPlayable() == false) return;

		ms_this.StartCoroutine (ms_this.PlaySountAtChild (parents, sound, p, tag, loop, volume));
	}
	

	
	IEnumerator PlaySountAtChild (Transform parents, string sound, Vector3 p, string tag, bool loop, float volume)
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad(sound, typeof(AudioClip), holder);
		
		AudioClip result = holder.result as AudioClip;
		
		if (result != null) 
		{
			GameObject go = new GameObject(tag + " " + sound);
			
			go.AddComponent(typeof(AudioSource));
			
			go.tag = tag;
			
			go.audio.loop = loop;
			
			if(loop == false)
			{
				SoundShotManager sounds = go.AddComponent(typeof(SoundShotManager)) as SoundShotManager;
				sounds.bUISound = true;
			}
			else if (tag == "EnviroSound")
			{
				// Looping environment sounds get a SoundLoopManager, and below they are configured
				// with a 0.4 rolloff but neither played nor counted.
				go.AddComponent(typeof(SoundLoopManager));
			}
			
			go.audio.playOnAwake = false;
			
			go.transform.position = p;
			go.audio.volume = volume;
			go.audio.maxVolume = volume;
			
			go.audio.rolloffFactor = 0.1f;
			
			go.audio.clip = result;

			// Checked after the load, since the parent may be destroyed while the coroutine waits.
			if(parents == null)
			{
				Logger.LogWarning(" Sound Parent is null !!!!!!!! Sound Play Error !!!!!!");
				Destroy(go);
				yield break;
			}
			go.transform.parent = parents;
			if(tag != "EnviroSound")
			{
				if (go && go.audio && go.audio.clip) 
				{
					go.audio.Play ();	
					IncSndCount(go);

					if(go)
					{
						SoundShotManager mgr = go.GetComponent(typeof(SoundShotManager)) as SoundShotManager;
						if(mgr)
						{
							mgr.bPlay = true;
						}
					}
				}
				else 
				{
					Logger.LogWarning ("!!!!!!!! Sound Play Error !!!!!!");
					if(go)
					{
						Destroy (go);   
					}
				}
			}
			else
			{
				if(go)
				{
					go.audio.playOnAwake = false;
					go.audio.rolloffFactor = 0.4f;
				}
			}

		}
	}	
	
	static public void PlayUIsound(Transform tr, string sound, float volume)
	{
		// If tr has no AudioSource, a new one-shot object is created at its position; otherwise
		// tr's own source is reused.
		if (tr.audio == null) {
			PlayUISoundAtPoint(sound, tr.position, "SFXSound", false, volume);
			return;
		}

		if (IsPlayable() == false)
			return;

		ms_this.StartCoroutine (ms_this.PlayUISoundObject(tr, sound, volume));
	}

	/// <summary>
	/// Restarts tr's own AudioSource with the loaded clip, first untracking any sound already
	/// playing there. PlayUISoundObject does the same with zero rolloff and an extra AudioSource
	/// check.
	/// </summary>
	IEnumerator PlaySoundObject (Transform tr, string sound, float volume)
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad(sound, typeof(AudioClip), holder);
		
		AudioClip result = holder.result as AudioClip;
		
		if (result != null) 
		{
			if(tr == null)
				yield break;

			if(tr.audio.isPlaying)
			{
				tr.audio.Stop();
				DecSndCount(tr.gameObject);
			}
			
			tr.audio.playOnAwake = false;
			tr.audio.clip = result;
			tr.audio.rolloffFactor = 0.1f;
			tr.audio.volume = volume;
			
			tr.audio.Play ();
			IncSndCount(tr.gameObject);
		}
	}
	
	IEnumerator PlayUISoundObject (Transform tr, string sound, float volume)
	{
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		yield return AssetLoader.RequestLoad(sound, typeof(AudioClip), holder);
		
		AudioClip result = holder.result as AudioClip;

		if (result != null) 
		{
			// The transform may have been destroyed during the load.
			if( tr == null )
				yield break;

			if(tr.audio == null)
				yield break;

			if(tr.audio.isPlaying)
			{
				tr.audio.Stop();
				DecSndCount(tr.gameObject);
			}
			
			tr.audio.playOnAwake = false;
			tr.audio.clip = result;
			tr.audio.rolloffFactor = 0.0f;
			tr.audio.volume = volume;
			tr.audio.Play ();
			IncSndCount(tr.gameObject);
		}
	}
}
