/*
 * Holds the game's data tables and serves them to other code. LoadAssets loads serialized table
 * assets for the current locale, and for US English when the locale differs. It copies their table
 * references into m_pTableObjects, indexed by TableObject, then has CustomXDTManager parse JSON
 * data into the CustomXDT table classes. Awake registers the instance in ms_tableContainer, wires
 * the FuncType handlers and loads the GUI language table. Callers reach the tables through static
 * helpers that use that instance, or through CnEvent dispatch, where ReceiveEvent picks a handler
 * by FuncNumber and the handler reads arguments from the event's slots and writes its result to
 * slot 0.
 */
using UnityEngine;
using System.Collections.Generic;

using CustomXDT;
using CustomXDT.Tables;

public class TableContainer : MonoBehaviour {	
	/// <summary>
	/// Added to this GameObject in Awake; LoadAssets calls ProcessXDTAsset on it, so Awake must run
	/// first.
	/// </summary>
	public CustomXDTManager	CustomXDTManager;

	public LitJson.JsonData jsData;
	public LitJson.JsonData wjsData;

	//Item Types defined here for property usage
	static Dictionary<InventoryManagerScript.sItemType, int> itemTypeToID = new Dictionary<InventoryManagerScript.sItemType, int>()
	{
		{ InventoryManagerScript.sItemType.eItemType_UpperBody, (int)TableContainer.TableObject.ShirtsItemTable},
		{ InventoryManagerScript.sItemType.eItemType_LowerBody, (int)TableContainer.TableObject.PantsItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Foot,      (int)TableContainer.TableObject.ShoesItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Head,      (int)TableContainer.TableObject.HatItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Face,      (int)TableContainer.TableObject.GlassItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Back,      (int)TableContainer.TableObject.BackItemTable},
		{ InventoryManagerScript.sItemType.eItemType_General,   (int)TableContainer.TableObject.GeneralItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Quest,     (int)TableContainer.TableObject.QuestItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Chest,     (int)TableContainer.TableObject.ChestItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Vehicle,   (int)TableContainer.TableObject.VehicleItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Hair,      (int)TableContainer.TableObject.HeadItemTable},
		{ InventoryManagerScript.sItemType.eItemType_Hand,      (int)TableContainer.TableObject.WeaponItemTable}
	};


	/// <summary>
	/// Tables for the current locale; GetObject, GetObjectData, GetItemID and GetItemObject treat
	/// null as not loaded yet.
	/// </summary>
	public XdtTableScript	m_pDefaultTables = null;			
	/// <summary>
	/// US English tables, read by ReceiveEngNanoNameData when the locale is not US.
	/// </summary>
	public XdtTableScript	m_pUsTables = new XdtTableScript();			
	public GUILanguageXdtTableScript	m_pGUITable = new GUILanguageXdtTableScript();			

	/// <summary>
	/// Values run from AnimationTable = 0 to SkillBookTable = 40, with Max = 41; the members after
	/// Max reuse earlier values and do not change the count.
	/// </summary>
	public enum TableObject
	{
		AnimationTable, AvatarTable, ChatTable, EmoteTable, GuideTable, InstanceTable, MessageTable, MissionTable, NameTable,
		NanoTable, NpcTable, ShinyTable, SkillTable, ConditionTable, TransportationTable, VendorTable , XComTable ,
		BackItemTable, FaceItemTable, GlassItemTable , HatItemTable , HeadItemTable , PantsItemTable , ShirtsItemTable , ShoesItemTable ,
		WeaponItemTable , VehicleItemTable , GeneralItemTable , ChestItemTable , QuestItemTable , CreationItemTable, FirstUseTable, RulesTable, HelpTable, CutSceneTable, CombiningTable, 
		FilterTable, ClassTable, EnchantTable, ClassSkillTable, SkillBookTable, Max,
		// The creation screen's names for the creation item, shirt, pants and shoe tables.
		ItemColumnTable = CreationItemTable, ItemArmorTable = ShirtsItemTable, ItemPantsTable = PantsItemTable, ItemFootTable = ShoesItemTable
	};

	/// <summary>Tables and sub-tables by the names the world map and the nano wheel use.</summary>
	public enum Type
	{
		TBL_MISSION = TableObject.MissionTable,
		TBL_NPCIDX = TableObject.NpcTable,
	}

	public enum NPCIDX
	{
		TBL_NPC_TYPE = 0,
		TBL_NPC_NAME_STRING = 1,
	}

	public enum MISSIONTBL
	{
		TBL_MISSION_JP = MissionTableScript.Type.String,
	}

