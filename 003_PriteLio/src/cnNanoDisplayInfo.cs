/*
 * Fills a display record for one nano: its icon outlined in its style colour, its name and texts,
 * its combat stats, the avatar slot it sits in, and three tune entries. SetData fetches the nano,
 * avatar, general item and skill tables by sending a client-interface CnEvent per table and
 * reading the result from evt[0]. It then resolves each tune through its tune data, required item
 * and skill icon. The order of the three tune entries depends on which tune was selected and on
 * bNext.
 */
using CustomXDT.Tables;
using UnityEngine;

public class cnNanoDisplayInfo
{
    public class TuneInfo
    {
        public int iTuneNum;
        public string strTuneName;
        public string strTuneType;
        public string strTuneDesc;
        /// <summary>
        /// Holds the fusion matter cost, copied from an integer column of the grow table.
        /// </summary>
        public float iFusionMatter;

        public int iTuneItem;
        public string strTuneItem;
        public int iTuneItemCnt;
        public Texture texTuneIcon;
    }

    public Texture2D Icon;
    public int iType;
    public int iID;
    public int iAccuracy;
    public int iDodge;
    public int iPower;
    public int iDefence;

    public bool bNextNano;
    public int iLevel;

    public string Name;
    public string TypeName;
    public string Description;

    public int iSlotNum;
    public int iNanoGroup;

    /// <summary>
    /// Slot 0 is the leading tune entry and slots 1 and 2 hold the others, in the order SetData
    /// picks.
    /// </summary>
    public TuneInfo[] arrTuneInfo = new TuneInfo[3];

    /// <summary>
    /// Each call first replaces arrTuneInfo with fresh entries, so a call that returns early leaves
    /// empty entries rather than the previous data.
    /// </summary>
    public void SetData(int iItemType, int iNanoID, int iSkillNum, int userLevel, bool bNext)
    {
        for (int i = 0; i < 3; i++)
            arrTuneInfo[i] = new TuneInfo();

        // Values above 108 are read as skill IDs and replaced by the tune number of the first tune
        // row with that skill. Lower values are used as tune numbers directly.
        if (iSkillNum > 108)
        {
            NanoTuneElement[] nanoTune = NanoTable.GetNanoTable().m_pNanoTuneData;
            for (int i = 0; i < nanoTune.Length; i++)
            {
                if (nanoTune[i].m_iSkillID == iSkillNum)
                {
                    iSkillNum = nanoTune[i].m_iTuneNumber;
                    break;
                }
            }
        }
        Logger.Log("Selected iSkillNum: " + iSkillNum.ToString());
        int iTuneNum = 0;

        Icon = AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(iItemType, iNanoID, 0), 0);
        // Returns early when no icon exists for the item, before any other field is set, so those
        // fields keep their earlier values.
        if (Icon == null)
        {
            Logger.LogError("this.Icon == null");
            return;
        }
        this.iType     = iItemType;
        this.iID       = iNanoID;
        this.iLevel    = userLevel;
        this.bNextNano = bNext;

        CnEvent evt = new CnEvent((int)CnEvent.CnEventType.CLIENT_INTERFACE, 0);
        CnEvent.SendEvent(evt, ClientInterface_Element._1CNaNOTABLE);

        // SendEvent stores the requested table in evt[0], and a fresh event is built for each
        // table.
        NanoTableScript pNanoTable = (NanoTableScript)evt[0];
        NanoElement pTmpNano = pNanoTable.m_pNanoData[iID];

        if (pTmpNano == null)
        {
            Logger.LogError("nanoElement == null " + iID.ToString());
            return;
        }

        StringTableElement pTmpStr = pNanoTable.m_pNanoStringData[pTmpNano.m_iNanoName];

        Icon = TextureHandler.SetOutline(Icon, Cached.NanoStyleColors[pTmpNano.m_iStyle], 2, string.Format("nano_{0}", pTmpNano.m_iNanoNumber));

        evt = new CnEvent((int)CnEvent.CnEventType.CLIENT_INTERFACE, 0);
        CnEvent.SendEvent(evt, ClientInterface_Element._1CAVATARTABLE);

