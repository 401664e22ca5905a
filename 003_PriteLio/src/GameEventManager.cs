/*
 * Keeps one seasonal theme active for the game at a time. Init stores a host behaviour and starts
 * a coroutine that fetches an event name from a server file. ActivateEvent maps that name to a
 * registered type, disables any running event, and then creates and enables the new one. All state
 * is static and shared, and event switches run their coroutines on the stored host, so Init must
 * run first. DisableEvent clears the event and, when a music controller is set, restores the
 * default sound.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class GameEventManager {
	static string file = "themedEvent.php";
	static IGameEvent currentEvent = null;
	static Dictionary<string, Type> eventTypes = new Dictionary<string, Type>() {
		{ "halloween", typeof( HalloweenEvent ) },
		{ "knishmas", typeof( KnishmasEvent ) },
	};
	static MusicController musicController = null;
	static MonoBehaviour hostBehaviour = null;
	static string activeEventName;

	public static void Init( MonoBehaviour host ) {
		Logger.LogWarning( "GameEventManager INIT!" );
		// Repeat calls return here, so only the first host is kept and the server is queried once.
		if( hostBehaviour != null ) {
			return;
		}
		
		hostBehaviour = host;
		hostBehaviour.StartCoroutine( CheckCurrentEvent() );
	}

	public static IGameEvent GetEvent() {
		return currentEvent;
	}

	static void InitEventMusic() {
	}

	static IEnumerator CheckCurrentEvent() {
		string url = "http://" + ResourceLocator.GetAddress() + "/" + file;

		WWW www = new WWW( url );
		yield return www;
		
		if( www.data != null ) {
			//ensure that if a new event is added, players won't see an error
			//because the file changed to point to the new themedEvent
			string eventName = www.data.ToLower();
			yield return hostBehaviour.StartCoroutine( ActivateEvent( eventName ) );
		}
	}

	public static IEnumerator DisableEvent() {
		if( currentEvent != null ) {
			yield return hostBehaviour.StartCoroutine( currentEvent.Disable() );
		}

		currentEvent = null;

		//restore default sound
		if( musicController != null ) {
			musicController.musicOverride = musicController.DefaultSoundData;
			musicController.ambienceOverride = musicController.DefaultSoundData;
			musicController.delayOverride = OverrideSoundDelay;
			musicController.ResetAmbientSound();
		}
	}

	public static IEnumerator ActivateEvent( string name ) {
		// A null name re-applies the last activated event; if none was stored, nothing happens.
		if( name == null && activeEventName == null ) {
			yield break;
		} else if( name == null ) {
			name = activeEventName;
		}

		if( currentEvent != null ) {
			yield return hostBehaviour.StartCoroutine( DisableEvent() );
		}

		name = name.ToLower(); //names are expected to be lowercase
		// Only the text before the first comma selects the event. For example,
		// "halloween,eventsound" splits into "halloween" and "eventsound", and the second part is
		// then checked for the sound flag.
		string[] parts = name.Split( "," [ 0 ] );
		name = parts[ 0 ];
		// An unknown name stops here after any previous event was already disabled, so no event
		// stays active.
		if( !eventTypes.ContainsKey( name ) ) {
			yield break;
		}

		activeEventName = name;
		currentEvent = ( IGameEvent )Activator.CreateInstance( eventTypes[ name ] );
		yield return hostBehaviour.StartCoroutine( currentEvent.Enable() );

		if( parts.Length > 1 && parts[ 1 ] == "eventsound" ) {
			InitEventMusic();
		}
	}

	static string OverrideMusic( MusicDataStorage.SoundData soundData ) {
		// Keeps the original file when there is no event, the instance flag is set, the file is
		// "none.ogg", or the name contains the main theme or icespire.
		if( currentEvent != null && !soundData.GetInstanceFlag() && soundData.fileName != "none.ogg" && !soundData.fileName.ToLower().Contains( "main theme" ) && !soundData.fileName.ToLower().Contains( "icespire.ogg" ) ) {
			return "FFRSound^Bgm^" + currentEvent.GetSoundTrack();
		}
		return soundData.fileName;
	}

	static string OverrideAmbience( MusicDataStorage.SoundData soundData ) {
		if( currentEvent != null && !soundData.GetInstanceFlag() && soundData.fileName != "none.ogg" && !soundData.fileName.ToLower().Contains( "ambient icespire.ogg" ) ) {
			return "FFRSound^Amb^" + currentEvent.GetAmbienceTrack();
		}
		return soundData.fileName;
	}

	static int OverrideSoundDelay( MusicDataStorage.SoundData soundData ) {
		// Caps the delay at 120, so 300 becomes 120 while 45 stays 45.
		return Math.Min( 120, soundData.delay );
	}
}
