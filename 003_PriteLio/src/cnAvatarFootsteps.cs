using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Models;

/// <summary>
/// Picks a footstep sound from the ground texture under the avatar and runs a dust effect while the
/// avatar moves on stable ground.
/// </summary>
public class cnAvatarFootsteps : CnBehaviour
{
    private Transform FootTransform;
    private cnAvatarThirdPersonMove cnAvatarThirdPersonMove;

    /// <summary>
    /// Maps a full texture name to the TextureSoundInfos key it matched, so the substring scan runs
    /// once per name.
    /// </summary>
    public Dictionary<string, string> CachedFoundTex = new Dictionary<string, string>();

    public List<GameObject> FootstepEff = new List<GameObject>();

    // Cache of the particle emitters per effect object, so GetComponentsInChildren is not repeated every frame.
    private readonly Dictionary<GameObject, ParticleEmitter[]> emitterCache = new Dictionary<GameObject, ParticleEmitter[]>();

    private float timeSinceLastCheck = 0f;
    private float timeSinceLastMovement = 0f;
    private Vector3 lastPos;

    private bool isEffPlaying = false;

    // Movement threshold: Lower this value for more sensitivity, raise it for less.
    private const float movementThreshold = 0.25f;  // Movement sensitivity.
    private const float stopDelay = 0.05f;          // Short delay before stopping.

    private int curEffIndex = 0;
    private bool bMoveSearched = false;

    /// <summary>
    /// Looks up cnAvatarThirdPersonMove once, on this transform or else on its parent.
    /// </summary>
    private cnAvatarThirdPersonMove EnsureMove()
    {
        // bMoveSearched makes a failed lookup permanent; a cnAvatarThirdPersonMove added later is
        // never found.
        if (cnAvatarThirdPersonMove == null && !bMoveSearched)
        {
            bMoveSearched = true;
            cnAvatarThirdPersonMove = Transform.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            if (cnAvatarThirdPersonMove == null && Transform.parent != null)
            {
                cnAvatarThirdPersonMove = Transform.parent.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            }
        }
        return cnAvatarThirdPersonMove;
    }

    /// <summary>
    /// 먼저 Foot 트랜스폼 설정
    /// </summary>
    private void SetFootTransform()	// FootTransform은 Avatar의 하위.
    {
        if (FootTransform != null)
            return;

        EnsureMove();
        // The path is relative to this transform, so the footstep bone must sit under the avatar
        // root.
        FootTransform = Transform.Find("Bip01/Bip01 NonAccum/Bip01 Footsteps");

        if (FootTransform == null)
            Logger.LogError("SetFootTransform IS NULL!!");
    }

    /// <summary>
    /// 텍스쳐 이름에 대응하는 정보를 반환한다.
    /// </summary>
    public TextureSoundInfo GetRelatedTexInfo(string textureName)
    {
        // 위치값 캐싱
        if (CachedFoundTex.ContainsKey(textureName))
            return TextureSoundInfos.Dict[CachedFoundTex[textureName]];

        // The first key contained in the name wins, so the order of TextureSoundInfos.Dict decides
        // between overlapping keywords such as a name holding both "Grass" and "Sand".
        foreach (KeyValuePair<string, TextureSoundInfo> pair in TextureSoundInfos.Dict)
        {
            string textureKeyword = pair.Key;

            if (textureName.Contains(textureKeyword))
            {
                CachedFoundTex[textureName] = textureKeyword;
                return pair.Value;
            }
        }

        // Requires a "Default" entry; without it every unmatched texture throws
        // KeyNotFoundException.
        return TextureSoundInfos.Dict["Default"];
    }

    public void Setup()
    {
        // Runs once; a non-empty FootstepEff means the effects were already built.
        if (FootstepEff.Count > 0)
            return;

        SetFootTransform();
        // The order here is the EffectIndex order: tsi.EffectIndex must index into this list, 0
        // Default to 3 Fusion.
        List<string> textures = new List<string> { "Default", "Grass", "Sand", "Fusion" };	// 텍스쳐 이름
        if (FootTransform == null)
        {
            Logger.LogError("SetupEffects this.FootTransform == null");
        }

        for (int i = 0; i < textures.Count; i++)
        {
            GameObject eff = EffectController.CreateEffect("FootEff_" + textures[i], Vector3.zero, 0f);
            // With FootTransform null the effects still get built but stay at the world root.
            eff.transform.parent = FootTransform;
            eff.transform.localPosition = Vector3.zero;
            eff.transform.localRotation = Quaternion.identity;
            // Effects start silent; Update turns on only the current index.
            PlayEffect(eff, false);
            FootstepEff.Add(eff);
        }
    }

    private void UpdateFootEff(int effIndex)
    {
        curEffIndex = effIndex;
        isEffPlaying = false;
        // Stop every foot effect, not just the one indexed by the new curEffIndex.
        StopAllEffects();
    }

