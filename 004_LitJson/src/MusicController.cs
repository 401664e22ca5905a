/*
 * Plays zone-based background music and ambient loops on two child AudioSources. Awake makes this
 * object the static singleton, builds both sources and starts a coroutine that loads a JSON table
 * of polygon zones. After that, callers pass map positions to LoadSoundByCoordinate. It picks the
 * first zone containing the point and, if that zone's cooldown has passed, starts FadeInNewAudio
 * to load, cross-fade and swap the clip. Per-zone end times, the running flags and
 * currentVolumeModifier are the state these steps share.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicController : MonoBehaviour 
{

	/// <summary>
	/// Singleton set in Awake; ReloadMusicDataStorage writes the parsed table through it.
	/// </summary>
	public static MusicController mc;
	static bool debugMode = true;
	/// <summary>
	/// Static flag set while a music fade runs; LoadSoundByCoordinate starts no new music fade
	/// until FadeInNewAudio clears it.
	/// </summary>
	static bool musicRunning = false;
	static bool ambientRunning = false;
	/// <summary>
	/// Shared fade multiplier: each cross-fade lowers it in ten 0.1 steps and raises it back in
	/// ten, so from 1 it dips to about 0 and returns.
	/// </summary>
	float currentVolumeModifier = 1;
	
	//JSON로 된 Table data
	public MusicDataStorage musicDataStorage = null;

	//조건에 의해 플레이 조건이 체크되는 타이밍
	float[] musicPlayTimes;	//음악이 재생된 EndTime 을 기록함
	/// <summary>
	/// Both arrays are indexed by SoundData.index, and a zone may play again only when its value
	/// plus the delay is below Time.time. Example: a 120 s clip started at 10 stores 130, so with
	/// delay 30 the zone is eligible after 160.
	/// </summary>
	float[] ambientPlayTimes;	//음악이 재생된 EndTime 을 기록함
	
	AudioSource ambientAudio;
	AudioSource musicAudio;
	
	string musicName = "none";
	string ambientName = "none";

	Rect FutureZoneRect = new Rect(5632, 512, 2048, 2048);

	/// <summary>
	/// Hooks that let other code replace the file name or delay read from a SoundData; the
	/// constructor installs defaults returning the entry's own fields.
	/// </summary>
	public delegate string SoundDataOverrideFunc(MusicDataStorage.SoundData soundData);
	public delegate int SoundDataDelayOverride(MusicDataStorage.SoundData soundData);

	public SoundDataOverrideFunc musicOverride;
	public SoundDataOverrideFunc ambienceOverride;
	public SoundDataDelayOverride delayOverride;
	
	/// <summary>
	/// Set from outside to force a track: "stop" calls ResetAmbientSound and clears it, while any
	/// other name replaces the zone choice until played, unless looping.
	/// </summary>
	public static string trueMusicOverride = "";
	public static bool trueMusicOverrideLoop = false;

	public MusicController() {
		musicOverride = DefaultSoundData;
		ambienceOverride = DefaultSoundData;
		delayOverride = DefaultSoundDataDelay;
		trueMusicOverride = "";
		trueMusicOverrideLoop = false;
	}
	
	private static void PrintDebugMessage(string message) { if (debugMode) Debug.Log(message); }
	
	/// <summary>
	/// FadeInNewAudio ends by reapplying the option volume, so a value set here during a fade is
	/// overwritten.
	/// </summary>
	public void SetMusicVolume(float v) {
		this.musicAudio.volume = v;
	}
	public float GetMusicVolume() {
		return this.musicAudio.volume;
	}
	
	public void SetAmbientVolume(float v) {
		this.ambientAudio.volume = v;
	}
	
	/// <summary>
	/// Polls every 0.5 s until the text asset loads, then parses its musicDatas and ambientDatas
	/// arrays into a new MusicDataStorage and sizes the play-time arrays to match.
	/// </summary>
	public IEnumerator ReloadMusicDataStorage()
	{
		//JSON 데이타 초기화
		while (musicDataStorage == null) {
			TextAsset txt = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/MusicDataStorage.txt"),
				typeof(TextAsset), false, false, true) as TextAsset;
			if (txt != null)
			{
				try
				{
					JsonData json = JsonMapper.ToObject(txt.text);
					
					List<MusicDataStorage.SoundData> datas = JsonMapper.ToObject<List<MusicDataStorage.SoundData>>( json["musicDatas"].ToJson() );
					List<MusicDataStorage.SoundData> datas_ambient = JsonMapper.ToObject<List<MusicDataStorage.SoundData>>( json["ambientDatas"].ToJson() );
					
					// index is set to the list position so it can address musicPlayTimes and
					// ambientPlayTimes.
					for(int n=0; n<datas.Count; n++) {
						datas[n].index = n;
					}
					for(int n=0; n<datas_ambient.Count; n++) {
						datas_ambient[n].index = n;
					}
					
					mc.musicDataStorage = (MusicDataStorage)ScriptableObject.CreateInstance("MusicDataStorage");
					mc.musicDataStorage.musicDatas = datas.ToArray();
					mc.musicDataStorage.ambientDatas = datas_ambient.ToArray();
					
					Logger.Log(string.Format("MusicDataStorage Loaded! ({0} music, {1} ambient)", mc.musicDataStorage.musicDatas.Length, mc.musicDataStorage.ambientDatas.Length));
					
					musicPlayTimes = new float[musicDataStorage.musicDatas.Length];
					ambientPlayTimes = new float[musicDataStorage.ambientDatas.Length];
					
					for(int n=0; n<musicPlayTimes.Length; n++) {
						musicPlayTimes[n] = float.NegativeInfinity;
					}
					for(int n=0; n<ambientPlayTimes.Length; n++) {
						ambientPlayTimes[n] = float.NegativeInfinity;
					}
				} catch (System.Exception e)
				{
					Logger.LogError("MUSIC LOAD ERR: " + e);
				}
				// Stops after the first asset found even if parsing threw; musicDataStorage then
				// stays null and LoadSoundByCoordinate returns early.
				yield break;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// A second instance has its GameObject destroyed while the first stays mc.
	/// </summary>
	void Awake() {
		if (mc != null) {
			Destroy(gameObject);
		} else {
			mc = this;
		}
	
		GameObject musicChild = new GameObject("MusicSource");
		musicChild.transform.parent = transform;
		musicAudio = musicChild.AddComponent(typeof(AudioSource)) as AudioSource;
		
		// Music does not loop, so a finished track leaves isPlaying false and a zone can restart
		// after its cooldown; ambience loops until replaced.
		musicAudio.loop = false;
		musicAudio.rolloffFactor = 0.0f;

		GameObject ambientChild = new GameObject("AmbientSource");
		ambientChild.transform.parent = transform;
		ambientAudio = ambientChild.AddComponent(typeof(AudioSource)) as AudioSource;
		
		ambientAudio.loop = true;
		ambientAudio.rolloffFactor = 0.0f;
		
		musicDataStorage = null;
		
		Logger.Log("MUSICCONTROLLER START!");
		StartCoroutine(ReloadMusicDataStorage());
	}

	/// <summary>
	/// Clears every cooldown and stops and empties both the music and ambient sources, naming both
	/// "none" so the next matching zone starts fresh.
	/// </summary>
	public void ResetAmbientSound() {
		if (musicDataStorage == null) return;
		
		for(int n=0; n<musicPlayTimes.Length; n++) {
			musicPlayTimes[n] = float.NegativeInfinity;
		}
		
		for(int n=0; n<ambientPlayTimes.Length; n++) {
			ambientPlayTimes[n] = float.NegativeInfinity;
		}
		
		if (musicAudio.clip && musicAudio.isPlaying) musicAudio.Stop();
		if (ambientAudio.clip && ambientAudio.isPlaying) ambientAudio.Stop();
		
		musicAudio.clip = null;
		ambientAudio.clip = null;
		
		ambientName = "none";
		musicName = "none";
	}
	
	/// <summary>
	/// False inside FutureZoneRect (x 5632 to 7680, y 512 to 2560) or at exactly (1, 1), true
	/// elsewhere.
	/// </summary>
	private bool IsPaidZone(Vector2 pt) {
		if (this.FutureZoneRect.Contains(pt)) return false;
		if (pt.x == 1 && pt.y == 1) return false;
		return true;
	}

	/// <summary>
	/// LoadSoundByCoordinate
	/// param : x,y : coordinate, bInstanceFlag : 인스턴스 존 체크용. (아직 존재하지 않는 npc 방에서 미리 음악만 변경해야함) 
	/// </summary>
	public void LoadSoundByCoordinate(Vector2 point, bool bInstanceFlag) {
		// Needs the loaded table, and the asset loader's main-music switch must be on.
		if (musicDataStorage == null) return;

		if (!AssetLoader.bLoadMainMusic)
			return;

		// With BGM loading off, only the point (1, 1) continues.
		if (!AssetLoader.bLoadBGM && (point.x != 1 || point.y != 1))
			return;
		
		if (musicDataStorage != null) {
			// 뮤직
			string sndFileName = "";
			int sndIndex = -1;
			
			// sound options
			if (cnOption.soundOption.bMusicVolume) {
				// Zones are checked in table order and the first containing the point decides; if
				// its cooldown is still running nothing plays, so an earlier overlapping zone
				// blocks later ones.
				for (int i = 0; i < musicDataStorage.musicDatas.Length; i++) {
					if (musicDataStorage.musicDatas[i].Contains(point, bInstanceFlag) && (musicPlayTimes[musicDataStorage.musicDatas[i].index] + delayOverride(musicDataStorage.musicDatas[i])) < Time.time) {
						sndIndex = musicDataStorage.musicDatas[i].index;
						sndFileName = musicOverride(musicDataStorage.musicDatas[i]);
						break;
					} else if (musicDataStorage.musicDatas[i].Contains(point, bInstanceFlag)) {
						// intentionally stop same bgm from playing in a situation that two zones are overlapped
						sndFileName = "";
						break;
					}
				}
				
				if (trueMusicOverride != "") {
					if (trueMusicOverride == "stop") {
						ResetAmbientSound();
						trueMusicOverride = "";
					} else {
						sndFileName = trueMusicOverride;
						if (musicName != sndFileName) {
							ResetAmbientSound();
						}
						// A non-looping override is cleared on a later call once musicName has
						// taken its value.
						if (!trueMusicOverrideLoop && musicName == sndFileName) {
							trueMusicOverride = "";
						}
					}
				}

				if (sndFileName.Length > 0) {
					// Substring match against musicName, which starts as "none"; a name containing
					// the current one counts as already playing unless the source stopped.
					if ((musicAudio.clip == null) || (!sndFileName.Contains(musicName)) || (!musicAudio.isPlaying)) {
						if (!musicRunning) {
							musicName = sndFileName;
							if (sndIndex >= 0) musicPlayTimes[sndIndex] = Time.time;
							StartCoroutine(FadeInNewAudio(musicAudio, sndFileName, sndIndex));
						}
					}
				}
			}
			
			if (!cnOption.soundOption.bAmbientVolume) return;
		
			// Ambient
			sndFileName = "";
			for (int i=0; i<musicDataStorage.ambientDatas.Length; i++) {
				if (musicDataStorage.ambientDatas[i].Contains(point, bInstanceFlag) && (ambientPlayTimes[musicDataStorage.ambientDatas[i].index] + delayOverride(musicDataStorage.ambientDatas[i])) < Time.time) {
					sndIndex = musicDataStorage.ambientDatas[i].index;
					sndFileName = ambienceOverride(musicDataStorage.ambientDatas[i]);
					break;
				} else if (musicDataStorage.ambientDatas[i].Contains(point, bInstanceFlag)) {
					// intentionally stop same bgm from playing in a situation that two zones are overlapped
					sndFileName = "";
					break;
				}
			}
			
			if (sndFileName.Length > 0) {
				if ((ambientAudio.clip == null) || (!sndFileName.Contains(ambientName))) {
					// Keeps the same file from playing on both sources, except "none.ogg", which
					// fades ambience out.
					if (sndFileName == musicName && sndFileName != "none.ogg") {
						Debug.Log("ambientName == musicName --> return. " + musicName);
						return;
					}
					
					ambientName = sndFileName;
					ambientPlayTimes[sndIndex] = Time.time;
					StartCoroutine(FadeInNewAudio(ambientAudio, sndFileName, sndIndex));
				}
			}
		}
	}
	
	/// <summary>
	/// Coroutine that either fades a source out and clears it, for names containing "none", or
	/// loads songName, fades out over 0.5 s, swaps the clip, refreshes cooldowns and fades in over
	/// 1 s.
	/// </summary>
	IEnumerator FadeInNewAudio(AudioSource audioSource, string songName, int index) {
		if (musicDataStorage == null) yield break;
		
		float modVol = 1.0f;
		if (audioSource == musicAudio) {
			musicRunning = true;
			modVol = cnOption.soundOption.GetMusicVolume();
		}
		if (audioSource == ambientAudio) {
			ambientRunning = true;
			modVol = cnOption.soundOption.GetAmbientVolume();
		}
		
		if (songName.Contains("none") || songName == "none.ogg") {
			if (audioSource.clip && audioSource.isPlaying) {
				float i = 1.0f;
				for (int n = 0; n < 10; n++) {
					i -= 0.1f;
					audioSource.volume = modVol * i;
					yield return new WaitForSeconds(0.05f);
				}
				audioSource.Stop();
				audioSource.clip = null;
			}
		} else {
			AudioClip audioClip = audioSource.clip;
			if (AssetLoader.UseWWW()) {
				AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
				// Names containing "^" load through the FFRSound^Bgm^ path; others, and the
				// non-WWW load, use bgm/.
				yield return AssetLoader.RequestLoad((songName.Contains("^") ? "FFRSound^Bgm^" + songName : "bgm/" + songName), typeof(AudioClip), resultHolder);
				audioClip = (AudioClip) resultHolder.result;
				resultHolder = null;
			} else {
				audioClip = AssetLoader.Load("bgm/" + songName, typeof(AudioClip), true, false, true) as AudioClip;
			}

			// A failed load waits one frame and continues, leaving the source stopped with no
			// clip.
			if (audioClip == null)
				yield return 0;
			
			bool needFading = false;
			// Only an ambient source already holding a clip whose name appears in songName skips
			// the fade; music always fades.
			if (!audioSource || !audioSource.clip || audioSource != ambientAudio || !songName.Contains(audioSource.clip.name)) {
				needFading = true;
				
				// 서서히 감소
				for (int n = 0; n < 10; n++) {
					currentVolumeModifier -= 0.1f;
					audioSource.volume = modVol * currentVolumeModifier;
					yield return new WaitForSeconds(0.05f);
				}
				audioSource.volume = 0.0f;
			}
			
			audioSource.Stop();
			audioSource.clip = audioClip;
			
			if (audioClip) {
				audioSource.Play();
			}

			// Clears every music cooldown, then writes the new end time to index and to each zone
			// whose fileName contains songName, so zones sharing a track don't restart it.
			if (audioSource == musicAudio && audioClip != null) {
				//다른것들 초기화
				for(int n=0; n<musicDataStorage.musicDatas.Length; n++)
				{
					musicPlayTimes[n] = float.NegativeInfinity;
				}
				float musicEndTime = Time.time + audioClip.length;
				if (index >= 0) musicPlayTimes[index] = musicEndTime;
				
				for(int n=0; n<musicDataStorage.musicDatas.Length; n++) {
					if(musicDataStorage.musicDatas[n].fileName.Contains(songName)) {
						musicPlayTimes[musicDataStorage.musicDatas[n].index] = musicEndTime;
					}
				}
			}
			
			if (audioSource == ambientAudio && audioClip != null) {
				//다른것들 초기화
				for(int n=0; n<musicDataStorage.ambientDatas.Length; n++)
				{
					ambientPlayTimes[n] = float.NegativeInfinity;
				}
				// Assumes index is non-negative; LoadSoundByCoordinate starts ambient fades only
				// from a matched zone.
				ambientPlayTimes[index] = Time.time + audioClip.length;
				
				for(int n=0; n<musicDataStorage.ambientDatas.Length; n++) {
					if(musicDataStorage.ambientDatas[n].fileName.Contains(songName)) {
						ambientPlayTimes[musicDataStorage.ambientDatas[n].index] = ambientPlayTimes[index];
					}
				}
			}
			
			if (needFading) {
				// 서서히 증가
				for (int n = 0; n < 10; n++) {
					currentVolumeModifier += 0.1f;
					audioSource.volume = modVol * currentVolumeModifier;
					yield return new WaitForSeconds(0.1f);
				}
			}
			
			audioSource.volume = modVol;
			audioClip = null;
		}
		
		if (audioSource == musicAudio) {
			musicRunning = false;
			modVol = cnOption.soundOption.GetMusicVolume();
		}
		
		if (audioSource == ambientAudio) {
			ambientRunning = false;
			modVol = cnOption.soundOption.GetAmbientVolume();
		}
		
		audioSource.volume = modVol;
	}

	/// <summary>
	/// Default file-name hook; DefaultSoundDataDelay likewise returns the entry's delay.
	/// </summary>
	public string DefaultSoundData(MusicDataStorage.SoundData soundData) {
		return soundData.fileName;
	}

	public static int DefaultSoundDataDelay(MusicDataStorage.SoundData soundData) {
		return soundData.delay;
	}
}
