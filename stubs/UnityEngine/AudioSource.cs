// Stand-in for the Unity engine (the host): AudioSource, keeping the values that are set and simulating nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Plays nothing; a clip counts as playing until its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, rolloffFactor = 1f, minVolume, maxVolume = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f;
        public bool loop, playOnAwake = true, mute, ignoreListenerVolume;
        private float startedAt = -1f;
        public float time { get { return isPlaying ? Time.time - startedAt : 0f; } set { startedAt = Time.time - value; } }
        public bool isPlaying { get { return startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length); } }
        public void Play() { startedAt = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { startedAt = -1f; }
        public void Pause() { startedAt = -1f; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
