using UnityEngine;

/// <summary>
/// Rolls its own transform about its local forward while a vehicle other than iVehicle 4 turns.
/// </summary>
public class cnVehicleLean : CnBehaviour
{
    public float fLeanPerDegPerSec = -0.06f; // Degrees of lean per (deg/sec) of turn rate.
    public float fMaxLean = 18f;           // Max roll magnitude, degrees.
    public float fRateSmooth = 10f;        // Low-pass on angular-rate estimate.
    public float fLeanSmooth = 7f;         // Low-pass on roll.
    /// <summary>
    /// Unlike the avatar bone scripts, this writes the base back on release, because the animation
    /// does not reset this node each frame.
    /// </summary>
    public float fReleaseEps = 0.15f;      // Roll (deg) below which, when not moving, the node is restored to its base rotation.

    private cnAvatarThirdPersonMove move;
    private bool bMoveSearched = false;

    private float fPrevAngle = 0f;
    private bool bPrevAngleValid = false;
    private float fTurnRate = 0f;
    private float fLean = 0f;

    // Base local rotation and the last value we WROTE. If the transform stops matching what we applied,
    // something else has rotated it and we recapture the base.
    private Quaternion baseLocalRot = Quaternion.identity;
    private Quaternion appliedLocalRot = Quaternion.identity;
    private bool bApplied = false;

    // Read-only view of the current smoothed roll, so cnAvatarUpperBodyLean can counter-roll the rider's spine in step.
    public float LeanAngle
    {
        get { return fLean; }
    }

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

    public override void LateUpdate()
    {
        cnAvatarThirdPersonMove m = GetMove();
        if (m == null)
            return;

        // Only drive our own character.
        if (!m.bOwnUser)
            return;

        // The ani null check comes first here, so the bWater read below is reached only with ani
        // set.
        bool bMoving = (m.ani != null) && (m.ani.iVehicle > 0) && (m.ani.iVehicle != 4) && m.bMoveFlag;

        if (bMoving && m.ani.bWater)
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

        // At 150 deg/s and -0.06 the target is -9 degrees; it is capped at 18 degrees.
        float fTarget = (bMoving) ? Mathf.Clamp(fTurnRate * fLeanPerDegPerSec, -fMaxLean, fMaxLean) : 0f;
        fLean = Mathf.Lerp(fLean, fTarget, Mathf.Clamp01(dt * fLeanSmooth));

        Quaternion curLocal = Transform.localRotation;
        // A difference over 0.25 degrees from the last write means another source rotated the
        // node, so that rotation becomes the new base.
        if (!bApplied || Quaternion.Angle(curLocal, appliedLocalRot) > 0.25f)
        {
            baseLocalRot = curLocal;
        }

        // Fully released: restore the base rotation once and stop writing.
        if (!bMoving && Mathf.Abs(fLean) < fReleaseEps)
        {
            if (bApplied)
            {
                Transform.localRotation = baseLocalRot;
                bApplied = false;
            }
            return;
        }

        // Vector3.forward is premultiplied, so the roll is about the parent's forward axis.
        Quaternion composed = Quaternion.AngleAxis(fLean, Vector3.forward) * baseLocalRot;
        Transform.localRotation = composed;
        appliedLocalRot = composed; // remember our writes
        bApplied = true;
    }
}
