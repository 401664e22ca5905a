/*
 * Destroys its object ttime seconds after Start; splashNormal plays the normalSplash clip through
 * the object's audio source before then.
 */
using UnityEngine;

public class splasherOut_destroyTimed : MonoBehaviour
{
    public int ttime = 2;

    public AudioClip normalSplash;

    public virtual void Start()
    {
        Destroy(gameObject, ttime);
    }

    public virtual void splashNormal()
    {
        audio.clip = normalSplash;
        audio.Play();
    }

    public virtual void Main()
    {
    }
}