	public enum TableIndex
	{
		/// <summary>
		/// As ints, nano is 9 and skill is 12.
		/// </summary>
		nano = TableObject.NanoTable,
		skill = TableObject.SkillTable,
	}

	/// <summary>The tables the NPC dialog asks for by name.</summary>
	public enum TableDataType
	{
		InstanceData = TableObject.InstanceTable,
		SkillTable = TableObject.SkillTable,
		VendorData = TableObject.VendorTable,
		RulesTable = TableObject.RulesTable,
	}
	
	
	public static string	OwnName = "TableManager";
	/// <summary>
	/// Equal to Max (41), so the item collection table takes the extra slot after every TableObject
	/// entry and the array holds 42 references.
	/// </summary>
	private const int	ItemCollectionTableIndex = (int)TableObject.Max;
	private BaseTableObject[]	m_pTableObjects = new BaseTableObject[ ItemCollectionTableIndex + 1 ];

	/// <summary>
	/// The order fixes each handler's slot in arrayCallFunc and the FuncNumber callers send; Max
	/// sizes that array at 5.
	/// </summary>
	public enum FuncType
	{
		GetTable	= 0,
		GetTableData,
		GetEngNanoNameData,
		GetGUITable,
		GetText,
		Max
	};			
	
	public void LoadAssets()
	{
		Logger.Log("Load xdt files....");
		
		// Load Other country Xdt
		if( localized.local != eLocal.usLocal && m_pUsTables == null )
		{
			// Loaded only when the locale is not US and no US tables are present yet.
			m_pUsTables = (XdtTableScript) AssetLoader.Load( "xdtdatas" + localized.attachStr[(int)eLocal.usLocal] + ".asset" , typeof( XdtTableScript ), true , false, true );
		}
		
		// Load My Local Xdt
		if( m_pDefaultTables == null )
		{
			// Skipped when tables are already present, so a second LoadAssets call reuses them and
			// only reruns SetTableObjects and the JSON load.
			m_pDefaultTables = (XdtTableScript) AssetLoader.Load( "xdtdatas" + localized.attachStr[(int)localized.local] + ".asset" , typeof( XdtTableScript ), true , false, true );
		}
		
		// SetTableObjects dereferences m_pDefaultTables, so the asset load above must have
		// succeeded.
		SetTableObjects();

		this.CustomXDTManager.ProcessXDTAsset(
			delegate(LitJson.JsonData xdtJson)
			{
				// On a failed JSON load the CustomXDT tables stay unfilled, while the asset tables
				// copied above remain usable.
				if (xdtJson == null)
				{
					Logger.LogError("XDTAsset Failed to load!!!");
					return;
				}

				//assign tables in CustomXDT.Tables to custom XDT's
				AvatarTable.LoadTable(this, xdtJson);
				NanoTable.LoadTable(this, xdtJson);
				SkillTable.LoadTable(this, xdtJson);
				GeneralItemTable.LoadTable(this, xdtJson);
				ChestItemTable.LoadTable(this, xdtJson);
				QuestItemTable.LoadTable(this, xdtJson);
				VehicleItemTable.LoadTable(this, xdtJson);
				WeaponItemTable.LoadTable(this, xdtJson);
				HatItemTable.LoadTable(this, xdtJson);
				GlassItemTable.LoadTable(this, xdtJson);
				ShirtsItemTable.LoadTable(this, xdtJson);
				PantsItemTable.LoadTable(this, xdtJson);
				ShoesItemTable.LoadTable(this, xdtJson);
				BackItemTable.LoadTable(this, xdtJson);
				NpcTable.LoadTable(this, xdtJson);
				MissionTable.LoadTable(this, xdtJson);
				VendorTable.LoadTable(this, xdtJson);
				BarterTable.LoadTable(this, xdtJson);
				FirstUseTable.LoadTable(this, xdtJson);
				HelpTable.LoadTable(this, xdtJson);
				MessageTable.LoadTable(this, xdtJson);
				EnchantTable.LoadTable(this, xdtJson);
				ItemCollectionTable.LoadTable(this, xdtJson);
				MonsterCardTable.LoadTable(this, xdtJson);
				DyeableItemTable.LoadTable(this, xdtJson);
				ReflectiveItemTable.LoadTable(this, xdtJson);

				//remove json resources
				xdtJson = null;
				// Cleared through the static instance, not this; nothing fills jsData and wjsData, so
				// each is cleared only when set.
				ms_tableContainer.jsData?.Nuke();
				ms_tableContainer.jsData?.Clear();
				ms_tableContainer.wjsData?.Nuke();
				ms_tableContainer.wjsData?.Clear();
				
				ms_tableContainer.wjsData = null;
				ms_tableContainer.jsData = null;
			}
		);
	}
	
