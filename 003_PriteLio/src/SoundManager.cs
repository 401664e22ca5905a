/*
 * Keeps one audio manager alive across scenes and tracks which of its sources are playing. Awake
 * registers the first instance, destroys later copies, and collects the four named sources plus
 * the audioSources array, recording any already playing. A coroutine started in Start runs every
 * updateActiveInterval seconds. It drops stopped sources from the active list and picks the lobby
 * loop for the current scene and network state. Update lowers the pitch of active sources during
 * bullet time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SoundManager : MonoBehaviour
{
    public bool mute;
    public AudioSource[] audioSources;

    public AudioSource lobbyLoop;
    public AudioSource lobbyLoopWhilePlaying;
    public AudioSource userLoggedIn;
    public AudioSource userLoggedOut;

    public float updateActiveInterval = .3f;

    private List<AudioSource> allAudioSources = new List<AudioSource>();
    private List<AudioSource> activeAudioSources = new List<AudioSource>();

    #region Singleton
    private static SoundManager instance = null;
    public static SoundManager Instance { get { return instance; } }
    #endregion

    private static readonly JCsLogger log = new JCsLogger(typeof(SoundManager));

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // The return stops a duplicate from replacing the instance or registering its sources.
            DestroyImmediate(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);

        allAudioSources.Add(lobbyLoop);
        allAudioSources.Add(lobbyLoopWhilePlaying);
        allAudioSources.Add(userLoggedIn);
        allAudioSources.Add(userLoggedOut);

        // audioSources must be assigned; each element's isPlaying is read here.
        foreach (AudioSource source in audioSources)
        {
            allAudioSources.Add(source);

            // adds to active list if already expectedly playing on startup
            if (source.isPlaying)
            {
                activeAudioSources.Add(source);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(UpdateActiveAudioSources());
    }


    void Update()
    {
        if (LevelStatus.Instance != null)
        {
            // Pitch is only adjusted while timeScale is still above bulletTimeScale.
            if (LevelStatus.Instance.IsBulletTime && Time.timeScale > LevelStatus.Instance.bulletTimeScale)
            {
                foreach (AudioSource source in activeAudioSources)
                {
                    if (source != null) {
                        print("BULLET TIME PITCH CHANGE FOR " + source.name + " to " + Time.timeScale);
                        // Halves the slowdown: a timeScale of 0.5 gives 1 - 0.5/2 = 0.75.
                        source.pitch = 1 - ((1 - Time.timeScale) / 2);
                    }
                }
            }
        }
    }

    //checks everything and updates the active list
    public IEnumerator UpdateActiveAudioSources()
    {
        while (true)
        {
            // Stopped sources are gathered first because removing from activeAudioSources inside
            // its own foreach would throw.
            List<AudioSource> stoppedAudioSources = new List<AudioSource>();

            foreach (AudioSource source in activeAudioSources)
            {
                if (source != null)
                {
                    // While muted, each poll stops active sources, and Play refuses to start new
                    // ones, so the active list empties.
                    if (mute)
                        source.Stop();

                    if (!source.isPlaying)
                        stoppedAudioSources.Add(source);
                }
            }

            foreach (AudioSource stopSource in stoppedAudioSources)
                activeAudioSources.Remove(stopSource);


            CheckLobbyBackgroundSound();

            yield return new WaitForSeconds(updateActiveInterval);
        }
    }

    void CheckLobbyBackgroundSound()
    {
        // Scene index 0 is treated as the lobby, and any other level silences both lobby loops.
        if (Application.loadedLevel > 0)
        {  // IN GAME
            if (lobbyLoopWhilePlaying.isPlaying || lobbyLoop.isPlaying)
            {
                Stop(lobbyLoop);
                Stop(lobbyLoopWhilePlaying);
            }
            return; // DONE: END METHOD
        }


        // IN LOBBY BELOW - << RETURN IF IN GAME
        if (StartupGUI.Instance.IsServerReady || !GameData.Instance.IsNetworkActive)
        {
            // Returns only when lobbyLoop alone is playing. Otherwise lobbyLoop is started and the
            // other loop is stopped.
            if (!lobbyLoopWhilePlaying.isPlaying && lobbyLoop.isPlaying)
                return; // DONE start if not already playing

            Play(lobbyLoop);
            Stop(lobbyLoopWhilePlaying);
        }
        else // NOT SERVER READY and NETWORKING IS ON (in lobby waiting to connect)
        {
            if (lobbyLoopWhilePlaying.isPlaying && !lobbyLoop.isPlaying)
                return;

            Play(lobbyLoopWhilePlaying);
            Stop(lobbyLoop);
        }
    }


    public void Play(AudioSource sound)
    {
        // On a standalone server or while muted, nothing plays and the active list is unchanged.
        if (!GameData.Instance.IsStandaloneServer && !this.mute)
        {
            sound.Play();
            if (!activeAudioSources.Contains(sound))
            {
                activeAudioSources.Add(sound);
            }
        }
    }

    public void Stop(AudioSource sound)
    {
        // Stop ignores mute, so sounds can still be stopped while muted. It does nothing on a
        // standalone server.
        if (!GameData.Instance.IsStandaloneServer)
        {
            sound.Stop();
            if (activeAudioSources.Contains(sound))
            {
                activeAudioSources.Remove(sound);
            }
        }
    }

}
