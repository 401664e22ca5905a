/*
 * Holds one character's combat state on a Unity object: HP, team, special-state bits, and two
 * condition bit masks, skill and cash. It applies server results to that state. Buff updates store
 * a mask first. UpdateSkillBuff or UpdateCashSkillBuff then walk slots 1 to 25, spawning or
 * destroying one effect per slot in arrSkillTimeBuff or arrCashTimeBuff and recomputing
 * iTimeBuffCondition. Update repeats the skill pass while an effect fails to spawn. Speed and jump
 * buffs are kept in fields so BaseAttrib can be rebuilt from BaseCopy. Results write HP through
 * cnOwnAvatarStatus when that component exists, otherwise into iCurHP with death animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class Status : MonoBehaviour
{
    /// <summary>
    /// Local rotations used by LoadBuffEffectPriority for buff numbers 15 and 16 when an attach
    /// node is found. Any other buff number that finds an attach node gets a 90-degree X rotation
    /// instead. Both entries here are identity, so effects for 15 and 16 keep the node's own
    /// orientation.
    /// </summary>
    private readonly Dictionary<int, Quaternion> BuffProjectileRot = new Dictionary<int, Quaternion>
    {
        { 15, Quaternion.Euler(0f, 0f, 0f) },
        { 16, Quaternion.Euler(0f, 0f, 0f) }
    };
    public int iType;
    public int iStyle = -1;
    public int iTeam;

    /// <summary>
    /// Objects without cnOwnAvatarStatus get their HP written here by the result handlers, and
    /// IsLive reads it. Objects with cnOwnAvatarStatus get HP through SetHP instead, so this field
    /// is not updated on that path in this class.
    /// </summary>
    public int iCurHP;
    public int iMaxHP;

    public int iLevel;

    public int iTableID;
    public int iID;

    public int iBarkerType;


    public long iUniqueID;
    /// <summary>
    /// Bit set driven by SetSpecialState and ProcessSpecialState. Value 1 controls pGmEffect and
    /// the attack enable, value 2 controls visibility through SetVisible, and 0x10 sends
    /// SetInvenMode from SetSpecialState only.
    /// </summary>
    public sbyte iSpecialState;

    //buff
    public int iSkillconditionBitFlag;
    /// <summary>
    /// In both condition masks, slot i (1 to 25) is bit i-1. For example, slot 10 is 0x200 and slot
    /// 11 is 0x400, the two bits RecomputeStunSleepCondition reads. The buff passes compare these
    /// masks against the pEffect of each slot to decide what to spawn or destroy.
    /// </summary>
    public int iCashSkillconditionBitFlag;
    /// <summary>
    /// Each buff pass resets this to 0. It becomes 5 when slot 10 is active (the pass plays "stun")
    /// and 6 when slot 11 is active (the pass plays "sleep"). When both slots are active, 5 wins
    /// because RecomputeStunSleepCondition tests slot 10 first.
    /// </summary>
    public int iTimeBuffCondition;
    /// <summary>
    /// Effect IDs passed to EffectController.InstantiateEffect. This one is spawned at body height
    /// whenever a result reports bProtected; several callers then scale its particles by 2.
    /// </summary>
    private int iFreedomEffect = 806;
    private int iHealEffect = 54;
    /// <summary>
    /// Spawned by BuffTimeTick for unprotected ticks with iTB_ID 19 and 17.
    /// </summary>
    private int iPoisonEffect = 385;
    public int iRecallEffectBullet = 93;
    /// <summary>
    /// Spawned at the root position: the first ID for a protected battery drain (skill type 21),
    /// the second for a protected tick with iTB_ID 17.
    /// </summary>
    private int iProtectionBatteryProtectedEffect = 803;
    private int iProtectionInfectionProtectedEffect = 804;
    /// <summary>
    /// Last values applied by time-buff slots 1 (positive speed), 8 (negative speed) and 3 (jump).
    /// They are kept so that run speed and jump height can be rebuilt from BaseCopy when another
    /// buff or the vehicle state changes. Each is reset to 0 when its slot ends (eTBU 2).
    /// </summary>
    private int iPositiveSpdBuff;
    private int iNegativeSpdBuff;
    private int iJumpBuff;

    /// <summary>
    /// Created when special-state bit 1 is entered, and destroyed and nulled when
    /// ProcessSpecialState leaves that bit.
    /// </summary>
    public GameObject pGmEffect;

    /// <summary>
    /// Search root and fallback parent for the special-state effects. SetModel must run before
    /// either special-state method handles bit 1.
    /// </summary>
    private Transform pModel;

    /// <summary>
    /// Set when InstantiateEffect returns nothing for an active slot. Both buff passes clear it at
    /// their start, so it only stays set if the latest pass had a failed spawn.
    /// </summary>
    private bool bReLoadBuffIcon;
    /// <summary>
    /// Sized 26 so that a slot number can be used directly as the index. The loops visit 1 to 25
    /// and never index 0. Packet indexes are bounds-checked with IsTimeBuffSlot before they are
    /// written.
    /// </summary>
    public sTimeBuffData[] arrSkillTimeBuff = new sTimeBuffData[26];
    public sTimeBuffData[] arrCashTimeBuff = new sTimeBuffData[26];
    public float fDistance;
    public eStoreState storeState;

    private void Start()
    {
    }

    public void SetModel(Transform tr)
    {
        pModel = tr;
    }

    /// <summary>
    /// While a spawn is still pending, each frame reruns the skill pass. That pass only spawns into
    /// slots whose pEffect is still null, so effects that already exist are not duplicated. The
    /// flag stays set until a whole pass succeeds.
    /// </summary>
    private void Update()
    {
        if (bReLoadBuffIcon)
        {
            UpdateSkillBuff();
            return;
        }
    }

    public void SetDistance(float fR)
    {
        fDistance = fR;
    }

    /// <summary>
    /// Zero or negative HP counts as dead. The value is only meaningful where results write iCurHP,
    /// that is, on objects without cnOwnAvatarStatus.
    /// </summary>
    public bool IsLive()
    {
        return iCurHP > 0;
    }

    /// <summary>
    /// True when any bit of flag is set. A multi-bit flag therefore matches on any one of its bits,
    /// not on all of them.
    /// </summary>
    public bool CheckSpecialState(SByte flag)
    {
        return (this.iSpecialState & flag) != 0;
    }

    public bool CheckSkillBitFlag(int iFlag)
    {
        return (this.iSkillconditionBitFlag & iFlag) != 0;
    }

    /// <summary>
    /// Reads an sbyte flag from slot 0 and writes the bool answer back into slot 0. The caller
    /// reads the result from the same event object it passed in.
    /// </summary>
    private void ReceiveSpecialState(CnEvent myEvent)
    {
        sbyte flag = (sbyte)myEvent[0];
        myEvent[0] = CheckSpecialState(flag);
    }

    /// <summary>
    /// Handles only the single bit in Flag. If the new state iState has that bit, the entering side
    /// runs; if not, the leaving side runs. For example, iState = 3 with Flag = 2 hides the object
    /// but does nothing for bit 1, so callers pass one bit per call. The stored state is replaced
    /// only at the end.
    /// </summary>
    public void ProcessSpecialState(sbyte iState, sbyte Flag)
    {
        if ((iState & Flag) != 0)
        {
            switch (Flag)
            {
                default:
                case 0:
                    break;

                case 1:
                    {
                        var rot = Quaternion.identity;
                        // Looks for a "state" child under pModel. If none is found, the effect is
                        // parented directly to pModel.
                        Transform transform = AvatarUtil.FindObjectByName(this.pModel, "state");
                        if (transform == null)
                        {
                            transform = pModel;
                        }
                        else
                        {
                            rot = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                        }

                        // Instantiates a copy of the loaded prefab. When it carries a legacy
                        // ParticleRenderer, a material is loaded and given the loaded texture
                        // before being assigned. Otherwise only a log line is written and the
                        // effect is still placed.
                        this.pGmEffect = UnityEngine.Object.Instantiate(AssetLoader.LoadCustom("FFRShared/Particles/NewGmEffect.prefab", typeof(GameObject), true, true) as GameObject) as GameObject;
                        var component = this.pGmEffect.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
                        if (component != null)
                        {
                            var material = AssetLoader.LoadCustom("FFRShared/Materials/gmEffMat.mat", typeof(Material), true, true) as Material;
                            var texture = AssetLoader.LoadCustom("FFRShared/Textures/Effect/gmeff.png", typeof(Texture), true, true) as Texture;
                            material.mainTexture = texture;
                            component.material = material;
                        }
                        else
                        {
                            Logger.Log("gmEffPtc == null");
                        }

                        // The parent is set first so that the local reset applies under the attach
                        // node. The final line then overrides it with a world position 0.45 units
                        // along the node's local Y through TransformPoint, so the node's scale
                        // stretches that offset.
                        this.pGmEffect.transform.parent = transform;
                        this.pGmEffect.transform.localPosition = Vector3.zero;
                        this.pGmEffect.transform.position = transform.TransformPoint(new Vector3(0f, 0.45f, 0f));

                        // Entering bit 1 enables attack through cnAvatarAttack with true in slot
                        // 0. Leaving the bit sends false the same way, so both sides stay paired.
                        var avatarAttack = this.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
                        if (avatarAttack)
                        {
                            var ce = new CnEvent();
                            ce[0] = true;
                            avatarAttack.SetEnableAttackPC(ce);
                        }
                        break;
                    }

                case 2:
                    // SendMessage reaches every component on this GameObject that has SetVisible.
                    // Its default options require a receiver, so Unity reports an error when no
                    // component has the method.
                    this.SendMessage("SetVisible", false);
                    break;

                case 4:
                    break;
            }
        }
        else
        {
            switch (Flag)
            {
                case 1:
                    {
                        // Nulling the reference means a later entry into bit 1 creates a new
                        // effect rather than reusing a destroyed one.
                        UnityEngine.Object.Destroy(this.pGmEffect);
                        this.pGmEffect = null;
                        var avatarAttack = this.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
                        if (avatarAttack)
                        {
                            var ce = new CnEvent();
                            ce[0] = false;
                            avatarAttack.SetEnableAttackPC(ce);
                        }
                        break;
                    }

                case 2:
                    this.SendMessage("SetVisible", true);
                    break;
            }
        }

        // The full state is stored even though only Flag was acted on, so other bits change
        // silently in this call.
        this.iSpecialState = iState;
    }


    /// <summary>
    /// Unlike ProcessSpecialState, this stores the state first and acts on at most one bit,
    /// checking 1, then 2, then 0x10. For example, iState = 0x03 spawns the effect but never sends
    /// SetVisible. Bits that are cleared get no handling here; leaving a state goes through
    /// ProcessSpecialState. The effect here comes from EffectController with ID 392, not from the
    /// prefab load.
    /// </summary>
    public void SetSpecialState(sbyte iState)
    {
        this.iSpecialState = iState;

        if ((iState & 0x00000001) != 0)
        {
            var quaternion = Quaternion.identity;
            Transform targetTr = AvatarUtil.FindObjectByName(pModel, "state");
            if (targetTr == null)
            {
                targetTr = pModel;
            }
            else
            {
                quaternion = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
            }

            // Spawned at the node's world pose, then reparented. The local rotation is set to
            // identity when falling back to pModel, or to 90 degrees on X under the "state" node.
            pGmEffect = EffectController.InstantiateEffect(392, targetTr.position, targetTr.rotation, false);
            if (pGmEffect)
            {
                pGmEffect.transform.parent = targetTr;
                pGmEffect.transform.localRotation = quaternion;
            }
        }
        else if ((iState & 0x00000002) != 0)
        {
            this.SendMessage("SetVisible", false);
        }
        else if ((iState & 0x00000010) != 0)
        {
            this.SendMessage("SetInvenMode", true);
        }
    }

    /// <summary>
    /// The mask is stored before the component check, so objects without cnOwnAvatarStatus or
    /// cnAvatarStatus keep the new mask but get no effects, timers or events from this call.
    /// </summary>
    public void UpdateCashSkillBuff(sP_FE2CL_PC_CASH_BUFF_UPDATE update)
    {
        iCashSkillconditionBitFlag = update.iConditionBitFlag;
        var cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        var cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

        if (cnOwnAvatarStatus == null || cnAvatarStatus == null)
        {
            return;
        }

        // Effects are refreshed from the new mask before the slot timer is written.
        UpdateCashSkillBuff();

        // eCSTB is used as the slot index. An out-of-range value skips both timer branches, but
        // the final event is still sent.
        bool validSlot = IsTimeBuffSlot(arrCashTimeBuff, (int)update.eCSTB);
        // eTBU 1 and 3 set the timer from iTimeDuration (the skill path uses iTimeLimit), and eTBU
        // 2 zeroes it. Any other eTBU leaves the slot untouched.
        if (validSlot && (update.eTBU == 1 || update.eTBU == 3))
        {
            arrCashTimeBuff[(int)update.eCSTB].Buff.iTimeLimit = update.TimeBuff.iTimeDuration;
            Debug.Log("arrCashTimeBuff : " + update.TimeBuff.iTimeDuration.ToString() + " " + update.eCSTB.ToString());

            // Slots 13 and 14 send events that differ only in element function 8 or 9. They carry
            // 5 in slot 0, with slot 1 true when the buff starts and false when it ends.
            switch (update.eCSTB)
            {
                case 13:
                    CnEvent.SendEvent(new CnEvent(2, 4, 8) { [0] = 5, [1] = true });
                    break;
                case 14:
                    CnEvent.SendEvent(new CnEvent(2, 4, 9) { [0] = 5, [1] = true });
                    break;
            }
        }
        else if (validSlot && update.eTBU == 2)
        {
            arrCashTimeBuff[(int)update.eCSTB].Buff.iTimeLimit = 0uL;
            switch (update.eCSTB)
            {
                case 13:
                    CnEvent.SendEvent(new CnEvent(2, 4, 8) { [0] = 5, [1] = false });
                    break;
                case 14:
                    CnEvent.SendEvent(new CnEvent(2, 4, 9) { [0] = 5, [1] = false });
                    break;
            }
        }

        // Sent on every call that passed the component check, whatever the slot or eTBU.
        CnEvent.SendEvent(new CnEvent(2, 4, 17) { [0] = 5 });
    }

    /// <summary>
    /// Rebuilds run speed in a fixed order. It starts from base plus the positive buff, raises that
    /// to the vehicle item's m_iUp_runSpeed while mounted, subtracts the negative buff and clamps
    /// at 0. For example, base 400 plus 100 gives 500; a vehicle speed of 700 raises it to 700; a
    /// negative buff of 200 leaves 500. While mounted, jump height is the base value without
    /// iJumpBuff. cnAvatarStatus and cnAvatarAnimation must be present, because both are used
    /// without a check.
    /// </summary>
    public void UpdateVehicleSpd()
    {
        var cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        var cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        var cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

        cnAvatarStatus.BaseAttrib.iRunSpeed = cnAvatarStatus.BaseCopy.iRunSpeed;
        cnAvatarStatus.BaseAttrib.iRunSpeed += iPositiveSpdBuff;

        if (cnAvatarAnimation.iVehicle > 0)
        {
            // The vehicle item row comes from table 26, keyed by equipment slot 8 of
            // cnAvatarStatus.
            var itemElement = TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]) as ItemElement;
            if (itemElement.m_iUp_runSpeed > cnAvatarStatus.BaseAttrib.iRunSpeed)
            {
                cnAvatarStatus.BaseAttrib.iRunSpeed = itemElement.m_iUp_runSpeed;
            }

            cnAvatarStatus.BaseAttrib.iJumpHeight = cnAvatarStatus.BaseCopy.iJumpHeight;
        }
        else
        {
            cnAvatarStatus.BaseAttrib.iJumpHeight = cnAvatarStatus.BaseCopy.iJumpHeight + iJumpBuff;
        }

        cnAvatarStatus.BaseAttrib.iRunSpeed -= iNegativeSpdBuff;
        if (cnAvatarStatus.BaseAttrib.iRunSpeed < 0)
        {
            cnAvatarStatus.BaseAttrib.iRunSpeed = 0;
        }

        // Only cnOwnAvatarStatus gets UpdateAttrib here. Without it, the changed BaseAttrib is
        // left as written and only a log line is added.
        if (cnOwnAvatarStatus != null)
        {
            cnOwnAvatarStatus.UpdateAttrib(null);
            return;
        }

        Debug.Log("owstatus is null");
    }

    /// <summary>
    /// Same entry shape as the cash version. The mask is stored, objects lacking either status
    /// component stop, and effects are refreshed. Event 16 is sent before the slot check, so it
    /// goes out even for an out-of-range eCSTB. After that, start and end also adjust movement
    /// stats for slots 1, 3 and 8 and drive the buff icon timer.
    /// </summary>
    public void UpdateSkillBuff(sP_FE2CL_PC_BUFF_UPDATE update)
    {
        iSkillconditionBitFlag = update.iConditionBitFlag;
        var cnOwnAvatarStatus = this.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        var cnAvatarStatus = this.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        var cnAvatarAnimation = this.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

        if (cnOwnAvatarStatus == null || cnAvatarStatus == null)
        {
            return;
        }

        UpdateSkillBuff();
        CnEvent.SendEvent(new CnEvent(2, 4, 16) { [0] = 5 });

        if (!IsTimeBuffSlot(arrSkillTimeBuff, (int)update.eCSTB))
        {
            return;
        }

        if (update.eTBU == 1 || update.eTBU == 3)
        {
            // Start and refresh (eTBU 1 or 3) store both the limit and the value, and pass the
            // limit to the buff icon timer.
            arrSkillTimeBuff[(int)update.eCSTB].Buff.iTimeLimit = update.TimeBuff.iTimeLimit;
            arrSkillTimeBuff[(int)update.eCSTB].Buff.iValue = update.TimeBuff.iValue;
            PriteLioSkillBuffIcon.SetBuffTimer(update.eCSTB, update.TimeBuff.iTimeLimit);
            switch (update.eCSTB)
            {
                // Rebuilds with the new positive value before storing it. For example, base 400
                // plus value 150 gives 550. While mounted, that is raised to the vehicle speed if
                // lower. It then drops by iNegativeSpdBuff, say 100, to 450, and is clamped at 0.
                // iPositiveSpdBuff is saved afterwards so later slot-8 and vehicle rebuilds
                // include it.
                case 1:
                    cnAvatarStatus.BaseAttrib.iRunSpeed = cnAvatarStatus.BaseCopy.iRunSpeed;
                    cnAvatarStatus.BaseAttrib.iRunSpeed += update.TimeBuff.iValue;
                    if (cnAvatarAnimation.iVehicle > 0)
                    {
                        var itemData = TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]) as ItemElement;
                        if (itemData.m_iUp_runSpeed > cnAvatarStatus.BaseAttrib.iRunSpeed)
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = itemData.m_iUp_runSpeed;
                        }
                    }
                    cnAvatarStatus.BaseAttrib.iRunSpeed -= iNegativeSpdBuff;
                    if (cnAvatarStatus.BaseAttrib.iRunSpeed < 0)
                    {
                        cnAvatarStatus.BaseAttrib.iRunSpeed = 0;
                    }
                    iPositiveSpdBuff = update.TimeBuff.iValue;
                    cnOwnAvatarStatus.UpdateAttrib(null);
                    break;

                case 3:
                    // Jump height changes only while not mounted, but iJumpBuff is stored either
                    // way, so UpdateVehicleSpd can apply it after dismounting.
                    if (cnAvatarAnimation.iVehicle == 0)
                    {
                        cnAvatarStatus.BaseAttrib.iJumpHeight = cnAvatarStatus.BaseCopy.iJumpHeight;
                        cnAvatarStatus.BaseAttrib.iJumpHeight += update.TimeBuff.iValue;
                        cnOwnAvatarStatus.UpdateAttrib(null);
                    }
                    iJumpBuff = update.TimeBuff.iValue;
                    break;

                // Subtracts the new value from base plus iPositiveSpdBuff, clamped at 0. While
                // mounted, the result is then raised to at least the vehicle speed minus the
                // value. For example, base 400 with value 100 gives 300; a vehicle speed of 700
                // raises that to 600. The value is stored for later rebuilds.
                case 8:
                    cnAvatarStatus.BaseAttrib.iRunSpeed = cnAvatarStatus.BaseCopy.iRunSpeed;
                    cnAvatarStatus.BaseAttrib.iRunSpeed += iPositiveSpdBuff;
                    cnAvatarStatus.BaseAttrib.iRunSpeed -= update.TimeBuff.iValue;
                    if (cnAvatarStatus.BaseAttrib.iRunSpeed < 0)
                    {
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = 0;
                        }
                    }
                    if (cnAvatarAnimation.iVehicle > 0)
                    {
                        var itemData = TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]) as ItemElement;
                        if (itemData.m_iUp_runSpeed - update.TimeBuff.iValue > cnAvatarStatus.BaseAttrib.iRunSpeed)
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = itemData.m_iUp_runSpeed - update.TimeBuff.iValue;
                        }
                    }
                    iNegativeSpdBuff = update.TimeBuff.iValue;
                    cnOwnAvatarStatus.UpdateAttrib(null);
                    break;

                // Same start events as the cash path, with slot 1 true.
                case 13:
                    CnEvent.SendEvent(new CnEvent(2, 4, 8) { [0] = 5, [1] = true });
                    break;

                case 14:
                    CnEvent.SendEvent(new CnEvent(2, 4, 9) { [0] = 5, [1] = true });
                    break;
            }
        }
        else if (update.eTBU == 2)
        {
            arrSkillTimeBuff[(int)update.eCSTB].Buff.iTimeLimit = 0uL;
            arrSkillTimeBuff[(int)update.eCSTB].Buff.iValue = 0;
            PriteLioSkillBuffIcon.ClearBuffTimer(update.eCSTB);
            switch (update.eCSTB)
            {
                // Removing the positive buff rebuilds from base, applies the vehicle floor,
                // subtracts the stored negative buff and clamps. It then zeroes iPositiveSpdBuff.
                case 1:
                    cnAvatarStatus.BaseAttrib.iRunSpeed = cnAvatarStatus.BaseCopy.iRunSpeed;
                    if (cnAvatarAnimation.iVehicle > 0)
                    {
                        var itemData = TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]) as ItemElement;
                        if (itemData.m_iUp_runSpeed > cnAvatarStatus.BaseAttrib.iRunSpeed)
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = itemData.m_iUp_runSpeed;
                        }
                    }
                    cnAvatarStatus.BaseAttrib.iRunSpeed -= iNegativeSpdBuff;
                    if (cnAvatarStatus.BaseAttrib.iRunSpeed < 0)
                    {
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = 0;
                        }
                    }
                    iPositiveSpdBuff = 0;
                    cnOwnAvatarStatus.UpdateAttrib(null);
                    break;

                // Unlike the start case, the jump height is restored whether or not a vehicle is
                // ridden.
                case 3:
                    cnAvatarStatus.BaseAttrib.iJumpHeight = cnAvatarStatus.BaseCopy.iJumpHeight;
                    cnOwnAvatarStatus.UpdateAttrib(null);
                    iJumpBuff = 0;
                    break;

                // Removing the negative buff rebuilds from base plus iPositiveSpdBuff with the
                // vehicle floor and no subtraction, then zeroes iNegativeSpdBuff.
                case 8:
                    cnAvatarStatus.BaseAttrib.iRunSpeed = cnAvatarStatus.BaseCopy.iRunSpeed;
                    cnAvatarStatus.BaseAttrib.iRunSpeed += iPositiveSpdBuff;
                    if (cnAvatarAnimation.iVehicle > 0)
                    {
                        var itemData = TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]) as ItemElement;
                        if (itemData.m_iUp_runSpeed > cnAvatarStatus.BaseAttrib.iRunSpeed)
                        {
                            cnAvatarStatus.BaseAttrib.iRunSpeed = itemData.m_iUp_runSpeed;
                        }
                    }
                    iNegativeSpdBuff = 0;
                    cnOwnAvatarStatus.UpdateAttrib(null);
                    break;

                case 13:
                    CnEvent.SendEvent(new CnEvent(2, 4, 8) { [0] = 5, [1] = false });
                    break;

                case 14:
                    CnEvent.SendEvent(new CnEvent(2, 4, 9) { [0] = 5, [1] = false });
                    break;
            }
        }
    }

    /// <summary>
    /// One pass over the cash mask. Priority is 2 for objects without cnOwnAvatarStatus and 0
    /// otherwise, and it is forwarded to InstantiateEffect. A set bit whose slot has no effect
    /// spawns one. A cleared bit whose slot still has an effect destroys it. A set bit with an
    /// existing effect is left alone. The pass ends by recomputing iTimeBuffCondition from both
    /// masks.
    /// </summary>
    public void UpdateCashSkillBuff()
    {
        bReLoadBuffIcon = false;
        iTimeBuffCondition = 0;
        CnEvent cnEvent = new CnEvent();
        cnAvatarStatus cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        int priority = 0;
        cnOwnAvatarStatus cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        if (cnOwnAvatarStatus == null)
        {
            priority = 2;
        }
        for (int i = 1; i < 26; i++)
        {
            // Subtraction binds tighter than shift, so this is 1 << (i - 1). For example, i = 10
            // gives 0x200.
            int bit = 1 << i - 1;
            if ((iCashSkillconditionBitFlag & bit) != 0)
            {
                if (arrCashTimeBuff[i].pEffect == null)
                {
                    // Row i of table 12 supplies the looping effect for the slot. A zero ID spawns
                    // nothing, so pEffect stays null and the slot is looked up again on every
                    // pass.
                    int effectId = ((SkillBuffElement)(object)TableContainer.GetTableData(12, 1, i)).m_iBuffEffect;
                    Transform transform = null;
                    Quaternion quaternion = Quaternion.identity;
                    switch (i)
                    {
                        // The switch runs before the effectId check, so the stand motion and
                        // animation play on every pass in which this slot's pEffect is still null.
                        case 10:
                            {
                                iTimeBuffCondition = 5;
                                transform = AvatarUtil.FindObjectByName(base.transform, "state");
                                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                                if ((bool)npcAnimation)
                                {
                                    npcAnimation.StandMotion();
                                }
                                cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                                if ((bool)cnAvatarAnimation)
                                {
                                    cnAvatarAnimation.Play("stun");
                                }
                                break;
                            }
                        // Slot 11 picks no attach node, so its effect falls back to the root with
                        // identity rotation.
                        case 11:
                            {
                                iTimeBuffCondition = 6;
                                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                                if ((bool)npcAnimation)
                                {
                                    npcAnimation.StandMotion();
                                }
                                cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                                if ((bool)cnAvatarAnimation)
                                {
                                    cnAvatarAnimation.Play("sleep");
                                }
                                break;
                            }
                        case 12:
                        case 14:
                        case 15:
                        case 16:
                            transform = AvatarUtil.FindObjectByName(base.transform, "state");
                            break;
                        case 13:
                            transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 Footsteps");
                            break;
                        // Tries "center", then "Bip01 spine", then "Bip01 spine1", stopping at the
                        // first node found.
                        case 19:
                            transform = AvatarUtil.FindObjectByName(base.transform, "center");
                            if (transform == null)
                            {
                                transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 spine");
                                if (transform == null)
                                {
                                    transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 spine1");
                                }
                            }
                            break;
                    }
                    // When a node is found the effect gets a 90-degree X local rotation; otherwise
                    // it sits on the root with identity. The skill pass instead uses the root's
                    // world rotation as the local rotation.
                    if (effectId != 0)
                    {
                        if (transform == null)
                        {
                            transform = base.transform;
                        }
                        else
                        {
                            quaternion = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                        }
                        // Passes false as the fifth argument where the skill pass passes true.
                        // Whatever the call returns is kept in the slot, so a null result leaves
                        // the slot pending.
                        arrCashTimeBuff[i].pEffect = EffectController.InstantiateEffect(effectId, transform.position, transform.rotation, priority, false, null);
                        if ((bool)arrCashTimeBuff[i].pEffect)
                        {
                            arrCashTimeBuff[i].pEffect.transform.parent = transform;
                            arrCashTimeBuff[i].pEffect.transform.localRotation = quaternion;
                            // Objects without cnAvatarStatus scale particles to twice
                            // NpcMoveController.fRadius; for example, a radius of 1.5 gives 3.
                            if (cnAvatarStatus == null)
                            {
                                NpcMoveController npcMoveController = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                                if ((bool)npcMoveController)
                                {
                                    float particleScale = npcMoveController.fRadius * 2f;
                                    (arrCashTimeBuff[i].pEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(particleScale);
                                }
                            }
                        }
                        else
                        {
                            // Marks the pass as incomplete so that Update reruns a buff pass next
                            // frame.
                            bReLoadBuffIcon = true;
                        }
                    }
                }
            }
            else if (arrCashTimeBuff[i].pEffect != null)
            {
                // Clearing the slot lets a later reactivation spawn a fresh effect.
                UnityEngine.Object.Destroy(arrCashTimeBuff[i].pEffect);
                arrCashTimeBuff[i].pEffect = null;
            }
        }
        // Needed because the loop only sets 5 or 6 while spawning. With slot 10 already showing an
        // effect, the loop skips it and this call restores 5 from bit 0x200.
        RecomputeStunSleepCondition();
    }

    /// <summary>
    /// Accepts indexes 0 to Length-1, so 0 to 25 for the 26-entry arrays. A null array rejects
    /// every index.
    /// </summary>
    private static bool IsTimeBuffSlot(sTimeBuffData[] buffs, int index)
    {
        return buffs != null && index >= 0 && index < buffs.Length;
    }

    /// <summary>
    /// Both masks are combined, so a cash stun or sleep survives a skill pass and the reverse.
    /// 0x200 is tested first. When neither bit is set, the value stays at the 0 the pass started
    /// with.
    /// </summary>
    private void RecomputeStunSleepCondition()
    {
        int flags = iSkillconditionBitFlag | iCashSkillconditionBitFlag;
        if ((flags & 0x200) != 0)
        {
            iTimeBuffCondition = 5;
        }
        else if ((flags & 0x400) != 0)
        {
            iTimeBuffCondition = 6;
        }
    }

    /// <summary>
    /// Same pass as the cash version, over iSkillconditionBitFlag. Before the loop, objects without
    /// cnAvatarStatus send event 2/4/18 with 5 and their own transform. Effects are spawned with
    /// true as the fifth argument. A found attach node gets the root's world rotation as its local
    /// rotation.
    /// </summary>
    public void UpdateSkillBuff()
    {
        bReLoadBuffIcon = false;
        iTimeBuffCondition = 0;
        CnEvent cnEvent = new CnEvent();
        cnAvatarStatus cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (cnAvatarStatus == null && base.transform)
        {
            cnEvent.iManager = 2;
            cnEvent.FuncNumber = 4;
            cnEvent.ElementFuncNumber = 18;
            cnEvent[0] = 5;
            cnEvent[1] = base.transform;
            CnEvent.SendEvent(cnEvent);
        }
        int priority = 0;
        cnOwnAvatarStatus cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        if (cnOwnAvatarStatus == null)
        {
            priority = 2;
        }
        for (int i = 1; i < 26; i++)
        {
            int bit = 1 << i - 1;
            if ((iSkillconditionBitFlag & bit) != 0)
            {
                if (arrSkillTimeBuff[i].pEffect == null)
                {
                    int effectId = ((SkillBuffElement)(object)TableContainer.GetTableData(12, 1, i)).m_iBuffEffect;
                    Transform transform = null;
                    Quaternion quaternion = Quaternion.identity;
                    switch (i)
                    {
                        case 10:
                            {
                                iTimeBuffCondition = 5;
                                transform = AvatarUtil.FindObjectByName(base.transform, "state");
                                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                                if ((bool)npcAnimation)
                                {
                                    npcAnimation.StandMotion();
                                }
                                cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                                if ((bool)cnAvatarAnimation)
                                {
                                    cnAvatarAnimation.Play("stun");
                                }
                                break;
                            }
                        case 11:
                            {
                                iTimeBuffCondition = 6;
                                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                                if ((bool)npcAnimation)
                                {
                                    npcAnimation.StandMotion();
                                }
                                cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                                if ((bool)cnAvatarAnimation)
                                {
                                    cnAvatarAnimation.Play("sleep");
                                }
                                break;
                            }
                        case 12:
                        case 14:
                        case 15:
                        case 16:
                            transform = AvatarUtil.FindObjectByName(base.transform, "state");
                            break;
                        case 13:
                            transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 Footsteps");
                            break;
                        case 19:
                            transform = AvatarUtil.FindObjectByName(base.transform, "center");
                            if (transform == null)
                            {
                                transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 spine");
                                if (transform == null)
                                {
                                    transform = AvatarUtil.FindObjectByName(base.transform, "Bip01 spine1");
                                }
                            }
                            break;
                    }
                    if (effectId != 0)
                    {
                        if (transform == null)
                        {
                            transform = base.transform;
                        }
                        else
                        {
                            // The root's world rotation is applied as a local rotation under the
                            // attach node, so the node's own rotation is added on top.
                            quaternion = base.transform.rotation;
                        }
                        arrSkillTimeBuff[i].pEffect = EffectController.InstantiateEffect(effectId, transform.position, transform.rotation, priority, true, null);
                        if ((bool)arrSkillTimeBuff[i].pEffect)
                        {
                            arrSkillTimeBuff[i].pEffect.transform.parent = transform;
                            arrSkillTimeBuff[i].pEffect.transform.localRotation = quaternion;
                            if (cnAvatarStatus == null)
                            {
                                NpcMoveController npcMoveController = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                                if ((bool)npcMoveController)
                                {
                                    float particleScale = npcMoveController.fRadius * 2f;
                                    (arrSkillTimeBuff[i].pEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(particleScale);
                                }
                            }
                        }
                        else
                        {
                            bReLoadBuffIcon = true;
                        }
                    }
                }
            }
            else if (arrSkillTimeBuff[i].pEffect != null)
            {
                UnityEngine.Object.Destroy(arrSkillTimeBuff[i].pEffect);
                arrSkillTimeBuff[i].pEffect = null;
            }
        }
        RecomputeStunSleepCondition();
    }

    /// <summary>
    /// myEvent[0] is the tick packet and myEvent[1] the result struct, whose type depends on
    /// iTB_ID. Handled IDs are 19 (damage), 17 (damage over time with nano effects) and 24 (heal);
    /// any other ID does nothing. Priority 2 is used for objects without cnOwnAvatarStatus.
    /// </summary>
    public void BuffTimeTick(CnEvent myEvent)
    {
        var cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        var cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

        int priority = 0;
        if (cnOwnAvatarStatus == null)
        {
            priority = 2;
        }

        sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK = (sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK)myEvent[0];
        // For the owned status, HP goes through SetHP, followed by event 8/3 carrying (transform,
        // 1, damage), event 2/13, and a Damage message with 1 in slot 0. Other objects write
        // iCurHP and run every death animation present when it reaches 0 or below.
        if (sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK.iTB_ID == 19)
        {
            sSkillResult_Damage sSkillResult_Damage = (sSkillResult_Damage)myEvent[1];
            if (cnOwnAvatarStatus != null)
            {
                if (cnOwnAvatarStatus.bInsMap)
                {
                    SoundUtil.Playsound("Poision_Damager");
                }
                cnOwnAvatarStatus.SetHP(sSkillResult_Damage.iHP);
                CnEvent cnEvent = new CnEvent(8, 3);
                cnEvent[0] = base.transform;
                cnEvent[1] = 1;
                cnEvent[2] = sSkillResult_Damage.iDamage;
                CnEvent.SendEvent(cnEvent);
                cnEvent = new CnEvent(2, 13);
                cnEvent[0] = base.transform;
                CnEvent.SendEvent(cnEvent);
                cnEvent = new CnEvent();
                cnEvent[0] = 1;
                base.SendMessage("Damage", cnEvent);
            }
            else
            {
                iCurHP = sSkillResult_Damage.iHP;
                if (iCurHP <= 0)
                {
                    DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                    if ((bool)deadMotion)
                    {
                        deadMotion.Dead(base.transform);
                    }
                    NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                    if ((bool)npcAnimation)
                    {
                        npcAnimation.DeadMotion();
                    }
                    cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                    if ((bool)cnAvatarAnimation)
                    {
                        cnAvatarAnimation.AvatarDead();
                    }
                }
            }
            // A protected hit shows the scaled effect and returns; otherwise the poison effect
            // plays. Body height is the CharacterController center added to the position, or half
            // of NpcMoveController.fHeight along up. For example, fHeight 2 lifts the effect 1
            // unit.
            if (sSkillResult_Damage.bProtected != 0)
            {
                CharacterController component = GetComponent(typeof(CharacterController)) as CharacterController;
                Vector3 position = base.transform.position;
                if (component != null)
                {
                    position += component.center;
                }
                else
                {
                    NpcMoveController component2 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if ((bool)component2)
                    {
                        position += base.transform.up * component2.fHeight * 0.5f;
                    }
                }
                GameObject gameObject = EffectController.InstantiateEffect(iFreedomEffect, position, Quaternion.identity, priority);
                if ((bool)gameObject)
                {
                    (gameObject.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(2f);
                }
                return;
            }
            CharacterController component3 = GetComponent(typeof(CharacterController)) as CharacterController;
            Vector3 position2 = base.transform.position;
            if (component3 != null)
            {
                position2 += component3.center;
                EffectController.InstantiateEffect(iPoisonEffect, position2, Quaternion.identity, priority);
                return;
            }
            NpcMoveController component4 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            if ((bool)component4)
            {
                position2 += base.transform.up * component4.fHeight * 0.5f;
            }
            EffectController.InstantiateEffect(iPoisonEffect, position2, Quaternion.identity, priority);
            return;
        }
        // For the owned status, CheckCondition(57) runs before SetHP and the poison sound plays
        // last. The dot result also carries stamina, nano deactivation and a new mask, but these
        // are only applied on the protected path below.
        if (sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK.iTB_ID == 17)
        {
            sSkillResult_DotDamage sSkillResult_DotDamage = (sSkillResult_DotDamage)myEvent[1];
            if (cnOwnAvatarStatus != null)
            {
                cnFirstUseSysManager.CheckCondition(57);
                cnOwnAvatarStatus.SetHP(sSkillResult_DotDamage.iHP);
                CnEvent cnEvent = new CnEvent(8, 3);
                cnEvent[0] = base.transform;
                cnEvent[1] = 1;
                cnEvent[2] = sSkillResult_DotDamage.iDamage;
                CnEvent.SendEvent(cnEvent);
                cnEvent = new CnEvent(2, 13);
                cnEvent[0] = base.transform;
                CnEvent.SendEvent(cnEvent);
                cnEvent = new CnEvent();
                cnEvent[0] = 1;
                base.SendMessage("Damage", cnEvent);
                SoundUtil.Playsound("SFX_PoisonDamage");
            }
            else
            {
                iCurHP = sSkillResult_DotDamage.iHP;
                if (iCurHP <= 0)
                {
                    DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                    if ((bool)deadMotion)
                    {
                        deadMotion.Dead(base.transform);
                    }
                    NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                    if ((bool)npcAnimation)
                    {
                        npcAnimation.DeadMotion();
                    }
                    cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                    if ((bool)cnAvatarAnimation)
                    {
                        cnAvatarAnimation.AvatarDead();
                    }
                }
            }
            // An unprotected tick shows the poison effect and returns without touching the mask.
            if (sSkillResult_DotDamage.bProtected == 0)
            {
                CharacterController component = GetComponent(typeof(CharacterController)) as CharacterController;
                Vector3 position = base.transform.position;
                if (component != null)
                {
                    position += component.center;
                }
                else
                {
                    NpcMoveController component2 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if ((bool)component2)
                    {
                        position += base.transform.up * component2.fHeight * 0.5f;
                    }
                }
                EffectController.InstantiateEffect(iPoisonEffect, position, Quaternion.identity, priority);
                return;
            }
            // The protected path spawns the effect at the root position rather than body height,
            // then applies nano changes.
            EffectController.InstantiateEffect(iProtectionInfectionProtectedEffect, base.transform.position, Quaternion.identity, priority);
            if (cnOwnAvatarStatus != null)
            {
                // Stamina is written only when a nano is active. When the nano was already
                // deactivated that slot is -1.
                NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                if ((cnAvatarStatus.iCurActiveNanoSlot >= 0) && nanoContainer)
                {
                    cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina = sSkillResult_DotDamage.iStamina;
                    nanoContainer.SetCurrentStamina((int)cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina);
                }
                // Deactivation marks no active slot (-1), hands AddNano an empty nano with ID -1,
                // and refreshes attributes.
                if (sSkillResult_DotDamage.bNanoDeactive != 0)
                {
                    cnAvatarStatus.iCurActiveNanoSlot = -1;
                    sNanoInfo nano = default(sNanoInfo);
                    nano.iNanoID = -1;
                    if (nanoContainer != null)
                    {
                        nanoContainer.AddNano(nano);
                    }
                    else
                    {
                        Debug.LogError("NanoContainer is null. Something is wrong here..");
                    }
                    cnOwnAvatarStatus.UpdateAttrib(null);
                }
                // For the owned status the mask is stored without a buff pass.
                iSkillconditionBitFlag = sSkillResult_DotDamage.iConditionBitFlag;
                return;
            }
            // Other objects with cnAvatarStatus refresh attributes with a default stats packet.
            // All non-owned objects then store the mask and rerun the skill pass.
            if (cnAvatarStatus != null && sSkillResult_DotDamage.bNanoDeactive != 0)
            {
                cnAvatarStatus.iCurActiveNanoSlot = -1;
                sNanoInfo nano = default(sNanoInfo);
                nano.iNanoID = -1;
                NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                if (nanoContainer != null)
                {
                    nanoContainer.AddNano(nano);
                }
                else
                {
                    Debug.LogError("NanoContainer is null. Something is wrong here..");
                }
                cnAvatarStatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
            }
            iSkillconditionBitFlag = sSkillResult_DotDamage.iConditionBitFlag;
            UpdateSkillBuff();
            return;
        }
        // Heal ticks send event 8/3 with 2 and the healed amount instead of 1 and damage. They
        // have no death check, and the heal effect plays at body height in every case.
        if (sP_FE2CL_CHAR_TIME_BUFF_TIME_TICK.iTB_ID == 24)
        {
            sSkillResult_Heal_HP sSkillResult_Heal_HP = (sSkillResult_Heal_HP)myEvent[1];
            if (cnOwnAvatarStatus != null)
            {
                if (cnOwnAvatarStatus.bInsMap)
                {
                    SoundUtil.Playsound("Healing_Pool");
                }
                cnOwnAvatarStatus.SetHP(sSkillResult_Heal_HP.iHP);
                CnEvent.SendEvent(new CnEvent(8, 3)
                {
                    [0] = base.transform,
                    [1] = 2,
                    [2] = sSkillResult_Heal_HP.iHealHP
                });
            }
            else
            {
                iCurHP = sSkillResult_Heal_HP.iHP;
            }
            CharacterController component = GetComponent(typeof(CharacterController)) as CharacterController;
            Vector3 position2 = base.transform.position;
            if (component != null)
            {
                position2 += component.center;
            }
            else
            {
                NpcMoveController component2 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                if ((bool)component2)
                {
                    position2 += base.transform.up * component2.fHeight * 0.5f;
                }
            }
            EffectController.InstantiateEffect(iHealEffect, position2, Quaternion.identity, priority);
        }
    }

    /// <summary>
    /// myEvent[0] holds the result struct, [1] the caster transform or null, [2] the skill type,
    /// and [3] a caster ID used by type 28. casterID starts as the caster's Status.iID, or 0 when
    /// there is no caster Status. Types 29 and 30 compare it with iID to detect self-casts; 26 and
    /// 28 use it to exclude them.
    /// </summary>
    public void ProcessSkillResult(CnEvent myEvent)
    {
        int type = (int)myEvent[2];
        int casterID = 0;
        Transform transform = (Transform)myEvent[1];
        var cnOwnAvatarStatus = this.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        var cnAvatarStatus = this.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (transform != null)
        {
            Status status = transform.GetComponent(typeof(Status)) as Status;
            if (status != null)
            {
                casterID = status.iID;
            }
        }
        CnEvent cnEvent = new CnEvent();
        Logger.LogWarning("ProcessSkillResult() num(iSkillType): " + type.ToString() + " num2(status.iID): " + casterID.ToString());
        switch (type)
        {
            //공격
            case 1:
                {
                    // For the owned status, event 2/13 is sent before SetHP. Unprotected results
                    // return here. Protected ones spawn the scaled effect at body height, with no
                    // priority argument.
                    sSkillResult_Damage sSkillResult_Damage = (sSkillResult_Damage)myEvent[0];
                    if (cnOwnAvatarStatus != null)
                    {
                        cnEvent = new CnEvent(2, 13);
                        cnEvent[0] = base.transform;
                        CnEvent.SendEvent(cnEvent);
                        cnOwnAvatarStatus.SetHP(sSkillResult_Damage.iHP);
                    }
                    else
                    {
                        iCurHP = sSkillResult_Damage.iHP;
                        if (iCurHP <= 0)
                        {
                            DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                            if ((bool)deadMotion)
                            {
                                deadMotion.Dead(base.transform);
                            }
                            NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                            if ((bool)npcAnimation)
                            {
                                npcAnimation.DeadMotion();
                            }
                            cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                            if ((bool)cnAvatarAnimation)
                            {
                                cnAvatarAnimation.AvatarDead();
                            }
                        }
                    }

                    if (sSkillResult_Damage.bProtected <= 0) return;

                    CharacterController component = GetComponent(typeof(CharacterController)) as CharacterController;
                    Vector3 position = base.transform.position;
                    if (component != null)
                    {
                        position += component.center;
                    }
                    else
                    {
                        NpcMoveController component2 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                        if ((bool)component2)
                        {
                            position += base.transform.up * component2.fHeight * 0.5f;
                        }
                    }
                    GameObject gameObject = EffectController.InstantiateEffect(iFreedomEffect, position, Quaternion.identity);
                    if (!gameObject) return;
                    (gameObject.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(2f);
                    break;
                }


            // Heal types only write HP; no effect or event is produced.
            case 2:
            case 34:
                {
                    sSkillResult_Heal_HP sSkillResult_Heal_HP = (sSkillResult_Heal_HP)myEvent[0];
                    if (cnOwnAvatarStatus != null)
                    {
                        cnOwnAvatarStatus.SetHP(sSkillResult_Heal_HP.iHP);
                        break;
                    }
                    iCurHP = sSkillResult_Heal_HP.iHP;
                    break;
                }


            // Damage with a debuff. The owned status gets SetHP and event 2/13, plus
            // CheckCondition(59) for type 8. Other objects either die or, when alive, store the
            // new mask and rerun the skill pass before the protection check.
            case 3:
            case 4:
            case 5:
            case 8:
                {
                    sSkillResult_Damage_N_Debuff sSkillResult_Damage_N_Debuff = (sSkillResult_Damage_N_Debuff)myEvent[0];
                    if (cnOwnAvatarStatus != null)
                    {
                        cnOwnAvatarStatus.SetHP(sSkillResult_Damage_N_Debuff.iHP);
                        cnEvent = new CnEvent(2, 13);
                        cnEvent[0] = base.transform;
                        CnEvent.SendEvent(cnEvent);
                        if (type == 8)
                            cnFirstUseSysManager.CheckCondition(59);
                    }
                    else
                    {
                        iCurHP = sSkillResult_Damage_N_Debuff.iHP;
                        if (iCurHP <= 0)
                        {
                            DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                            if ((bool)deadMotion)
                            {
                                deadMotion.Dead(base.transform);
                            }
                            NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                            if ((bool)npcAnimation)
                            {
                                npcAnimation.DeadMotion();
                            }
                            cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                            if ((bool)cnAvatarAnimation)
                            {
                                cnAvatarAnimation.AvatarDead();
                            }
                        }
                        else
                        {
                            iSkillconditionBitFlag = sSkillResult_Damage_N_Debuff.iConditionBitFlag;
                            UpdateSkillBuff();
                        }
                    }

                    // Unprotected results play the instant buff effect for this type. Protected
                    // results spawn the effect at the root position and apply nano stamina and
                    // deactivation as in BuffTimeTick.
                    if (sSkillResult_Damage_N_Debuff.bProtected <= 0)
                    {
                        ProcessInstantBuffEffect(type);
                    }
                    else
                    {
                        EffectController.InstantiateEffect(iFreedomEffect, base.transform.position, Quaternion.identity);
                        if (cnOwnAvatarStatus != null)
                        {
                            NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                            if ((cnAvatarStatus.iCurActiveNanoSlot >= 0) && nanoContainer)
                            {
                                cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina = sSkillResult_Damage_N_Debuff.iStamina;
                                nanoContainer.SetCurrentStamina((int)cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina);
                            }
                            if (sSkillResult_Damage_N_Debuff.bNanoDeactive != 0)
                            {
                                cnAvatarStatus.iCurActiveNanoSlot = -1;
                                sNanoInfo nano = default(sNanoInfo);
                                nano.iNanoID = -1;
                                if (nanoContainer != null)
                                {
                                    nanoContainer.AddNano(nano);
                                }
                                else
                                {
                                    Debug.LogError("NanoContainer is null. Something is wrong here..");
                                }
                                cnOwnAvatarStatus.UpdateAttrib(null);
                            }
                            iSkillconditionBitFlag = sSkillResult_Damage_N_Debuff.iConditionBitFlag;
                            break;
                        }
                        else if (cnAvatarStatus != null && sSkillResult_Damage_N_Debuff.bNanoDeactive != 0)
                        {
                            Logger.LogWarning("ATAP 4");
                            cnAvatarStatus.iCurActiveNanoSlot = -1;
                            sNanoInfo nano = default(sNanoInfo);
                            nano.iNanoID = -1;
                            NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                            if (nanoContainer != null)
                            {
                                nanoContainer.AddNano(nano);
                            }
                            else
                            {
                                Debug.LogError("NanoContainer is null. Something is wrong here..");
                            }
                            cnAvatarStatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
                        }
                        // Non-owned objects store the mask again and run a second buff pass. The
                        // owned status stopped at the break above with only its mask updated.
                        iSkillconditionBitFlag = sSkillResult_Damage_N_Debuff.iConditionBitFlag;
                        UpdateSkillBuff();
                    }
                    break;
                }


            //힐
            case 6:
                {
                    // The nano bank entry is replaced only for the owned status and an in-range
                    // ID. The stamina display is updated on any object that has a NanoContainer.
                    sSkillResult_Heal_Stamina sSkillResult_Heal_Stamina = (sSkillResult_Heal_Stamina)myEvent[0];
                    if (cnOwnAvatarStatus != null && sSkillResult_Heal_Stamina.Nano.iID >= 0 && sSkillResult_Heal_Stamina.Nano.iID < cnOwnAvatarStatus.aNanoBank.Length)
                    {
                        cnOwnAvatarStatus.aNanoBank[sSkillResult_Heal_Stamina.Nano.iID] = sSkillResult_Heal_Stamina.Nano;
                    }
                    NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                    if (!(nanoContainer != null))
                    {
                        break;
                    }
                    nanoContainer.SetCurrentStamina((int)sSkillResult_Heal_Stamina.Nano.iStamina);
                    break;
                }

            // Pure buff types. Protected results spawn the scaled effect at body height. When
            // there is no CharacterController, NpcMoveController is used without a check.
            // Unprotected results play the instant effect mapped by GetSkillBuff.
            case 10:
            case 11:
            case 12:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 23:
            case 25:
            case 31:
            case 32:
            case 33:
            case 35:
                {
                    sSkillResult_Buff sSkillResult_Buff = (sSkillResult_Buff)myEvent[0];

                    if (sSkillResult_Buff.bProtected > 0)
                    {
                        CharacterController component3 = GetComponent(typeof(CharacterController)) as CharacterController;
                        Vector3 position3 = base.transform.position;
                        if (component3 == null)
                        {
                            NpcMoveController component4 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                            position3 += base.transform.up * component4.fHeight * 0.5f;
                        }
                        else
                        {
                            position3 += component3.center;
                        }
                        GameObject gameObject2 = EffectController.InstantiateEffect(iFreedomEffect, position3, Quaternion.identity);
                        if ((bool)gameObject2)
                        {
                            (gameObject2.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(2f);
                        }
                    }
                    else
                    {
                        Logger.LogWarning("ProcessSkillResult() ProcessInstantBuffEffect this.iSkillconditionBitFlag: " + iSkillconditionBitFlag.ToString() + " num: " + type.ToString());
                        ProcessInstantBuffEffect(type);
                    }

                    // Only objects without cnOwnAvatarStatus take the mask from this result and
                    // rerun the skill pass; the owned status's mask is left as it was.
                    if (cnOwnAvatarStatus == null)
                    {
                        iSkillconditionBitFlag = sSkillResult_Buff.iConditionBitFlag;
                        Logger.LogWarning("ProcessSkillResult() cnOwnAvatarStatus == null this.iSkillconditionBitFlag: " + iSkillconditionBitFlag.ToString() + " num: " + type.ToString());
                        UpdateSkillBuff();
                    }

                    break;
                }

            // CheckCondition(60) runs for every object. The owned status stores both battery
            // values and sends event 2/13. Protection then decides between the effect-with-nano
            // path and the instant effect. GetSkillBuff has no entry for 21, so the instant effect
            // reads table row 0.
            case 21:
                {
                    sSkillResult_BatteryDrain sSkillResult_BatteryDrain = (sSkillResult_BatteryDrain)myEvent[0];
                    cnFirstUseSysManager.CheckCondition(60);

                    if (cnOwnAvatarStatus)
                    {
                        cnOwnAvatarStatus.iBatteryNano = sSkillResult_BatteryDrain.iBatteryN;
                        cnOwnAvatarStatus.iBatteryWpn = sSkillResult_BatteryDrain.iBatteryW;
                        cnEvent = new CnEvent(2, 13);
                        cnEvent[0] = base.transform;
                        CnEvent.SendEvent(cnEvent);
                    }

                    if (sSkillResult_BatteryDrain.bProtected > 0)
                    {
                        EffectController.InstantiateEffect(iProtectionBatteryProtectedEffect, base.transform.position, Quaternion.identity);
                        if (cnOwnAvatarStatus != null)
                        {
                            NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                            if ((cnAvatarStatus.iCurActiveNanoSlot >= 0) && nanoContainer)
                            {
                                cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina = sSkillResult_BatteryDrain.iStamina;
                                nanoContainer.SetCurrentStamina((int)cnOwnAvatarStatus.aNanoBank[cnAvatarStatus.iCurActiveNanoSlot].iStamina);
                            }
                            if (sSkillResult_BatteryDrain.bNanoDeactive != 0)
                            {
                                cnAvatarStatus.iCurActiveNanoSlot = -1;
                                sNanoInfo nano = default(sNanoInfo);
                                nano.iNanoID = -1;
                                if (nanoContainer != null)
                                {
                                    nanoContainer.AddNano(nano);
                                }
                                else
                                {
                                    Debug.LogError("NanoContainer is null. Something is wrong here..");
                                }
                                cnOwnAvatarStatus.UpdateAttrib(null);
                            }
                            // As in the other protected paths, the owned status stores the mask
                            // and breaks, while other objects store it and rerun the skill pass.
                            iSkillconditionBitFlag = sSkillResult_BatteryDrain.iConditionBitFlag;
                            break;
                        }
                        if (cnAvatarStatus != null && sSkillResult_BatteryDrain.bNanoDeactive != 0)
                        {
                            cnAvatarStatus.iCurActiveNanoSlot = -1;
                            sNanoInfo nano = default(sNanoInfo);
                            nano.iNanoID = -1;
                            NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                            if (nanoContainer != null)
                            {
                                nanoContainer.AddNano(nano);
                            }
                            else
                            {
                                Debug.LogError("NanoContainer is null. Something is wrong here..");
                            }
                            cnAvatarStatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
                        }
                        iSkillconditionBitFlag = sSkillResult_BatteryDrain.iConditionBitFlag;
                        UpdateSkillBuff();
                    }
                    else
                    {
                        ProcessInstantBuffEffect(type);
                    }
                    break;
                }

            // Sets bPhoenixSkill only for the owned status, when the caster is someone else and
            // this Status's iCurHP is 0 or below.
            case 26:
                if (cnOwnAvatarStatus != null && casterID != iID && iCurHP <= 0)
                {
                    cnOwnAvatarStatus.bPhoenixSkill = true;
                }
                break;

            // myEvent[3] replaces the caster ID taken from the transform. A prompt opens only for
            // the owned status, from another caster, and while bRecallLock is clear. The lock is
            // then set, so repeated requests are ignored until something clears it, and the
            // player's movement packets are switched off.
            case 28:
                {
                    casterID = (int)myEvent[3];
                    if (casterID != iID && cnOwnAvatarStatus != null && !cnOwnAvatarStatus.bRecallLock)
                    {
                        // The discard still unboxes slot 0, so a payload of another struct type
                        // throws InvalidCastException here.
                        _ = (sSkillResult_Move)myEvent[0];
                        var mainGameObject = GameObject.Find("MainGame");
                        cnAvatarStatus cnAvatarStatus2 = (transform != null) ? transform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus : null;
                        // Missing caster data leaves both names empty, giving a prompt that starts
                        // with two spaces.
                        string text = string.Format("{0} {1} is trying to recall you. Accept?", cnAvatarStatus2 != null ? cnAvatarStatus2.szFirstName : "", cnAvatarStatus2 != null ? cnAvatarStatus2.szLastName : "");
                        priteLioNanocom.SendMessageBox(mainGameObject, 0, text, 16, casterID, "RecallOk", "RecallNo");
                        cnOwnAvatarStatus.bRecallLock = true;
                        var player = UserContainer.GetPlayer();
                        if ((bool)player)
                        {
                            var cnAvatarThirdPersonMove = player.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
                            cnAvatarThirdPersonMove.bEnableSendPacket = false;
                        }
                    }

                    break;
                }

            // Only a self-cast (caster ID equal to iID) plays the jump.
            case 29:
                {
                    if (casterID != iID)
                    {
                        break;
                    }
                    cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                    if ((bool)cnAvatarAnimation)
                    {
                        cnAvatarAnimation.AvatarJump();
                    }
                    break;
                }

            // The payload type depends on who cast. A self-cast carries a heal struct, while
            // anyone else's cast carries damage, with the death and protection handling of type 1.
            // With no caster Status, casterID is 0, so an object whose iID is 0 takes the heal
            // branch.
            case 30:
                {
                    sSkillResult_Heal_HP sSkillResult_Heal_HP = default(sSkillResult_Heal_HP);
                    if (casterID == iID)
                    {
                        sSkillResult_Heal_HP = (sSkillResult_Heal_HP)myEvent[0];
                        if (cnOwnAvatarStatus != null)
                        {
                            cnOwnAvatarStatus.SetHP(sSkillResult_Heal_HP.iHP);
                            cnEvent = new CnEvent(2, 13);
                            cnEvent[0] = base.transform;
                            CnEvent.SendEvent(cnEvent);
                        }
                        else
                        {
                            iCurHP = sSkillResult_Heal_HP.iHP;
                        }
                        break;
                    }
                    sSkillResult_Damage sSkillResult_Damage = (sSkillResult_Damage)myEvent[0];
                    if (cnOwnAvatarStatus != null)
                    {
                        cnOwnAvatarStatus.SetHP(sSkillResult_Damage.iHP);
                        cnEvent = new CnEvent(2, 13);
                        cnEvent[0] = base.transform;
                        CnEvent.SendEvent(cnEvent);
                    }
                    else
                    {
                        iCurHP = sSkillResult_Damage.iHP;
                        if (iCurHP <= 0)
                        {
                            DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                            if ((bool)deadMotion)
                            {
                                deadMotion.Dead(base.transform);
                            }
                            NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                            if ((bool)npcAnimation)
                            {
                                npcAnimation.DeadMotion();
                            }
                            cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                            if ((bool)cnAvatarAnimation)
                            {
                                cnAvatarAnimation.AvatarDead();
                            }
                        }
                    }
                    if (sSkillResult_Damage.bProtected <= 0)
                    {
                        break;
                    }
                    CharacterController component5 = GetComponent(typeof(CharacterController)) as CharacterController;
                    Vector3 position5 = base.transform.position;
                    if (component5 == null)
                    {
                        NpcMoveController component6 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                        position5 += base.transform.up * component6.fHeight * 0.5f;
                    }
                    else
                    {
                        position5 += component5.center;
                    }
                    GameObject gameObject4 = EffectController.InstantiateEffect(iFreedomEffect, position5, Quaternion.identity);
                    if (!gameObject4)
                    {
                        break;
                    }
                    (gameObject4.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(2f);
                    break;
                }
        }
    }

    /// <summary>
    /// Applies a corruption attack result. The mask is written first. Objects with cnAvatarStatus
    /// then sync the active nano slot, stamina, deactivation and RPS damage. HP is then set through
    /// SetHP for the owned status or into iCurHP with death or damage motion, and protected results
    /// show the scaled effect.
    /// </summary>
    public void ProcessCorruptionSkillResult(CnEvent myEvent)
    {
        sCAttackResult cAttackResult = (sCAttackResult)myEvent[0];
        cnOwnAvatarStatus cnOwnAvatarStatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        cnAvatarStatus cnAvatarStatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        CnEvent cnEvent = new CnEvent();

        iSkillconditionBitFlag = cAttackResult.iConditionBitFlag;

        if ((bool)cnAvatarStatus)
        {
            cnAvatarStatus.iCurActiveNanoSlot = cAttackResult.iActiveNanoSlotNum;
            NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
            if (nanoContainer != null)
            {
                // Stamina is shown only when the result names an active slot; -1 skips it.
                if (cAttackResult.iActiveNanoSlotNum >= 0)
                {
                    nanoContainer.SetCurrentStamina((int)cAttackResult.iNanoStamina);
                }
                if (cAttackResult.bNanoDeactive == 1)
                {
                    cnAvatarStatus.iCurActiveNanoSlot = -1;
                    nanoContainer.AddNano(new sNanoInfo() { iNanoID = -1 });
                    if (cnOwnAvatarStatus)
                    {
                        cnOwnAvatarStatus.UpdateAttrib(null);
                    }
                    else
                    {
                        cnAvatarStatus.UpdateAttribute(default(sP_FE2CL_REP_PLAYER_STATS));
                    }
                }

                // Only the first matching bit counts, checked in the order 4, 8, 0x10, which map
                // to RPSDamage 2, 1 and 3. For example, iHitFlag 0x0C sets bit 4, so RPSDamage(2)
                // runs and bit 8 is ignored.
                if ((cAttackResult.iHitFlag & 4) != 0)
                {
                    nanoContainer.RPSDamage(2);
                }
                else if ((cAttackResult.iHitFlag & 8) != 0)
                {
                    nanoContainer.RPSDamage(1);
                }
                else if ((cAttackResult.iHitFlag & 0x10) != 0)
                {
                    nanoContainer.RPSDamage(3);
                }
            }
            // Only non-owned objects with a positive eCSTB___Del rerun the skill pass for the mask
            // written above.
            if (cnOwnAvatarStatus == null && cAttackResult.eCSTB___Del > 0)
            {
                UpdateSkillBuff();
            }
        }
        if (cnOwnAvatarStatus)
        {
            cnEvent = new CnEvent(2, 13);
            cnEvent[0] = base.transform;
            CnEvent.SendEvent(cnEvent);
            cnOwnAvatarStatus.SetHP(cAttackResult.iHP);
            // Stamina is copied into the bank only for an in-range iNanoID. The NanoContainer is
            // then read and used without a check.
            if (cAttackResult.iNanoID >= 0 && cAttackResult.iNanoID < cnOwnAvatarStatus.aNanoBank.Length)
            {
                cnOwnAvatarStatus.aNanoBank[cAttackResult.iNanoID].iStamina = cAttackResult.iNanoStamina;
                NanoContainer nanoContainer = GetComponent(typeof(NanoContainer)) as NanoContainer;
                nanoContainer.SetCurrentStamina((int)cnOwnAvatarStatus.aNanoBank[cAttackResult.iNanoID].iStamina);
            }
        }
        else
        {
            iCurHP = cAttackResult.iHP;
            if (iCurHP <= 0)
            {
                DeadMotion deadMotion = GetComponent(typeof(DeadMotion)) as DeadMotion;
                if ((bool)deadMotion)
                {
                    deadMotion.Dead(base.transform);
                }
                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                if ((bool)npcAnimation)
                {
                    npcAnimation.DeadMotion();
                }
                cnAvatarAnimation cnAvatarAnimation = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
                if ((bool)cnAvatarAnimation)
                {
                    cnAvatarAnimation.AvatarDead();
                }
            }
            else
            {
                // A surviving non-owned object plays the NPC damage motion; the owned status gets
                // no motion here.
                NpcAnimation npcAnimation = GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                if ((bool)npcAnimation)
                {
                    npcAnimation.DamageMotion();
                }
            }
        }

        // Only protected results continue. Without a CharacterController, NpcMoveController is
        // used without a check to place the effect at half height.
        if (cAttackResult.bProtected <= 0) return;

        CharacterController component = GetComponent(typeof(CharacterController)) as CharacterController;
        Vector3 position = base.transform.position;
        if (component == null)
        {
            NpcMoveController component2 = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            position += base.transform.up * component2.fHeight * 0.5f;
        }
        else
        {
            position += component.center;
        }
        GameObject gameObject = EffectController.InstantiateEffect(iFreedomEffect, position, Quaternion.identity);
        if (!gameObject) return;
        (gameObject.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(2f);
        return;
    }

    /// <summary>
    /// Maps a skill type to a buff table row for the instant effect. For example, type 15 gives 14
    /// and type 35 gives 24. Unlisted types, such as 3, 8 and 21 used by ProcessSkillResult, give
    /// 0, and ProcessInstantBuffEffect then reads table row 0.
    /// </summary>
    public int GetSkillBuff(int iSkillType)
    {
        int result = 0;
        switch (iSkillType)
        {
            case 4:
                result = 11;
                break;
            case 5:
                result = 8;
                break;
            case 10:
                result = 3;
                break;
            case 11:
                result = 1;
                break;
            case 12:
                result = 4;
                break;
            case 14:
                result = 13;
                break;
            case 15:
                result = 14;
                break;
            case 16:
                result = 5;
                break;
            case 17:
                result = 6;
                break;
            case 18:
                result = 7;
                break;
            case 19:
                result = 15;
                break;
            case 20:
                result = 16;
                break;
            case 23:
                result = 17;
                break;
            case 25:
                result = 18;
                break;
            case 31:
                result = 19;
                break;
            case 32:
                result = 20;
                break;
            case 33:
                result = 21;
                break;
            case 35:
                result = 24;
                break;
        }
        return result;
    }

    /// <summary>
    /// Looks up m_iBuffEffectInstant in table 12 for the mapped row. A zero ID plays nothing.
    /// Otherwise a coroutine loads and spawns the effect, with priority 2 for objects without
    /// cnOwnAvatarStatus and 0 otherwise.
    /// </summary>
    public void ProcessInstantBuffEffect(int iSkillType)
    {
        int tableIndex = GetSkillBuff(iSkillType);
        int m_iBuffEffectInstant = ((SkillBuffElement)(object)TableContainer.GetTableData(12, 1, tableIndex)).m_iBuffEffectInstant;
        if (m_iBuffEffectInstant != 0)
        {
            if (GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus == null)
            {
                StartCoroutine(LoadBuffEffectPriority(m_iBuffEffectInstant, tableIndex, 2));
            }
            else
            {
                StartCoroutine(LoadBuffEffectPriority(m_iBuffEffectInstant, tableIndex, 0));
            }
        }
    }

    /// <summary>
    /// Waits for the preload request by yielding once per frame. A null request skips the wait, and
    /// the effect is instantiated right away.
    /// </summary>
    private IEnumerator LoadBuffEffectPriority(int iNum, int iBuffNumber, int iPriority)
    {
        AssetBundleRequest webRequest = EffectController.PreloadEffect(iNum);
        if (webRequest != null)
        {
            while (!webRequest.isDone)
            {
                yield return 0;
            }
        }
        Transform tr = null;
        Quaternion rot = Quaternion.identity;
        // Buff numbers here are table rows from GetSkillBuff, not slot bits. Each selects an
        // attach node, and any other number falls back to the root.
        switch (iBuffNumber)
        {
            case 10:
            case 11:
                tr = AvatarUtil.FindObjectByName(transform, "state");
                break;
            case 12:
            case 14:
            case 15:
            case 16:
                tr = AvatarUtil.FindObjectByName(transform, "state");
                break;
            case 13:
                tr = AvatarUtil.FindObjectByName(transform, "Bip01 Footsteps");
                break;
            case 19:
                tr = AvatarUtil.FindObjectByName(transform, "center");
                if (tr == null)
                {
                    tr = AvatarUtil.FindObjectByName(transform, "Bip01 spine");
                    if (tr == null)
                    {
                        tr = AvatarUtil.FindObjectByName(transform, "Bip01 spine1");
                    }
                }
                break;
        }
        // Without a node the effect sits on the root with identity rotation. With a node it uses
        // the BuffProjectileRot entry, or 90 degrees on X.
        if (tr == null)
        {
            tr = transform;
        }
        else
        {
            rot = (BuffProjectileRot.ContainsKey(iBuffNumber) ? BuffProjectileRot[iBuffNumber] : Quaternion.Euler(new Vector3(90f, 0f, 0f)));
        }
        // ID 368 passes false as the repeat argument; every other ID passes true.
        bool repeat = iNum != 368;
        GameObject effect = EffectController.InstantiateEffect(iNum, tr.position, rot, iPriority, repeat);
        if (!effect)
        {
            yield break;
        }
        // Objects without cnAvatarStatus scale particles to twice NpcMoveController.fRadius, as in
        // the buff passes.
        if (GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus == null)
        {
            NpcMoveController component = GetComponent(typeof(NpcMoveController)) as NpcMoveController;
            if ((bool)component)
            {
                float particleScale = component.fRadius * 2f;
                (effect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(particleScale);
            }
        }
        if ((bool)tr)
        {
            effect.transform.parent = tr;
        }
        // After parenting, priority 2 (no cnOwnAvatarStatus) sets the local rotation from the raw
        // quaternion components (0, 180, 0, 0), replacing rot; priority 0 keeps rot.
        effect.transform.localRotation = ((iPriority == 2) ? new Quaternion(0f, 180f, 0f, 0f) : rot);
    }

    /// <summary>
    /// Flags 6, 7 and 0 set storeState to ready, open or none, and forward its integer value to
    /// PrintName when present. Any other flag leaves storeState unchanged and sends nothing.
    /// </summary>
    public void SetStreetStore(int flag)
    {
        var componentPrintName = this.GetComponent(typeof(PrintName)) as PrintName;
        switch (flag)
        {
            case 6:
                storeState = eStoreState.eStoreReady;
                if (componentPrintName != null)
                {
                    componentPrintName.SetStoreFlag((int)storeState);
                }
                break;
            case 7:
                storeState = eStoreState.eStoreOpen;
                if (componentPrintName != null)
                {
                    componentPrintName.SetStoreFlag((int)storeState);
                }
                break;
            case 0:
                storeState = eStoreState.eStoreNone;
                if (componentPrintName != null)
                {
                    componentPrintName.SetStoreFlag((int)storeState);
                }
                break;
        }
    }
}
