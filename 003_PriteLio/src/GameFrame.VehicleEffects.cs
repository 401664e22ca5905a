using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class GameFrame : MonoBehaviour
{
    /// <summary>
    /// Fade out the destroyed vehicle and remove it from the scene.
    /// </summary>
    private IEnumerator FadeOutVehicle(GameObject veh, float duration, int etype)
    {
        if (veh == null) yield break;

        bool animate = true;
        // Use the vehicle/prefab root for axis computation so all animated
        // children (turret, wheels, etc.) share the same explosion direction.
        Transform vehRoot = veh.transform.root;
        Vector3 forward = vehRoot != null ? vehRoot.forward : veh.transform.forward;
        Vector3 right = vehRoot != null ? vehRoot.right : veh.transform.right;
        Vector3 startVelocity = Vector3.zero;
        Vector3 angularAxis = right;
        float angularSpeedDeg = 0f; // deg/s
        float gravity = 0f;

        if (etype == 2)
        {
            // Picks a random sideways direction, so type 2 wrecks fly left or right and tilt their
            // spin axis to match.
            float dir = UnityEngine.Random.value < 0.5f ? -1f : 1f;
            startVelocity = -forward * 6f + Vector3.up * 3f + right * (dir * 3f);
            angularAxis = (right + forward * dir).normalized;
            angularSpeedDeg = 520f;
            gravity = 12f;
            duration = 0.5f;
        }
        else if (etype == 1)
        {
            startVelocity = -forward * 7f + Vector3.up * 3.5f;
            angularAxis = right;
            angularSpeedDeg = 540f;
            gravity = 12f;
            duration = 0.5f;
        }
        else if (etype == 4)
        {
            startVelocity = Vector3.up * 7f + (-forward * 1.5f);
            angularAxis = Vector3.up;
            angularSpeedDeg = 720f;
            gravity = 0f;
            duration = 0.5f;
        }
        else
        {
            // Other destruction types do not move or spin, and keep the duration passed in for the
            // fade.
            animate = false;
        }

        // DETACH from vehicle hierarchy so animation acts independently
        veh.transform.parent = null;

        Component[] renderers = veh.GetComponentsInChildren(typeof(Renderer));
        var rends = new System.Collections.ArrayList();
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer renderer = (Renderer)renderers[i];
            // Renderers named with the PS[ or ES[ prefixes are left out of the fade, so their
            // materials keep their own alpha.
            if (renderer.name.StartsWith("PS[") || renderer.name.StartsWith("ES[")) continue;
            rends.Add(renderer);
        }

        float elapsed = 0f;
        while (elapsed < duration)
        {
            // The vehicle can be destroyed elsewhere between frames, so it is checked on every
            // pass.
            if (veh == null) yield break;
            float dt = Time.deltaTime;

            if (animate)
            {
                // Gravity is applied before moving, so the fall speed builds up frame by frame
                // from the start velocity.
                startVelocity += Vector3.down * gravity * dt;
                veh.transform.position += startVelocity * dt;
                // Spin the entire detached vehicle hierarchy.
                if (angularSpeedDeg != 0f)
                {
                    veh.transform.Rotate(angularAxis * (angularSpeedDeg * dt), Space.World);
                }
            }

            // Alpha falls linearly from 1 to 0 over the duration; at elapsed 0.25 of 0.5 it is
            // 0.5. A non-positive duration makes every renderer fully transparent at once.
            float alpha = (duration <= 0f) ? 0f : Mathf.Clamp01(1f - (elapsed / duration));
            for (int i = 0; i < rends.Count; i++)
            {
                Renderer renderer = rends[i] as Renderer;
                if (renderer == null) continue;
                // Reading renderer.material gives each renderer its own material instance, so the
                // fade does not change materials shared with other objects.
                Material material = renderer.material;
                if (material == null) continue;

                if (material.HasProperty("_Color"))
                {
                    Color color = material.GetColor("_Color");
                    color.a = alpha;
                    material.SetColor("_Color", color);
                }
                if (material.HasProperty("_OutlineColor"))
                {
                    Color outlineColor = material.GetColor("_OutlineColor");
                    outlineColor.a = alpha;
                    material.SetColor("_OutlineColor", outlineColor);
                }
            }

            yield return null;
            // Time is advanced after the yield using the frame's dt, so the first frame always
            // draws at full alpha and the loop ends once the summed frame times reach the
            // duration.
            elapsed += dt;
        }

        if (veh != null)
        {
            Destroy(veh);
        }
    }

    /// <summary>
    /// Forces one-shot burst behavior on the effect's emitters:
    /// each emitter plays a single NIF and its timer is made finite,
    /// then the effect's animations are set to play once.
    /// </summary>
    private void ForceSingleShotBurst(GameObject eff)
    {
        if (eff == null) return;

        Component[] controllers = eff.GetComponentsInChildren(typeof(EffectEmitterController), true);
        for (int i = 0; i < controllers.Length; i++)
        {
            EffectEmitterController ctrl = controllers[i] as EffectEmitterController;
            if (ctrl == null) continue;

            ctrl.bForceSingleNif = true;
            // Positive timers are halved and negative ones made positive, so every emitter timer
            // ends up finite; a zero timer is left unchanged.
            if (ctrl.maxTimer > 0f) ctrl.maxTimer *= 0.5f;
            else if (ctrl.maxTimer < 0f) ctrl.maxTimer = -ctrl.maxTimer;
        }

        StartCoroutine(TameBurstNifLoop(eff));
    }

    /// <summary>
    /// Spawn the vehicle burst (pool 832) at the anchor and parent it there.
    /// </summary>
    private IEnumerator SpawnVehicleBurst(Transform anchor)
    {
        if (anchor == null) yield break;

        // Wait for the pool asset to finish bundle-load so we do not spawn
        // a half-initialised emitter tree.
        AssetBundleRequest req = EffectController.PreloadEffect(832);
        if (req != null)
        {
            while (!req.isDone) yield return 0;
        }

        // The anchor may have been destroyed while the bundle was loading, so it is checked again
        // before spawning.
        if (anchor == null) yield break;

        GameObject eff = EffectController.InstantiateEffect(832, anchor.position, anchor.rotation, true, anchor);
        if (eff != null)
        {
            eff.transform.parent = anchor;

            // Positive timers are halved and negative (indefinite) ones
            // sign-flipped so the burst does not linger.
            ForceSingleShotBurst(eff);
        }
    }

    private IEnumerator TameBurstNifLoop(GameObject eff)
    {
        // Animation components may not exist yet on the first frames after spawning, so the search
        // is retried once per frame, up to MAX_LEVEL frames.
        for (int attempt = 0; attempt < MAX_LEVEL; attempt++)
        {
            if (eff == null) yield break;

            Component[] anims = eff.GetComponentsInChildren(typeof(Animation), true);
            if (anims.Length > 0)
            {
                for (int i = 0; i < anims.Length; i++)
                {
                    Animation anim = anims[i] as Animation;
                    if (anim == null) continue;
                    anim.wrapMode = WrapMode.Once;
                    foreach (AnimationState clip in anim)
                    {
                        clip.wrapMode = WrapMode.Once;
                    }
                }
                // Stops after the first frame that finds any Animation; components added later
                // keep their own wrap mode.
                yield break;
            }

            yield return null;
        }
    }
}
