/*
 * Keeps music playing across scene loads. The first call keeps the player alive through loads and
 * turns off looping. Each pass then picks a random clip, plays it and waits for the clip's length
 * before picking again. If the chosen entry is null, the routine waits one frame and picks again.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class MusicPlayRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal MusicPlayer musicPlayer;

        public MusicPlayRoutine(MusicPlayer self_)
        {
            musicPlayer = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    Object.DontDestroyOnLoad(musicPlayer);
                    // Looping is off because each clip plays once and the routine chooses the
                    // next.
                    musicPlayer.audio.loop = false;
                    break;
                case 1:
                case 2:
                    break;
                default:
                    return false;
            }
            AudioClip[] clips = musicPlayer.clips;
            // The integer form of Random.Range excludes its upper bound. With three clips, the
            // index is 0, 1 or 2, and the same clip can be picked twice in a row.
            musicPlayer.audio.clip = clips[RuntimeServices.NormalizeArrayIndex(clips, Random.Range(0, musicPlayer.clips.Length))];
            musicPlayer.audio.Play();
            if (musicPlayer.audio.clip)
            {
                return Yield(1, new WaitForSeconds(musicPlayer.audio.clip.length));
            }
            // A null clip has no length to wait on, so the routine retries on the next frame.
            return Yield(2, null);
        }
    }
}
