/*
 * Draws a cluster of short-lived bolts from this object with one LineRenderer and sprays particles
 * where they strike. Awake picks how many bolts there are and gives each one an anchor, a
 * direction, a drift velocity, a lifetime and a reach, then starts KillLater. Each Update lets the
 * object wander, moves every live bolt's direction, raycasts it and appends an out-and-back chain
 * of jittered vertices for each hit. The whole line is rebuilt every frame, and all per-bolt
 * arrays share one index and are sized once in Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using CompilerGenerated;

[Serializable]
public class Lightning : MonoBehaviour
{
    /// <summary>
    /// Shared by every bolt; its vertex list is cleared and rebuilt each Update, and its material's
    /// texture scale tracks the total drawn length.
    /// </summary>
    public LineRenderer line;

    public ParticleEmitter[] particleEffects;

    /// <summary>
    /// Once false, a bolt is drawn only while its anchor sits more than 0.1 units from this object,
    /// so bolts die out as they re-anchor.
    /// </summary>
    public bool emit = true;

    public bool stopOnNoParent;

    public float myRandomMovement;

    public float followAmount;

    public float countMin;

    public float countMax;

    public float lifetimeMin;

    public float lifetimeMax;

    /// <summary>
    /// Weight of this object's local down added to each bolt's random direction; larger values bend
    /// the bolts downward.
    /// </summary>
    public float downProbability;

    public float minVelocity;

    public float maxVelocity;

    public float rangeMin;

    public float rangeMax;

    public float vertexDistance;

    public float vetexWander;

    /// <summary>
    /// Drawn length per texture repeat: the total length divided by this gives the horizontal
    /// texture scale.
    /// </summary>
    public float textureStretch;

    public float particleHitNormalVelocity;

    private Vector3 myVelocity;

    private Vector3 myAcceleration;

    private int count = 0;

    private Vector3[] positions;

    private Vector3[] directions;

    private Vector3[] velocities;

    private float[] lifetimes;

    private float[] ranges;

    private RaycastHit hit;

    public void Awake()
    {
        // The float-to-int cast truncates, so countMin 2 and countMax 5 give 2 to 4 bolts.
        this.count = (int)UnityEngine.Random.Range(this.countMin, this.countMax);
        this.positions = new Vector3[this.count];
        this.directions = new Vector3[this.count];
        this.velocities = new Vector3[this.count];
        this.lifetimes = new float[this.count];
        this.ranges = new float[this.count];
        int i = 0;
        while (i < this.count)
        {
            this.positions[i] = this.transform.position;
            Vector3 vector = UnityEngine.Random.insideUnitSphere;
            // Directions are not normalized; downProbability 1 adds a full unit of local down to a
            // vector from inside the unit sphere.
            vector += this.transform.TransformDirection(Vector3.down) * this.downProbability;
            this.directions[i] = vector;
            // The drift velocity points roughly against the start direction, so a bolt's aim
            // swings back through and past where it began.
            this.velocities[i] = (-vector + UnityEngine.Random.insideUnitSphere) * UnityEngine.Random.Range(this.minVelocity, this.maxVelocity);
            this.lifetimes[i] = UnityEngine.Random.Range(this.lifetimeMin, this.lifetimeMax);
            this.ranges[i] = UnityEngine.Random.Range(this.rangeMin, this.rangeMax);
            i++;
        }
        this.StartCoroutine(this.KillLater());
    }

    public IEnumerator KillLater()
    {
        return new LightningRoutine(this).GetEnumerator();
    }

    public void Update()
    {
        Vector3 vector4 = default(Vector3);
        // When stopOnNoParent is set, losing the parent switches emission off, and nothing here
        // turns it back on.
        if (this.emit && this.stopOnNoParent && !this.transform.parent)
        {
            this.emit = false;
        }
        // Randomness is added to acceleration, not to position, so the object's own drift builds
        // up speed over time.
        this.myAcceleration += UnityEngine.Random.insideUnitSphere * this.myRandomMovement * UnityEngine.Time.deltaTime;
        this.myVelocity += this.myAcceleration * UnityEngine.Time.deltaTime;
        this.transform.position += this.myVelocity * UnityEngine.Time.deltaTime;
        float num = 0f;
        int num2 = 0;
        // Clearing the line first means bolts that miss or have expired leave no vertices this
        // frame.
        this.line.SetVertexCount(0);
        int i = 0;
        while (i < this.count)
        {
            // Lifetimes are never restored, so once a bolt reaches zero it stays skipped.
            this.lifetimes[i] -= UnityEngine.Time.deltaTime;
            if (this.lifetimes[i] > 0f)
            {
                if (this.emit || Vector3.Distance(this.positions[i], this.transform.position) > 0.1f)
                {
                    // The anchor snaps to this object's current position with a chance of
                    // followAmount per second; followAmount 5 at 0.02 s per frame gives about a
                    // 10% chance per frame.
                    if (this.followAmount * UnityEngine.Time.deltaTime > UnityEngine.Random.value)
                    {
                        this.positions[i] = this.transform.position;
                    }
                }
                this.directions[i] += this.velocities[i] * UnityEngine.Time.deltaTime;
                if (this.emit || Vector3.Distance(this.positions[i], this.transform.position) > 0.1f)
                {
                    Vector3 vector2 = this.positions[i];
                    Vector3 vector3 = this.directions[i];
                    if (Physics.Raycast(vector2, vector3, out this.hit, this.ranges[i]))
                    {
                        // Doubled because each hit is drawn out to the hit point and back again.
                        num += this.hit.distance * 2f;
                        // Number of interpolated points along the hit; distance 3 and
                        // vertexDistance 1 give 3. If it rounds to 0, only the anchor vertex is
                        // added.
                        float num5 = Mathf.Round(this.hit.distance / this.vertexDistance);
                        num2++;
                        int num6 = num2;
                        // Vertex layout for one bolt is the anchor at num6-1, then num5 points
                        // going out and num5 mirrored points coming back. With num2 at 0 and num5
                        // 3, num6 is 1, the anchor lands at 0, the pairs at 1/6, 2/5 and 3/4, and
                        // the next bolt begins at 7.
                        num2 = (int)(num2 + num5 * 2f);
                        this.line.SetVertexCount(num2);
                        this.line.SetPosition(num6 - 1, this.positions[i]);
                        int num7 = num6;
                        float num8 = (float)num6 + num5 * 2f;
                        int j = 0;
                        while (j < num5)
                        {
                            // t runs from 1/num5 up to 1, so the last pair sits at the hit point
                            // plus jitter.
                            float t = (float)(j + 1) / num5;
                            vector4 = Vector3.Lerp(this.positions[i], this.hit.point, t) + UnityEngine.Random.insideUnitSphere * this.vetexWander;
                            this.line.SetPosition(num7, vector4);
                            this.line.SetPosition((int)num8 - 1, vector4);
                            j++;
                            num7++;
                            num8 -= 1f;
                        }
                        ParticleEmitter[] array7 = this.particleEffects;
                        int k = 0;
                        int num9 = array7.Length;
                        while (k < num9)
                        {
                            if (array7[k])
                            {
                                // Emission rates are per second and are scaled by frame time;
                                // because the loop runs while l is below this float, 2.3 emits 3
                                // particles.
                                float num10 = UnityEngine.Random.Range(array7[k].minEmission * UnityEngine.Time.deltaTime, array7[k].maxEmission * UnityEngine.Time.deltaTime);
                                for (int l = 0; (float)l < num10; l++)
                                {
                                    // Each particle leaves along the hit normal at
                                    // particleHitNormalVelocity, plus a random spread of up to
                                    // half of rndVelocity either way on each axis.
                                    Vector3 b = this.hit.normal * this.particleHitNormalVelocity + new Vector3(UnityEngine.Random.Range(array7[k].rndVelocity.x * -1f / 2f, array7[k].rndVelocity.x / 2f), UnityEngine.Random.Range(array7[k].rndVelocity.y * -1f / 2f, array7[k].rndVelocity.y / 2f), UnityEngine.Random.Range(array7[k].rndVelocity.z * -1f / 2f, array7[k].rndVelocity.z / 2f));
                                    float size = UnityEngine.Random.Range(array7[k].minSize, array7[k].maxSize);
                                    float energy = UnityEngine.Random.Range(array7[k].minEnergy, array7[k].maxEnergy);
                                    // vector4 holds the last interpolated point, which is the hit
                                    // point with jitter.
                                    array7[k].Emit(vector4, b, size, energy, Color.white);
                                }
                            }
                            k++;
                        }
                    }
                }
            }
            i++;
        }
        float x = num / this.textureStretch;
        // Vector2 is a struct, so it is read, changed and assigned back for the new scale to take
        // effect.
        Vector2 mainTextureScale = this.line.renderer.material.mainTextureScale;
        mainTextureScale.x = x;
        this.line.renderer.material.mainTextureScale = mainTextureScale;
    }

    public void Main()
    {
    }
}
