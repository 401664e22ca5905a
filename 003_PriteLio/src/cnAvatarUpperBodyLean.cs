using UnityEngine;

/// <summary>
/// Rolls the spine of the local player into turns on foot, and counter-rolls it against the lean of
/// a bike.
/// </summary>
public class cnAvatarUpperBodyLean : CnBehaviour
{
    public float fLeanPerDegPerSec = -0.045f; // Degrees of lean per (deg/sec) of turn rate. Negative = lean INTO the turn.
    public float fMaxLean = 10f;           // Ground roll clamp, degrees.
    public float fRateSmooth = 10f;        // Low-pass on angular-rate estimate so jitter doesn't spin the spine.
    public float fLeanSmooth = 9f;         // Low-pass on spine roll itself.
    public float fVehicleLeanSmooth = 4f;  // Softer low-pass used on a vehicle so its lean eases in/out instead of snapping.

    public float fReleaseEps = 0.2f;       // Roll (deg) below which we let the animation drive the spine again (no lean this frame, fully settled).
    public float fVehicleTorsoScale = 0.9f;   // Scale applied to ground roll AND fMaxLean while on a vehicle (ani.iVehicle > 0).
    public float fVehicleCounterFactor = 1.8f; // Counter roll while leaning INTO a vehicle = -fVehicleCounterFactor * vehicleRoll.

    private cnAvatarThirdPersonMove move;
    private bool bMoveSearched = false;

    private cnAvatarStatus avStatus;
    private bool bStatusSearched = false;

    private cnVehicleLean vehLean;
    private bool bVehLeanSearched = false;

    private Transform pSpineBone;
    private bool bSpineSearched = false;

    private float fPrevAngle = 0f;
    private bool bPrevAngleValid = false;
    private float fTurnRate = 0f;
    private float fLean = 0f;

    private Quaternion spineBaseRot = Quaternion.identity;
    private Quaternion spineAppliedRot = Quaternion.identity;
    private bool bSpineApplied = false;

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

    private cnAvatarStatus GetStatus()
    {
        if (avStatus == null && !bStatusSearched)
        {
            bStatusSearched = true;
            if (Transform != null && Transform.parent != null)
            {
                avStatus = Transform.parent.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            }
        }
        return avStatus;
    }

    // cnVehicleLean is searched in the children of this component's GameObject.
    private cnVehicleLean GetVehLean()
    {
        if (vehLean == null && !bVehLeanSearched)
        {
            bVehLeanSearched = true;
            if (this.GameObject != null)
            {
                vehLean = CnComponentManager.GetCnComponentInChildren<cnVehicleLean>(this.GameObject);
            }
        }
        return vehLean;
    }

