/*
 * Runs the local player's class skills. Each time ForceUpdate is called it reads one of three
 * skill keys and matches it against the skill-manager rows that Start loaded from the class skill
 * table. A matching skill either fires at once, is queued as a buffered next skill, or the current
 * skill is advanced or cleared. Firing goes through CallSkill: it starts the skill timers, has
 * SkillUse collect targets into the shared targetList, writes a skill-use packet with trailing
 * target ints, posts it as an event and plays the animation. MoveSkill sends the same kind of
 * packet for the running skill and moves the character controller. Start must run first, because
 * it fills mgList and every component reference the other methods use.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;

public class cnOwnAvatarSkill : MonoBehaviour
{
    /// <summary>
    /// Sets the length of SkillCoolTime, so that array always has 32 entries.
    /// </summary>
    public const int Max_Skill = 32;

    /// <summary>
    /// Skill number of the skill in progress, where 0 means idle. CacuSkillReady and UpdateSkill
    /// use it as the key for GameCondition's skill timers, and CacuSkillReady matches it against
    /// m_iConditionSkill to find which skills may follow it.
    /// </summary>
    private int iCurSkill;
    /// <summary>
    /// Skill number that is buffered until the running motion reaches its skip time, where 0 means
    /// none. While it is above 0, CacuSkillReady returns false before it looks at any new key
    /// press.
    /// </summary>
    private int iNextSkill;

    public int CurSkill
    {
        get { return iCurSkill; }
        // The setter writes only the number. iNextSkill and the manager rows stay as they are, so
        // UpdateSkill goes on using the old curSkillMannager with the new number.
        set
        {
            iCurSkill = value;
        }
    }

    private cnAvatarThirdPersonMove move;
    private cnAvatarAnimation ani;
    private cnAvatarAttack att;
    private cnAvatarStatus avstatus;

    /// <summary>
    /// Stays null until Start fetches the table through the event system. After that every lookup
    /// by skill number, condition index or string category goes through this object.
    /// </summary>
    private ClassSkillTableScript classSkillScript;

    private Status status;
    private cnOwnAvatarStatus ownstatus;

    private NpcContainer pNpcContainer;
    private UserContainer pUserContainer;

    private PriteLioMonster_info mobinfo;

    /// <summary>
    /// Manager row of the running skill. MoveSkill reads its skill number, and UpdateSkill reads
    /// its motion skip time, so CacuSkillReady must have set it before either of them runs.
    /// </summary>
    private ClassSkillManagerElement curSkillMannager;
    private ClassSkillManagerElement nextSkillManager;
    /// <summary>
    /// Skill-data row for the latest CallSkill or MoveSkill. SkillUse reads it and takes no
    /// argument, so CallSkill assigns it before calling SkillUse.
    /// </summary>
    private ClassSkilElement SkillEle;
    private float[] SkillCoolTime = new float[Max_Skill];
    /// <summary>
    /// Flat copy of the table's manager rows. It is filtered with FindAll on every key press that
    /// reaches CacuSkillReady.
    /// </summary>
    private List<ClassSkillManagerElement> mgList = new List<ClassSkillManagerElement>();

    /// <summary>
    /// One list is reused by every call. SkillUse clears it and fills it again, and CallSkill and
    /// MoveSkill then read whatever SkillUse left in it.
    /// </summary>
    private SearchList targetList = new SearchList();

    private int iSkillButton;
    /// <summary>
    /// Remaining time of the current skill in tenths of a second, cut down to a whole number. For
    /// example, 0.75 s gives (int)7.5 = 7.
    /// </summary>
    private int time;

    public void Start()
    {
        ani = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
        move = GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
        att = GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
        avstatus = GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        status = GetComponent(typeof(Status)) as Status;
        ownstatus = GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        // Manager objects are fetched by enum id. The user and NPC containers are used later for
        // cone and range searches in SkillUse.
        GameObject go = GlobalManager.GetManager((int)eMGR.eMGR_USER);
        pUserContainer = go.GetComponent(typeof(UserContainer)) as UserContainer;
        go = GlobalManager.GetManager((int)eMGR.eMGR_NPC);
        pNpcContainer = go.GetComponent(typeof(NpcContainer)) as NpcContainer;

        // Takes the first PriteLioMonster_info found in the scene. Its InfoAvatar is the selected
        // target that SkillUse checks for range, team and area centre.
        mobinfo = FindObjectOfType(typeof(PriteLioMonster_info)) as PriteLioMonster_info;

        if (classSkillScript == null)
        {
            CnEvent object6 = new CnEvent((int)eMGR.eMGR_TABLE, 0);
            CnEvent.SendEvent(object6, new object[]
            {TableContainer.TableObject.ClassSkillTable});
            // The result is read back from slot 0 of the same event object right after SendEvent,
            // so the table handler must fill that slot before SendEvent returns.
            classSkillScript = (ClassSkillTableScript)object6[0];

            // Clearing first means mgList holds exactly one copy of each manager row, in table
            // order. That order decides ties in the priority search.
            mgList.Clear();
            ClassSkillManagerElement[] arrMg = classSkillScript.m_pSkillManagerData;
            for (int i = 0, icount = arrMg.Length; i < icount; ++i)
            {
                ClassSkillManagerElement el = arrMg[i];
                mgList.Add(el);
            }
        }
    }

    public void SetAvatar(Transform t)
    {
    }

    private void OnGUI()
    {
        if (iCurSkill == 1 || iCurSkill == 3)
        {
            Rect rc = new Rect(0, 0, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Collects targets for SkillEle into targetList and lays out a nano-skill-use packet in a
    /// local csSocketData. Only effect type 1 is handled. The effect target picks the search: 1 is
    /// the selected target within range, 2 is the caster, 3 is a cone that must contain the
    /// selected target, 5 is an area around the caster, and 6 is an area around the selected
    /// target. Effect target 4 and target type 3 in some branches only log.
    /// </summary>
    private void SkillUse()
    {
        // Skill numbers of 0 or below produce no targets and no packet. targetList is left as the
        // last call left it.
        if (SkillEle.m_iSkillNumber <= 0)
        {
            return;
        }

        ClassSkilElement el = SkillEle;
        if (null == el)
        {
            return;
        }

        CnEvent object1 = new CnEvent((int)eMGR.eMGR_EVENT, (int)eEVENT.eEVENT_NANO);

        sP_CL2FE_REQ_NANO_SKILL_USE p;

        p = new sP_CL2FE_REQ_NANO_SKILL_USE();

        csSocketData psd = new csSocketData();

        p.iTargetCnt = 0;
        p.iBulletID = -1;
        p.iArg1 = 0;

        // Clearing here means callers never see targets from a previous skill, even when no branch
        // below adds any.
        targetList.Clear();

        if (el.m_iEffectType == 1)
        {
            if (el.m_iEffectTarget == 1)
            {
                if (el.m_iTargetType == 1)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        // The table range is in server units and is converted with Distance_SToC
                        // before it is compared with the target's client distance fDistance.
                        if (infoStatus.fDistance <= CoordUtil.Distance_SToC(el.m_iEffectRange))
                        {
                            // For target type 1 only a selected target with iTeam above 1 is
                            // taken. Target type 2 below takes only iTeam equal to 1.
                            if (infoStatus.iTeam > 1)
                            {
                                p.iArg1 = infoStatus.iID;
                                targetList.Add(mobinfo.InfoAvatar);
                            }
                        }
                    }
                }
                else if (el.m_iTargetType == 2)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        if (infoStatus.fDistance <= CoordUtil.Distance_SToC(el.m_iEffectRange))
                        {
                            if (infoStatus.iTeam == 1)
                            {
                                p.iArg1 = infoStatus.iID;
                                targetList.Add(mobinfo.InfoAvatar);
                            }
                        }
                    }
                }
                else if (el.m_iTargetType == 3)
                {
                    Logger.Log("Error!! Not valid skill target type");
                }
            }
            else if (el.m_iEffectTarget == 2)
            {
                // 강제 스킬
                if (el.m_iSkillType == 29)
                {
                    // 점프
                    cnAvatarThirdPersonMove move = GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
                    // Acts only when cooldown slot 6 plus the active nano slot is not running and
                    // the mover's JumpFlag is set. Otherwise nothing is added, so no packet is
                    // built.
                    if (GameCondition.IsCoolTime(6 + avstatus.iCurActiveNanoSlot) == false && move.JumpFlag == true)
                    {
                        p.iArg1 = status.iID;
                        targetList.Add(transform);

                        // 자동점프일때
                        int iBit = 1 << (21 + avstatus.iCurActiveNanoSlot);
                        // Checks bit 21 plus the active nano slot in iSkillconditionBitFlag. When
                        // that bit is set, the value of the buff at the same index chooses which
                        // m_iValueA entry to add; otherwise entry 0 is used. For example, slot 2
                        // tests 1 << 23 and reads arrSkillTimeBuff[23].
                        if ((status.iSkillconditionBitFlag & iBit) > 0)
                        {
                            int iPos = (status.arrSkillTimeBuff[21 + avstatus.iCurActiveNanoSlot].Buff.iValue);
                            // The jump height is the avatar's base jump height plus the chosen
                            // skill value, each converted from server to client distance.
                            move.Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) + CoordUtil.Distance_SToC(el.m_iValueA[iPos]));
                        }
                        else
                        {
                            move.Jump(CoordUtil.Distance_SToC(avstatus.CurAttrib.iJumpHeight) + CoordUtil.Distance_SToC(el.m_iValueA[0]));
                        }
                    }
                }
                else if ((el.m_iSkillType == 27) || (el.m_iSkillType == 28))
                {
                    // 로프 나노
                    if (ownstatus.bInsMap == true && ownstatus.iRXCom != 0 && GameCondition.IsCoolTime(6 + avstatus.iCurActiveNanoSlot) == false)
                    {
                        // Reached only when bInsMap is true, iRXCom is nonzero and the cooldown is
                        // clear. The caster becomes the target, and bEnableSendPacket on the mover
                        // is turned off.
                        p.iArg1 = status.iID;
                        targetList.Add(transform);
                        cnAvatarThirdPersonMove move = GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
                        move.bEnableSendPacket = false;
                    }
                    else if (GameCondition.IsCoolTime(6 + avstatus.iCurActiveNanoSlot) == false)
                    {
                        if (ownstatus.bInsMap == false)
                        {
                            cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 217, "", "", null);
                        }
                        else if (ownstatus.iRXCom == 0)
                        {
                            cnSystemMessageManager.SendSystemMessageBox(this.gameObject, 218, "", "", null);
                        }
                    }
                }
                else
                {
                    // Every other skill type under effect target 2 just targets the caster.
                    p.iArg1 = status.iID;
                    targetList.Add(transform);
                }
            }
            else if (el.m_iEffectTarget == 3)
            {
                if (el.m_iTargetType == 1)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        if (infoStatus.iTeam > 1)
                        {
                            // Fills targetList with NPCs inside the cone in front of this
                            // transform. The selected target is added again only if the cone
                            // already holds it; otherwise the list is emptied and the skill ends
                            // up with no targets.
                            pNpcContainer.GetSkillConeList(targetList, (float)el.m_iEffectAngle, CoordUtil.Distance_SToC(el.m_iEffectRange), transform);
                            if (targetList.IsMember(mobinfo.InfoAvatar) == true)
                            {
                                p.iArg1 = infoStatus.iID;
                                targetList.Insert(mobinfo.InfoAvatar);
                            }
                            else
                            {
                                targetList.Clear();
                            }
                        }
                    }
                }
                else if (el.m_iTargetType == 2)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        // In this branch the team test is on the caster's own Status, not on the
                        // selected target's.
                        if (status.iTeam == 1)
                        {
                            // Same cone rule as above, but it searches the user container.
                            pUserContainer.GetSkillConeList(targetList, (float)el.m_iEffectAngle, CoordUtil.Distance_SToC(el.m_iEffectRange), transform);
                            if (targetList.IsMember(mobinfo.InfoAvatar) == true)
                            {
                                p.iArg1 = infoStatus.iID;
                                targetList.Insert(mobinfo.InfoAvatar);
                            }
                            else
                            {
                                targetList.Clear();
                            }
                        }
                    }
                }
                else if (el.m_iTargetType == 3)
                {
                    Logger.Log("Error!! not a valid skill target type");
                }
            }
            else if (el.m_iEffectTarget == 4)
            {
                Logger.Log("Something wrong!!! Not a valid skill target type!!!");
            }
            else if (el.m_iEffectTarget == 5)
            {
                // The caster's id is the packet argument for every target type of this
                // area-around-self effect.
                p.iArg1 = status.iID;

                if (el.m_iTargetType == 1)
                {
                    pNpcContainer.GetNearListMobTeam(targetList, transform.position, CoordUtil.Distance_SToC(el.m_iEffectArea));
                }
                else if (el.m_iTargetType == 2)
                {
                    // The caster is added before the range search, so the caster always counts as
                    // one of the targets.
                    targetList.Add(transform);
                    pUserContainer.GetNearListAnyTeam(targetList, transform.position, CoordUtil.Distance_SToC(el.m_iEffectArea));
                }
                else if (el.m_iTargetType == 3)
                {
                    targetList.Add(transform);
                }
            }
            else if (el.m_iEffectTarget == 6)
            {
                if (el.m_iTargetType == 1)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        if (infoStatus.iTeam > 1)
                        {
                            // The search is centred on the selected target's position and uses the
                            // skill's area, not its range. The selected target is then inserted
                            // into the list.
                            pNpcContainer.GetNearListMobTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(el.m_iEffectArea));
                            targetList.Insert(mobinfo.InfoAvatar);
                            p.iArg1 = infoStatus.iID;
                        }
                    }
                }
                else if (el.m_iTargetType == 2)
                {
                    if (mobinfo.InfoAvatar != null)
                    {
                        Status infoStatus = mobinfo.InfoAvatar.GetComponent(typeof(Status)) as Status;
                        if (status.iTeam == 1)
                        {
                            pUserContainer.GetNearListAnyTeam(targetList, mobinfo.InfoAvatar.position, CoordUtil.Distance_SToC(el.m_iEffectArea));
                            targetList.Insert(mobinfo.InfoAvatar);
                            p.iArg1 = infoStatus.iID;
                        }
                    }
                }
                else if (el.m_iTargetType == 3)
                {
                    Logger.Log("Error!! Not a valid skill target type");
                }
            }
            // The target count is capped at m_iTargetNumber. For example, 7 found with a limit of
            // 5 gives 5, and 3 found gives 3.
            if (targetList.iCount > 0)
            {
                if (targetList.iCount > el.m_iTargetNumber)
                {
                    p.iTargetCnt = el.m_iTargetNumber;
                }
                else
                {
                    p.iTargetCnt = targetList.iCount;
                }

                // The packet size is the header struct plus 4 bytes per target. Each id goes right
                // after the header at offset header + 4·i.
                psd.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + sizeof(int) * p.iTargetCnt
                , (int)P_FE2CL.REQ_NANO_SKILL_USE);
                psd.SetStruct((object)p, 0);

                for (int i = 0; i < p.iTargetCnt; ++i)
                {
                    // Only the first iTargetCnt entries of SearchedList are written, so list order
                    // decides which targets survive the cap.
                    Status targetStatus = targetList.SearchedList[i].GetComponent(typeof(Status)) as Status;
                    psd.SetStruct((object)(targetStatus.iID), Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + sizeof(int) * i);
                }
            }
        }
        else
        {
            Logger.Log("Something wrong!! Nano skill is not a type of Target.");
        }
    }

    /// <summary>
    /// Fires the skill row el. It sets the move type, picks up the skill data, starts the skill
    /// timers, gathers targets through SkillUse, sends a PC skill-use packet and starts the
    /// animation.
    /// </summary>
    private void CallSkill(ClassSkillManagerElement el)
    {
        ArrayList targetIDs = new ArrayList();

        // MoveTYPE stays Skill until UpdateSkill sees the skill timer run out and sets it back to
        // None.
        move.MoveTYPE = cnAvatarStatus.MoveType.Skill;

        // Indexes the skill data directly by the row's skill number, so that entry must exist.
        SkillEle = classSkillScript.m_pSkillData[el.m_iSkillNumber];

        sP_CL2FE_REQ_PC_SKILL_USE p;
        p = new sP_CL2FE_REQ_PC_SKILL_USE();
        p.iSkillSlotNum = 0;
        p.iSkillID = (short)SkillEle.m_iSkillNumber;
        p.iMoveFlag = SkillEle.m_iMoveType;
        p.iMainTargetType = SkillEle.m_iTargetType;

        // Table times are stored in tenths of a second; for example, an animation time of 15 is
        // passed as 1.5. The timer is keyed by iCurSkill, which the caller has already set to this
        // skill's number.
        GameCondition.IsClassSkillCallCoolTime(iCurSkill, (SkillEle.m_iAnimationTime * 0.1f), SkillEle.m_iCoolType, (SkillEle.m_iCoolTime * 0.1f));

        // Must run before the target block below, because that block reads targetList as SkillUse
        // leaves it.
        SkillUse();

        if (targetList.iCount > 0)
        {
            Status targetStatus = targetList.SearchedList[0].GetComponent(typeof(Status)) as Status;
            p.iMainTargetID = targetStatus.iID;
            // Each target adds two ints, the main target type and then the id, so 3 targets add 6
            // ints, or 24 bytes, after the header.
            p.iTargetCount = targetList.iCount;
            for (int i = 0; i < targetList.iCount; ++i)
            {
                Status targetStatus2 = targetList.SearchedList[i].GetComponent(typeof(Status)) as Status;
                targetIDs.Add(p.iMainTargetType);
                targetIDs.Add(targetStatus2.iID);
            }
        }

        // The To fields get the avatar's current position in server coordinates. The From fields
        // below get the conversion of a zero vector.
        Vector3 fromPosAfterUse = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        CoordUtil.ClientToServer(ref p.iToX, ref p.iToY, ref p.iToZ, ref fromPosAfterUse);

        Vector3 defaultVec = new Vector3();
        CoordUtil.ClientToServer(ref p.iFromX, ref p.iFromY, ref p.iFromZ, ref defaultVec);

        csSocketData psd = new csSocketData();

        // The size covers every int in targetIDs. With no targets it is just the header struct.
        psd.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SKILL_USE)) + (sizeof(int) * targetIDs.Count), (int)P_FE2CL.REQ_PC_SKILL_USE);
        psd.SetStruct((object)p, 0);

        int iTargetCount = 0;
        // Each boxed int is unboxed and written 4 bytes after the previous one, in the order it
        // was added.
        foreach (int i in targetIDs)
        {
            psd.SetStruct((object)i, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SKILL_USE)) + (sizeof(int) * iTargetCount));
            ++iTargetCount;
        }

        // The packet travels as slot 0 of a NANO event on the event manager.
        CnEvent object12 = new CnEvent((int)eMGR.eMGR_EVENT, (int)eEVENT.eEVENT_NANO);
        object12[0] = psd;
        CnEvent.SendEvent(object12);

        // The entry in table category 3 for this skill number supplies the animation name. The
        // animation is played for the same seconds value that was passed to the timer.
        ClassSkillString SkillString = classSkillScript.GetAt(3, el.m_iSkillNumber) as ClassSkillString;
        ani.AvatarSkill(SkillString.m_animationName, (SkillEle.m_iAnimationTime * 0.1f));
    }

    /// <summary>
    /// Moves the running skill for one frame. When bSend is true it also sends a PC skill-use
    /// packet built from whatever targetList holds, because SkillUse is not called here. It always
    /// moves the controller, restarts the animation and returns true.
    /// </summary>
    public bool MoveSkill(bool bSend, CharacterController controller)
    {
        ArrayList targetIDs = new ArrayList();

        // Needs curSkillMannager to be set, which only happens through CacuSkillReady or
        // UpdateSkill firing a skill.
        SkillEle = classSkillScript.m_pSkillData[curSkillMannager.m_iSkillNumber];

        Vector3 dir = Vector3.zero;
        dir.z = 1.0f;
        Vector3 moveDirection = transform.TransformDirection(dir);
        moveDirection.Normalize();

        // Skill numbers 5 and 9 move opposite to the facing direction. For example, m_iMoveSpeed
        // 300 gives a speed of 3 units per second forward, or −3 for those two numbers.
        if (curSkillMannager.m_iSkillNumber == 5 || curSkillMannager.m_iSkillNumber == 9)
        {
            moveDirection *= SkillEle.m_iMoveSpeed * -0.01f;
        }
        else
        {
            moveDirection *= SkillEle.m_iMoveSpeed * 0.01f;
        }

        if (bSend == true)
        {
            sP_CL2FE_REQ_PC_SKILL_USE p;
            p = new sP_CL2FE_REQ_PC_SKILL_USE();
            p.iSkillSlotNum = 0;
            p.iSkillID = (short)SkillEle.m_iSkillNumber;
            p.iMoveFlag = SkillEle.m_iMoveType;
            p.iMainTargetType = SkillEle.m_iTargetType;

            // targetList is not refreshed here, so the targets come from the last SkillUse call.
            if (targetList.iCount > 0)
            {
                Status targetStatus = targetList.SearchedList[0].GetComponent(typeof(Status)) as Status;
                p.iMainTargetID = targetStatus.iID;
                p.iTargetCount = targetList.iCount;
                for (int i = 0; i < targetList.iCount; ++i)
                {
                    Status targetStatus2 = targetList.SearchedList[i].GetComponent(typeof(Status)) as Status;
                    targetIDs.Add(p.iMainTargetType);
                    targetIDs.Add(targetStatus2.iID);
                }
            }

            Vector3 fromPosAfterUse = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            CoordUtil.ClientToServer(ref p.iToX, ref p.iToY, ref p.iToZ, ref fromPosAfterUse);

            Vector3 defaultVec = new Vector3();
            CoordUtil.ClientToServer(ref p.iFromX, ref p.iFromY, ref p.iFromZ, ref defaultVec);

            csSocketData psd = new csSocketData();

            psd.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SKILL_USE)) + (sizeof(int) * targetIDs.Count), (int)P_FE2CL.REQ_PC_SKILL_USE);
            psd.SetStruct((object)p, 0);

            int iTargetCount = 0;
            foreach (int i in targetIDs)
            {
                psd.SetStruct((object)i, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_SKILL_USE)) + (sizeof(int) * iTargetCount));
                ++iTargetCount;
            }

            CnEvent object12 = new CnEvent((int)eMGR.eMGR_EVENT, (int)eEVENT.eEVENT_NANO);
            object12[0] = psd;
            CnEvent.SendEvent(object12);
        }

        Logger.Log("el.m_iSkillNmber " + curSkillMannager.m_iSkillNumber);
        ClassSkillString SkillString = classSkillScript.GetAt(3, curSkillMannager.m_iSkillNumber) as ClassSkillString;

        // The step is velocity times the frame time, with a tiny constant taken off each axis
        // before it is handed to SkillDisplacement.
        NebulaPlanetSupport.SkillDisplacement(controller, moveDirection * Time.deltaTime - Vector3.one * 0.000001f);

        ani.AvatarSkill(SkillString.m_animationName, (SkillEle.m_iAnimationTime * 0.1f));

        return true;
    }

    // 스킬 시간을 얻는다
    private void GetSkillContinueTime()
    {
    }

    // 스킬 버튼을 체크한다
    private int GetSkillButton()
    {
        // Reset on every call. Later checks win, so pressing keys 1 and 3 in the same frame gives
        // 3.
        iSkillButton = 0;

        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.MoveSkill1))
        {
            iSkillButton = 1;
        }

        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.MoveSkill2))
        {
            iSkillButton = 2;
        }

        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.MoveSkill3))
        {
            iSkillButton = 3;
        }

        if (iSkillButton > 0)
        {
            Logger.Log("GetSkillButton " + iSkillButton);
        }

        return iSkillButton;
    }

    // 전투 상태체크
    private bool IsBattleCondition(ClassSkillConditionElement el)
    {
        // 전투상태 체크
        if (el.m_iBattleCondition == 0)
        {
            // Battle condition 0 puts no limit. Value 1 needs the combat condition to be active,
            // and 2 needs it to be inactive.
            return true;
        }
        else if (el.m_iBattleCondition == 1)
        {
            // 사용가능
            return GameCondition.IsEventCondition(eCondition.eC_Combat);
        }
        else if (el.m_iBattleCondition == 2)
        {
            // 비전투중 사용가능
            return (GameCondition.IsEventCondition(eCondition.eC_Combat) == false);
        }

        // Battle condition values other than 0, 1 and 2 also pass.
        return true;
    }

    // 이동 상태체크
    private bool IsMoveCondition(ClassSkillConditionElement el)
    {
        // 이동상태 체크
        if (el.m_iMoveCondition == 0)
        {
            return true;
        }
        else
        {
            // Each move condition value needs one iMoveDirNum value. Value 4 accepts either 3 or
            // 7, and 0 puts no limit.
            if (el.m_iMoveCondition == 1)
            {
                // 복귀
                if (move.iMoveDirNum != 0)
                {
                    return false;
                }
            }
            else if (el.m_iMoveCondition == 2)
            {
                // 전진
                if (move.iMoveDirNum != 1)
                {
                    return false;
                }
            }
            else if (el.m_iMoveCondition == 3)
            {
                // 우로
                if (move.iMoveDirNum != 5)
                {
                    return false;
                }
            }
            else if (el.m_iMoveCondition == 4)
            {
                // 좌로
                if ((move.iMoveDirNum != 3) && (move.iMoveDirNum != 7))
                {
                    return false;
                }
            }
            else if (el.m_iMoveCondition == 5)
            {
                // 우후
                if (move.iMoveDirNum != 3)
                {
                    return false;
                }
            }
            else if (el.m_iMoveCondition == 6)
            {
                // 좌후
                if (move.iMoveDirNum != 7)
                {
                    return false;
                }
            }
        }

        // Move condition values above 6 put no limit.
        return true;
    }

    // 순간 이동 등의 상태체크
    private bool IsJumpCondition(ClassSkillConditionElement el)
    {
        // Jump condition 1 needs the mover's JumpFlag to be set. Any other value passes.
        if (el.m_iJumpCondition == 0)
        {
            return true;
        }
        else
        {
            if (el.m_iJumpCondition == 1)
            {
                // 대쉬점프
                if (move.JumpFlag == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    // 기타 스킬 사용 불가 상태를 체크한다
    private bool IsCheckCondition(ClassSkillConditionElement el)
    {
        // The checks run in order battle, move, jump, and the first failure returns false without
        // running the rest.
        if (IsBattleCondition(el) == false)
        {
            return false;
        }

        // 이동상태 체크
        if (IsMoveCondition(el) == false)
        {
            return false;
        }

        if (IsJumpCondition(el) == false)
        {
            return false;
        }

        return true;
    }

    // 들어간 키와 상태를 시뮬레이션하여 스킬을 발동해야하는 상태인지 체크한다
    private bool CacuSkillReady()
    {
        // While ani.bWater is set, no key press can start or buffer a skill.
        if (ani.bWater == true)
        {
            return false;
        }

        if (iCurSkill != 0)
        {
            // Converts the current skill's remaining time to tenths of a second for the key-window
            // and skip-time comparisons below.
            time = (int)(GameCondition.IsClassSkillTime(iCurSkill) * 10);

            // 이미 선입력 예약이 있다면 무시!
            if (iNextSkill > 0)
            {
                return false;
            }

            // A follow-up row must use the pressed button, list the running skill as its condition
            // skill, and have time strictly between m_iKeyMaxtime and m_iKeyMintime. For example,
            // with 2 and 8, time 5 matches but time 8 does not.
            List<ClassSkillManagerElement> result = mgList.FindAll(
                delegate (ClassSkillManagerElement el)
                {
                    return (el.m_iSkillbutton == iSkillButton) &&
                    (el.m_iConditionSkill == iCurSkill) &&
                    (el.m_iKeyMaxtime < time) && (el.m_iKeyMintime > time);
                }
            );

            if (result != null && result.Count > 0)
            {
                List<ClassSkillManagerElement> arrFind = new List<ClassSkillManagerElement>();
                foreach (var el in result)
                {
                    // The condition row is looked up by m_iConditionChar, and rows with no
                    // condition entry are skipped.
                    ClassSkillConditionElement element = classSkillScript.m_pClassSkillCondition[el.m_iConditionChar];
                    if (element != null)
                    {
                        ClassSkilElement skillele = classSkillScript.m_pSkillData[el.m_iSkillNumber];
                        // The candidate's own skill timer and the cooldown of its cool type must
                        // both be at or below zero before its conditions are checked.
                        if (GameCondition.IsClassSkillTime(el.m_iSkillNumber) <= 0.0f &&
                            GameCondition.IsClassSkillCoolTime(skillele.m_iCoolType) <= 0.0f)
                        {
                            Logger.Log("CacuSkillReady Check " + el.m_iSkillNumber);
                            if (IsCheckCondition(element) == true)
                            {
                                Logger.Log("CacuSkillReady Add ");
                                // 현재 스킬 정보 저장장
                                arrFind.Add(el);
                            }
                        }
                    }
                }

                {
                    Logger.Log("CacuSkillReady Go ");
                    // 가장 높은 우선순위 검색
                    ClassSkillManagerElement el = null;
                    // Keeps the row with the highest m_iPriority. Because the comparison is
                    // strict, ties go to the row that comes first in mgList.
                    foreach (var element in arrFind)
                    {
                        if (el != null)
                        {
                            if (el.m_iPriority < element.m_iPriority)
                            {
                                el = element;
                            }
                        }
                        else
                        {
                            el = element;
                        }
                    }

                    // 0번이 아니라면 바로 발동
                    if (el != null)
                    {
                        // Compares the new row's motion skip time with the running skill's
                        // remaining time. With a skip time of 4, time 3 fires at once, while time
                        // 6 buffers the skill until UpdateSkill sees the running row's skip time
                        // passed.
                        if (el.m_iMotionSkipTime > time)
                        {
                            // 바로 발동

                            // 현재 스킬을 덮어씌운다
                            iCurSkill = el.m_iSkillNumber;
                            iNextSkill = 0;
                            nextSkillManager = null;
                            curSkillMannager = el;

                            CallSkill(el);

                            return true;
                        }
                        else
                        {
                            // 시간 체크후 발동
                            iNextSkill = el.m_iSkillNumber;
                            Logger.Log("Next skill " + iNextSkill);
                            nextSkillManager = el;

                            return false;
                        }
                    }
                }
            }
        }
        else
        {
            // 예상 후보 체크
            List<ClassSkillManagerElement> result = mgList.FindAll(
                delegate (ClassSkillManagerElement el)
                {
                    // When idle, iCurSkill is 0, so only rows with condition skill 0 match, and no
                    // time window applies.
                    return (el.m_iSkillbutton == iSkillButton) &&
                    (el.m_iConditionSkill == iCurSkill);
                }
            );

            if (result != null)
            {
                List<ClassSkillManagerElement> arrFind = new List<ClassSkillManagerElement>();
                foreach (var el in result)
                {
                    ClassSkillConditionElement element = classSkillScript.m_pClassSkillCondition[el.m_iConditionChar];
                    if (element != null)
                    {
                        ClassSkilElement skillele = classSkillScript.m_pSkillData[el.m_iSkillNumber];
                        if (GameCondition.IsClassSkillTime(el.m_iSkillNumber) <= 0.0f &&
                            GameCondition.IsClassSkillCoolTime(skillele.m_iCoolType) <= 0.0f &&
                            IsCheckCondition(element) == true)
                        {
                            // 현재 스킬 정보 저장장
                            arrFind.Add(el);
                        }
                    }
                }

                // 가장 높은 우선순위 검색
                ClassSkillManagerElement elL = null;
                // Same highest-priority choice as the follow-up path, with ties going to the
                // earlier row.
                foreach (var element in arrFind)
                {
                    if (elL != null)
                    {
                        if (elL.m_iPriority < element.m_iPriority)
                        {
                            elL = element;
                        }
                    }
                    else
                    {
                        elL = element;
                    }
                }
                {
                    // 0번이 아니라면 바로 발동
                    if (elL != null)
                    {
                        // 바로 발동

                        // 현재 스킬을 덮어씌운다
                        iCurSkill = elL.m_iSkillNumber;
                        // nextSkillManager is not reset here. It is only read after iNextSkill has
                        // been set above 0 again.
                        iNextSkill = 0;
                        curSkillMannager = elL;

                        CallSkill(elL);

                        return true;
                    }
                }
            }
        }

        // Returned when there is no candidate, when no candidate passes its checks, or when a
        // follow-up is only buffered.
        return false;
    }

    // 선입력을 체크
    private void UpdateSkill()
    {
        // 현재 스킬이 없는것이면 반환
        if (iCurSkill <= 0)
        {
            // Nothing runs while idle.
            return;
        }

        time = (int)(GameCondition.IsClassSkillTime(iCurSkill) * 10);

        // 선입력 예약이 있는가
        if (iNextSkill > 0)
        {
            // Uses the running skill's motion skip time. When the remaining time drops below it,
            // the buffered row takes over and fires.
            if (curSkillMannager.m_iMotionSkipTime > time)
            {
                // 발동
                iCurSkill = iNextSkill;
                Logger.Log("call nextSkill " + iNextSkill);
                iNextSkill = 0;
                curSkillMannager = nextSkillManager;
                nextSkillManager = null;

                CallSkill(curSkillMannager);
                return;
            }
        }
        else
        {
            // With nothing buffered, the skill ends when its timer runs out, and the mover goes
            // back to MoveType.None.
            if (GameCondition.IsClassSkillTime(iCurSkill) <= 0.0f)
            {
                iCurSkill = 0;
                move.MoveTYPE = cnAvatarStatus.MoveType.None;
            }
        }
    }

    /// <summary>
    /// Public per-frame entry. If a key press fires a skill, UpdateSkill is skipped for that call,
    /// so expiry and buffered follow-ups are checked on the next call.
    /// </summary>
    public void ForceUpdate()
    {
        if (GetSkillButton() > 0)
        {
            // 스킬사용중이 아니고. 입력된 버튼에 의해 바로 사용할수 있는지 체크
            if (CacuSkillReady() == true)
            {
                Logger.Log("CacuSkillReady");
                return;
            }
        }

        // 스킬을 업데이트한다.
        UpdateSkill();
    }
}