        AvatarTableScript pAvatarTable = (AvatarTableScript)evt[0];

        evt = new CnEvent((int)CnEvent.CnEventType.CLIENT_INTERFACE, 0);
        CnEvent.SendEvent(evt, ClientInterface_Element._1CGENERALITEMTABLE);

        GeneralItemTableScript pGeniTable = (GeneralItemTableScript)evt[0];


        evt = new CnEvent((int)CnEvent.CnEventType.CLIENT_INTERFACE, 0);
        CnEvent.SendEvent(evt, ClientInterface_Element._1CSKILLTABLE);

        SkillTableScript pSkillTable = (SkillTableScript)evt[0];


        // Finds the position of the selected tune among the nano's three; it stays 0 when none
        // matches.
        for (int i = 0; i < 3; i++)
        {
            if (pTmpNano.m_iTune[i] == iSkillNum)
            {
                iTuneNum = i;
                break;
            }
        }

        Name = pTmpStr.m_strName;
        Description = pTmpStr.m_strComment;
        TypeName = pTmpStr.m_strComment1;

        iAccuracy = pTmpNano.m_iAccuracy;
        iDodge = pTmpNano.m_iDodge;
        iPower = pTmpNano.m_iPower;
        iDefence = pTmpNano.m_iProtection;
        iNanoGroup = pTmpNano.m_iNanoGroup;

        cnOwnAvatarStatus avatarStatus = UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;

        // Index of the avatar's nano slot holding this nano, or -1 if the nano is not equipped.
        iSlotNum = -1;

        for (int i = 0; i < 3; i++)
        {
            if (avatarStatus.iNanoSlot[i] == iID)
            {
                iSlotNum = i;
                break;
            }
        }

        //해당 나노의 튠순서를 찾는다.

        int iNewID = 0;
        int iOldID1 = 1;
        int iOldID2 = 2;

        // By default the entries keep the nano's tune order 0, 1, 2. When bNext is false, the
        // selected tune moves to the front and the other two follow in order, so a selected tune
        // at index 2 gives 2, 0, 1.
        if (!bNext)
        {
            if (iTuneNum == 1)
            {
                iNewID = 1;
                iOldID1 = 0;
                iOldID2 = 2;
            }
            else if (iTuneNum == 2)
            {
                iNewID = 2;
                iOldID1 = 0;
                iOldID2 = 1;
            }
        }

        Logger.LogWarning("Index1: " + pTmpNano.m_iTune[iNewID].ToString() + " Index2: " + pTmpNano.m_iTune[iOldID1].ToString() + " Index3: " + pTmpNano.m_iTune[iOldID2].ToString());

        NanoTuneElement pTempTune = pNanoTable.GetNanoTuneDataByID(pTmpNano.m_iTune[iNewID]);
        pTmpStr = pNanoTable.GetNanoTuneStringDataByID(pTmpNano.m_iTune[iNewID]);

        GeneralItemElement pTempItem = pGeniTable.m_pItemData[pTempTune.m_iReqItemID];
        StringTableElement pTempItemStr = pGeniTable.m_pItemStringData[pTempItem.m_iItemName];

        // Costs come from the grow row for the level passed in as userLevel.
        AvatarGrowElement pTempGrow = pAvatarTable.m_pAvatarGrowData[iLevel];

        arrTuneInfo[0].iTuneNum = pTmpNano.m_iTune[iNewID];
        arrTuneInfo[0].strTuneName = pTmpStr.m_strName;
        arrTuneInfo[0].strTuneDesc = pTmpStr.m_strComment;
        arrTuneInfo[0].strTuneType = pTmpStr.m_strComment1;
        arrTuneInfo[0].strTuneItem = pTempItemStr.m_strName;
        // The leading entry takes the nano-creation cost, while entries 1 and 2 take the tune cost
        // from the same row.
        arrTuneInfo[0].iFusionMatter = pTempGrow.m_iReqBlob_NanoCreate;
        arrTuneInfo[0].iTuneItemCnt = pTempTune.m_iReqItemCount;
        arrTuneInfo[0].iTuneItem = pTempTune.m_iReqItemID;

