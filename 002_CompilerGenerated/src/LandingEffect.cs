/*
 * Estimates the object's velocity each frame from its change in position and keeps a smoothed copy
 * of it. When the smoothed velocity points downward and the measured velocity suddenly departs
 * from it below a height limit, it emits particles and plays a step or stomp sound scaled by the
 * size of that change. Awake seeds the last position and the cooldown, and LateUpdate then
 * compares against and updates the last position every frame.
 */
using UnityEngine;

[System.Serializable]
public class LandingEffect : MonoBehaviour
{
    public ParticleEmitter emitter;
    public float moveSharpness = 0.0f;
    public float maxHeight = 0.0f;
    public float minDownSpeed = 0.0f;
    public float medDownSpeed = 0.0f;
    public float stompDownSpeed = 0.0f;
    public float minDifference = 0.0f;
    public float maxDifference = 0.0f;
    public float minTime = 0.0f;
    public AudioClip stompSound;
    public AudioClip stepSound;
    private float nextTime = 0.0f;
    private Vector3 lastPos = new Vector3();
    private Vector3 myVelocity = new Vector3();
    
    public LandingEffect()
    {
        this.InitializeDefaults();
    }
    
    public void Awake()
    {
        this.lastPos = this.transform.position;
        // The first effect cannot fire until minTime has passed after Awake.
        this.nextTime = UnityEngine.Time.time + this.minTime;
    }
    
    public void LateUpdate()
    {
        // A zero frame time, as when paused, would divide by zero below.
        if (UnityEngine.Time.deltaTime == 0.0f)
        {
            return;
        }
        Vector3 groundVelocity = (this.transform.position - this.lastPos) / UnityEngine.Time.deltaTime;
        // Lerp clamps its factor to 1, so when deltaTime * moveSharpness is 1 or more the smoothed
        // velocity jumps straight to the measured one.
        this.myVelocity = Vector3.Lerp(this.myVelocity, groundVelocity, UnityEngine.Time.deltaTime * this.moveSharpness);
        // A sudden stop on landing leaves the smoothed velocity still moving down while the
        // measured one is near zero, making this gap large.
        float difference = (groundVelocity - this.myVelocity).magnitude;
        if (this.myVelocity.y * -1 > this.minDownSpeed && difference > this.minDifference && !(UnityEngine.Time.time < this.nextTime) && !(this.transform.position.y > this.maxHeight))
        {
            this.nextTime = UnityEngine.Time.time + this.minTime;
            // For example, a difference of 3 with maxDifference 10 gives loudness 0.3.
            float loudness = difference / this.maxDifference;
            if (this.emitter)
            {
                // The particle count is a random value between the emitter's minimum and maximum
                // emission, scaled by loudness and rounded, and the checked conversion throws if
                // it does not fit in an int.
                this.emitter.Emit(checked((int) UnityEngine.Mathf.Round(UnityEngine.Random.Range(this.emitter.minEmission, this.emitter.maxEmission) * loudness)));
            }
            // Loudness above 1/7 plays the stomp at full volume, so 0.3 gives 2.1 and a stomp,
            // while 0.1 plays the step at volume 0.1.
            if (loudness * 7 > 1)
            {
                this.audio.PlayOneShot(this.stompSound);
            }
            else
            {
                this.audio.PlayOneShot(this.stepSound, loudness);
            }
        }
        // This runs every frame, not only when an effect fires, so each velocity measurement
        // covers exactly one frame.
        this.lastPos = this.transform.position;
    }
    
    public void Main()
    {
    }
    
    internal void InitializeDefaults()
    {
        this.moveSharpness = 0.0f;
        this.maxHeight = 0.0f;
        this.minDownSpeed = 0.0f;
        this.medDownSpeed = 0.0f;
        this.stompDownSpeed = 0.0f;
        this.minDifference = 0.0f;
        this.maxDifference = 0.0f;
        this.minTime = 0.0f;
        this.nextTime = 0.0f;
    }
}
