/*
 * Runs the item combination screen, where a look item (slot type 19) and a stats item (slot type
 * 20) are combined. Awake fills a dispatch table that ReceiveEvent indexes by ElementFuncNumber,
 * so every incoming event reaches InitCombiMode, InitCombiRuleMode, ReceivePacket or
 * ReceiveSetItemAttached through it. Each attach or detach recomputes the displayed stats, Taros
 * cost and chance rating on the priteLioCombi panel. A combination goes Combine, an optional
 * enchant warning, DoCombine's confirm box, then CombiWaiting; Update waits four seconds before
 * CombiConfirmed sends the request, and the reply returns through ReceivePacket. The bSend flag,
 * mirrored into all three panels by Send, blocks input and exiting while a request is pending.
 */
using System;
using System.Runtime.InteropServices;
using Helpers;
using Models;
using UnityEngine;
using Object = UnityEngine.Object;

public class cnCombiMode : MonoBehaviour
{
	/// <summary>
	/// Member order matches the arrayCallFunc slots assigned in Awake; Max (5) equals the array
	/// length.
	/// </summary>
	public enum FuncType
	{
		InitCombiMode,
		InitCombiRuleMode,
		ReceivePacket,
		ReceiveEvent,
		SetItemAttached,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// Written by InitCombiRuleMode (Rule) and InitCombiMode (Combi).
	/// </summary>
	public enum CombiGUIMode
	{
		GUIMode_None,
		GUIMode_Rule,
		GUIMode_Combi
	}

	/// <summary>
	/// Called by Update with the wheel value clamped to [-1, 1] and scaled by 75.
	/// </summary>
	public delegate void delScroll(float fVal);

	/// <summary>
	/// Counts Exit calls so that every fifth one triggers DongLoader.GabageCollect.
	/// </summary>
	private int openCount;

	public delScroll pDelScroll;

	private priteLioCombi panelCombi;

	private Panel_PCStuffScript panelInven;

	private Panel_Equip panelEquip;

	public GameObject mInventoryManager;

	private InventoryManagerScript mInventoryManagerScript;

	public Texture backFillImage;

	/// <summary>
	/// Only Send writes this; while true, Update disables GUI and both the Back key and CloseDlg
	/// refuse to exit.
	/// </summary>
	private bool bSend;

	/// <summary>
	/// Cursor lock state saved on entry and restored by Exit.
	/// </summary>
	private bool bOldLockCursor;

	/// <summary>
	/// Slot ID kept between DeleteItem and its confirmation callback DeleteItemOk.
	/// </summary>
	private int iDeleteItem;

	/// <summary>
	/// Set by CombiWaiting; Update adds frame time to fCombiTimer and calls CombiConfirmed once it
	/// passes 4 seconds.
	/// </summary>
	public bool bCombiWaiting;

	public float fCombiTimer;

	/// <summary>
	/// Indexed by FuncType order; ReceiveEvent expects an ElementFuncNumber from 0 to 4.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[5];

	public CombiGUIMode iGUIMode;

	/// <summary>
	/// True while slot type 19 (look) or 20 (stats) holds an item, as reported to
	/// ReceiveSetItemAttached.
	/// </summary>
	public bool bLookItem;

	public bool bStatItem;

	public bool bCombiSucc;

	/// <summary>
	/// Look codes: 0 none, 1 required sex differs from the player's gender, 3 not equipment, 4 pair
	/// not combinable. Stats codes: 0 none, 1 mentor item, 2 cash item, 3 not equipment, 4 pair not
	/// combinable.
	/// </summary>
	public int iLookItemError;

	public int iStatItemError;

	public Camera cNPC;

	public Camera cNPC2;

	/// <summary>
	/// The three panels must sit on this same GameObject; the inventory manager comes from
	/// GlobalManager index 11.
	/// </summary>
	private void Awake()
	{
		arrayCallFunc[2] = ReceivePacket;
		arrayCallFunc[0] = InitCombiMode;
		arrayCallFunc[1] = InitCombiRuleMode;
		arrayCallFunc[3] = ReceiveEvent;
		arrayCallFunc[4] = ReceiveSetItemAttached;
		panelCombi = GetComponent(typeof(priteLioCombi)) as priteLioCombi;
		panelInven = GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript;
		panelEquip = GetComponent(typeof(Panel_Equip)) as Panel_Equip;
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (InventoryManagerScript)mInventoryManager.GetComponent(typeof(InventoryManagerScript));
	}