        // The tune's skill leads to an icon row, which supplies the entry's icon texture.
        SkillElement pTempSkill = pSkillTable.m_pSkillData[pTempTune.m_iSkillID];
        IconElement desSkillIcon = pSkillTable.m_pSkillIconData[pTempSkill.m_iIcon];

        Logger.LogWarning(" A 6 ");
        arrTuneInfo[0].texTuneIcon = AvatarUtil.GetIconTexture(desSkillIcon, 0);
        Logger.LogWarning(" A 6.5 ");

        // The second and third entries repeat the same lookup chain for the other two tune
        // indices.
        pTempTune = pNanoTable.GetNanoTuneDataByID(pTmpNano.m_iTune[iOldID1]);
        pTmpStr = pNanoTable.GetNanoTuneStringDataByID(pTmpNano.m_iTune[iOldID1]);

        Logger.LogWarning(" A 6.6 ");
        pTempItem = pGeniTable.m_pItemData[pTempTune.m_iReqItemID];
        Logger.LogWarning(" A 6.7 ");
        pTempItemStr = pGeniTable.m_pItemStringData[pTempItem.m_iItemName];
        Logger.LogWarning(" A 6.8 ");
        pTempGrow = pAvatarTable.m_pAvatarGrowData[iLevel];
        Logger.LogWarning(" A 7 ");
        arrTuneInfo[1].iTuneNum = pTmpNano.m_iTune[iOldID1];
        arrTuneInfo[1].strTuneName = pTmpStr.m_strName;
        arrTuneInfo[1].strTuneDesc = pTmpStr.m_strComment;
        arrTuneInfo[1].strTuneType = pTmpStr.m_strComment1;
        arrTuneInfo[1].strTuneItem = pTempItemStr.m_strName;
        arrTuneInfo[1].iFusionMatter = pTempGrow.m_iReqBlob_NanoTune;
        arrTuneInfo[1].iTuneItemCnt = pTempTune.m_iReqItemCount;
        arrTuneInfo[1].iTuneItem = pTempTune.m_iReqItemID;
        Logger.LogWarning(" A 8 ");
        pTempSkill = pSkillTable.m_pSkillData[pTempTune.m_iSkillID];
        desSkillIcon = pSkillTable.m_pSkillIconData[pTempSkill.m_iIcon];

        arrTuneInfo[1].texTuneIcon = AvatarUtil.GetIconTexture(desSkillIcon, 0);

        pTempTune = pNanoTable.GetNanoTuneDataByID(pTmpNano.m_iTune[iOldID2]);
        pTmpStr = pNanoTable.GetNanoTuneStringDataByID(pTmpNano.m_iTune[iOldID2]);

        pTempItem = pGeniTable.m_pItemData[pTempTune.m_iReqItemID];
        pTempItemStr = pGeniTable.m_pItemStringData[pTempItem.m_iItemName];
        pTempGrow = pAvatarTable.m_pAvatarGrowData[iLevel];
        Logger.LogWarning(" A 9 ");
        arrTuneInfo[2].iTuneNum = pTmpNano.m_iTune[iOldID2];
        arrTuneInfo[2].strTuneName = pTmpStr.m_strName;
        arrTuneInfo[2].strTuneDesc = pTmpStr.m_strComment;
        arrTuneInfo[2].strTuneType = pTmpStr.m_strComment1;
        arrTuneInfo[2].strTuneItem = pTempItemStr.m_strName;
        arrTuneInfo[2].iFusionMatter = pTempGrow.m_iReqBlob_NanoTune;
        arrTuneInfo[2].iTuneItemCnt = pTempTune.m_iReqItemCount;
        arrTuneInfo[2].iTuneItem = pTempTune.m_iReqItemID;
        Logger.LogWarning(" A 10 ");
        pTempSkill = pSkillTable.m_pSkillData[pTempTune.m_iSkillID];
        desSkillIcon = pSkillTable.m_pSkillIconData[pTempSkill.m_iIcon];
        arrTuneInfo[2].texTuneIcon = AvatarUtil.GetIconTexture(desSkillIcon, 0);

    }

}