	public void LoadGUILanguageAssets()
	{
		Logger.Log("a Load guixdt files....");

		// Replaces the instance made by the field initializer; "as" yields null if the resource is
		// missing or of another type, and the next line then throws.
		m_pGUITable = Resources.Load( "guixdtdatas" ) as GUILanguageXdtTableScript;
				
		m_pGUITable.m_pGUILanguageTable.Makedictionary();

	}
	
	public GUILanguageXdtTableScript GetGUILanguageTableScript()
	{
		return m_pGUITable;
	}
	
	public static TableContainer 	ms_tableContainer = null;

	// Use this for initialization
	void Awake () 
	{
		// The static helpers and TextManager reach the container through this field, so they fail
		// before Awake has run; a second instance replaces the first.
		ms_tableContainer = this;
		gameObject.transform.name = OwnName;
		
		// Every FuncType below Max gets a handler, so FuncNumber values 0 to 4 are valid in
		// ReceiveEvent.
		arrayCallFunc[ (int)FuncType.GetTable ] = new ManagerFunc( ReceiveTable );
		arrayCallFunc[ (int)FuncType.GetTableData ] = new ManagerFunc( ReceiveTableData );
		arrayCallFunc[ (int)FuncType.GetEngNanoNameData ] = new ManagerFunc( ReceiveEngNanoNameData );
		arrayCallFunc[ (int)FuncType.GetGUITable ] = new ManagerFunc( ReceiveGUITable );
		arrayCallFunc[ (int)FuncType.GetText ] = new ManagerFunc( ReceiveText );

		this.CustomXDTManager = CnComponentManager.AddCnComponent<CustomXDTManager>(gameObject, Enums.GUIType.None);
		
		LoadGUILanguageAssets();
	}
	
	public void ReceiveEvent( CnEvent myEvent )
	{					
		// A FuncNumber outside 0 to 4 throws IndexOutOfRangeException.
		arrayCallFunc[ myEvent.FuncNumber ]( myEvent );
	}
	
	public void ReceiveTable( CnEvent myEvent )
	{
		// Slot 0 carries the TableObject index in and the table object, or null, out.
		int objidx = (int)myEvent[ 0 ];
		myEvent[ 0 ] = GetObject( objidx );
	}
	
	public void ReceiveTableData( CnEvent myEvent )
	{
		int objidx		= (int)myEvent[ 0 ];
		// Slots 0, 1 and 2 hold the table object, sub-table and element indices; the found element
		// then replaces slot 0.
		int tableidx	= (int)myEvent[ 1 ];	
		int elementidx	= (int)myEvent[ 2 ];
		
		myEvent[ 0 ] = GetObjectData( objidx , tableidx , elementidx  );
	}
	
	public static BaseTableElement GetTableData( int ojectidx , int tableidx, int elementidx )
	{
		return ms_tableContainer.GetObjectData( ojectidx , tableidx , elementidx );
	}
	
	public static BaseTableObject GetTable( int index )
	{
		return ms_tableContainer.GetObject( index );
	}

	public static BaseTableObject GetItemTable(InventoryManagerScript.sItemType itemtype)
	{
		return ms_tableContainer.GetItemObject(itemtype) as BaseTableObject;
	}

	public static int GetItemTableID(InventoryManagerScript.sItemType itemtype)
	{
		// Returns 0 for unmapped types or before loading, which is also the AnimationTable index.
		return ms_tableContainer.GetItemID(itemtype);
	}
	
	
	public void ReceiveEngNanoNameData( CnEvent myEvent )
	{
		if( localized.local == eLocal.usLocal )
		{
			// The English name comes from whichever tables hold US data: the default tables when
			// the locale is US, otherwise the separately loaded US tables. Slot 0 carries the nano
			// index in and the name out.
			myEvent[ 0 ] = m_pDefaultTables.m_pNanoTable.m_pNanoStringData[ (int)myEvent[ 0 ] ].m_strName;
		}
		else
		{
			myEvent[ 0 ] = m_pUsTables.m_pNanoTable.m_pNanoStringData[ (int)myEvent[ 0 ] ].m_strName;
		}
	}

	public void ReceiveGUITable( CnEvent myEvent )
	{
		myEvent[ 0 ] = m_pGUITable.m_pGUILanguageTable;
	}

