/*
 * A particle emitter that simulates particles on the CPU and draws each one as a textured quad.
 * Start allocates the quad mesh buffers, fills a pool of reusable particle records and can fire an
 * opening burst. Update advances the simulation in steps of real time: it emits new particles,
 * then applies forces, damping, turbulence, orbit or spiral motion, size easing, trail following
 * and flipbook frames, and returns expired records to the pool. OnRenderObject reads the same
 * particle list and either draws quads with immediate GL calls when spawning from a mesh, or fills
 * the prebuilt mesh and draws it.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class FFRParticleSystem : CnBehaviour
{
    public int startBurstCount = 2;
    public bool emitOnStart = false;
    public bool emit = true;
    public bool billboard = true;
    public int maxParticles = 100;
    public float emissionRate = 10;         // particles per second
    public bool simulateInWorldSpace = true;
    public Material particleMaterial;
    public bool alwaysFaceCamera = false;
    public Vector3 ellipsoid = Vector3.one;
    public float minLifetime = 1.0f;
    public float maxLifetime = 2.0f;
    public float minSpeed = 0.5f;
    public float maxSpeed = 1.5f;
    /// <summary>
    /// Rotation values are in degrees, so this is degrees per second; it is either used as is or as
    /// a symmetric random range per axis.
    /// </summary>
    public Vector3 maxAngularVelocity = new Vector3(0, 0, 180);
    public bool oneShot = false;
    public bool autoDestruct = false;
    public bool animateSizeOverLifetime = true;
    public float startSize = 0.1f;
    /// <summary>
    /// Size reached at the midpoint of the eased lifetime; the size runs from startSize to this and
    /// then on to endSize.
    /// </summary>
    public float duringSize = 0.1f;
    public float damping = 0.0f; // fraction of velocity lost per second
    public Vector3 velocityDirection = new Vector3(0, 1, 0);
    public Vector3 randomVelocityAngles = Vector3.zero;
    public Vector3 constantForce = Vector3.zero;
    public bool forceInWorldSpace = true;
    public bool useRandomStartRotation = true;
    /// <summary>
    /// Full width of the random range on each axis, centred on zero, so 360 gives values from -180
    /// to 180.
    /// </summary>
    public Vector3 randomStartRotationRange = new Vector3(360, 360, 360);
    public Vector3 startRotation = Vector3.zero;
    public bool useFixedAngularVelocity = false;
    public bool useFlipbook = false;
    public int flipbookColumns = 4;
    public int flipbookRows = 4;
    public float flipbookFPS = 10f;
    public bool useTurbulence = false;
    public float turbulenceStrength = 1f;
    public float turbulenceFrequency = 0.5f;
    public bool useOrbit = false;
    public Vector3 orbitAxis = Vector3.up;
    public float orbitRadius = 0.5f;
    public float orbitSpeed = 180f; // degrees per second
    public bool useSpiralAroundMesh = false;
    public FFRParticleSpiralShapeType spiralShape;
    /// <summary>
    /// Chooses which local plane the spiral circles in; it stays Y until SetDominantAxis finds a
    /// mesh.
    /// </summary>
    private MeshSizeUtils.DominantAxis dominantLocalAxis = MeshSizeUtils.DominantAxis.Y;
    /// <summary>
    /// Filled only by SetDominantAxis when spiralling with an assigned meshFilter; while it stays
    /// zero the spiral's vertical shift is zero.
    /// </summary>
    Vector3 meshSize = Vector3.zero;
    public float spiralRadius = 0.5f;
    public float spiralSpeed = 180f; // turns over the particle's lifetime
    public float spiralGrowth = 0.2f; // particles expand outward slightly
    public float spiralHeight = 1.0f;    // total vertical travel
    public float endSize = 0.0f;
    public FFRParticleEasingMode sizeEasing = FFRParticleEasingMode.Linear;
    public bool useVelocityOverride = false;
    public float velocitySpread = 0f;
    public bool allowZeroVelocity = false;
    public bool useTrails = false;
    public Material trailMaterial;
    public float trailWidth = 0.1f;
    public float trailLifetime = 0.4f;
    public float trailChance = 1f; // probability [0f - 1f] to spawn trail
    public bool trailRespectParticleColor = true;
    public FFRParticleColorGradient trailColor = new FFRParticleColorGradient();
    public FFRParticleColorGradient colorGradient = new FFRParticleColorGradient();

    float updateInterval = 1f / 65f;   // ~65 updates per second

    private float lastUpdateTime;
    /// <summary>
    /// Real time gathered since the last simulation step; it is consumed whole once it reaches
    /// updateInterval.
    /// </summary>
    private float accumulatedTime = 0f;
    /// <summary>
    /// Idle particle records; expired particles go back here and EmitParticle takes from here
    /// before allocating.
    /// </summary>
    private Queue<FFRParticleData> particlePool = new Queue<FFRParticleData>();
    /// <summary>
    /// Live particles in no fixed order, since Update removes expired ones by swapping the last
    /// element into their slot.
    /// </summary>
    private List<FFRParticleData> particles = new List<FFRParticleData>();
    /// <summary>
    /// Scratch array reused for every particle's corners in the GL drawing path.
    /// </summary>
    private readonly Vector3[] quadCorners = new Vector3[4];
    private Camera cam;
    /// <summary>
    /// Fractional count of particles owed by emissionRate; each whole unit becomes one emission.
    /// </summary>
    private float emitTimer = 0f;
    private bool hasBurst = false;
    public bool spawnFromMesh = false;
    public MeshFilter meshFilter;
    int[] cachedTriangles;
    Vector3[] cachedVertices;
    private Mesh particleMesh;

    private Vector3[] meshVerts;
    private Vector2[] meshUVs;
    private Color[] meshColors;
    private int[] meshIndices;
    /// <summary>
    /// Number of vertices written by the previous mesh-path draw, used to clear leftovers when the
    /// particle count drops.
    /// </summary>
    private int liveVertCount;

    /// <summary>
    /// Buffers are sized once for the maxParticles value at the time of the call: 100 particles
    /// give 400 vertices and 600 indices. Each quad i uses vertices 4i to 4i+3 and two triangles
    /// (0,1,2) and (2,3,0), so particle 3 owns vertices 12 to 15 and indices 18 to 23.
    /// </summary>
    void InitMesh()
    {
        particleMesh = new Mesh();

        int maxVerts = maxParticles * 4;
        int maxIndices = maxParticles * 6;

        meshVerts = new Vector3[maxVerts];
        meshUVs = new Vector2[maxVerts];
        meshColors = new Color[maxVerts];
        meshIndices = new int[maxIndices];

        for (int i = 0; i < maxParticles; i++)
        {
            int v = i * 4;
            int t = i * 6;

            meshIndices[t + 0] = v + 0;
            meshIndices[t + 1] = v + 1;
            meshIndices[t + 2] = v + 2;

            meshIndices[t + 3] = v + 2;
            meshIndices[t + 4] = v + 3;
            meshIndices[t + 5] = v + 0;
        }
    }

    /// <summary>
    /// Takes the longest local axis from the assigned meshFilter, or from the first MeshFilter
    /// found in the children; when neither exists the previous axis is kept. The child search does
    /// not feed meshSize, which is set only for an assigned meshFilter.
    /// </summary>
    public void SetDominantAxis()
    {
        // Use either meshFilter or a local search
        if (meshFilter == null)
        {
            MeshFilter filter = gameObject.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
            if (filter != null)
                dominantLocalAxis = MeshSizeUtils.GetLongestLocalAxis(filter.gameObject);
        }
        else
        {
            dominantLocalAxis = MeshSizeUtils.GetLongestLocalAxis(meshFilter.gameObject);
        }

        if (useSpiralAroundMesh && meshFilter != null)
        {
            meshSize = MeshSizeUtils.GetAbsoluteWorldSize(meshFilter.gameObject);
        }

        Debug.Log("DOMINANT AXIS: " + dominantLocalAxis);
    }

    /// <summary>
    /// Copies the mesh's triangle and vertex arrays once so emission does not read them from the
    /// mesh for each particle; they are not refreshed if the mesh changes later, because
    /// EmitParticle re-caches only when they are null.
    /// </summary>
    void CacheMesh()
    {
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            cachedTriangles = meshFilter.sharedMesh.triangles;
            cachedVertices = meshFilter.sharedMesh.vertices;
        }
    }

    /// <summary>
    /// The pool gets maxParticles records up front, so in the usual case emission does not
    /// allocate. The burst loop ends after startBurstCount tries even when emit is false and
    /// nothing is added.
    /// </summary>
    public void AtStart()
    {
        for (int i = 0; i < maxParticles; i++)
            particlePool.Enqueue(new FFRParticleData());

        if (emitOnStart)
        {
            for (int i = 0; i < startBurstCount && particles.Count < maxParticles; i++)
                EmitParticle();
        }

        if (spawnFromMesh)
            CacheMesh();
    }

    /// <summary>
    /// Setting lastUpdateTime here keeps the first Update from seeing the whole time since startup
    /// as one step; the mesh buffers must exist before the first OnRenderObject.
    /// </summary>
    public override void Start()
    {
        emitTimer = 0f;
        lastUpdateTime = Time.realtimeSinceStartup;
        cam = Camera.main;
        InitMesh();
        AtStart();
    }

    /// <summary>
    /// Runs on Time.realtimeSinceStartup, so the simulation ignores Time.timeScale. With frames at
    /// 1/120 s, the first Update gathers 0.0083 s, below the 1/65 s interval, and returns; the
    /// second holds 0.0167 s and simulates that whole amount as one step.
    /// </summary>
    public override void Update()
    {
        float now = Time.realtimeSinceStartup;
        float actualDeltaTime = now - lastUpdateTime;
        lastUpdateTime = now;

        accumulatedTime += actualDeltaTime;

        if (accumulatedTime < updateInterval)
            return;

        float deltaTime = accumulatedTime;
        accumulatedTime = 0f;
        // Caps one step at 0.1 s, so a 0.5 s hitch advances particles by only 0.1 s and they slow
        // down instead of jumping.
        deltaTime = Mathf.Min(deltaTime, 0.1f);

        // In oneShot mode hasBurst is set after the first pass that has particles out, so the
        // steps before the first one (at 10 particles per second, several 1/65 s steps) still
        // build up emitTimer, and later passes never emit again.
        if (!oneShot || !hasBurst)
        {
            // At 10 particles per second and a 0.0167 s step, emitTimer gains 0.167, so one
            // particle comes out about every sixth step and the remainder carries over. While the
            // list is full the timer keeps growing, so freed slots are refilled in a burst; if
            // emit is false each pass still subtracts 1, so the loop ends.
            emitTimer += deltaTime * emissionRate;
            while (emitTimer >= 1f && particles.Count < maxParticles)
            {
                EmitParticle();
                emitTimer -= 1f;
            }
            if (oneShot && particles.Count > 0) hasBurst = true;
        }
        // Walking backwards makes the swap removal safe: the element moved into slot i has already
        // been updated this step, so none is skipped or updated twice.
        for (int i = particles.Count - 1; i >= 0; i--)
        {
            var p = particles[i];
            p.age += deltaTime;

            if (p.age >= p.lifetime)
            {
                // The trail is detached and faded to zero alpha before being destroyed.
                if (p.trailObject != null)
                {
                    p.trailObject.transform.parent = null;
                    FFRTrailSystem tsp = CnComponentManager.GetCnComponent<FFRTrailSystem>(p.trailObject);
                    if (tsp != null)
                        tsp.trailAlpha = 0;

                    GameObject.Destroy(p.trailObject);
                    p.trailObject = null;
                }
                // The record goes back to the pool and the last live particle fills its slot, so
                // removal costs the same however long the list is.
                particlePool.Enqueue(p);
                int last = particles.Count - 1;
                particles[i] = particles[last];
                particles.RemoveAt(last);
            }
            else
            {
                if (constantForce != Vector3.zero)
                {
                    // The force is in world space or rotated from local space by forceInWorldSpace
                    // alone, independent of simulateInWorldSpace.
                    Vector3 worldForce = forceInWorldSpace
                        ? constantForce
                        : transform.TransformDirection(constantForce);

                    p.velocity += worldForce * deltaTime;
                }

                if (damping > 0f)
                {
                    // Damping 2 over a 0.0167 s step keeps 96.7% of the speed; Clamp01 stops the
                    // particle instead of reversing it when damping times the step exceeds 1, as
                    // with damping 20 over a 0.1 s step.
                    p.velocity *= Mathf.Clamp01(1f - damping * deltaTime);
                }
                Vector3 movement = p.velocity * deltaTime;
                p.position += movement;

                if (p.trailObject != null)
                {
                    // The trail follows the position after plain motion here and is moved again
                    // further down after orbit and spiral changes, so that later write is the one
                    // it keeps.
                    p.trailObject.transform.position = simulateInWorldSpace
                   ? p.position
                   : transform.TransformPoint(p.position);
                }

                // Add 3D Noise Motion
                if (useTurbulence)
                {

                    // Each axis samples noise along a different coordinate with its own time
                    // offset so the three components vary separately, and subtracting 0.5 centres
                    // them near zero. The result changes velocity, so it moves the particle from
                    // the next step on.
                    var noiseVec = new Vector3(
                        Mathf.PerlinNoise(p.position.y * turbulenceFrequency, Time.time) - 0.5f,
                        Mathf.PerlinNoise(p.position.z * turbulenceFrequency, Time.time + 33.3f) - 0.5f,
                        Mathf.PerlinNoise(p.position.x * turbulenceFrequency, Time.time + 99.9f) - 0.5f
                    );

                    p.velocity += noiseVec * turbulenceStrength * deltaTime;
                }

                if (useOrbit)
                {
                    // The offset acts as a velocity of length orbitRadius whose direction turns by
                    // orbitSpeed degrees per second of age, so the particle traces a circle of
                    // radius orbitRadius divided by the turn rate in radians: 0.5 at 180 degrees
                    // per second gives about 0.16.
                    Vector3 orbitOffset = Quaternion.AngleAxis(orbitSpeed * p.age, orbitAxis.normalized) * (Vector3.right * orbitRadius);
                    p.position += orbitOffset * deltaTime;
                }

                if (useSpiralAroundMesh)
                {
                    // The spiral assigns the position outright, replacing the motion from
                    // velocity, turbulence and orbit computed above for this step.
                    Transform spiralCenter = meshFilter != null ? meshFilter.transform : transform;
                    float ageT = p.age / p.lifetime;
                    // With an initial angle of 90, spiralSpeed 2 and half the lifetime passed, the
                    // angle is 90 plus 360, that is 450 degrees.
                    float angle = (p.initialSpiralAngle + ageT * spiralSpeed * 360f) * Mathf.Deg2Rad;

                    // Get base offset
                    Vector3 baseOffset = p.initialSpiralOffset;
                    // A spiralRadius of zero or less falls back to each particle's own spawn
                    // distance from the mesh centre.
                    float radius = spiralRadius <= 0f ? baseOffset.magnitude : spiralRadius;

                    // Calculate spiral shape distance (0 = center, radius = spiral width, etc.)
                    float spiralDistance = radius;
                    // Any shape value not handled below keeps the plain radius. ConeInward with
                    // radius 0.5 at three quarters of the lifetime gives 0.125.
                    switch (spiralShape)
                    {
                        case FFRParticleSpiralShapeType.FlatCircle:
                            // Getting progressively bigger
                            spiralDistance = radius + (spiralGrowth * ageT);
                            break;

                        case FFRParticleSpiralShapeType.ConeInward:
                            // Getting progressively smaller
                            spiralDistance = radius * (1f - ageT);
                            break;

                        case FFRParticleSpiralShapeType.ConeOutward:
                            // Getting progressively wider
                            spiralDistance = radius * (1f + ageT);
                            break;

                        case FFRParticleSpiralShapeType.EvenDistribution:
                            // Starting from center and moving outwards
                            spiralDistance = radius * ageT;
                            break;
                    }

                    // Vertical offset along the spiral axis, shifted by the mesh depth
                    float verticalOffset =
                            (spiralHeight * ageT) -
                            (spiralHeight * (meshSize.z * 0.35f )
                             );

                    // With spiralHeight 1 and meshSize.z 2, the vertical shift is 0.7, so the
                    // offset runs from -0.7 at birth to 0.3 at death; with meshSize zero it runs
                    // from 0 to spiralHeight.
                    Vector3 spiralOffset = Vector3.zero;

                    // Calculate spiral offset based on dominant axis
                    switch (dominantLocalAxis)
                    {
                        // This case negates the vertical offset, so in the example above the
                        // particle moves from +0.7 down to -0.3 along Y.
                        case MeshSizeUtils.DominantAxis.Y:
                            // Horizontal circle on XZ, vertical on Y - with shape adjustment
                            spiralOffset = new Vector3(
                                Mathf.Cos(angle) * spiralDistance,
                                (-verticalOffset),
                                Mathf.Sin(angle) * spiralDistance
                            );
                            break;

                        case MeshSizeUtils.DominantAxis.Z:
                            // Circle on XY, vertical on Z - with shape adjustment
                            spiralOffset = new Vector3(
                                Mathf.Cos(angle) * spiralDistance,
                                Mathf.Sin(angle) * spiralDistance,
                                verticalOffset
                            );
                            break;

                        case MeshSizeUtils.DominantAxis.X:
                            // Circle on XY with swapped phase, vertical on Z - with shape adjustment
                            spiralOffset = new Vector3(
                                Mathf.Sin(angle) * spiralDistance,
                                Mathf.Cos(angle) * spiralDistance,
                                verticalOffset
                            );
                            break;
                    }

                    // The offset is taken in the space of the spiral centre's parent, so that
                    // transform needs a parent, and the result is then stored in world or
                    // emitter-local space to match simulateInWorldSpace.
                    Vector3 worldSpiralOffset = spiralCenter.parent.TransformPoint(spiralOffset);
                    p.position = simulateInWorldSpace
                        ? worldSpiralOffset
                        : transform.InverseTransformPoint(worldSpiralOffset);
                }

                // Rotation is kept in degrees and grows without wrapping.
                p.rotation += p.angularVelocity * deltaTime;

                if (animateSizeOverLifetime)
                {
                    // Eased progress 0.25 gives t 0.5 in the first half, halfway from startSize to
                    // duringSize; 0.75 gives halfway from duringSize to endSize, which with the
                    // defaults 0.1 and 0 is 0.05.
                    float progress = FFRParticleEasing.Apply(p.age / p.lifetime, sizeEasing);

                    if (progress < 0.5f)
                    {
                        float t = progress * 2f;
                        p.size = Mathf.Lerp(startSize, duringSize, t);
                    }
                    else
                    {
                        float t = (progress - 0.5f) * 2f;
                        p.size = Mathf.Lerp(duringSize, endSize, t);
                    }
                }
                // The trail's alpha falls linearly with age, not with the size easing, from 1 at
                // birth to 0 at death.
                if (p.trailObject != null)
                {
                    p.trailObject.transform.position = simulateInWorldSpace
                        ? p.position
                        : transform.TransformPoint(p.position);

                    FFRTrailSystem ts = p.trail;

                    if (ts != null)
                        ts.trailAlpha = 1.0f - (p.age / p.lifetime);
                }
            }
        }

        // At 10 fps a frame lasts 0.1 s; the while loop advances several frames if a step spans
        // them, and the modulo wraps frame 15 of a 4 by 4 sheet back to 0. A flipbookFPS of zero
        // gives an infinite duration, so frames never advance.
        if (useFlipbook)
        {
            int totalFrames = flipbookColumns * flipbookRows;
            float frameDuration = 1f / flipbookFPS;

            foreach (var p in particles)
            {
                p.flipbookTimer += deltaTime;
                while (p.flipbookTimer >= frameDuration)
                {
                    p.flipbookTimer -= frameDuration;
                    p.currentFrame = (p.currentFrame + 1) % totalFrames;
                }
            }
        }

        // hasBurst is set only in oneShot mode, so only oneShot emitters destroy themselves, and
        // only once the burst has died out.
        if (autoDestruct && particles.Count == 0 && hasBurst && Application.isPlaying)
            UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Returns without adding anything when emit is false; callers rely on their own counters to
    /// end their loops.
    /// </summary>
    void EmitParticle()
    {
        if (!emit)
            return;

        FFRParticleData data;
        if (particlePool.Count > 0)
        {
            data = particlePool.Dequeue();
        }
        else
        {
            data = new FFRParticleData();
        }

        Vector3 spawnPos;

        // Spawning from the mesh picks a triangle by index, not by area, and a point inside it
        // from three weights that are non-negative and sum to 1: r1 0.5 and a random 0.4 give r2
        // 0.2 and r3 0.3.
        if (spawnFromMesh && meshFilter != null && meshFilter.sharedMesh != null && meshFilter.sharedMesh.vertexCount > 0)
        {
            Transform meshTransform = meshFilter.transform;

            if (cachedTriangles == null || cachedVertices == null)
                CacheMesh();

            // The index count divided by 3 is the triangle count, and the integer Range excludes
            // its top, so 12 indices give triangle starts 0, 3, 6 or 9.
            int triangleIndex = UnityEngine.Random.Range(0, cachedTriangles.Length / 3) * 3;

            Vector3 v0 = cachedVertices[cachedTriangles[triangleIndex + 0]];
            Vector3 v1 = cachedVertices[cachedTriangles[triangleIndex + 1]];
            Vector3 v2 = cachedVertices[cachedTriangles[triangleIndex + 2]];

            float r1 = UnityEngine.Random.value;
            float r2 = UnityEngine.Random.value * (1f - r1);
            float r3 = 1f - r1 - r2;

            Vector3 localPos = v0 * r1 + v1 * r2 + v2 * r3;

            // The point goes from mesh-local space to world space, then into the emitter's local
            // space when the simulation is local.
            spawnPos = meshTransform.TransformPoint(localPos);
            spawnPos = simulateInWorldSpace ? spawnPos : transform.InverseTransformPoint(spawnPos);
        }
        else
        {
            // The unit sphere sample is scaled by half the ellipsoid, so ellipsoid (2,1,2) gives
            // points within ±1, ±0.5 and ±1 before the emitter transform is applied in world mode.
            spawnPos = Vector3.Scale(UnityEngine.Random.insideUnitSphere, ellipsoid * 0.5f);
            spawnPos = simulateInWorldSpace ? transform.TransformPoint(spawnPos) : spawnPos;
        }

        data.position = spawnPos;

        // Cache spiral offset on spawn
        if (useSpiralAroundMesh)
        {
            // The spawn offset from the mesh bounds centre is stored in the centre transform's
            // local space, and the random start angle spreads particles around the spiral.
            Transform t = this.meshFilter == null ? transform : this.meshFilter.transform;
            Vector3 meshCenterWorld;

            if (meshFilter != null)
            {
                Bounds b = meshFilter.sharedMesh.bounds;
                Vector3 localCenter = b.center;
                meshCenterWorld = t.TransformPoint(localCenter);
            }
            else
            {
                meshCenterWorld = t.position;
            }

            Vector3 worldSpawn = simulateInWorldSpace
                ? spawnPos
                : transform.TransformPoint(spawnPos);

            // Store the offset from the center in the center's local space so it's stable
            data.initialSpiralOffset = t.InverseTransformPoint(worldSpawn) - t.InverseTransformPoint(meshCenterWorld);
            data.initialSpiralAngle = UnityEngine.Random.Range(0f, 360f);
        }

        Vector3 initialVelocity;
        Vector3 baseDir;

        // The override direction is normalised, jittered by up to velocitySpread degrees on each
        // axis, then by the per-axis randomVelocityAngles ranges; without the override every
        // particle gets a random unit direction.
        if (useVelocityOverride)
        {
            Vector3 dir = velocityDirection.normalized;

            if (velocitySpread > 0f)
            {
                dir = Quaternion.Euler(
                    UnityEngine.Random.Range(-velocitySpread, velocitySpread),
                    UnityEngine.Random.Range(-velocitySpread, velocitySpread),
                    UnityEngine.Random.Range(-velocitySpread, velocitySpread)
                ) * dir;
            }

            if (randomVelocityAngles != Vector3.zero)
            {
                Vector3 angleOffset = new Vector3(
                    UnityEngine.Random.Range(-randomVelocityAngles.x, randomVelocityAngles.x),
                    UnityEngine.Random.Range(-randomVelocityAngles.y, randomVelocityAngles.y),
                    UnityEngine.Random.Range(-randomVelocityAngles.z, randomVelocityAngles.z)
                );
                dir = Quaternion.Euler(angleOffset) * dir;
            }

            baseDir = dir;
        }
        else
        {
            baseDir = UnityEngine.Random.onUnitSphere;
        }

        float randomSpeed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        initialVelocity = baseDir * randomSpeed;

        // baseDir has unit length, so this triggers only when the chosen speed is near zero;
        // minSpeed and maxSpeed of 0 then give a speed of 0.01 along baseDir.
        if (!allowZeroVelocity && initialVelocity.magnitude < 0.0001f)
        {
            initialVelocity = baseDir * 0.01f; // Minimum particle visibility
        }

        // In world mode the local direction is turned into world space by the emitter transform;
        // in local mode it is kept as is.
        data.velocity = simulateInWorldSpace ? transform.TransformDirection(initialVelocity) : initialVelocity;

        data.lifetime = UnityEngine.Random.Range(minLifetime, maxLifetime);
        data.size = startSize;
        data.age = 0f;
        data.color = this.colorGradient.color1;

        if (useRandomStartRotation)
        {
            data.rotation = new Vector3(
                UnityEngine.Random.Range(-randomStartRotationRange.x * 0.5f, randomStartRotationRange.x * 0.5f),
                UnityEngine.Random.Range(-randomStartRotationRange.y * 0.5f, randomStartRotationRange.y * 0.5f),
                UnityEngine.Random.Range(-randomStartRotationRange.z * 0.5f, randomStartRotationRange.z * 0.5f)
            );
        }
        else
        {
            data.rotation = startRotation;
        }

        if (useFixedAngularVelocity)
        {
            // Always spins at maxAngularVelocity
            data.angularVelocity = maxAngularVelocity;
        }
        else
        {
            // Spin is randomized per particle
            data.angularVelocity = new Vector3(
                UnityEngine.Random.Range(-maxAngularVelocity.x, maxAngularVelocity.x),
                UnityEngine.Random.Range(-maxAngularVelocity.y, maxAngularVelocity.y),
                UnityEngine.Random.Range(-maxAngularVelocity.z, maxAngularVelocity.z)
            );
        }

        particles.Add(data);

        // Random.value lies in 0 to 1, so a trailChance of 1 gives every particle a trail.
        if (useTrails && trailMaterial != null && UnityEngine.Random.value <= trailChance)
        {
            GameObject trailObj = new GameObject("ParticleTrail");
            FFRTrailSystem trailComp = 
                CnComponentManager.AddCnComponent<FFRTrailSystem>(trailObj, Enums.GUIType.None);
            
            trailComp.trailMaterial = trailMaterial;
            trailComp.trailWidth = trailWidth;
            trailComp.trailLifetime = trailLifetime;
            // Update writes world positions to the trail object, so the trail is set to simulate
            // in world space whatever this emitter's mode is.
            trailComp.simulateInWorldSpace = true;
            // The trail takes the particle gradient or its own trailColor, and the five override
            // colours below are copied from whichever was chosen.
            trailComp.fallbackColorGradient = trailRespectParticleColor ? colorGradient : trailColor;

            trailComp.particleLifetime = data.lifetime;
            trailComp.particleBirthTime = Time.time; // using global time for simplicit

            trailComp.overrideColor1 = trailComp.fallbackColorGradient.color1;
            trailComp.overrideColor2 = trailComp.fallbackColorGradient.color2;
            trailComp.overrideColor3 = trailComp.fallbackColorGradient.color3;
            trailComp.overrideColor4 = trailComp.fallbackColorGradient.color4;
            trailComp.overrideColor5 = trailComp.fallbackColorGradient.color5;

            // Stored on the record so Update can move, fade and destroy the trail with its
            // particle.
            data.trailObject = trailObj;
            data.trail = trailComp;
        }
    }
    /// <summary>
    /// Resetting the time stamp keeps the time spent disabled from counting as elapsed simulation
    /// time.
    /// </summary>
    public override void OnEnable()
    {
        emitTimer = 0f;
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Only the trail objects are destroyed; the particles stay in the list and continue when the
    /// emitter is enabled again.
    /// </summary>
    public override void OnDisable()
    {
        for (int i = 0; i < particles.Count; i++)
        {
            if (particles[i].trailObject != null)
                UnityEngine.Object.Destroy(particles[i].trailObject);
        }
    }

    /// <summary>
    /// Both paths draw with an identity matrix, so every position is turned into world space first,
    /// through TransformPoint when the simulation is local.
    /// </summary>
    public override void OnRenderObject()
    {
        if (particleMaterial == null || particles.Count == 0)
            return;

        if (spawnFromMesh)
        {
            particleMaterial.SetPass(0);
            GL.PushMatrix();
            GL.MultMatrix(Matrix4x4.identity);
            GL.Begin(GL.QUADS);

            // This path uses the camera cached in Start, or the main camera when none was cached.
            if (cam == null)
                cam = Camera.main;
            // Without any camera the quads face along the world X and Y axes.
            Vector3 camRight = cam != null ? cam.transform.right : Vector3.right;
            Vector3 camUp = cam != null ? cam.transform.up : Vector3.up;

            foreach (var p in particles)
            {
                float lifeRatio = p.age / p.lifetime;
                GL.Color(colorGradient.Evaluate(lifeRatio));

                // Despite the name this is the full size: billboard corners use half of it on each
                // side and the other corners use ±0.5, so both give a quad p.size wide.
                float halfSize = p.size;
                Vector3 pos = simulateInWorldSpace ? p.position : transform.TransformPoint(p.position);

                Vector3[] quad = quadCorners;

                if (billboard)
                {
                    // Billboards turn only by the particle's Z rotation, inside the camera's right
                    // and up plane.
                    float zRotRad = p.rotation.z * Mathf.Deg2Rad;
                    float cos = Mathf.Cos(zRotRad);
                    float sin = Mathf.Sin(zRotRad);

                    Vector3 right = camRight;
                    Vector3 up = camUp;

                    // At a Z rotation of 90 degrees, rRight points along camera up and rUp along
                    // camera left, each half the size long.
                    Vector3 rRight = (right * cos + up * sin) * halfSize * 0.5f;
                    Vector3 rUp = (-right * sin + up * cos) * halfSize * 0.5f;

                    quad[0] = pos - rRight - rUp;
                    quad[1] = pos + rRight - rUp;
                    quad[2] = pos + rRight + rUp;
                    quad[3] = pos - rRight + rUp;
                }
                else
                {
                    Quaternion rot = Quaternion.Euler(p.rotation);

                    quad[0] = rot * new Vector3(-0.5f, -0.5f, 0) * halfSize + pos;
                    quad[1] = rot * new Vector3(0.5f, -0.5f, 0) * halfSize + pos;
                    quad[2] = rot * new Vector3(0.5f, 0.5f, 0) * halfSize + pos;
                    quad[3] = rot * new Vector3(-0.5f, 0.5f, 0) * halfSize + pos;
                }

                // Rows count down from the top because V is 1 at the top of the texture: frame 6
                // of a 4 by 4 sheet is column 2, row 1, spanning U 0.5 to 0.75 and V 0.5 to 0.75.
                int currentFrame = p.currentFrame % flipbookColumns;
                int currentRow = p.currentFrame / flipbookColumns;

                float xMin = currentFrame / (float)flipbookColumns;
                float xMax = xMin + (1f / flipbookColumns);
                float yMax = 1 - (currentRow / (float)flipbookRows);
                float yMin = yMax - (1f / flipbookRows);
                if (!useFlipbook) { xMin = 0f; xMax = 1f; yMin = 0f; yMax = 1f; }

                // The corners go counter-clockwise from bottom left, with UVs matched to each
                // corner.
                GL.TexCoord2(xMin, yMin); GL.Vertex(quad[0]);
                GL.TexCoord2(xMax, yMin); GL.Vertex(quad[1]);
                GL.TexCoord2(xMax, yMax); GL.Vertex(quad[2]);
                GL.TexCoord2(xMin, yMax); GL.Vertex(quad[3]);
            }

            GL.End();
            GL.PopMatrix();
        }
        else
        {
            int vertIndex = 0;

            // The camera comes from Cached.MainCamera, then Camera.main, then the one cached in
            // Start.
            Camera cam = Cached.MainCamera;

            if (cam == null)
                cam = Camera.main;

            if (cam == null)
                cam = this.cam;

            Vector3 camRight = Vector3.right;
            Vector3 camUp = Vector3.up;

            if (cam != null)
            {
                Transform camT = cam.transform;
                camRight = camT.right;
                camUp = camT.up;
            }


            foreach (var p in particles)
            {
                float lifeRatio = p.age / p.lifetime;
                Color particleColor = colorGradient.Evaluate(lifeRatio);

                float halfSize = p.size;
                Vector3 pos = simulateInWorldSpace ? p.position : transform.TransformPoint(p.position);

                if (billboard)
                {
                    float zRotRad = p.rotation.z * Mathf.Deg2Rad;
                    float cos = Mathf.Cos(zRotRad);
                    float sin = Mathf.Sin(zRotRad);

                    Vector3 right = camRight;
                    Vector3 up = camUp;

                    Vector3 rRight = (right * cos + up * sin) * halfSize * 0.5f;
                    Vector3 rUp = (-right * sin + up * cos) * halfSize * 0.5f;

                    // Particle n writes vertices 4n to 4n+3, which match the fixed triangle
                    // pattern built in InitMesh.
                    meshVerts[vertIndex + 0] = pos - rRight - rUp;
                    meshVerts[vertIndex + 1] = pos + rRight - rUp;
                    meshVerts[vertIndex + 2] = pos + rRight + rUp;
                    meshVerts[vertIndex + 3] = pos - rRight + rUp;
                }
                else
                {
                    Quaternion rot = Quaternion.Euler(p.rotation);

                    meshVerts[vertIndex + 0] = rot * new Vector3(-0.5f, -0.5f, 0) * halfSize + pos;
                    meshVerts[vertIndex + 1] = rot * new Vector3(0.5f, -0.5f, 0) * halfSize + pos;
                    meshVerts[vertIndex + 2] = rot * new Vector3(0.5f, 0.5f, 0) * halfSize + pos;
                    meshVerts[vertIndex + 3] = rot * new Vector3(-0.5f, 0.5f, 0) * halfSize + pos;
                }

                int currentFrame = p.currentFrame % flipbookColumns;
                int currentRow = p.currentFrame / flipbookColumns;

                float xMin = currentFrame / (float)flipbookColumns;
                float xMax = xMin + (1f / flipbookColumns);
                float yMax = 1 - (currentRow / (float)flipbookRows);
                float yMin = yMax - (1f / flipbookRows);
                if (!useFlipbook) { xMin = 0f; xMax = 1f; yMin = 0f; yMax = 1f; }

                meshUVs[vertIndex + 0] = new Vector2(xMin, yMin);
                meshUVs[vertIndex + 1] = new Vector2(xMax, yMin);
                meshUVs[vertIndex + 2] = new Vector2(xMax, yMax);
                meshUVs[vertIndex + 3] = new Vector2(xMin, yMax);

                // All four corners share one colour, so each quad is tinted evenly from the
                // gradient at its life ratio.
                meshColors[vertIndex + 0] =
                meshColors[vertIndex + 1] =
                meshColors[vertIndex + 2] =
                meshColors[vertIndex + 3] = particleColor;

                vertIndex += 4;
            }

            // If last frame drew 40 particles and this one draws 30, vertices 120 to 159 are
            // zeroed and made transparent, so their triangles collapse to a point; vertices past
            // that were already cleared or never written.
            for (int i = vertIndex; i < liveVertCount; i++)
            {
                meshVerts[i] = Vector3.zero;
                meshColors[i] = new Color(0, 0, 0, 0);
            }

            liveVertCount = vertIndex;

            particleMesh.vertices = meshVerts;
            particleMesh.uv = meshUVs;
            particleMesh.colors = meshColors;

            // The index buffer covers all maxParticles quads and is assigned only while the mesh
            // has none; unused quads stay degenerate through the clearing above.
            if (particleMesh.triangles == null || particleMesh.triangles.Length == 0)
                particleMesh.triangles = meshIndices;

            particleMaterial.SetPass(0);
            Graphics.DrawMeshNow(particleMesh, Matrix4x4.identity);
        }
    }
}
