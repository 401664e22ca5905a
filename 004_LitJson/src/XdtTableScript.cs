/*
 * Gathers the loaded table groups into one Unity asset, and both XDB.LoadData and XDT.LoadData
 * return this type from AssetData.LoadData. As a ScriptableObject marked Serializable, its public
 * fields are saved by Unity with the asset, so each field keeps its reference to a table script
 * object.
 */
using UnityEngine;

#region Script Classes
[System.Serializable]
public class XdtTableScript : ScriptableObject
{
    public AnimationTableScript 		m_pAnimationTable;
    public AvatarTableScript			m_pAvatarTable;
    public ChatTableScript				m_pChatTable;
    public EmoteTableScript				m_pEmoteTable;
    public GuideTableScript				m_pGuideTable;
    public InstanceTableScript			m_pInstanceTable;
    public MessageTableScript			m_pMessageTable;
    public MissionTableScript			m_pMissionTable;
    public NameTableScript				m_pNameTable;
    public NanoTableScript				m_pNanoTable;
    public NpcTableScript				m_pNpcTable;
    public ShinyTableScript				m_pShinyTable;
    public SkillTableScript				m_pSkillTable;
    /// <summary>
    /// The field name and type differ here: m_pConditionTable holds a StatusTableScript.
    /// </summary>
    public StatusTableScript			m_pConditionTable;
    public TransportationTableScript	m_pTransportationTable;
    public VendorTableScript			m_pVendorTable;
    public XComTableScript				m_pXComTable;

    /// <summary>
    /// The ten equipment slots, from back to vehicle, share EquipmentItemTableScript, so they are
    /// told apart only by which field holds them.
    /// </summary>
    public EquipmentItemTableScript     m_pBackItemTable;
    public EquipmentItemTableScript     m_pFaceItemTable;
    public EquipmentItemTableScript     m_pGlassItemTable;
    public EquipmentItemTableScript     m_pHatItemTable;
    public EquipmentItemTableScript     m_pHeadItemTable;
    public EquipmentItemTableScript     m_pPantsItemTable;
    public EquipmentItemTableScript     m_pShirtsItemTable;
    public EquipmentItemTableScript     m_pShoesItemTable;
    public EquipmentItemTableScript 	m_pWeaponItemTable;
    public EquipmentItemTableScript 	m_pVehicleItemTable;

    /// <summary>
    /// The other item groups each have their own script type, unlike the equipment slots above.
    /// </summary>
    public GeneralItemTableScript   m_pGeneralItemTable;
    public ChestItemTableScript     m_pChestItemTable;
    public QuestItemTableScript     m_pQuestItemTable;
    public CreationItemTableScript  m_pCreationItemTable;

    public FirstUseTableScript      m_pFirstUseTable;
    public RulesTableScript         m_pRulesTable;
    public HelpTableScript          m_pHelpTable;
	public CutSceneTableScript      m_pCutSceneTable;
	public CombiningTableScript		m_pCombiningTable;
	public FilterTableScript		m_pFilterTable;
	public ClassTableScript			m_pClassTable;
	public EnchantTableScript		m_pEnchantTable;
	public ClassSkillTableScript	m_pClassSkillTable;
	public SkillBookTableScript m_pSkillBookTable;
    public ItemCollectionTableScript m_pItemCollectionTable;
}
#endregion
