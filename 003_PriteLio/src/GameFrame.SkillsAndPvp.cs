using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The GameFrame members the other pieces call: the character-login values (event slots 6 to 12),
/// the skill result distributor, the PVP countdown and notice, the answers of the trade offer's and the duel
/// invite's message boxes.
/// </summary>
public partial class GameFrame : MonoBehaviour
{
    private void SetId(CnEvent myevent) { strID = (string)myevent[0]; }
    private void SetSerialKey(CnEvent myevent) { iSerialKey = Convert.ToInt64(myevent[0]); }
    private void SetServerPortNum(CnEvent myevent) { iServerPortNum = (int)myevent[0]; }
    private void GetId(CnEvent myevent) { myevent[0] = strID; }
    private void GetSerialKey(CnEvent myevent) { myevent[0] = iSerialKey; }
    private void GetServerPortNum(CnEvent myevent) { myevent[0] = iServerPortNum; }

    /// <summary>
    /// Shows the loading screen until the world is ready for play.
    /// </summary>
    private void LoadScreen(CnEvent myevent) { Loading = true; }

    /// <summary>
    /// The plain projectile of an NPC skill hit: the corruption bullet with no style offset.
    /// </summary>
    private void MakeSkillBullet(Transform src, Transform target, int iSkillID, int iSkillType, int iCharType, int iUserID, int iTargetID, int iNum, int priority)
    {
        MakeCorruptionSkillBullet(src, target, iSkillID, iSkillType, iCharType, iUserID, iTargetID, iNum, priority, 0);
    }

