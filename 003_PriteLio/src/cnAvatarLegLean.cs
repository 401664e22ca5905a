using UnityEngine;

/// <summary>
/// Rolls the thighs and calves of the local player into turns, only while moving with iVehicle 4.
/// </summary>
public class cnAvatarLegLean : CnBehaviour
{
    public float fLeanPerDegPerSec = -0.05f; // Thigh lean per deg/sec of turn rate; negative = same direction as the upper-body spine lean.
    public float fMaxLean = 14f;           // Clamp, degrees.
    public float fRateSmooth = 10f;        // Low-pass on angular-rate estimate.
    public float fLeanSmooth = 5f;         // Low-pass on thigh roll.
    /// <summary>
    /// At a thigh lean of 10 degrees the calf target is 14 degrees.
    /// </summary>
    public float fCalfFactor = 1.4f;      // Calf lean = fLean * factor (calves tuck even more than thighs do).
    public float fCalfSmooth = 2.5f;       // Calf low-pass, softer than the thigh's.
    public float fReleaseEps = 0.2f;       // Treat as fully released when both thigh and calf roll are below this.

    private cnAvatarThirdPersonMove move;
    private bool bMoveSearched = false;

    private Transform pLThigh;
    private Transform pRThigh;
    private Transform pLCalf;
    private Transform pRCalf;
    private bool bBonesSearched = false;

    private float fPrevAngle = 0f;
    private bool bPrevAngleValid = false;
    private float fTurnRate = 0f;
    private float fLean = 0f;

    // Separate, softer low-pass for the calves so they settle after the thighs instead of snapping.
    private float fCalfLean = 0f;

    // Four-bone system: each captured base, each roll actually applied this frame.
    private Quaternion lThighBase = Quaternion.identity;
    private Quaternion lThighApplied = Quaternion.identity;
    private Quaternion rThighBase = Quaternion.identity;
    private Quaternion rThighApplied = Quaternion.identity;
    private Quaternion lCalfBase = Quaternion.identity;
    private Quaternion lCalfApplied = Quaternion.identity;
    private Quaternion rCalfBase = Quaternion.identity;
    private Quaternion rCalfApplied = Quaternion.identity;

    private bool bApplied = false;

    private cnAvatarThirdPersonMove GetMove()
    {
        if (!bMoveSearched)
        {
            bMoveSearched = true;
            if (Transform != null && Transform.parent != null)
            {
                move = Transform.parent.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
            }
        }
        return move;
    }

    // Capture the animated world rotation of `bone` unless it still holds what we wrote last frame.
    private void CaptureBase(Transform bone, ref Quaternion baseRot, Quaternion appliedRot)
    {
        if (bone == null)
            return;

        Quaternion animRot = bone.rotation;
        if (!bApplied || Quaternion.Angle(animRot, appliedRot) > 0.25f)
        {
            baseRot = animRot;
        }
    }

    /// <summary>
    /// The roll is applied before the base, so it turns about the world axis, not the bone's own
    /// axis.
    /// </summary>
    private void ApplyRoll(Transform bone, Quaternion roll, Quaternion baseRot, ref Quaternion appliedRot)
    {
        if (bone == null)
            return;

        Quaternion composed = roll * baseRot;
        bone.rotation = composed;
        appliedRot = composed;
    }

    // Runs after the animation has been applied.
    public override void LateUpdate()
    {
        cnAvatarThirdPersonMove m = GetMove();
        if (m == null)
            return;

        // Only drive our own character.
        if (!m.bOwnUser)
            return;

        bool bHoverboard = (m.ani != null) && (m.ani.iVehicle == 4);

        if (!bBonesSearched)
        {
            bBonesSearched = true;
            pLThigh = AvatarUtil.FindObjectByName(Transform, "Bip01 L Thigh");
            pRThigh = AvatarUtil.FindObjectByName(Transform, "Bip01 R Thigh");
            pLCalf = AvatarUtil.FindObjectByName(Transform, "Bip01 L Calf");
            pRCalf = AvatarUtil.FindObjectByName(Transform, "Bip01 R Calf");
        }

        // A missing calf is skipped by the helpers, but with both thighs missing nothing runs.
        if (pLThigh == null && pRThigh == null)
            return;

        // The legs lean only while moving on the hoverboard.
        bool bMoving = bHoverboard && m.bMoveFlag;

        if (bMoving && m.ani != null && m.ani.bWater)
        {
            bMoving = false;
        }

        float dt = Time.deltaTime;
        float fAngle = m.fCurAngle;

        float fRateRaw = 0f;
        if (bPrevAngleValid && dt > 1e-5f)
        {
            fRateRaw = Mathf.DeltaAngle(fPrevAngle, fAngle) / dt;
        }
        fPrevAngle = fAngle;
        bPrevAngleValid = true;
        fTurnRate = Mathf.Lerp(fTurnRate, fRateRaw, Mathf.Clamp01(dt * fRateSmooth));

        float fTarget = (bMoving) ? Mathf.Clamp(fTurnRate * fLeanPerDegPerSec, -fMaxLean, fMaxLean) : 0f;
        fLean = Mathf.Lerp(fLean, fTarget, Mathf.Clamp01(dt * fLeanSmooth));

        // Calves chase the thigh roll scaled by fCalfFactor.
        float fCalfTarget = fLean * fCalfFactor;
        // Calves lag the thighs through their own lower rate, so release waits for both below
        // fReleaseEps.
        fCalfLean = Mathf.Lerp(fCalfLean, fCalfTarget, Mathf.Clamp01(dt * fCalfSmooth));

        // Capture base anim world rotation per bone BEFORE writing any roll.
        CaptureBase(pLThigh, ref lThighBase, lThighApplied);
        CaptureBase(pRThigh, ref rThighBase, rThighApplied);
        CaptureBase(pLCalf, ref lCalfBase, lCalfApplied);
        CaptureBase(pRCalf, ref rCalfBase, rCalfApplied);

        // Fully released (thigh and calf at rest) - let the animation own the legs again.
        if (!bMoving && Mathf.Abs(fLean) < fReleaseEps && Mathf.Abs(fCalfLean) < fReleaseEps)
        {
            bApplied = false;
            return;
        }

        Vector3 worldUp = Transform.forward;
        Quaternion thighRoll = Quaternion.AngleAxis(fLean, worldUp);
        Quaternion calfRoll = Quaternion.AngleAxis(fCalfLean, worldUp);

        ApplyRoll(pLThigh, thighRoll, lThighBase, ref lThighApplied);
        ApplyRoll(pRThigh, thighRoll, rThighBase, ref rThighApplied);
        ApplyRoll(pLCalf, calfRoll, lCalfBase, ref lCalfApplied);
        ApplyRoll(pRCalf, calfRoll, rCalfBase, ref rCalfApplied);

        bApplied = true;
    }
}
