/*
 * Runs tweens as coroutines on the shared MonoBehaviour. Each frame, elapsed time grows by the
 * frame delta and is clamped to 0..1. The result is eased, lerped and passed to a callback. At the
 * end the exact end value is set and the completion callback runs. A shared string-keyed registry
 * (Cached.TweeningObjects) tracks active tweens. It makes keyed float-based tweens refuse to start
 * while their key is registered, and it stops looping tweens once their key is removed. Yoyo loops
 * swap the endpoints after each cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CnTweenHandler : CnBehaviour
{
    #region Callbacks
    public delegate void FloatCallback(float value);
    public delegate void RectCallback(Rect value);
    public delegate float EaseFunction(float t);
    public delegate void SimpleCallback();
    public delegate void MaterialCallback(Material _material, float value);
    #endregion
    #region TweenObjects

    /// <summary>
    /// Adding a key that is already registered is ignored, so each key is stored once.
    /// </summary>
    public void AddTweeningObject(string key)
    {
        if (IsExistTweeningObject(key)) return;

        Cached.TweeningObjects.Add(key, true);
    }

    public void RemoveTweeningObject(string key)
    {
        if (!IsExistTweeningObject(key)) return;
        Cached.TweeningObjects.Remove(key);
    }

    public bool IsExistTweeningObject(string key)
    {
        return Cached.TweeningObjects.ContainsKey(key);
    }

    /// <summary>
    /// Keys are copied into a list first so the dictionary is not changed while being enumerated.
    /// The final Clear empties it even if removal threw partway. Looping tweens then stop at their
    /// next key check.
    /// </summary>
    public void ClearTweeningObjects()
    {
        try
        {
            List<string> listKey = new List<string>(Cached.TweeningObjects.Keys);

            foreach (string key in listKey)
            {
                RemoveTweeningObject(key);
            }
        }
        catch (Exception exception)
        {
            Logger.LogError("ClearTweeningObjects = " + exception);
        }
        Cached.TweeningObjects.Clear();
    }
    #endregion

    public void TweenRect(RectCallback onUpdate, Rect start, Rect end, float duration, EaseFunction ease, 
        SimpleCallback onComplete = null, LoopType loopType = LoopType.None)
    {
        // No key is passed, so the routine's default key is used. Unlike TweenRoutine, this
        // routine does not refuse to start when that key is already registered.
        Cached.MonoBehaviour.StartCoroutine(TweenRectRoutine(duration, onUpdate, start, end, ease, onComplete, loopType));
    }

    private IEnumerator TweenRectRoutine(float duration, RectCallback onUpdate, Rect start, Rect end, EaseFunction ease, 
        SimpleCallback onComplete, LoopType loopType, string _tweenKey = "")
    {
        AddTweeningObject(_tweenKey); // Make sure it's registered for cancellation
        do
        {
            float elapsedTime = 0f;

            // Example: duration 2 and deltaTime 0.5 give t = 0.25, 0.5, 0.75 and 1.0. With a
            // duration of 0 or less the loop is skipped and only the end value is reported.
            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                float t = Mathf.Clamp01(elapsedTime / duration);
                float easedT = ease(t);

                Rect interpolatedRect = new Rect(
                    Mathf.Lerp(start.x, end.x, easedT),
                    Mathf.Lerp(start.y, end.y, easedT),
                    Mathf.Lerp(start.width, end.width, easedT),
                    Mathf.Lerp(start.height, end.height, easedT)
                );

                onUpdate(interpolatedRect);
                yield return null;
            }
            // Reports the exact end value even when the ease function does not return exactly 1 at
            // t = 1.
            onUpdate(end);
            onComplete?.Invoke();

            if (loopType == LoopType.Yoyo)
            {
                Rect temp = start;
                start = end;
                end = temp;
            }
            // This is the only cancellation point, checked after each full cycle. With
            // LoopType.None the do-while exits after one pass and the key is removed at the end.
            if (!IsExistTweeningObject(_tweenKey))
            {
                // Stop the tween if its key is not active
                yield break;
            }
        }
        while (loopType != LoopType.None);
        RemoveTweeningObject(_tweenKey);
    }


    private IEnumerator TweenRoutine(float duration, FloatCallback onUpdate, float start, float end, EaseFunction ease, SimpleCallback onComplete, LoopType loopType, string _tweenKey = "")
    {
        float currentStart = start;
        float currentEnd = end;

        // A second tween using a registered key, including two unkeyed calls running together,
        // exits without ever calling onUpdate or onComplete.
        if (IsExistTweeningObject(_tweenKey)) yield break; // Prevent duplicate tweening
        AddTweeningObject(_tweenKey); // Make sure it's registered for cancellation

        // The key is rechecked before each cycle, so removing it ends a Normal or Yoyo loop before
        // the next cycle. A cycle already in progress still runs to its end.
        while (IsExistTweeningObject(_tweenKey))
        {
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                float t = Mathf.Clamp01(elapsedTime / duration);
                float easedT = ease(t);
                float currentValue = Mathf.Lerp(currentStart, currentEnd, easedT);

                onUpdate(currentValue);

                yield return new WaitForEndOfFrame();
            }

            onUpdate(currentEnd);
            onComplete?.Invoke();

            // Removing the key here lets the same key start a new tween later.
            if (loopType == LoopType.None) // Exit if looping is off
            {
                RemoveTweeningObject(_tweenKey);
                yield break;
            }
            if (loopType == LoopType.Yoyo)
            {
                (currentStart, currentEnd) = (currentEnd, currentStart); // Swap values for "ping-pong"
            }

            yield return new WaitForEndOfFrame(); // Delay before next loop cycle
        }
    }

    /// <summary>
    /// Tweens a single float value over a specified duration using an easing function.
    /// </summary>
    public void TweenFloat(FloatCallback onUpdate, float start, float end, float duration, EaseFunction ease, SimpleCallback onComplete = null,
        LoopType loopType = LoopType.None, string _tweenKey = "")
    {
        Cached.MonoBehaviour.StartCoroutine(TweenRoutine(duration, onUpdate, start, end, ease, onComplete, loopType, _tweenKey));
    }

    /// <summary>
    /// Tweens a GameObject's position in 3D.
    /// </summary>
    public void TweenPosition(GameObject obj, Vector3 end, float duration, EaseFunction ease,
        SimpleCallback onComplete = null, LoopType loopType = LoopType.None, string _tweenKey = "")
    {
        Vector3 start = obj.transform.position;
        // The callback receives eased progress from 0 to 1, not a coordinate. Vector3.Lerp maps it
        // between the position captured at the call and end. Yoyo therefore swaps 0 and 1 and
        // moves back to the captured start, while Normal jumps back to it each cycle.
        Cached.MonoBehaviour.StartCoroutine(TweenRoutine(duration, t => obj.transform.position = Vector3.Lerp(start, end, t),
            0f, 1f, ease, onComplete, loopType, _tweenKey));
    }

    /// <summary>
    /// Tweens the color of an object over a specified duration.
    /// </summary>
    public void TweenColor(Renderer renderer, Color end, float duration, EaseFunction ease, SimpleCallback onComplete = null,
        LoopType loopType = LoopType.None, string _tweenKey = "")
    {
        // A null material aborts before any coroutine starts or any key is registered.
        if (renderer.material == null)
        {
            Debug.LogWarning("Renderer material is null. Tween aborted.");
            return;
        }

        // The start color is captured once, so every cycle lerps between this color and end.
        Color start = renderer.material.color;
        Cached.MonoBehaviour.StartCoroutine(TweenRoutine(duration, t => renderer.material.color = Color.Lerp(start, end, t), 
            0f, 1f, ease, onComplete, loopType, _tweenKey));
    }

    /// <summary>
    /// Unified tween routine for Outline Width on materials
    /// </summary>
    /// <param name="material">Material whose outline width is tweened</param>
    /// <param name="start">Start value</param>
    /// <param name="end">End value</param>
    /// <param name="duration">Duration of the tween</param>
    /// <param name="ease">Easing function</param>
    /// <param name="loopType">Looping behavior for the tween</param>
    /// <param name="tweenKey">Unique key for this tween, to prevent multiple tweens</param>

    public IEnumerator TweenMaterialRoutine(Material material, float start, float end, float duration, EaseFunction ease, LoopType loopType, string tweenKey)
    {
        float currentStart = start;
        float currentEnd = end;

        // Returns before registering the key, so a missing material leaves the registry untouched.
        if (!material)
        {
            Logger.LogError("material == null");
            yield break;
        }

        // Prevent multiple tweens on the same property using the object key
        if (IsExistTweeningObject(tweenKey)) yield break;
        AddTweeningObject(tweenKey);

        do
        {
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                float t = Mathf.Clamp01(elapsedTime / duration);
                float easedT = ease(t);
                float currentValue = Mathf.Lerp(currentStart, currentEnd, easedT);

                // Writes the shader float property named _Outline each frame.
                material.SetFloat("_Outline", currentValue);

                yield return new WaitForEndOfFrame();
            }
            material.SetFloat("_Outline", currentEnd);

            if (loopType == LoopType.Yoyo)
            {
                float temp = currentStart;
                currentStart = currentEnd;
                currentEnd = temp;
            }
            Logger.LogWarning("Tweening: "+material.GetInstanceID());
            // As with rect tweens, removing the key is noticed only after a full cycle has
            // finished.
            if (!IsExistTweeningObject(tweenKey))
            {
                Logger.LogError("Material destroyed, tween ended: "+tweenKey);
                yield break;
            }

            yield return new WaitForEndOfFrame();

        } while(loopType != LoopType.None);
        RemoveTweeningObject(tweenKey);
    }
    /// <summary>
    /// None runs one cycle. Normal repeats start to end each cycle. Yoyo alternates direction every
    /// cycle.
    /// </summary>
    public enum LoopType
    {
        None,
        Normal,
        Yoyo
    }
}
