/*
 * Keeps audio settings without making sound: Play only sets the playing flag when a clip is set,
 * and one-shot and at-point calls do nothing.
 */
using System.Collections.Generic;
using System.Collections;
// Stand-in for the Unity engine (the host): AudioSource, keeping the values that are set and simulating nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float maxVolume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float time;
        public float minDistance = 1;
        public float maxDistance = 500;
        public float rolloffFactor = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; time = 0; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        private float startedAt = -1f;
    }
}