	public void ReceiveText( CnEvent myEvent )
	{
		// US text passes through unchanged, while other locales look up slot 0's string in the GUI
		// language table.
		if( localized.local != eLocal.usLocal )
		{
			myEvent[ 0 ] = m_pGUITable.m_pGUILanguageTable.GetStr( myEvent[ 0 ] as string );
		}
			
		// Slot 1 holds format arguments; TextManager.GetStr sets it to null when there are none,
		// which skips formatting.
		if( myEvent[1] != null )
		{
			myEvent[ 0 ] = AvatarUtil.PrintF( myEvent[ 0 ] as string , myEvent[ 1 ] as string[] );
		}
	}
	
	BaseTableObject GetObject( int index )
	{			
		if( m_pDefaultTables == null )
		{
			return null;
		}
		
		// have no data
		
		if( index < 0 || index > ItemCollectionTableIndex )
		{
			return null;
		}
		
		// Valid indices are 0 through ItemCollectionTableIndex (41), so the item collection table
		// is reachable here.
		return m_pTableObjects[ index ];	
	}	
	
	BaseTableElement GetObjectData( int ojectidx , int tableidx , int elementidx )
	{				
		if( m_pDefaultTables == null )
		{
			return null;
		}
	
		// have no data
		
		if( ojectidx < 0 || ojectidx >= (int) TableObject.Max )
		{
			return null;
		}	
		
		// The bound above excludes Max, so unlike GetObject this cannot reach the item collection
		// table; tableidx and elementidx go to GetAt unchecked.
		return m_pTableObjects[ ojectidx ].GetAt( tableidx , elementidx );	
	}


	int GetItemID(InventoryManagerScript.sItemType itemType)
	{
		if (m_pDefaultTables == null)
		{
			Logger.LogError("this.m_pDefaultTables == null");
			return 0;
		}

		int tableidx;
		if (itemTypeToID.TryGetValue(itemType, out tableidx))
		{
			// The value is a TableObject index, for example eItemType_Hand gives WeaponItemTable
			// (25).
			return tableidx;
		}

		return 0;
	}


	object GetItemObject(InventoryManagerScript.sItemType itemType)
	{
		if (m_pDefaultTables == null)
		{
			Logger.LogError("this.m_pDefaultTables == null");
			return null;
		}

		int tableidx;
		if (itemTypeToID.TryGetValue(itemType, out tableidx))
		{
			return m_pTableObjects[tableidx];
		}

		// Item types missing from itemTypeToID fall back to slot 0, the animation table.
		return m_pTableObjects[0];
	}