	/// <summary>
	/// The incoming event is replaced before use. Opens all three panels on inventory tab 0, saves
	/// and releases the cursor lock, clears the busy state and resets the chance display to NOT
	/// READY.
	/// </summary>
	public void InitCombiMode(CnEvent myEvent)
	{
		SoundUtil.PlayUIModeSound();
		panelInven.ActiveInventoryTab = 0;
		panelInven.ShowWindow();
		panelEquip.ShowWindow();
		panelCombi.ShowWindow();
		myEvent = new CnEvent(11, 0);
		CnEvent.SendEvent(myEvent, 7);
		bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		Send(false);
		iGUIMode = CombiGUIMode.GUIMode_Combi;
		bLookItem = false;
		bStatItem = false;
		// Loaded only on the first opening and kept for later ones; OnGUI draws it.
		if (backFillImage == null)
		{
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", typeof(Texture), true, false, true) as Texture;
		}
		// After SendEvent, slot 0 holds either a Transform or null; a Transform is handed to both
		// NPC cameras through SetAvatar.
		myEvent = new CnEvent(4, 3);
		myEvent[0] = 3219;
		CnEvent.SendEvent(myEvent);
		if (myEvent[0] != null)
		{
			Transform npctransform = (Transform)myEvent[0];
			cNPC.SendMessage("SetAvatar", npctransform);
			cNPC2.SendMessage("SetAvatar", npctransform);
		}
		panelCombi.iChanceLevel = -1;
		panelCombi.clrChance = new Color(0.15f, 0.31f, 0.5f);
		panelCombi.strChance = "NOT\nREADY";
		panelCombi.iTaros = 0;
	}

	public void InitCombiRuleMode(CnEvent myEvent)
	{
		iGUIMode = CombiGUIMode.GUIMode_Rule;
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// Example: ElementFuncNumber 4 runs ReceiveSetItemAttached.
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	public void ReceivePacket(CnEvent myEvent)
	{
		// Slot 0 must hold a csSocketData; packet types other than the three below are ignored.
		csSocketData socketData = (csSocketData)myEvent[0];
		if (socketData == null)
		{
			return;
		}
		uint packetType = socketData.GetPacketType();
		if (packetType == 822083641u)
		{
			Send(false);
		}
		else if (packetType == 822083862u)
		{
			sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC succ = socketData.GetStructT<sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC>(0);
			CombinationSucc(succ);
		}
		else if (packetType == 822083863u)
		{
			sP_FE2CL_REP_PC_ITEM_COMBINATION_FAIL fail = socketData.GetStructT<sP_FE2CL_REP_PC_ITEM_COMBINATION_FAIL>(0);
			Send(false);
			// Any error code appears in the generic text; code 1 gets its own message instead.
			string str = "Item Combination error. (" + fail.iErrorCode + ")";
			if (fail.iErrorCode == 1)
			{
				str = "You don't have enough Taros.";
			}
			cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, base.gameObject, "", "", str);
		}
	}

