using UnityEngine;

/// <summary>
/// Spreads the upper arms outward in proportion to the vehicle lean while moving with iVehicle 1.
/// </summary>
public class cnAvatarArmSpread : CnBehaviour
{
    public float fMaxSpread = 14f;         // Max outward spread, degrees, at cnVehicleLean.fMaxLean.
    public float fSpreadSmooth = 6f;       // Arms follow the lean at this smooth rate.
    public float fReleaseEps = 0.2f;      // Let the anim own the arms again once fully released.

    private cnAvatarThirdPersonMove move;
    private bool bMoveSearched = false;

    private cnVehicleLean vehLean;
    private bool bVehLeanSearched = false;

    private Transform pLArm;
    private Transform pRArm;
    private bool bBonesSearched = false;

    private float fSpread = 0f;

    private Quaternion lArmBase = Quaternion.identity;
    private Quaternion lArmApplied = Quaternion.identity;
    private Quaternion rArmBase = Quaternion.identity;
    private Quaternion rArmApplied = Quaternion.identity;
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

    private void CaptureBase(Transform bone, ref Quaternion baseRot, Quaternion appliedRot)
    {
        if (bone == null)
            return;

        // Upper arms are captured and written in local space.
        Quaternion animRot = bone.localRotation;
        if (!bApplied || Quaternion.Angle(animRot, appliedRot) > 0.25f)
        {
            baseRot = animRot;
        }
    }

    // World-space `angle` around `worldAxis`, applied in the bone's local space.
    private void ApplySpread(Transform bone, float angle, Vector3 worldAxis, Quaternion baseRot, ref Quaternion appliedRot)
    {
        if (bone == null || bone.parent == null)
            return;

        // The world axis is moved into the parent's space so the spread follows the avatar's
        // forward whatever the parent pose is.
        Vector3 localAxis = bone.parent.InverseTransformDirection(worldAxis);
        Quaternion newLocal = Quaternion.AngleAxis(angle, localAxis) * baseRot;
        bone.localRotation = newLocal;
        appliedRot = newLocal;
    }

    public override void LateUpdate()
    {
        cnAvatarThirdPersonMove m = GetMove();
        if (m == null)
            return;

        // Only drive our own character.
        if (!m.bOwnUser)
            return;

        if (!bBonesSearched)
        {
            bBonesSearched = true;
            pLArm = AvatarUtil.FindObjectByName(Transform, "Bip01 L UpperArm");
            pRArm = AvatarUtil.FindObjectByName(Transform, "Bip01 R UpperArm");
        }

        if (pLArm == null && pRArm == null)
            return;

        bool bMoving = (m.ani != null) && (m.ani.iVehicle == 1) && m.bMoveFlag;

        if (bMoving && m.ani != null && m.ani.bWater)
        {
            bMoving = false;
        }

        // Spread follows the vehicle's lean magnitude. The smoothing below eases the actual roll in/out.
        float lean = 0f;
        if (bMoving)
        {
            cnVehicleLean vl = GetVehLean();
            // The guard avoids dividing by a near-zero fMaxLean. Half of the vehicle's max lean
            // gives 7 degrees of spread at the default 14.
            if (vl != null && vl.fMaxLean > 0.01f)
            {
                lean = Mathf.Clamp01(Mathf.Abs(vl.LeanAngle) / vl.fMaxLean) * fMaxSpread;
            }
        }

        fSpread = Mathf.Lerp(fSpread, lean, Mathf.Clamp01(Time.deltaTime * fSpreadSmooth));

        // Capture per-arm base rotations from the still-untouched anim BEFORE writing any spread.
        CaptureBase(pLArm, ref lArmBase, lArmApplied);
        CaptureBase(pRArm, ref rArmBase, rArmApplied);

        // Fully released and no longer moving on the vehicle -> let the anim drive the arms again.
        if (!bMoving && Mathf.Abs(fSpread) < fReleaseEps)
        {
            bApplied = false;
            return;
        }

        // Spread around the avatar root's forward, expressed locally.
        Vector3 worldAxis = Transform.forward;
        // Opposite signs move the two arms away from the body in mirror.
        ApplySpread(pLArm, -fSpread, worldAxis, lArmBase, ref lArmApplied);
        ApplySpread(pRArm, fSpread, worldAxis, rArmBase, ref rArmApplied);

        bApplied = true;
    }
}