	void SetTableObjects()
	{	
		// Copies references, so the array reflects m_pDefaultTables only as of this call;
		// LoadAssets runs it again each time.
		m_pTableObjects[ (int) TableObject.AnimationTable ] = m_pDefaultTables.m_pAnimationTable;
		m_pTableObjects[ (int) TableObject.AvatarTable ] = m_pDefaultTables.m_pAvatarTable;
		m_pTableObjects[ (int) TableObject.BackItemTable ] = m_pDefaultTables.m_pBackItemTable;
		m_pTableObjects[ (int) TableObject.ChatTable ] = m_pDefaultTables.m_pChatTable;
		m_pTableObjects[ (int) TableObject.ChestItemTable ] = m_pDefaultTables.m_pChestItemTable;
		m_pTableObjects[ (int) TableObject.ConditionTable ] = m_pDefaultTables.m_pConditionTable;
		m_pTableObjects[ (int) TableObject.EmoteTable ] = m_pDefaultTables.m_pEmoteTable;
		m_pTableObjects[ (int) TableObject.FaceItemTable ] = m_pDefaultTables.m_pFaceItemTable;
		m_pTableObjects[ (int) TableObject.GeneralItemTable ] = m_pDefaultTables.m_pGeneralItemTable;
		m_pTableObjects[ (int) TableObject.GlassItemTable ] = m_pDefaultTables.m_pGlassItemTable;
		m_pTableObjects[ (int) TableObject.GuideTable ] = m_pDefaultTables.m_pGuideTable;
		m_pTableObjects[ (int) TableObject.HatItemTable ] = m_pDefaultTables.m_pHatItemTable;
		m_pTableObjects[ (int) TableObject.HeadItemTable ] = m_pDefaultTables.m_pHeadItemTable;
		m_pTableObjects[ (int) TableObject.InstanceTable ] = m_pDefaultTables.m_pInstanceTable;
		m_pTableObjects[ (int) TableObject.MessageTable ] = m_pDefaultTables.m_pMessageTable;
		m_pTableObjects[ (int) TableObject.MissionTable ] = m_pDefaultTables.m_pMissionTable;
		m_pTableObjects[ (int) TableObject.NameTable ] = m_pDefaultTables.m_pNameTable;
		m_pTableObjects[ (int) TableObject.NanoTable ] = m_pDefaultTables.m_pNanoTable;
		m_pTableObjects[ (int) TableObject.NpcTable ] = m_pDefaultTables.m_pNpcTable;
		m_pTableObjects[ (int) TableObject.PantsItemTable ] = m_pDefaultTables.m_pPantsItemTable;
		m_pTableObjects[ (int) TableObject.QuestItemTable ] = m_pDefaultTables.m_pQuestItemTable;
		m_pTableObjects[ (int) TableObject.ShinyTable ] = m_pDefaultTables.m_pShinyTable;
		m_pTableObjects[ (int) TableObject.ShirtsItemTable ] = m_pDefaultTables.m_pShirtsItemTable;
		m_pTableObjects[ (int) TableObject.ShoesItemTable ] = m_pDefaultTables.m_pShoesItemTable;
		m_pTableObjects[ (int) TableObject.SkillTable ] = m_pDefaultTables.m_pSkillTable;
		m_pTableObjects[ (int) TableObject.TransportationTable ] = m_pDefaultTables.m_pTransportationTable;
		m_pTableObjects[ (int) TableObject.VendorTable ] = m_pDefaultTables.m_pVendorTable;
		m_pTableObjects[ (int) TableObject.WeaponItemTable ] = m_pDefaultTables.m_pWeaponItemTable;
		m_pTableObjects[ (int) TableObject.VehicleItemTable ] = m_pDefaultTables.m_pVehicleItemTable;
		m_pTableObjects[ (int) TableObject.XComTable ] = m_pDefaultTables.m_pXComTable;
		
		m_pTableObjects[ (int) TableObject.CreationItemTable ] = m_pDefaultTables.m_pCreationItemTable;
		m_pTableObjects[ (int) TableObject.FirstUseTable ] = m_pDefaultTables.m_pFirstUseTable;
		m_pTableObjects[ (int) TableObject.RulesTable ] = m_pDefaultTables.m_pRulesTable;
		m_pTableObjects[ (int) TableObject.HelpTable ] = m_pDefaultTables.m_pHelpTable;	
		
		m_pTableObjects[ (int) TableObject.CutSceneTable ] = m_pDefaultTables.m_pCutSceneTable;
		m_pTableObjects[ (int) TableObject.CombiningTable ] = m_pDefaultTables.m_pCombiningTable;
		
		m_pTableObjects[ (int) TableObject.FilterTable  ] = m_pDefaultTables.m_pFilterTable;
		m_pTableObjects[ (int) TableObject.ClassTable  ] = m_pDefaultTables.m_pClassTable;
		m_pTableObjects[ (int) TableObject.EnchantTable  ] = m_pDefaultTables.m_pEnchantTable;
		m_pTableObjects[ (int) TableObject.ClassSkillTable  ] = m_pDefaultTables.m_pClassSkillTable;
		m_pTableObjects[ (int) TableObject.SkillBookTable  ] = m_pDefaultTables.m_pSkillBookTable;
		// The item collection table sits after all TableObject slots, at index 41.
		m_pTableObjects[ ItemCollectionTableIndex  ] = m_pDefaultTables.m_pItemCollectionTable;
	}
		
	// Update is called once per frame
	void Update () 
	{
	
	
	}
	
	//  should be called from only CnManagerContainer
	
	private ManagerFunc[]	arrayCallFunc = new ManagerFunc[ (int)FuncType.Max ];		
			
	/// <summary>
	/// Handler signature for arrayCallFunc, where both arguments and result travel in the event's
	/// slots.
	/// </summary>
	public delegate void ManagerFunc( CnEvent myEvent );
	/// <summary>Table objects by the game condition code's names: the status (condition) table.</summary>
	public enum TableEnum
	{
		StatusTable = TableObject.ConditionTable
	}

	/// <summary>Table objects by the nano container's names.</summary>
	public static class eTable_Enum
	{
		public const int NANO = (int)TableObject.NanoTable;
		public const int SKILL = (int)TableObject.SkillTable;
	}

	/// <summary>Table objects by the quick-slot cool-time code's names.</summary>
	public enum eTableContainerEnum
	{
		GeneralItemTable = TableObject.GeneralItemTable
	}
}