	private void Update()
	{
		// Re-evaluated every frame so GUI input is off exactly while a popup, a pending request or
		// help is active.
		if (cnSystemMessageManager.IsSysPopUp() || bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Back))
		{
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			// Same exit gate as CloseDlg, plus the event (2, 24) must answer iReturn 1.
			if (!bSend && cnEvent.iReturn == 1 && !cnSystemMessageManager.IsSysPopUp())
			{
				cnEvent.Clear();
				cnEvent = new CnEvent(11, 13);
				CnEvent.SendEvent(cnEvent);
				if ((int)cnEvent[0] == 0)
				{
					Exit();
				}
			}
		}
		// The scroll target is only ever set, never cleared here, so it keeps pointing at the
		// inventory panel after the pointer leaves its area.
		if (panelInven.bInArea)
		{
			pDelScroll = panelInven.Scroll;
		}
		if (GUI.enabled && pDelScroll != null)
		{
			// Example: a wheel reading of 0.1 scrolls by 7.5; any reading beyond 1 is capped at
			// 75.
			float fVal = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.ScrollWheel), -1f, 1f) * 75f;
			pDelScroll(fVal);
		}
		if (bCombiWaiting)
		{
			fCombiTimer += Time.deltaTime;
			if (fCombiTimer > 4f)
			{
				bCombiWaiting = false;
				CombiConfirmed();
			}
		}
	}

	/// <summary>
	/// Keeps the three panels' busy flags identical to this one.
	/// </summary>
	private void Send(bool send)
	{
		bSend = send;
		panelCombi.bSend = send;
		panelEquip.bSend = send;
		panelInven.bSend = send;
	}

	private void Exit()
	{
		CnEvent.SendEvent(new CnEvent(11, 0), 10);
		Screen.lockCursor = bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1));
		Send(false);
		SoundUtil.StopUIModeSound();
		FreeAssets();
	}

	/// <summary>
	/// Example: the 5th, 10th and 15th exits collect garbage; the others do not.
	/// </summary>
	private void FreeAssets()
	{
		openCount++;
		if (openCount % 5 == 0)
		{
			DongLoader.GabageCollect();
		}
	}

	public void CloseDlg()
	{
		if (!bSend)
		{
			CnEvent cnEvent = new CnEvent(11, 13);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] == 0)
			{
				Exit();
			}
		}
	}

	private void ReceiveSetItemAttached(CnEvent myEvent)
	{
		panelCombi.bCombiItemCannotEquip = false;
		// Slot 0 holds the slot type (19 look, 20 stats) and slot 1 whether an item is now
		// attached there; other types only trigger the recomputation.
		switch ((int)myEvent[0])
		{
		case 19:
			bLookItem = (bool)myEvent[1];
			break;
		case 20:
			bStatItem = (bool)myEvent[1];
			break;
		}
		PlayerInventoryItem lookItem = null;
		PlayerInventoryItem statItem = null;
		ItemElement lookItemElement = null;
		ItemElement statItemElement = null;
		if (bLookItem)
		{
			// If the flag is set but no item has slot type 19, this logs and returns without
			// updating the rest of the display.
			lookItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 19);
			if (lookItem == null)
			{
				Debug.LogError("Inventory Item : Cannot find eSlotType_CombiLook item, Debug!");
				return;
			}
			// Item types below eItemType_General (hand, upper body, lower body, foot) are
			// equipment; anything else gets error 3 and blank text.
			if (lookItem.ItemType < InventoryManagerScript.sItemType.eItemType_General)
			{
				CnEvent cnEvent = new CnEvent(1, 0);
				int iElementEquipData = 0;
				switch (lookItem.ItemType)
				{
				case InventoryManagerScript.sItemType.eItemType_Hand:
					iElementEquipData = 25;
					break;
				case InventoryManagerScript.sItemType.eItemType_UpperBody:
					iElementEquipData = 23;
					break;
				case InventoryManagerScript.sItemType.eItemType_LowerBody:
					iElementEquipData = 22;
					break;
				case InventoryManagerScript.sItemType.eItemType_Foot:
					iElementEquipData = 24;
					break;
				}
				// The item type chooses the event target; afterwards slot 0 holds the matching
				// EquipmentItemTableScript.
				CnEvent.SendEvent(cnEvent, iElementEquipData);
				EquipmentItemTableScript lookTable = (EquipmentItemTableScript)cnEvent[0];
				int combiID = ItemHelper.GetCombiID(lookItem.iOpt);
				ItemHelper.GetEnchantLevel(lookItem.iOpt);
				// A positive combi ID means the item already carries a combined look, so name and
				// description come from that ID while the level still comes from the base item.
				if (combiID > 0)
				{
					lookItemElement = (ItemElement)lookTable.GetAt(0, combiID);
					panelCombi.strLookName = lookTable.m_pItemStringData[lookTable.m_pItemData[combiID].m_iItemName].m_strName;
					panelCombi.strLookDesc = lookTable.m_pItemStringData[lookTable.m_pItemData[combiID].m_iItemName].m_strComment;
					ItemElement baseLookElement = (ItemElement)lookTable.GetAt(0, lookItem.iID);
					panelCombi.strLookLevel = TextManager.GetStr("LEVEL ") + baseLookElement.m_iMinReqLev;
				}
				else
				{
					lookItemElement = (ItemElement)lookTable.GetAt(0, lookItem.iID);
					panelCombi.strLookName = lookTable.m_pItemStringData[lookTable.m_pItemData[lookItem.iID].m_iItemName].m_strName;
					panelCombi.strLookDesc = lookTable.m_pItemStringData[lookTable.m_pItemData[lookItem.iID].m_iItemName].m_strComment;
					panelCombi.strLookLevel = TextManager.GetStr("LEVEL ") + lookItemElement.m_iMinReqLev;
				}
				// m_iReqSex 0 accepts either gender.
				if (lookItemElement.m_iReqSex > 0 && lookItemElement.m_iReqSex != mInventoryManagerScript.status.iGender)
				{
					iLookItemError = 1;
				}
				else
				{
					iLookItemError = 0;
				}
			}
			else
			{
				iLookItemError = 3;
				panelCombi.strLookName = "";
				panelCombi.strLookDesc = "";
				panelCombi.strLookLevel = "";
			}
			panelCombi.texLookIcon = lookItem.icon as Texture2D;
		}
		else
		{
			iLookItemError = 0;
			panelCombi.texLookIcon = null;
			panelCombi.strLookName = "";
			panelCombi.strLookDesc = "";
			panelCombi.strLookLevel = "";
		}
		if (bStatItem)
		{
			statItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 20);
			if (statItem == null)
			{
				Debug.LogError("Inventory Item : Cannot find eSlotType_CombiLook item, Debug!");
				return;
			}
			if (statItem.ItemType < InventoryManagerScript.sItemType.eItemType_General)
			{
				CnEvent statEvent = new CnEvent(1, 0);
				int iElementEquipData2 = 0;
				switch (statItem.ItemType)
				{
				case InventoryManagerScript.sItemType.eItemType_Hand:
					iElementEquipData2 = 25;
					panelCombi.strStatType = TextManager.GetStr("Weapon");
					break;
				case InventoryManagerScript.sItemType.eItemType_UpperBody:
					iElementEquipData2 = 23;
					panelCombi.strStatType = TextManager.GetStr("Body");
					break;
				case InventoryManagerScript.sItemType.eItemType_LowerBody:
					iElementEquipData2 = 22;
					panelCombi.strStatType = TextManager.GetStr("Legs");
					break;
				case InventoryManagerScript.sItemType.eItemType_Foot:
					iElementEquipData2 = 24;
					panelCombi.strStatType = TextManager.GetStr("Shoes");
					break;
				}
				CnEvent.SendEvent(statEvent, iElementEquipData2);
				EquipmentItemTableScript statTable = (EquipmentItemTableScript)statEvent[0];
				int combiID2 = ItemHelper.GetCombiID(statItem.iOpt);
				// Display scaling: rate = 1 + (GetEnchantLevel - 1) / 9. Example: GetEnchantLevel
				// 4 gives level 3, rate 1.333, and m_iPointRat 90 shows as 120; GetEnchantLevel 1
				// gives rate 1.
				int enchantLevel = ItemHelper.GetEnchantLevel(statItem.iOpt) - 1;
				ItemElement combiStatElement = null;
				if (combiID2 > 0)
				{
					combiStatElement = (ItemElement)statTable.GetAt(0, combiID2);
				}
				statItemElement = (ItemElement)statTable.GetAt(0, statItem.iID);
				// The mentor check on either the combined-look element or the base element comes
				// before the cash check, so a mentor cash item reports 1.
				if ((combiID2 > 0 && combiStatElement.m_iMentor > 0) || statItemElement.m_iMentor > 0)
				{
					iStatItemError = 1;
				}
				else if (statItemElement.m_iCashAble > 0)
				{
					iStatItemError = 2;
				}
				else
				{
					iStatItemError = 0;
				}
				panelCombi.iStatLevel = statItemElement.m_iMinReqLev;
				float enchantRate = 1f + (float)enchantLevel / 9f;
				panelCombi.iStatSingle = Mathf.RoundToInt((float)statItemElement.m_iPointRat * enchantRate);
				panelCombi.iStatMulti = Mathf.RoundToInt((float)statItemElement.m_iGroupRat * enchantRate);
				panelCombi.iStatDefense = Mathf.RoundToInt((float)statItemElement.m_iDefenseRat * enchantRate);
				// The equipped item is the slot type 0 item of the same type; colours compare the
				// unscaled base ratings, green when the candidate is higher and red when lower.
				PlayerInventoryItem equippedItem = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 0 && PII.ItemType == statItem.ItemType);
				if (equippedItem != null)
				{
					ItemElement equippedElement = (ItemElement)statTable.GetAt(0, equippedItem.iID);
					if (statItemElement.m_iPointRat > equippedElement.m_iPointRat)
					{
						panelCombi.clrStatSingle = panelCombi.colorGreen;
					}
					else if (statItemElement.m_iPointRat < equippedElement.m_iPointRat)
					{
						panelCombi.clrStatSingle = panelCombi.colorRed;
					}
					else
					{
						panelCombi.clrStatSingle = panelCombi.clrDefault;
					}
					if (statItemElement.m_iGroupRat > equippedElement.m_iGroupRat)
					{
						panelCombi.clrStatMulti = panelCombi.colorGreen;
					}
					else if (statItemElement.m_iGroupRat < equippedElement.m_iGroupRat)
					{
						panelCombi.clrStatMulti = panelCombi.colorRed;
					}
					else
					{
						panelCombi.clrStatMulti = panelCombi.clrDefault;
					}
					if (statItemElement.m_iDefenseRat > equippedElement.m_iDefenseRat)
					{
						panelCombi.clrStatDefense = panelCombi.colorGreen;
					}
					else if (statItemElement.m_iDefenseRat < equippedElement.m_iDefenseRat)
					{
						panelCombi.clrStatDefense = panelCombi.colorRed;
					}
					else
					{
						panelCombi.clrStatDefense = panelCombi.clrDefault;
					}
				}
				else
				{
					panelCombi.clrStatMulti = panelCombi.clrDefault;
					panelCombi.clrStatSingle = panelCombi.clrDefault;
					panelCombi.clrStatDefense = panelCombi.clrDefault;
				}
				if (statItem.ItemType == InventoryManagerScript.sItemType.eItemType_Hand)
				{
					// Example: m_iDelayTime 5 gives 1 / 0.5 = "2.00"; this text survives only when
					// m_iEquipType is none of the cases below.
					float attackSpeed = 1f / ((float)statItemElement.m_iDelayTime * 0.1f);
					panelCombi.strStatRange = attackSpeed.ToString("0.00");
					switch (statItemElement.m_iEquipType)
					{
					case 0:
					case 1:
					case 2:
					case 3:
					case 7:
					case 8:
						panelCombi.strStatRange = TextManager.GetStr("Short");
						break;
					case 4:
					case 11:
						panelCombi.strStatRange = TextManager.GetStr("Long");
						break;
					case 5:
					case 6:
					case 9:
					case 10:
						panelCombi.strStatRange = TextManager.GetStr("Medium");
						break;
					}
				}
				else
				{
					panelCombi.strStatRange = TextManager.GetStr("N/A");
				}
			}
			else
			{
				iStatItemError = 3;
				panelCombi.iStatLevel = 0;
				panelCombi.iStatSingle = 0;
				panelCombi.iStatMulti = 0;
				panelCombi.iStatDefense = 0;
				panelCombi.clrStatMulti = panelCombi.clrDefault;
				panelCombi.clrStatSingle = panelCombi.clrDefault;
				panelCombi.clrStatDefense = panelCombi.clrDefault;
				panelCombi.strStatRange = "";
				panelCombi.strStatType = "";
			}
		}
		else
		{
			iStatItemError = 0;
			panelCombi.iStatLevel = 0;
			panelCombi.iStatSingle = 0;
			panelCombi.iStatMulti = 0;
			panelCombi.iStatDefense = 0;
			panelCombi.clrStatMulti = panelCombi.clrDefault;
			panelCombi.clrStatSingle = panelCombi.clrDefault;
			panelCombi.clrStatDefense = panelCombi.clrDefault;
			panelCombi.strStatRange = "";
			panelCombi.strStatType = "";
		}
		// Both sides attached: compute whether they combine, then cost and chance.
		if (bLookItem && bStatItem)
		{
			if (lookItem != null && statItem != null)
			{
				// If either side is not equipment, nothing is computed here; the final block
				// reports NOT POSSIBLE through error 3.
				if (lookItem.ItemType < InventoryManagerScript.sItemType.eItemType_General && statItem.ItemType < InventoryManagerScript.sItemType.eItemType_General)
				{
					bool canCombine = false;
					// Items must be of the same type, and hand items must also share
					// m_iTargetMode.
					if (lookItem.ItemType == statItem.ItemType)
					{
						if (lookItem.ItemType == InventoryManagerScript.sItemType.eItemType_Hand)
						{
							if (lookItemElement.m_iTargetMode == statItemElement.m_iTargetMode)
							{
								canCombine = true;
							}
						}
						else
						{
							canCombine = true;
						}
					}
					if (canCombine)
					{
						// A false result only sets the panel's warning flag; it does not block the
						// combination.
						if (!mInventoryManagerScript.EnableEquipCombi((int)statItem.ItemType, statItem.iID, statItem.iOpt))
						{
							panelCombi.bCombiItemCannotEquip = true;
						}
						// The level gap plus one selects the row of table 35. Example: levels 10
						// and 7 give row 4.
						int levelGap = Mathf.Abs(lookItemElement.m_iMinReqLev - statItemElement.m_iMinReqLev);
						levelGap++;
						int rarityGap = Mathf.Abs(lookItemElement.m_iRarity - statItemElement.m_iRarity);
						CombiningElement combiningElement = (CombiningElement)TableContainer.GetTableData(35, 0, levelGap);
						// Cost uses 1.129 raised to the raw enchant level, unlike the display
						// scaling above. Example: prices 100 and 100 with both constants 1 give
						// 200; enchant level 2 gives 200 × 1.2746 ≈ 255.
						float enchantCostRate = Mathf.Pow(1.129f, ItemHelper.GetEnchantLevel(statItem.iOpt));
						panelCombi.iTaros = Mathf.RoundToInt(((float)statItemElement.m_iItemPrice * combiningElement.m_iStatConstant + (float)lookItemElement.m_iItemPrice * combiningElement.m_iLookConstant) * enchantCostRate);
						float successRate = 0f;
						// A rarity gap above 3 leaves the rate at 0, which shows VERY LOW.
						switch (rarityGap)
						{
						case 0:
							successRate = combiningElement.m_fSameGrade;
							break;
						case 1:
							successRate = combiningElement.m_fOneGrade;
							break;
						case 2:
							successRate = combiningElement.m_fTwoGrade;
							break;
						case 3:
							successRate = combiningElement.m_fThreeGrade;
							break;
						}
						// Example: a rate of 45 shows MEDIUM with level 3. A rate of 100 or more
						// matches no branch and leaves the previous rating.
						if (successRate < 10f)
						{
							panelCombi.strChance = "VERY\nLOW";
							panelCombi.iChanceLevel = 1;
							panelCombi.clrChance = new Color(1f, 0f, 0f);
						}
						else if (successRate < 30f)
						{
							panelCombi.strChance = "LOW";
							panelCombi.iChanceLevel = 2;
							panelCombi.clrChance = new Color(0.8f, 0.6f, 0f);
						}
						else if (successRate < 70f)
						{
							panelCombi.strChance = "MEDIUM";
							panelCombi.iChanceLevel = 3;
							panelCombi.clrChance = new Color(1f, 1f, 0f);
						}
						else if (successRate < 90f)
						{
							panelCombi.strChance = "GOOD";
							panelCombi.iChanceLevel = 4;
							panelCombi.clrChance = new Color(0.2f, 1f, 0f);
						}
						else if (successRate < 100f)
						{
							panelCombi.strChance = "VERY\nGOOD";
							panelCombi.iChanceLevel = 5;
							panelCombi.clrChance = new Color(0f, 0.8f, 0.2f);
						}
					}
					else
					{
						// Setting both codes to 4 also makes the final block below report NOT
						// POSSIBLE.
						iLookItemError = 4;
						iStatItemError = 4;
						panelCombi.strChance = "NOT\nPOSSIBLE";
						panelCombi.iChanceLevel = 0;
						panelCombi.iTaros = 0;
						panelCombi.clrChance = new Color(0.6f, 0f, 0f);
					}
				}
			}
			else
			{
				Debug.LogError("LookItem or StatItem is null! Debug!");
			}
		}
		else
		{
			panelCombi.strChance = "";
			panelCombi.iChanceLevel = 0;
			panelCombi.iTaros = 0;
			panelCombi.clrChance = new Color(0.6f, 0f, 0f);
		}
		// Final override by which sides are attached. The third test holds only when both are
		// attached; there any error shows NOT POSSIBLE, otherwise the computed rating stays. The
		// last two branches handle a look item alone.
		if (!bStatItem && !bLookItem)
		{
			panelCombi.iChanceLevel = -1;
			panelCombi.clrChance = new Color(0.15f, 0.31f, 0.5f);
			panelCombi.strChance = "NOT\nREADY";
			panelCombi.iTaros = 0;
		}
		else if (bStatItem && !bLookItem)
		{
			if (iStatItemError != 0)
			{
				panelCombi.strChance = "NOT\nPOSSIBLE";
				panelCombi.iChanceLevel = 0;
				panelCombi.iTaros = 0;
				panelCombi.clrChance = new Color(0.6f, 0f, 0f);
			}
			else
			{
				panelCombi.iChanceLevel = -1;
				panelCombi.clrChance = new Color(0.15f, 0.31f, 0.5f);
				panelCombi.strChance = "NOT\nREADY";
				panelCombi.iTaros = 0;
			}
		}
		else if (!bLookItem || bStatItem)
		{
			if (iLookItemError != 0 || iStatItemError != 0)
			{
				panelCombi.strChance = "NOT\nPOSSIBLE";
				panelCombi.iChanceLevel = 0;
				panelCombi.iTaros = 0;
				panelCombi.clrChance = new Color(0.6f, 0f, 0f);
			}
		}
		else if (iLookItemError != 0)
		{
			panelCombi.strChance = "NOT\nPOSSIBLE";
			panelCombi.iChanceLevel = 0;
			panelCombi.iTaros = 0;
			panelCombi.clrChance = new Color(0.6f, 0f, 0f);
		}
		else
		{
			panelCombi.iChanceLevel = -1;
			panelCombi.clrChance = new Color(0.15f, 0.31f, 0.5f);
			panelCombi.strChance = "NOT\nREADY";
			panelCombi.iTaros = 0;
		}
	}

	/// <summary>
	/// Detaches whatever sits in slots 19 and 20; bLookItem and bStatItem are not reset here.
	/// </summary>
	public void ClearAll()
	{
		if (bLookItem)
		{
			PlayerInventoryItem lookPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 19);
			if (lookPII != null)
			{
				mInventoryManagerScript.DetachCombiItem(lookPII, 19);
			}
		}
		if (bStatItem)
		{
			PlayerInventoryItem statPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 20);
			if (statPII != null)
			{
				mInventoryManagerScript.DetachCombiItem(statPII, 20);
			}
		}
	}

	/// <summary>
	/// Under eKorEnchant.eUse, warns when the look item's enchant (GetEnchantLevel - 1) is positive
	/// and above the stats item's. Example: look +3 and stats +1 gives a box saying +3 will be
	/// lost; its OK reply names CombineEnchantOk, and nothing is combined until then.
	/// </summary>
	public void Combine()
	{
		if (localized.korEnchant == eKorEnchant.eUse)
		{
			PlayerInventoryItem lookPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 19);
			PlayerInventoryItem statPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 20);
			if (lookPII != null && statPII != null)
			{
				int lookEnchant = ItemHelper.GetEnchantLevel(lookPII.iOpt) - 1;
				int statEnchant = ItemHelper.GetEnchantLevel(statPII.iOpt) - 1;
				if (lookEnchant > 0 && lookEnchant > statEnchant)
				{
					string outcome = ((statEnchant <= 0) ? "no enchantment" : ("+" + statEnchant));
					cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_OkCancel, base.gameObject, "CombineEnchantOk", "", "Your STYLE item is +" + lookEnchant + ", but the combined item only keeps the STATS item's enchantment (" + outcome + "). That +" + lookEnchant + " will be lost. Combine anyway?");
					return;
				}
			}
		}
		DoCombine();
	}

	private void CombineEnchantOk()
	{
		DoCombine();
	}

	/// <summary>
	/// Only a positive cost the player can afford opens box 254 with CombiWaiting as its reply; a
	/// zero cost from a NOT READY or NOT POSSIBLE state also falls to box 256.
	/// </summary>
	private void DoCombine()
	{
		if (panelCombi.iTaros > 0 && mInventoryManagerScript.ownstatus.iTaros >= panelCombi.iTaros)
		{
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 254, 7, "CombiWaiting", "", null);
		}
		else
		{
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 256, "", "", null);
		}
	}

	/// <summary>
	/// Marks the screen busy and starts the 4 second delay that Update turns into CombiConfirmed,
	/// while the NPC plays its make animation.
	/// </summary>
	public void CombiWaiting()
	{
		Send(true);
		bCombiWaiting = true;
		fCombiTimer = 0f;
		CnEvent cnEvent = new CnEvent(4, 3);
		cnEvent[0] = 3219;
		CnEvent.SendEvent(cnEvent);
		if (cnEvent[0] != null)
		{
			NpcAnimation npcAnimation = ((Transform)cnEvent[0]).GetComponent(typeof(NpcAnimation)) as NpcAnimation;
			npcAnimation.SetEventAni2("in_make_out");
		}
	}

	/// <summary>
	/// Slot 1 of the event holds the PlayerInventoryItem; for general items iOpt is passed to the
	/// box as the delete count.
	/// </summary>
	public void DeleteItem(CnEvent myEvent)
	{
		PlayerInventoryItem playerInventoryItem = (PlayerInventoryItem)myEvent[1];
		iDeleteItem = playerInventoryItem.SlotID;
		cnSystemMessageElement messageBox = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 153, "DeleteItemOk", "", null);
		messageBox.IconTexture = playerInventoryItem.icon;
		if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
		{
			messageBox.iDeleteNums = playerInventoryItem.iOpt;
		}
	}

	/// <summary>
	/// Sends the delete request for the remembered slot and stays busy until a later Send(false).
	/// </summary>
	private void DeleteItemOk()
	{
		sP_CL2FE_REQ_PC_ITEM_DELETE deletePacket = default(sP_CL2FE_REQ_PC_ITEM_DELETE);
		deletePacket.iSlotNum = iDeleteItem;
		deletePacket.eIL = 1;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), 318767129, deletePacket);
		Send(true);
	}

	/// <summary>
	/// Reply method of the failure box: releases the busy state and detaches both items.
	/// </summary>
	private void CombiFailed()
	{
		Send(false);
		ClearAll();
	}

	/// <summary>
	/// Flag 1 is success, 0 failure; other flags are ignored. On success Taros is updated from
	/// iCandy, the new item is placed at iNewItemSlot, an empty item (iID 0) replaces the stats
	/// slot, and the screen stays busy until CombineMoreItem or GoToMyStuff.
	/// </summary>
	private void CombinationSucc(sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC succ)
	{
		if (succ.iSuccessFlag == 1)
		{
			SoundUtil.Playsound("CrocPot_success");
			bCombiSucc = true;
			mInventoryManagerScript.ownstatus.iTaros = succ.iCandy;
			CnEvent cnEvent = new CnEvent(5, 16, 2);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = succ.iNewItemSlot;
			cnEvent[3] = succ.sNewItem;
			CnEvent.SendEvent(cnEvent);
			sItemBase item = default(sItemBase);
			cnEvent = new CnEvent(5, 16, 2);
			item.iID = 0;
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = succ.iStatItemSlot;
			cnEvent[3] = item;
			CnEvent.SendEvent(cnEvent);
			CnEvent.SendEvent(new CnEvent(11, 2));
		}
		else
		{
			if (succ.iSuccessFlag != 0)
			{
				return;
			}
			Send(false);
			mInventoryManagerScript.ownstatus.iTaros = succ.iCandy;
			// On failure both items are expected back in slots 19 and 20 at the slot IDs the reply
			// reports; if either is missing, no failure box is shown.
			PlayerInventoryItem lookPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 19 && PII.SlotID == succ.iNewItemSlot);
			PlayerInventoryItem statPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 20 && PII.SlotID == succ.iStatItemSlot);
			if (lookPII == null || statPII == null)
			{
				Debug.LogError("sP_FE2CL_REP_PC_ITEM_COMBINATION_SUCC : Error! Debug!");
				return;
			}
			cnSystemMessageElement messageBox = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 255, 7, "CombiFailed", "", null);
			messageBox.IconTexture2 = lookPII.icon;
			// Tests the upper 16 bits of iOpt. Example: iOpt 0x00030002 gives 3, so the
			// combined-icon marker is shown.
			if (((lookPII.iOpt >> 16) & 0xFFFF) > 0)
			{
				messageBox.bIconCombi2 = true;
			}
			else
			{
				messageBox.bIconCombi2 = false;
			}
			messageBox.IconTexture3 = statPII.icon;
			if (((statPII.iOpt >> 16) & 0xFFFF) > 0)
			{
				messageBox.bIconCombi3 = true;
			}
			else
			{
				messageBox.bIconCombi3 = false;
			}
		}
	}

	/// <summary>
	/// Readies the screen for another combination by clearing the flags and chance display; items
	/// are not detached here.
	/// </summary>
	public void CombineMoreItem()
	{
		bCombiSucc = false;
		Send(false);
		bStatItem = false;
		bLookItem = false;
		panelCombi.iChanceLevel = -1;
		panelCombi.clrChance = new Color(0.15f, 0.31f, 0.5f);
		panelCombi.strChance = "NOT\nREADY";
		panelCombi.iTaros = 0;
	}

	/// <summary>
	/// Closes the screen through Exit, then sends a fixed sequence of events and first-use check 3.
	/// </summary>
	public void GoToMyStuff()
	{
		bCombiSucc = false;
		Send(false);
		Exit();
		CnEvent.SendEvent(new CnEvent(2, 0), 6);
		CnEvent.SendEvent(new CnEvent(2, 3, 0), 2);
		cnFirstUseSysManager.CheckCondition(3);
		CnEvent.SendEvent(new CnEvent(11, 18));
	}

	/// <summary>
	/// The request goes out and busy is set only when both slots hold items; the NPC returns to its
	/// stand motion either way.
	/// </summary>
	public void CombiConfirmed()
	{
		sP_CL2FE_REQ_PC_ITEM_COMBINATION combiPacket = default(sP_CL2FE_REQ_PC_ITEM_COMBINATION);
		PlayerInventoryItem lookPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 19);
		PlayerInventoryItem statPII = mInventoryManagerScript.PlayerInventoryList.Find((PlayerInventoryItem PII) => PII.iSlotType == 20);
		if (lookPII != null && statPII != null)
		{
			combiPacket.iCostumeItemSlot = lookPII.SlotID;
			combiPacket.iStatItemSlot = statPII.SlotID;
			combiPacket.iCashItemSlot1 = 0;
			combiPacket.iCashItemSlot2 = 0;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_COMBINATION)), 318767256, combiPacket);
			Send(true);
		}
		CnEvent cnEvent = new CnEvent(4, 3);
		cnEvent[0] = 3219;
		CnEvent.SendEvent(cnEvent);
		if (cnEvent[0] != null)
		{
			NpcAnimation npcAnimation = ((Transform)cnEvent[0]).GetComponent(typeof(NpcAnimation)) as NpcAnimation;
			npcAnimation.StandMotion();
		}
	}

	private void OnGUI()
	{
		// Draws the 1920×1440 backdrop centred using integer maths; example: a 1920×1080 screen
		// places it at y = -180.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		GUI.depth = 11;
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920f, 1440f), backFillImage, ScaleMode.ScaleToFit);
	}
}
