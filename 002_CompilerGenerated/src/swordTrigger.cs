/*
 * Lets a sword hurt enemies and cut bushes only while armed. setDeadly arms it after half a second
 * and, when armed, runs the trail effect for 3 seconds before disarming. check runs on every
 * trigger contact with sound on, plays a random hit clip and broadcasts a message to the root of
 * whatever it hit.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

public class swordTrigger : MonoBehaviour
{
    public bool iamdeadly = false;

    public GameObject trailObject;

    public AudioClip[] sfxSwordhit;

    public virtual void Start()
    {
        trailObject.active = false;
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        check(other, true);
    }

    public virtual void check(object other, object sfx)
    {
        Transform rootTransform;
        int clipIndex;
        // Enemy hits send igothurt to every component under the hit object's root, so the collider
        // that was struck need not carry the receiver itself.
        if (iamdeadly && RuntimeServices.ToBool(RuntimeServices.Invoke(other, "CompareTag", new object[] { "enemy" })) && iamdeadly)
        {
            if (RuntimeServices.ToBool(sfx))
            {
                // Integer Random.Range excludes its upper bound, so with 3 clips the index is 0, 1
                // or 2.
                clipIndex = UnityEngine.Random.Range(0, sfxSwordhit.Length);
                audio.clip = sfxSwordhit[RuntimeServices.NormalizeArrayIndex(sfxSwordhit, clipIndex)];
                audio.Play();
            }

            rootTransform = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(RuntimeServices.GetProperty(other, "transform"), "root"), typeof(Transform));
            rootTransform.BroadcastMessage("igothurt", SendMessageOptions.DontRequireReceiver);
        }

        // Bushes get destroyMe instead, with the same sound and the same root lookup.
        if (RuntimeServices.ToBool(RuntimeServices.Invoke(other, "CompareTag", new object[] { "bush" })) && iamdeadly !=
            false)
        {
            if (RuntimeServices.ToBool(sfx))
            {
                clipIndex = UnityEngine.Random.Range(0, sfxSwordhit.Length);
                audio.clip = sfxSwordhit[RuntimeServices.NormalizeArrayIndex(sfxSwordhit, clipIndex)];
                audio.Play();
            }

            rootTransform = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(RuntimeServices.GetProperty(other, "transform"), "root"), typeof(Transform));
            rootTransform.BroadcastMessage("destroyMe", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Callers pass true to arm or false to disarm. The value takes effect only after the 0.5
    /// second delay, and an armed sword disarms itself 3 seconds later.
    /// </summary>
    public virtual IEnumerator setDeadly(object what)
    {
        yield return new WaitForSeconds(0.5f);
        iamdeadly = RuntimeServices.UnboxBoolean(what);
        // Yielding a plain value just pauses the coroutine for one frame.
        yield return iamdeadly;
        if (iamdeadly)
        {
            trailObject.particleEmitter.emit = true;
            trailObject.animation.Play();
            yield return new WaitForSeconds(3);
            trailObject.particleEmitter.emit = false;
            iamdeadly = false;
            yield return new WaitForSeconds(1);
            // The trail animation keeps playing for one second after emission stops, then is
            // stopped.
            trailObject.animation.Stop();
        }
    }

    public virtual void Main()
    {
    }
}
