/*
 * Fades a screen texture in, holds it, fades it out, and then destroys its object and, if
 * killTexture is set, the texture as well. The object is kept alive across scene loads for the
 * whole sequence. FadeInStep and FadeOutStep each advance the fade by one frame and choose the
 * next state, so state 1 repeats while fading in and state 4 while fading out. Both fades use
 * fadeLength, and waitLength is the hold at full opacity.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class RespawnFadeEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        /// <summary>
        /// Accumulated fade time. It is reset to zero before each fade.
        /// </summary>
        internal float elapsed;
        internal int initialAlpha;
        internal Color startColor;
        internal float fadeInValue;
        internal Color fadeInColor;
        internal int fullAlpha;
        internal Color fullColor;
        internal float fadeOutValue;
        internal Color fadeOutColor;
        internal int finalAlpha;
        internal Color finalColor;

        internal float fadeLength;
        internal float waitLength;
        internal bool killTexture;
        internal RespawnFade respawnFade;

        public RespawnFadeEnumerator(float fadeLength, float waitLength, bool killTexture, RespawnFade self_)
        {
            this.fadeLength = fadeLength;
            this.waitLength = waitLength;
            this.killTexture = killTexture;
            respawnFade = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    Object.DontDestroyOnLoad(respawnFade.gameObject);
                    initialAlpha = 0;
                    startColor = respawnFade.guiTexture.color;
                    // Starts fully transparent, whatever alpha the texture had.
                    startColor.a = initialAlpha;
                    respawnFade.guiTexture.color = startColor;
                    elapsed = 0f;
                    return FadeInStep();
                case 1:
                    return FadeInStep();
                case 2:
                    return Yield(3, new WaitForSeconds(waitLength));
                case 3:
                    elapsed = 0f;
                    return FadeOutStep();
                case 4:
                    return FadeOutStep();
                case 5:
                    // Destroy takes effect at the end of the frame, so the texture can still be
                    // reached on the next line.
                    Object.Destroy(respawnFade.gameObject);
                    if (killTexture)
                    {
                        Object.Destroy(respawnFade.guiTexture.texture);
                    }
                    Yield(6, null);
                    return false;
            }
            return false;
        }

        private bool FadeInStep()
        {
            // With fadeLength 1 and frames of 0.25 seconds, alpha runs 0.25, 0.5, 0.75, 1. The
            // next call takes the else path and moves on.
            if (elapsed < fadeLength)
            {
                elapsed += Time.deltaTime;
                // InverseLerp clamps to 0..1, so a final long frame that overshoots fadeLength
                // still gives alpha 1.
                fadeInValue = Mathf.InverseLerp(0f, fadeLength, elapsed);
                fadeInColor = respawnFade.guiTexture.color;
                fadeInColor.a = fadeInValue;
                respawnFade.guiTexture.color = fadeInColor;
                return Yield(1, null);
            }
            // If fadeLength is zero or less, the fade is skipped and the texture jumps straight to
            // full opacity.
            fullAlpha = 1;
            fullColor = respawnFade.guiTexture.color;
            fullColor.a = fullAlpha;
            respawnFade.guiTexture.color = fullColor;
            // State 2 starts the hold for waitLength on the following call.
            return Yield(2, null);
        }

        private bool FadeOutStep()
        {
            if (elapsed < fadeLength)
            {
                elapsed += Time.deltaTime;
                // The reversed bounds give 1 at elapsed 0 and 0 at fadeLength, so alpha falls as
                // time passes.
                fadeOutValue = Mathf.InverseLerp(fadeLength, 0f, elapsed);
                fadeOutColor = respawnFade.guiTexture.color;
                fadeOutColor.a = fadeOutValue;
                respawnFade.guiTexture.color = fadeOutColor;
                return Yield(4, null);
            }
            // The texture always ends fully transparent before it is destroyed.
            finalAlpha = 0;
            finalColor = respawnFade.guiTexture.color;
            finalColor.a = finalAlpha;
            respawnFade.guiTexture.color = finalColor;
            return Yield(5, null);
        }
    }
}