    /// <summary>
    /// Reads the target results that follow a skill packet's header and hands each to its
    /// target's Status.ProcessSkillResult: [0] the result, [1] the caster, [2] the skill type,
    /// [3] the caster id. Character type 1 is a player, 2 and 4 are NPCs.
    /// </summary>
    private void SkillResultDistributor(int iPacketType, csSocketData data)
    {
        int iOffset, iTargetCnt, iSkillType, iCasterID;
        Transform caster;
        switch ((uint)iPacketType)
        {
            case 822083618U:
            {
                sP_FE2CL_NPC_SKILL_HIT p = data.GetStructT<sP_FE2CL_NPC_SKILL_HIT>(0);
                iOffset = Marshal.SizeOf(typeof(sP_FE2CL_NPC_SKILL_HIT));
                iTargetCnt = p.iTargetCnt; iSkillType = p.eST; iCasterID = p.iNPC_ID;
                caster = NpcContainer.SearchNpc(p.iNPC_ID);
                break;
            }
            case 822083627U:
            case 822083628U:
            {
                sP_FE2CL_NANO_SKILL_USE_SUCC p = data.GetStructT<sP_FE2CL_NANO_SKILL_USE_SUCC>(0);
                iOffset = Marshal.SizeOf(typeof(sP_FE2CL_NANO_SKILL_USE_SUCC));
                iTargetCnt = p.iTargetCnt; iSkillType = p.eST; iCasterID = p.iPC_ID;
                caster = UserContainer.SearchPlayer(p.iPC_ID);
                break;
            }
            case 822083716U:
            {
                sP_FE2CL_NPC_BULLET_STYLE_HIT p = data.GetStructT<sP_FE2CL_NPC_BULLET_STYLE_HIT>(0);
                iOffset = Marshal.SizeOf(typeof(sP_FE2CL_NPC_BULLET_STYLE_HIT));
                SkillElement skill = (SkillElement)TableContainer.GetTableData(12, 0, p.Bullet.iID);
                iTargetCnt = p.iTargetCnt; iSkillType = skill != null ? skill.m_iSkillType : 0; iCasterID = p.iNPC_ID;
                caster = NpcContainer.SearchNpc(p.iNPC_ID);
                break;
            }
            case 822083795U:
            {
                sP_FE2CL_REP_PC_ITEM_USE_SUCC p = data.GetStructT<sP_FE2CL_REP_PC_ITEM_USE_SUCC>(0);
                iOffset = Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_ITEM_USE_SUCC));
                iTargetCnt = p.iTargetCnt; iSkillType = p.eST; iCasterID = mystatus != null ? mystatus.iID : 0;
                caster = UserContainer.GetPlayer();
                break;
            }
            default:
                return;
        }
        for (int i = 0; i < iTargetCnt; i++)
        {
            // Every result starts with eCT and iID; the skill type gives the rest of the record.
            sSkillResult_Resurrect head = data.GetStructT<sSkillResult_Resurrect>(iOffset);
            object result = ReadSkillResult(data, iOffset, iSkillType, head.iID == iCasterID && head.eCT == 1);
            if (result == null)
            {
                Logger.LogWarning("SkillResultDistributor: no result record for skill type " + iSkillType);
                return;
            }
            iOffset += Marshal.SizeOf(result.GetType());

            Transform target = head.eCT == 1 ? UserContainer.SearchPlayer(head.iID) : NpcContainer.SearchNpc(head.iID);
            if (target == null)
                continue;
            Status status = target.GetComponent(typeof(Status)) as Status;
            if (status == null)
                continue;
            CnEvent cnEvent = new CnEvent();
            cnEvent[0] = result;
            cnEvent[1] = caster;
            cnEvent[2] = iSkillType;
            cnEvent[3] = iCasterID;
            status.ProcessSkillResult(cnEvent);
        }
    }

    /// <summary>
    /// The result record of each skill type, as Status.ProcessSkillResult reads it. Type 30 heals
    /// the casting player and damages everyone else.
    /// </summary>
    private static object ReadSkillResult(csSocketData data, int iOffset, int iSkillType, bool bCaster)
    {
        switch (iSkillType)
        {
            case 1: return data.GetStructT<sSkillResult_Damage>(iOffset);
            case 2: case 34: return data.GetStructT<sSkillResult_Heal_HP>(iOffset);
            case 3: case 4: case 5: case 8: return data.GetStructT<sSkillResult_Damage_N_Debuff>(iOffset);
            case 6: return data.GetStructT<sSkillResult_Heal_Stamina>(iOffset);
            case 7: return data.GetStructT<sSkillResult_Stamina_Self>(iOffset);
            case 10: case 11: case 12: case 14: case 15: case 16: case 17: case 18: case 19: case 20:
            case 23: case 25: case 31: case 32: case 33: case 35: return data.GetStructT<sSkillResult_Buff>(iOffset);
            case 21: return data.GetStructT<sSkillResult_BatteryDrain>(iOffset);
            case 26: return data.GetStructT<sSkillResult_Resurrect>(iOffset);
            case 28: case 29: return data.GetStructT<sSkillResult_Move>(iOffset);
            case 30: return bCaster ? (object)data.GetStructT<sSkillResult_Heal_HP>(iOffset) : data.GetStructT<sSkillResult_Damage>(iOffset);
        }
        return null;
    }

    /// <summary>
    /// Lets the own avatar attack players (PVP) or stops it.
    /// </summary>
    private void SetOwnAttackPC(bool bEnable)
    {
        Transform player = UserContainer.GetPlayer();
        if (player == null)
            return;
        cnAvatarAttack avatarAttack = player.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
        if (avatarAttack)
        {
            CnEvent ce = new CnEvent();
            ce[0] = bEnable;
            avatarAttack.SetEnableAttackPC(ce);
        }
    }

    /// <summary>
    /// Counts 3, 2, 1 down, then opens the duel: the opponent is set and attacking players is
    /// allowed. A newer start or end raises pvpGen and stops this countdown.
    /// </summary>
    private IEnumerator PVPCountdown(int iOpponentID, int iGen)
    {
        for (int i = 3; i > 0; i--)
        {
            if (iGen != pvpGen)
                yield break;
            ShowPvpNotice(i.ToString(), 1f);
            yield return new WaitForSeconds(1f);
        }
        if (iGen != pvpGen)
            yield break;
        pvpOpponentID = iOpponentID;
        SetOwnAttackPC(true);
        ShowPvpNotice("FIGHT!", 2f);
    }

    /// <summary>
    /// The trade offer's Accept: the offer goes back to the server with this player as the one requesting, as
    /// CL2FE_REQ_PC_TRADE_OFFER_ACCEPT (between the offer's cancel and refusal, as its reply TRADE_OFFER_SUCC is
    /// between theirs), and the trade mode opens on the offer (cnTrade.Init takes the offer's packet type as the side
    /// that received it); the server's TRADE_OFFER_SUCC then reaches that mode.
    /// </summary>
    private void TradeOffer_OK(object obj)
    {
        sP_FE2CL_REP_PC_TRADE_OFFER offer = (sP_FE2CL_REP_PC_TRADE_OFFER)obj;
        sP_CL2FE_REQ_PC_TRADE_OFFER accept = default(sP_CL2FE_REQ_PC_TRADE_OFFER);
        accept.iID_From = offer.iID_From;
        accept.iID_To = offer.iID_To;
        accept.iID_Request = this.mystatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER)), 318767140, accept);
        CnEvent.SendEvent(new CnEvent(2, 0) { [0] = 9 });
        CnEvent.SendEvent(new CnEvent(2, 3, 1), new object[] { 822083650, offer });
    }

    /// <summary>The trade offer's Decline (or its time running out): the refusal, as the offer's own refusing branch sends it.</summary>
    private void TradeOffer_Refusal(object obj)
    {
        sP_FE2CL_REP_PC_TRADE_OFFER offer = (sP_FE2CL_REP_PC_TRADE_OFFER)obj;
        sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL refusal = default(sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL);
        refusal.iID_From = offer.iID_From;
        refusal.iID_To = offer.iID_To;
        refusal.iID_Request = this.mystatus.iID;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_REFUSAL)), 318767141, refusal);
    }

    /// <summary>The duel invite's Accept and Decline (or its time running out): the answer to the inviter.</summary>
    private void PVPInvite_OK(object obj) { AnswerPVPInvite((sP_FE2CL_REP_PVP_INVITE)obj, 1); }
    private void PVPInvite_Cancel(object obj) { AnswerPVPInvite((sP_FE2CL_REP_PVP_INVITE)obj, 0); }

    private void AnswerPVPInvite(sP_FE2CL_REP_PVP_INVITE invite, int bAccept)
    {
        sP_CL2FE_REQ_PVP_INVITE_ANSWER answer = default(sP_CL2FE_REQ_PVP_INVITE_ANSWER);
        answer.iID_From = invite.iID_From;
        answer.bAccept = bAccept;
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PVP_INVITE_ANSWER)), 318767282, answer);
    }

    private void ShowPvpNotice(string text, float fSeconds)
    {
        pvpNoticeText = text;
        pvpNoticeUntil = Time.time + fSeconds;
    }

    private void OnGUI()
    {
        // The game guide draws while it is open, as Update runs its keys.
        if (bHelp)
            helpMode.OnHelpGUI();
        // The first-use hints draw where Update runs them: past the pre-game modes, the dong ready.
        if (guiFirstUse != null && iCurMode != 1 && iCurMode != 2 && iCurMode != 3 && iCurMode != 4 && iCurMode != 21 && DongLoader.IsReadyForPlay())
            guiFirstUse.OnFirstUseGUI();
        if (Time.time >= pvpNoticeUntil || string.IsNullOrEmpty(pvpNoticeText))
            return;
        if (pvpNoticeStyle == null)
        {
            pvpNoticeStyle = new GUIStyle(GUI.skin.label);
            pvpNoticeStyle.fontSize = 32;
            pvpNoticeStyle.alignment = TextAnchor.MiddleCenter;
        }
        GUI.Label(new Rect(0f, Screen.height * 0.3f, Screen.width, 60f), pvpNoticeText, pvpNoticeStyle);
    }
}