    public void PerformStep()
    {
        // A true return means the surface override handled the step and nothing below runs.
        if (NebulaSurfaceEffects.FootSound(this))
            return;

        if (EnsureMove() == null)
            return;

        Setup();
        // Remote avatars farther than 35 units from the player make no sound.
        if (!cnAvatarThirdPersonMove.bOwnUser)
        {
            // Squared-distance skip: avoids sqrt from magnitude on every remote avatar's footstep.
            if ((Transform.position - UserContainer.GetPlayer().position).sqrMagnitude > 1225f) // 35*35
                return;
        }

        // Casts from 1 unit above the feet for 1.25 units, so ground up to 0.25 below the
        // transform still counts; a miss plays nothing.
        if (Physics.Raycast(Transform.position + Vector3.up, Vector3.down, out RaycastHit hit, 1.25f))
        {
            string texName = Helpers.LayerHelper.GetTerrainTextureLayer(hit, 0.01f);
            TextureSoundInfo tsi = GetRelatedTexInfo(texName);
            // The variant number comes from 1 to MaxVarients inclusive, since Random.Range with
            // ints excludes the upper bound.
            SoundUtil.PlaySoundAtPoint($"FFRSound^Footsteps^{tsi.SoundType}0{UnityEngine.Random.Range(1, tsi.MaxVarients + 1)}.wav", Transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
            // Switching surface only stops the effects; Update restarts the new index on the next
            // movement check.
            if (curEffIndex != tsi.EffectIndex)
            {
                UpdateFootEff(tsi.EffectIndex);
            }
        }
    }

    IEnumerator StopEffAfter(GameObject effObj, float duration)
    {
        yield return new WaitForSeconds(duration);
        PlayEffect(effObj, false);
    }

    // Stop every footstep effect in FootstepEff. Used when curEffIndex changes
    // (e.g. swapping from grass to sand) and when the avatar stops moving.
    private void StopAllEffects()
    {
        for (int i = 0; i < FootstepEff.Count; i++)
        {
            PlayEffect(FootstepEff[i], false);
        }
    }

    private ParticleEmitter[] GetEmitters(GameObject effObj)
    {
        // Emitters are cached on first use, so children added to an effect later are not seen.
        if (!emitterCache.TryGetValue(effObj, out ParticleEmitter[] cached))
        {
            var comps = effObj.GetComponentsInChildren(typeof(ParticleEmitter));
            cached = new ParticleEmitter[comps.Length];
            for (int i = 0; i < comps.Length; i++)
            {
                cached[i] = comps[i] as ParticleEmitter;
            }
            emitterCache[effObj] = cached;
        }
        return cached;
    }

    private void PlayEffect(GameObject effObj, bool state, float duration = 0f)
    {
        foreach (ParticleEmitter emitter in GetEmitters(effObj))
        {
            emitter.emit = state;
        }
        // A positive duration stops the effect after that many seconds, even if it was restarted
        // in between.
        if (duration > 0f)
            Cached.MonoBehaviour.StartCoroutine(StopEffAfter(effObj, duration));
    }

    private void PositionEffect(GameObject effObj, bool isBackward = false)
    {
        // Update position to match the movement.
        effObj.transform.position = Transform.TransformPoint(new Vector3(0, 0, isBackward ? -0.35f : 0.0f));
    }

    public override void Update()
    {
        if (NebulaSurfaceEffects.FootUpdate(this))
            return;

        if (EnsureMove() == null)
            return;

        Setup();
        // Accumulate time since last check.
        timeSinceLastCheck += Time.deltaTime;

        // Airborne, swimming or riding clears the effect and also freezes timeSinceLastCheck at
        // its last value, but lastPos is not updated here.
        if (!cnAvatarThirdPersonMove.IsGroundedStable() ||
            cnAvatarThirdPersonMove.ani.bWater || cnAvatarThirdPersonMove.ani.iVehicle > 0) // in Water
        {
            if (isEffPlaying)
            {
                // Stop all foot effects immediately when the avatar is airborne, in water or on a vehicle.
                StopAllEffects();
                isEffPlaying = false;
            }
            return;
        }

        // Check for movement once 'timeSinceLastCheck' has reached the interval.
        if (timeSinceLastCheck >= 0.2f)
        {
            // With no movement this normalizes a zero vector and gives zero, so isBackward is
            // false.
            Vector3 normalizedMovementDirection = (Transform.position - lastPos).normalized;
            // Check if the movement is backward relative to the avatar's rotation.
            bool isBackward = Vector3.Dot(Transform.forward, normalizedMovementDirection) < -0.1f;

            // sqrMagnitude compares against 0.25, which means 0.5 units travelled in the 0.2 s
            // window, about 2.5 units per second.
            if ((Transform.position - lastPos).sqrMagnitude > movementThreshold)
            {
                // Significant movement detected (Moving).

                timeSinceLastMovement = 0f;  // Reset the time since last movement.

                if (!isEffPlaying)
                {
                    PlayEffect(FootstepEff[curEffIndex], true);
                    isEffPlaying = true;
                }
            }
            else // No significant movement.
            {
                // Adds the whole elapsed window, so a single still check of at least 0.2 s already
                // passes the 0.05 s stopDelay.
                timeSinceLastMovement += timeSinceLastCheck;

                // If the avatar has been still for some time (stopDelay), stop the effects.
                if (isEffPlaying && timeSinceLastMovement >= stopDelay)
                {
                    StopAllEffects();
                    isEffPlaying = false;
                }
            }

            // Update the effect's position to match the avatar's transform.
            if (isEffPlaying)
            {
                PositionEffect(FootstepEff[curEffIndex], isBackward);
            }

            // Update the last position for the next comparison.
            lastPos = Transform.position;

            // Reset the check timer.
            timeSinceLastCheck = 0f;
        }
    }
}
