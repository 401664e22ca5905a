/*
 * Plays one effect made of an optional model (nifObject) and a set of particle emitters, each
 * driven by a list of timed keys. Start, a coroutine, spreads instantiation over frames against
 * Combiner's shared time budget and wires each emitter. It then enables Update unless
 * disableUpdate is set. Update ticks at most every 20 ms. On each tick it culls the model by
 * camera distance for EPBarrier1 objects and moves and switches each emitter by interpolating its
 * keys. Once a positive maxTimer has passed it stops emission instead, and after longestLifeTime
 * more seconds it destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectEmitterController : MonoBehaviour
{    
    public int priority;
    public string effectName;    
    /// <summary>
    /// Positive: seconds of emission before everything stops. Negative: its absolute value is a
    /// repeating cycle length over which the keys loop.
    /// </summary>
    public float maxTimer = 1.0f;
    public bool disableUpdate = false;
    public bool conformToScale = false;
    /// <summary>
    /// Seconds after a positive maxTimer has run out before the whole GameObject is destroyed.
    /// </summary>
    public float longestLifeTime = 0.0f;
    public float TrailTimes = 0.25f;
    public bool TrailTeleportReset = false;
    public bool stickTransform = false;
    public GameObject nifObject;
    public Transform stickObject;
    [System.Serializable]
    public class ScriptKey
    {
        public float time;
        public Vector3 translate;
        public int genType;
    }

    [System.Serializable]
    public class EffectKey
    {
        public GameObject particlePrefab;
        public ParticleEmitterController particle;
        public ScriptKey[] scriptKeys;
    }

	/// <summary>
	/// Makes the model's animation and every animation state play once instead of looping.
	/// </summary>
	public bool bForceSingleNif = false;
	
    public EffectKey[] particles;

	/// <summary>
	/// The instantiated model; Update toggles it for culling and destroys it when maxTimer ends.
	/// </summary>
	public GameObject go;
    /// <summary>
    /// Seconds since Update was enabled, advanced in whole update ticks and wrapped by the cycle
    /// length when maxTimer is negative.
    /// </summary>
    private float timer = 0.0f;
	public bool emit = true;
	
	
	// optimize
	private float updateTimer = 0;
	const float updateInterval = 0.02f; // at most every 20 ms
	
	// optimize on visibility
	bool hasInitVisibilityCheck = false;
	/// <summary>
	/// Decided once from the model's name; only these models are culled by distance.
	/// </summary>
	bool isLimitRange = false;
	float visibilityTickTimer = 0;
	const float visibilityInterval = 1.0f / 15.0f; // 15 fps
	
    /// <summary>
    /// Recursively applies the layer to tr and every descendant, so the model renders on this
    /// effect's layer.
    /// </summary>
    void SetChildLayer(Transform tr, int layer)
    {
        tr.gameObject.layer = layer;
        foreach (Transform child in tr)
        {
            SetChildLayer(child, layer);
        }
    }

    /// <summary>
    /// Start copies this scale onto each spawned emitter, and with conformToScale set it also calls
    /// ConformToScale with the x value.
    /// </summary>
    public void SetParticleScale(float fScale)
    {
        transform.localScale = Vector3.one * fScale;
        conformToScale = true;
    }

    /// <summary>
    /// GetComponentsInChildren includes nifGo's own Transform, so the root is switched along with
    /// its children.
    /// </summary>
    void SetVisible(GameObject nifGo, bool state)
    {
        Component[] transforms = nifGo.GetComponentsInChildren(typeof(Transform));
		foreach( Component component in transforms ) {
			Transform childTransform = (Transform)component;
			childTransform.gameObject.active = state;
		}		
    }

    IEnumerator Start()
    {
		// Update stays off until setup finishes, so keys are not evaluated for emitters that do
		// not exist yet.
		enabled = false;
		timer = 0.0f;
		
        Transform myTransform = transform;
        // Pose and scale are captured before any yield, so every part spawned later uses the
        // values from the first frame even if the object moves meanwhile.
        Vector3 startPos = myTransform.position;
        Quaternion startRot = myTransform.rotation;
        Vector3 localScale = myTransform.localScale;
		
		// limit effect emission count per frame
		while ( Combiner.ms_CombineMeshesTime > Combiner.kMaximumCombinerTimePerFrame ) {
			yield return null;
		}
		
		// Work allowed in this coroutine, in seconds of real time, before it yields a frame.
		const float kSleepEffectConst = 0.006f;
		
		float bench = Time.realtimeSinceStartup;		
        if (nifObject != null)
        {
            go = Instantiate(nifObject, startPos, startRot) as GameObject;
            // Looping is the default; only bForceSingleNif switches to play-once.
            if (go.animation != null)
           {
               if (bForceSingleNif)
               {
                    go.animation.wrapMode = WrapMode.Once;
                    foreach(AnimationState state in go.animation)
                        state.wrapMode = WrapMode.Once;
                }
               else
                {
                    go.animation.wrapMode = WrapMode.Loop;
                }
            }
			go.transform.parent = myTransform;
            // Reset to one after parenting so the model takes its size from this object alone.
            go.transform.localScale = Vector3.one;
            SetChildLayer( go.transform , gameObject.layer );
        }
		Combiner.ms_CombineMeshesTime += Time.realtimeSinceStartup - bench;
				
		// Keys with no prefab, or refused by AllowParticleEffect, are dropped after the loop,
		// because removing them during the indexed loop would shift the later entries.
		List<EffectKey> toRemove = new List<EffectKey>( particles.Length ); // particles to remove
		float frameStart = Time.realtimeSinceStartup;
		float frameEnd = 0;
		
		for (int i = 0; i < particles.Length; ++i)
        {
			// wait if exceeder particle count per frame
			while ( Combiner.ms_CombineMeshesTime > Combiner.kMaximumCombinerTimePerFrame ) {
				// The random 50 to 100 ms wait staggers spawners that are blocked at the same
				// time.
				yield return new WaitForSeconds(0.05f + Random.value * 0.05f );
			}

			// prevent emitting new particle while WaitFor...
			if ( !emit ) {
				yield return null;
			}
        
			bench = Time.realtimeSinceStartup;
            EffectKey ek = particles[i];
            if (ek.particlePrefab != null && EffectController.AllowParticleEffect(priority))
            {
                GameObject particleGo = Instantiate(ek.particlePrefab, startPos, startRot) as GameObject;
                Transform goT = particleGo.transform;
                goT.parent = myTransform;
                goT.localScale = localScale;

                ParticleRenderer particleRenderer = particleGo.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;

                ParticleEmitterController pec = particleGo.GetComponent(typeof(ParticleEmitterController)) as ParticleEmitterController;
                if (pec != null)
                {
                    pec.stickObject = stickObject;
                    pec.stickTransform = stickTransform;

                    // ?? 생성시 부터 이펙트 핸들러 이미터 플레그 값이 갱신이 안됨.. 
                    pec.emit = (ek.scriptKeys[0].genType == 0) ? false : true;
					
					// Only reports the misuse; the particle is still set up.
					if ( maxTimer > 0 && particleRenderer != null && particleRenderer.uvAnimationCycles > 100 ) {
						Debug.LogError( "Invalid particle usage detected: reserved for static map effects." );
					}

                    if (conformToScale)
                        pec.ConformToScale(localScale.x);
                    pec.SetupUVTiles();

                    ParticleTrailController ptc = particleGo.GetComponent(typeof(ParticleTrailController)) as ParticleTrailController;
                    if (ptc != null)
                    {
                        // The trail height follows the emitter's start size times the x scale, and
                        // its length is the number generated per burst, truncated to int.
                        ptc.fHeight = localScale.x * pec.initialSize;
                        ptc.trailLength = (int)pec.numberPerGeneration;
                        ptc.fTimes = TrailTimes;
                        ptc.bTeleportReset = TrailTeleportReset;
                        ptc.Init();
                    }
                }
                ek.particle = pec;
                // The part starts at the first key's offset, relative to this object.
                goT.localPosition = ek.scriptKeys[0].translate;
            }
            else
            {
                toRemove.Add(ek);
            }
			Combiner.ms_CombineMeshesTime += Time.realtimeSinceStartup - bench;
			frameEnd = Time.realtimeSinceStartup;
			// sleep only if too much time passed for one frame
			if(frameEnd - frameStart > kSleepEffectConst) {
				yield return null;
				frameStart = Time.realtimeSinceStartup;
			}
        }

        foreach (EffectKey effects in toRemove)
        {
            RemoveEffectKey(effects);
        }

        foreach (EffectKey ek in particles)
        {
            if (ek.particle != null)
                ek.particle.bTimer = true;
        }
        // With disableUpdate the effect stays as spawned, with no key animation, culling or timed
        // destruction.
        enabled = !disableUpdate;
    }

    /// <summary>
    /// Its only caller passes entries taken from particles, so Length − 1 is never negative.
    /// </summary>
    void RemoveEffectKey(EffectKey ek)
    {
        List<EffectKey> ekl = new List<EffectKey>(particles.Length - 1);
        foreach (EffectKey key in particles)
            if (key != ek)
                ekl.Add(key);
        particles = ekl.ToArray();
    }

    /// <summary>
    /// Turns off every MonoBehaviour on target, or on target and its children, except this
    /// component.
    /// </summary>
    void DisableAllScripts(GameObject target, bool includeChildren)
    {
        Component[] components;

        if (includeChildren)
        {
            components = target.GetComponentsInChildren(typeof(MonoBehaviour));
        }
        else
        {
            components = target.GetComponents(typeof(MonoBehaviour));
        }

        for (int i = 0; i < components.Length; ++i)
        {
            MonoBehaviour mb = components[i] as MonoBehaviour;

            if (mb != null && mb != this)
            {
                mb.enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
		// optimize - call update per specific interval, not per frame
		// increased elapsed time
		updateTimer += Time.deltaTime;
		// Time builds up in updateTimer, and timer and visibilityTickTimer below gain all of it, so
		// they keep pace with real time when intervals are skipped.
		if(updateTimer < updateInterval) {
			return;
		}
        timer += updateTimer;
        visibilityTickTimer += updateTimer;
		// initialize for next interval
		updateTimer = 0;
		
		// optimize - check visibility (only now this of EPBarrier1*)
		if(go != null) {
			// The name is checked once and cached, so the string comparison does not repeat each
			// tick.
			if(!hasInitVisibilityCheck) {
				isLimitRange = go.name.StartsWith( "EPBarrier1" );
				hasInitVisibilityCheck = true;
			}
			
			// With 20 ms ticks this runs about every fourth tick.
			if(visibilityTickTimer >= visibilityInterval) {
				// turn on only when within 85 units of the main camera, for performance
				bool renderState = true;
				if(isLimitRange) {
					Vector3 distance = Camera.main.transform.position - go.transform.position;
					// Compares squared lengths (7225) to avoid a square root.
					renderState = (distance.sqrMagnitude <= 85*85);
				}
				go.active = renderState;
				visibilityTickTimer = 0;	// turn back timer, anyway
			}
		}
		
		// earmerk: timer == maxTimer branch exclusion
        if (timer > maxTimer && maxTimer > 0)
        {
            // Turn off emitters.
            foreach (EffectKey effects in particles)
            {
                if (effects.particle != null)
                    effects.particle.emit = false;
            }

            // gameobject에 붙어있는 effect 연출만 종료를 시킨다... (머물러 있는 이펙트...)

            // Remove nif
			if( go != null )
                Destroy( go );

            // ㅡㅡ damn. it must destroy particles. (temporary yawol opportunity effect)
            if (timer > maxTimer + longestLifeTime)
                Destroy(gameObject);

            // After a positive maxTimer the key animation below never runs again; each tick
            // returns here until the destroy condition holds.
            return;
        }

        float realMaxTimer = maxTimer;

        // maxTimer가 음수면 그만큼 나타난다...
        if (maxTimer < 0.0f)
            realMaxTimer = -1.0f * maxTimer;

        // Example: maxTimer −2 gives realMaxTimer 2, so timer 2.05 wraps to 0.05 and the keys
        // restart.
        if (timer > realMaxTimer)
        {
            timer -= realMaxTimer;
        }

        foreach (EffectKey effects in particles)    // 이제 scriptKeys의 값은 0보다 크다
        {
            ScriptKey[] scriptKeys = effects.scriptKeys;
            ParticleEmitterController emitter = effects.particle;

            if (emitter == null) continue;
            
            if (scriptKeys == null || scriptKeys.Length == 0) continue;

            ScriptKey next = scriptKeys[0];
            
            // Since script keys can not be guaranteeded to be in order, we have to traverse all keys
            // to be sure we are getting the frame in between.  Find the first frame that has a
            // time greater than the current global time, and renemeber the index.
            int next_index = 0;
            // Key times are fractions of the cycle. next_index ends one past the last key,
            // excluding the final one, whose scaled time is before timer.
            for (int i = 0; i < scriptKeys.Length - 1; ++i)
            {
                if (scriptKeys[i].time * realMaxTimer < timer)
                {
                    next = scriptKeys[i + 1];
                    next_index = i + 1;
                }
            }

            if (next_index > 0)
            {
                // Example: times 0, 0.5 and 1 with realMaxTimer 2 and timer 1.5 give current 0.5
                // and next 1, so frac = (0.75 − 0.5) / 0.5 = 0.5, halfway between the two offsets.
                ScriptKey current = scriptKeys[next_index - 1];
                float current_time = current.time;
                float next_time = next.time;

                // Calculate the amount to lerp.
                float frac = (timer / realMaxTimer - current_time) / (next_time - current_time);

			    // Emission follows the key being left, not the key being approached.
			    emitter.emit = (current.genType == 0) ? false : true;
                emitter.transform.localPosition = Vector3.Lerp(current.translate, next.translate, frac);
            }
            else
            {
                // Before the second key's turn, or with a single key, the emitter holds the first
                // key's offset and emit state.
                emitter.transform.localPosition = next.translate;
                emitter.emit = (next.genType == 0) ? false : true;
            }
        }
    }

    /// <summary>
    /// True when tVec lies in front of the main camera and within 0.8 × fieldOfView degrees of its
    /// forward axis. For example, with fieldOfView 60 the limit is 48 degrees. Returns false when
    /// there is no main camera.
    /// </summary>
    bool IsVisibleToMainCamera(Vector3 tVec)
    {
        if (Camera.main == null)
            return false;
        Vector3 _viewVec = tVec - Camera.main.transform.position;
        if (Vector3.Dot(Camera.main.transform.forward, _viewVec) < 0)
            return false;
        Vector3 _dir = (tVec - Camera.main.transform.position).normalized;

        float _realAngle = Vector3.Angle(Camera.main.transform.forward, _dir);
        float _myAngle = Camera.main.fieldOfView * .8f;

        if (_realAngle > _myAngle)
            return false;
        return true;
    }
}
