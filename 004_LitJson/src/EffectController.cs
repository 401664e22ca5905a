/*
 * Spawns particle effects by numeric index and manages their lifetime. Indices that CustomEffects
 * reports as registered go to CustomEffects.Spawn. Other indices load an "ES[index].prefab"
 * through AssetLoader, and a prefab is instantiated only when AllowParticleEffect passes its
 * priority. When the spawned object has an EffectEmitterController, it receives the stick target,
 * stick flag and priority. CreateEffect can queue an object into the shared effectsToDestroy list
 * with a lifetime, and those objects are only destroyed while a caller keeps the
 * CleanupExpiredEffects coroutine running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectController : MonoBehaviour
{
    private GameObject prefab;
    const string baseEffectScriptPath = "Prefabs/Particle/EffectScripts/";
    const string baseParticleSystemPath = "Prefabs/Particle/ParticleSystems/";
    public static float currentParticleCount = 0;

    /// <summary>
    /// Passes when the graphics particle setting is at least priority. For example, a setting of 2
    /// allows priorities 0 to 2 and rejects 3.
    /// </summary>
    public static bool AllowParticleEffect(int priority)
    {
        return cnOption.graphicOption.iParticleEffect >= priority;
    }

    /// <summary>
    /// Loads ES[index] by a full asset path with Resources.LoadAssetAtPath instead of going through
    /// AssetLoader like the other loaders here.
    /// </summary>
    public static GameObject LoadEffectPrefab(int index)
    {
        return Resources.LoadAssetAtPath("Assets/_BuildProducts/Prefabs/Particle/EffectScripts/ES[" + index + "].prefab", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Uses priority 0, so the effect is blocked only if the particle setting is below 0.
    /// </summary>
    public static GameObject InstantiateEffect(int index, Vector3 _position, Quaternion _rotation, bool _stickTransform = false, Transform _stickObject = null)
    {
        return InstantiateEffect(index, _position, _rotation, 0, _stickTransform, _stickObject);
    }

    public static GameObject InstantiateEffectPriority(int index, Vector3 _position, Quaternion _rotation, int priority, bool _stickTransform = false, Transform _stickObject = null)
    {
        return InstantiateEffect(index, _position, _rotation, priority, _stickTransform, _stickObject);
    }

    /// <summary>
    /// Starts an asynchronous preload and returns the request for the caller to poll.
    /// </summary>
    public static UnityEngine.AssetBundleRequest PreloadEffectStr(string path)
    {
        return (AssetLoader.RequestPreload(path, typeof(GameObject)));
    }

    /// <summary>
    /// Returns null for CustomEffects indices because those are not built from ES prefabs, so
    /// callers must accept null.
    /// </summary>
    public static UnityEngine.AssetBundleRequest PreloadEffect(int index)
    {
        if (CustomEffects.Has(index))
            return null;
        return AssetLoader.RequestPreload(baseEffectScriptPath + "ES[" + index + "].prefab", typeof(GameObject));
    }

    /// <summary>
    /// Takes an explicit path and skips the CustomEffects check. It returns null when the prefab is
    /// missing, the priority is refused, or an exception is logged.
    /// </summary>
    public static GameObject InstantiateEffectStr(string path, Vector3 _position, Quaternion _rotation, int priority, bool stickTransform = false, Transform stickObject = null)
    {
        try
        {
            GameObject prefab = AssetLoader.RequestImmediateLoad(path, typeof(GameObject)) as GameObject;
            if (prefab != null && AllowParticleEffect(priority))
            {
                // With a stick object, the effect spawns at that object's position and _position
                // is ignored. The rotation is always _rotation.
                GameObject obj = Instantiate(prefab, stickObject != null ? stickObject.position : _position, _rotation) as GameObject;
                EffectEmitterController emitter = obj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
                // Prefabs without an EffectEmitterController come back unconfigured, so the stick
                // and priority arguments have no effect on them.
                if (emitter)
                {
                    emitter.stickObject = stickObject;
                    emitter.stickTransform = stickTransform;
                    emitter.priority = priority;
                }
                return obj;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("InstantiateEffect ERR: " + ex);
        }
        return null;

    }

    /// <summary>
    /// CustomEffects is checked first, so a registered index never touches asset loading. Its Spawn
    /// call sits inside the try, so its exceptions are logged and turned into null.
    /// </summary>
    public static GameObject InstantiateEffect(int index, Vector3 _position, Quaternion _rotation, int priority, bool stickTransform = false, Transform stickObject = null)
    {
        try
        {
            if (CustomEffects.Has(index))
                return CustomEffects.Spawn(index, _position, _rotation, priority, stickTransform, stickObject);

            GameObject prefab = AssetLoader.RequestImmediateLoad(baseEffectScriptPath + "ES[" + index + "].prefab", typeof(GameObject)) as GameObject;

            if (prefab != null && AllowParticleEffect(priority))
            {
                GameObject obj = Instantiate(prefab, stickObject != null ? stickObject.position : _position, _rotation) as GameObject;
                EffectEmitterController emitter = obj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
                if (emitter)
                {
                    emitter.stickObject = stickObject;
                    emitter.stickTransform = stickTransform;
                    emitter.priority = priority;
                }
                return obj;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("InstantiateEffect ERR: " + ex);
        }
        return null;

    }
    
    /// <summary>
    /// Same flow as InstantiateEffect but with no try/catch, so loader or Instantiate exceptions
    /// reach the caller.
    /// </summary>
    public static GameObject InstantiateFireEffect(int index, Vector3 _position, Quaternion _rotation, int priority, bool stickTransform = false, Transform stickObject = null)
    {
        if (CustomEffects.Has(index))
            return CustomEffects.Spawn(index, _position, _rotation, priority, stickTransform, stickObject);

        GameObject source = AssetLoader.RequestImmediateLoad(baseEffectScriptPath + "ES[" + index + "].prefab", typeof(GameObject)) as GameObject;
        if (source == null || !AllowParticleEffect(priority))
            return null;
        GameObject obj = Instantiate(source, stickObject != null ? stickObject.position : _position, _rotation) as GameObject;
        if (obj != null)
        {
            EffectEmitterController emitter = obj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
            if (emitter)
            {
                emitter.stickObject = stickObject;
                emitter.stickTransform = stickTransform;
                emitter.priority = priority;
            }
            return obj;
        }
        return null;
    }    

    /// <summary>
    /// This three-argument form loads the ES effect prefab through InstantiateEffect with priority
    /// 0. It does not load the PS prefab that the four-argument overload uses.
    /// </summary>
    public static GameObject InstantiateParticle(int index, Vector3 _position, Quaternion _rotation)
    {
        return InstantiateEffect(index, _position, _rotation);
    }

    /// <summary>
    /// Loads from the ParticleSystems folder as PS[index]. There is no CustomEffects lookup, no
    /// stick support and no emitter setup.
    /// </summary>
    public static GameObject InstantiateParticle(int index, Vector3 _position, Quaternion _rotation, int priority)
    {
        GameObject objSource = AssetLoader.RequestImmediateLoad("Prefabs/Particle/ParticleSystems/" + "PS[" + index + "]" + ".prefab", typeof(GameObject)) as GameObject;
        if (objSource != null && AllowParticleEffect(priority))
        {
            return Instantiate(objSource, _position, _rotation) as GameObject;
        }
        return null;
    }    

    /// <summary>
    /// The caller must start this as a coroutine on a live MonoBehaviour. WaitForSeconds counts
    /// scaled time.
    /// </summary>
    public static IEnumerator DestroyEffectAfter(GameObject toDestroyEff, float duration)
    {
        yield return new WaitForSeconds(duration);
        Destroy(toDestroyEff);
    }

    /// <summary>
    /// An entry in effectsToDestroy recording the object, its lifetime in seconds and the Time.time
    /// it was created.
    /// </summary>
    public class CreatedEffect
    {
        public GameObject effObject;
        public float effDuration;
        public float effCreateTime;
        public bool isDestroyed;
    }
    /// <summary>
    /// Filled by CreateEffect and drained by CleanupExpiredEffects.
    /// </summary>
    public static List<CreatedEffect> effectsToDestroy = new List<CreatedEffect>();
    public static bool isCleanupRunning = false;

    public static void PlayEffect(GameObject effObject)
    {
        effObject.SetActiveRecursively(true);
    }
    public static void StopEffect(GameObject effObject)
    {
        effObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// The true argument includes inactive children. Turning emit off stops new particles, while
    /// existing ones finish their life.
    /// </summary>
    public static void EmitEffect(GameObject effObject, bool state)
    {
        foreach (ParticleEmitter pe in effObject.GetComponentsInChildren(typeof(ParticleEmitter), true))
        {
            pe.emit = state;
        }
    }

    /// <summary>
    /// Loads from FFREffect/Prefabs through AssetLoader.LoadCustom. A position of Vector3.zero
    /// keeps the prefab's own position, so an effect cannot be placed exactly at the origin. A
    /// duration of 0 or less is never queued for cleanup.
    /// </summary>
    public static GameObject CreateEffect(string effName, Vector3 effPos, float effDuration = 0)
    {
        GameObject obj = Instantiate(((GameObject)AssetLoader.LoadCustom("FFREffect/Prefabs/" + effName + ".prefab", typeof(UnityEngine.GameObject), true, true))) as GameObject;

        if (obj == null)
        {
            Logger.LogError("CreateEffect: " + effName + " NULL!!!");
            return null;
        }

        if (effPos != Vector3.zero)
        {
            obj.transform.position = effPos;
        }
        if (effDuration > 0)
        {

            CreatedEffect newEff = new CreatedEffect();
            newEff.effObject = obj;
            newEff.effDuration = effDuration;
            // Time.time is scaled time, so slowing or pausing time delays expiry.
            newEff.effCreateTime = Time.time;
            effectsToDestroy.Add(newEff);
        }
        return obj;
    }

    /// <summary>
    /// Each pass runs every 0.35 s, so an effect can outlive its duration by up to that much. For
    /// example, with a duration of 1.0 created at t=10, it is destroyed at the first check at or
    /// after t=11.0.
    /// </summary>
    public static IEnumerator CleanupExpiredEffects()
    {
        // Exits at once while isCleanupRunning is already true, so starting the loop again does
        // nothing while the flag is set.
        if (isCleanupRunning == true)
            yield break;

        while (true)
        {
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int eff = effectsToDestroy.Count - 1; eff >= 0; eff--)
            {
                CreatedEffect currentEffect = effectsToDestroy[eff];

                if (Time.time - currentEffect.effCreateTime >= currentEffect.effDuration)
                {
                    Destroy(currentEffect.effObject);
                    effectsToDestroy.RemoveAt(eff);
                }
            }
            yield return new WaitForSeconds(.35f);
        }
    }

    /// <summary>
    /// Effect index used by the debug buttons, starting at 31.
    /// </summary>
    int selection = 31;
    void OnGUI()
    {
        Rect errRect = new Rect(0, 0, 200, 20);
        // The "0" prefix makes an empty field parse as 0. Non-numeric text makes Convert.ToInt32
        // throw.
        selection = Convert.ToInt32("0" + GUI.TextField(errRect, selection.ToString()));
        if (GUI.Button(new Rect(600, 0, 200, 20), "Emit Next"))
        {
            // The index is stepped before spawning. The previous instance is destroyed
            // immediately, so only one preview exists at a time.
            selection++;
            if (prefab != null)
            {
                DestroyImmediate(prefab);
            }
            // Spawns at this component's transform with priority 0.
            prefab = InstantiateEffect(selection, base.transform.position, base.transform.rotation);
        }
        if (GUI.Button(new Rect(400, 0, 200, 20), "Emit Last"))
        {
            selection--;
            if (prefab != null)
            {
                DestroyImmediate(prefab);
            }
            prefab = InstantiateEffect(selection, base.transform.position, base.transform.rotation);
        }
        // Re-spawns the current index without changing it.
        if (GUI.Button(new Rect(200, 0, 200, 20), "Emit Again"))
        {
            if (prefab != null)
            {
                DestroyImmediate(prefab);
            }
            prefab = InstantiateEffect(selection, base.transform.position, base.transform.rotation);
        }
    }

}
