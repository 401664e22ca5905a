using UnityEngine;

/// <summary>
/// Keeps an avatar standing at a street stall looking alive and tidy: every
/// so often it plays an idle flourish, and a few times a second the pistol
/// is kept hidden, the stance kept plain and the weapon's enchant effects
/// kept up. Hair wind and flourishes only run while the avatar is near the
/// camera.
/// </summary>
public class cnStallIdle : CnBehaviour
{
    /// <summary>The idle clip played at the stall.</summary>
    public const string FLOURISH_CLIP = "coin";

    /// <summary>Seconds between flourishes, picked at random in this range.</summary>
    const float MIN_GAP = 9f;
    const float MAX_GAP = 22f;

    /// <summary>How often the fixes below are re-applied - the game re-sets
    /// these on its own.</summary>
    const float KEEP_INTERVAL = 0.25f;

    /// <summary>Past this squared distance from the camera the hair wind is
    /// switched off and no flourish is played.</summary>
    const float FAR_DIST_SQ = 150f * 150f;

    cnAvatarAnimation anim;
    cnAvatarStatus status;

    HairWind hairWind;
    float nextPlayAt;
    float nextKeepAt;
    float perFrameUntil;        // until then the fixes run every frame
    int misses;                 // flourishes refused in a row

    public override void Start()
    {
        // The first flourish is sooner than later ones, between 2 s and the longest gap, so stalls
        // that load together do not move in step.
        nextPlayAt = Time.time + Random.Range(2f, MAX_GAP);
    }

    public override void Update()
    {
        // the animation component may not be there yet while the body is
        // still being built - try again shortly
        if (anim == null)
        {
            anim = gameObject.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
            if (anim == null)
            {
                // Pushes the flourish back so it does not fire the moment the component appears.
                nextPlayAt = Time.time + 2f;
                return;
            }
            // Per-frame fixes for 3 s after the body appears, while the game may still be
            // resetting its parts.
            perFrameUntil = Time.time + 3f;
        }

        // Outside the per-frame window, the fixes run about every 0.25-0.35 s; the random part
        // spreads stalls over different frames.
        if (Time.time >= perFrameUntil && Time.time < nextKeepAt)
            return;
        nextKeepAt = Time.time + KEEP_INTERVAL + Random.Range(0f, 0.1f);

        KeepWeaponSheathed();
        KeepPlainStance();
        KeepEnchantEffects();

        bool inView = true;
        if (Cached.MainCamera != null)
            inView = (transform.position - Cached.MainCamera.transform.position).sqrMagnitude < FAR_DIST_SQ;

        SetHairWind(inView);
        // Far avatars still get the fixes above, but no flourish and no new flourish time.
        if (!inView)
            return;

        // an avatar that keeps refusing the flourish is left alone
        if (misses > 3)
            return;

        if (Time.time < nextPlayAt)
            return;

        if (anim.AvatarPlayIdleFlourish(FLOURISH_CLIP))
        {
            misses = 0;
            // A flourish just started gets 6 s of per-frame fixes, since the clip may bring back
            // the pistol or stance.
            perFrameUntil = Time.time + 6f;
        }
        else
        {
            misses++;
        }
        nextPlayAt = Time.time + Random.Range(MIN_GAP, MAX_GAP);
    }

    void SetHairWind(bool on)
    {
        if (hairWind == null)
        {
            // When off and the component was never looked up, there is nothing to switch off.
            if (!on) return;

            hairWind = CnComponentManager.GetCnComponent<HairWind>(gameObject);

            // HairWind is optional; without it there is nothing to switch
            if (hairWind == null)
                return;
        }
        hairWind.Enabled = on;
    }

    /// <summary>Keeps the pistol hidden while the avatar stands at the stall.</summary>
    void KeepWeaponSheathed()
    {
        anim.HidePistol();
    }

    void KeepPlainStance()
    {
        // animation style 0: the plain standing stance
        if (status == null)
        {
            status = (cnAvatarStatus)gameObject.GetComponent(
                typeof(cnAvatarStatus));

            if (status == null)
                return;
        }

        status.iAniStyle = 0;
    }

    /// <summary>
    /// Re-applies the weapon's effects from its enchant level: the enchant
    /// effect from level 10 up, and the reflect effect for every level.
    /// </summary>
    void KeepEnchantEffects()
    {
        if (status == null || status.actorSkin == null)
            return;

        GameObject weapon = status.actorSkin.GetObject(ActorSkinCombiner.AttachName.StaticPartClone2);
        if (weapon == null)
            return;

        // Only the first enchant level is used; none counts as 0.
        int grade = status.iEnchantLevels.Count > 0
            ? status.iEnchantLevels[0]
            : 0;
        if (grade >= 10)
            WeaponEnchantEffect.ApplyEffect(weapon.transform);
        WeaponReflectEffect.AutoApply(weapon.transform, grade);
    }

    /// <summary>
    /// Adds the component to a stall avatar, once.
    /// </summary>
    public static void Attach(GameObject avatar)
    {
        if (avatar == null) return;
        // A second Attach on the same avatar finds the existing component and adds nothing.
        if (CnComponentManager.GetCnComponent<cnStallIdle>(avatar) != null) return;

        CnComponentManager.AddCnComponent<cnStallIdle>(avatar,
            Enums.GUIType.None);
    }
}