    // Runs after the animation has been applied, so our world-space roll sits on top of the animated pose.
    public override void LateUpdate()
    {
        cnAvatarThirdPersonMove m = GetMove();
        if (m == null)
            return;

        // Only drive the spine on our own character.
        if (!m.bOwnUser)
            return;

        if (!bSpineSearched)
        {
            bSpineSearched = true;
            // Find the spine bone anywhere in the hierarchy, trying a few common names.
            pSpineBone = AvatarUtil.FindObjectByName(Transform, "Bip01 Spine1");
            if (pSpineBone == null)
            {
                pSpineBone = AvatarUtil.FindObjectByName(Transform, "Bip01 Spine");
            }
            if (pSpineBone == null)
            {
                pSpineBone = AvatarUtil.FindObjectByName(Transform, "Bip01 Spine2");
            }
        }

        if (pSpineBone == null)
            return;

        bool bOnVehicle = (m.ani != null) && (m.ani.iVehicle > 0);
        bool bBikeOrCycle = bOnVehicle && (m.ani.iVehicle == 1);

        // On a vehicle grounding is not required, so lean still applies while the vehicle is off
        // the ground.
        bool bMoving = m.bMoveFlag && (m.IsGroundedStable() || bOnVehicle);

        if (bMoving && m.ani != null && m.ani.bWater)
        {
            bMoving = false;
        }

        float dt = Time.deltaTime;
        float fAngle = m.fCurAngle;

        float fRateRaw = 0f;
        if (bPrevAngleValid && dt > 1e-5f)
        {
            // DeltaAngle wraps, so turning from 359 to 1 degree gives +2, not -358; at 60 fps that
            // is 120 deg/s.
            fRateRaw = Mathf.DeltaAngle(fPrevAngle, fAngle) / dt;
        }
        fPrevAngle = fAngle;
        bPrevAngleValid = true;
        // The angle is sampled every frame even when not moving, so leaning starts without a rate
        // spike.
        fTurnRate = Mathf.Lerp(fTurnRate, fRateRaw, Mathf.Clamp01(dt * fRateSmooth));

        float fTarget;
        float fSmoothRate;
        if (bBikeOrCycle)
        {
            cnVehicleLean vl = GetVehLean();
            float vehRoll = (vl != null) ? vl.LeanAngle : 0f;
            // With factor 1.8 and a vehicle roll of 10 degrees the spine rolls -18 degrees,
            // against the vehicle.
            fTarget = (bMoving) ? (-fVehicleCounterFactor * vehRoll) : 0f;
            fSmoothRate = fVehicleLeanSmooth;
        }
        else
        {
            float rollScale = bOnVehicle ? (fLeanPerDegPerSec * fVehicleTorsoScale) : fLeanPerDegPerSec;
            float fMax = bOnVehicle ? (fMaxLean * fVehicleTorsoScale) : fMaxLean;

            // At 200 deg/s with -0.045 the target is -9 degrees, inside the 10 degree clamp; on a
            // vehicle the scale 0.9 gives -8.1 with a 9 degree clamp.
            fTarget = (bMoving) ? Mathf.Clamp(fTurnRate * rollScale, -fMax, fMax) : 0f;
            fSmoothRate = bOnVehicle ? fVehicleLeanSmooth : fLeanSmooth;
        }
        fLean = Mathf.Lerp(fLean, fTarget, Mathf.Clamp01(dt * fSmoothRate));

        Quaternion animRot = pSpineBone.rotation;
        // If the bone still holds last frame's write within 0.25 degrees the animation did not set
        // it, so the old base is kept to stop the roll from stacking.
        if (!bSpineApplied || Quaternion.Angle(animRot, spineAppliedRot) > 0.25f)
        {
            spineBaseRot = animRot;
        }

        // Fully released + nothing to apply: let the animation own the bone again.
        if (!bMoving && Mathf.Abs(fLean) < fReleaseEps)
        {
            bSpineApplied = false;
            return; // No spine lean this frame.
        }

        // On a vehicle other than the hoverboard, save the vehicle's transform so the spine write
        // can't drag it along; it is restored after the bone has been written.
        Transform vehTransform = null;
        // iVehicle 4 is excluded here; that vehicle is left free to move with the spine write.
        if (bOnVehicle && m.ani != null && m.ani.iVehicle != 4)
        {
            cnAvatarStatus status = GetStatus();
            if (status != null && status.VehicleObj != null)
            {
                vehTransform = status.VehicleObj.transform.parent;
            }
        }
        Vector3 savedVehPos = Vector3.zero;
        Quaternion savedVehRot = Quaternion.identity;
        if (vehTransform != null)
        {
            savedVehPos = vehTransform.position;
            savedVehRot = vehTransform.rotation;
        }

        // World-space roll around the avatar's forward axis, applied on top of the captured animated rotation.
        Vector3 worldUp = Transform.forward;
        Quaternion leanQ = Quaternion.AngleAxis(fLean, worldUp);

        Quaternion composed = leanQ * spineBaseRot;
        // Writing the world rotation can move children, so the vehicle parent is put back below.
        pSpineBone.rotation = composed;
        spineAppliedRot = composed;
        bSpineApplied = true;

        if (vehTransform != null)
        {
            vehTransform.position = savedVehPos;
            vehTransform.rotation = savedVehRot;
        }
    }
}
