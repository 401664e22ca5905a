/*
 * Shows a nano's details and tune powers in an IMGUI popup, slides the popup up into place when it
 * opens, and sends equip, unequip and tune request packets. OnNanoIconClicked is the entry point:
 * it fills curNanoInfo and the fusion-matter and item ratio arrays, which OnGUI then draws through
 * DoNanoPopup or DoNextNanoPopup, chosen by PopupWindowType while bShowPopupWindow is true.
 * StartBump and ApplyBump share the bump fields: OnGUI starts one bump per opening, and each draw
 * routine passes its window rect through ApplyBump every frame. The player's status components are
 * fetched in Awake and fetched again in Update until the player exists. Each request sets
 * bGUIEnabled to false, which disables the nano popup's controls.
 */
using UnityEngine;

public class NanoMachineScript : MonoBehaviour
{
	public enum FuncType
	{
		SetNanoMachineNPC,
		Max
	}

	public enum NanoPopupMode
	{
		eNanoPopupMode_Inven,
		eNanoPopupMode_NanoMachine,
		eNanoPopupMode_Max
	}

	/// <summary>
	/// Set once a bump has been started for the current opening. OnGUI clears it whenever the popup
	/// is hidden, so the next opening animates again.
	/// </summary>
	private bool bumpPlayed;

	/// <summary>
	/// Resting y saved when a bump finishes. It is reused only while it is greater than 0, and -1
	/// means no saved value.
	/// </summary>
	private float bumpFinalY = -1f;

	private bool bumpActive;

	private float startY = -1f;

	private float targetY = -1f;

	/// <summary>
	/// Bump timing uses wall-clock DateTime.Now rather than Unity time, so the animation does not
	/// follow Time.timeScale.
	/// </summary>
	private System.DateTime bumpStartTime;

	private const float bumpDuration = 0.25f;

	private const float bumpDistance = 18f;

	public Texture texNanoPopupBG;

	public Texture texNanoPupupEquippedBG;

	public GUISkin NanoSkin;

	public Texture texNextNanoPopupBG;

	public Texture texNextNanoPopupBGn;

	public Texture texGaugeFM;

	public Texture texGaugeItem;

	public cnNanoDisplayInfo curNanoInfo = new cnNanoDisplayInfo();

	public Models.PlayerInventoryItem mClickItem;

	public bool bShowPopupWindow;

	public InventoryManagerScript.sWindowType PopupWindowType;

	public GUIMode InvenMode;

	private string[] strFMRatio = new string[3];

	private string[] strItemRatio = new string[3];

	private float[] fFMRatio = new float[3];

	private float[] fItemRatio = new float[3];

	public Status basestatus;

	public cnOwnAvatarStatus ownstatus;

	public cnAvatarStatus avatarstatus;

	public bool bGUIEnabled = true;

	public Transform myuser;

	private NanoPopupMode eMode;

	/// <summary>
	/// Overrides only the window's y. Every other field passes through unchanged, and the y the
	/// caller computed is ignored while a bump runs and after it finishes.
	/// </summary>
	private Rect ApplyBump(Rect window)
	{
		if (!bumpActive)
		{
			if (bumpFinalY > 0f)
			{
				window.y = bumpFinalY;
			}
			return window;
		}
		// Elapsed fraction of the 0.25 s bump, clamped to 0..1. For example, 0.125 s elapsed gives
		// 0.5.
		float num = Mathf.Clamp01((float)(System.DateTime.Now - bumpStartTime).TotalSeconds / 0.25f);
		// Cubic ease-out. At num = 0.5, t = 1 - 0.5³ = 0.875, so the window has covered 87.5% of
		// its 18 px rise and sits 2.25 px below the target.
		float t = 1f - Mathf.Pow(1f - num, 3f);
		float num2 = (window.y = Mathf.Lerp(startY, targetY, t));
		// On the last frame the interpolated y is stored. If that y is not above 0 (for example
		// Screen.height 600 gives 300 - 310 = -10), the check at the top of this method falls back
		// to the caller's y from then on.
		if (num >= 1f)
		{
			bumpActive = false;
			bumpFinalY = num2;
		}
		return window;
	}

	private void Awake()
	{
		// The player may not exist yet when this runs. Update retries the lookup until it
		// succeeds.
		myuser = UserContainer.GetPlayer();
		if ((bool)myuser)
		{
			ownstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
			basestatus = myuser.GetComponent(typeof(Status)) as Status;
			avatarstatus = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		}
		bGUIEnabled = true;
	}

	/// <summary>
	/// Polls once per second. Each texture that loads in a pass lowers the counter, and the loop
	/// exits when the counter reaches zero.
	/// </summary>
	private System.Collections.IEnumerator LoadEssentials()
	{
		int needToLoad = 2;
		while (needToLoad > 0)
		{
			texNextNanoPopupBG = (Texture)AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/NanoMachine/NanoPopUpNextNano.png"), typeof(Texture), false, false, true);
			if (texNextNanoPopupBG != null)
			{
				needToLoad--;
			}
			texNextNanoPopupBGn = (Texture)AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRGui/NanoMachine/NanoPopUpNextNano_n.png"), typeof(Texture), false, false, true);
			if (texNextNanoPopupBGn != null)
			{
				needToLoad--;
			}
			yield return new WaitForSeconds(1f);
		}
		Logger.LogWarning("NanoMachineScript Essentials Loaded");
	}

	private void Start()
	{
		// DoNextNanoPopup shows texNextNanoPopupBG for group-0 nanos. Until the coroutine assigns
		// it, that background is null.
		texNextNanoPopupBG = null;
		StartCoroutine(LoadEssentials());
	}

	private void Update()
	{
		// Does nothing once the player is cached. The status fields are refetched only while
		// myuser is null.
		if (!(myuser == null))
		{
			return;
		}
		myuser = UserContainer.GetPlayer();
		if ((bool)myuser)
		{
			ownstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
			basestatus = myuser.GetComponent(typeof(Status)) as Status;
			avatarstatus = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		}
	}

	/// <summary>
	/// Records the window's final y as the target and starts the rise 18 px lower on screen, so
	/// ApplyBump eases it upward. It also clears any previous resting y.
	/// </summary>
	public void StartBump(Rect window)
	{
		bumpActive = true;
		bumpStartTime = System.DateTime.Now;
		targetY = window.y;
		startY = window.y + 18f;
		bumpFinalY = -1f;
	}

	private void OnGUI()
	{
		// Applies the shared UI scaling before any drawing in this frame.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (bShowPopupWindow)
		{
			GUI.depth = 7;
			try
			{
				switch (PopupWindowType)
				{
				case InventoryManagerScript.sWindowType.eWindowType_Nano:
					// Disables every control in the nano popup while a request is pending. The
					// next-nano branch does not touch GUI.enabled.
					GUI.enabled = bGUIEnabled;
					if (!bumpPlayed)
					{
						// This rect has to match the rect in DoNanoPopup's unequipped branch,
						// because its y becomes the bump target that ApplyBump writes into every
						// later frame.
						StartBump(new Rect(Screen.width / 2 + 100, Screen.height / 2 - 310, 360f, 620f));
						bumpPlayed = true;
					}
					DoNanoPopup();
					break;
				case InventoryManagerScript.sWindowType.eWindowType_NextNano:
					if (!bumpPlayed)
					{
						// Same y as the rect DoNextNanoPopup builds, so the bump settles where
						// that popup is laid out.
						StartBump(new Rect(Screen.width / 2 + 100, Screen.height / 2 - 230, 356f, 460f));
						bumpPlayed = true;
					}
					DoNextNanoPopup();
					break;
				}
			}
			catch (System.Exception ex)
			{
				// Exceptions from drawing are logged with their stack trace only, so a failing
				// popup does not stop the rest of OnGUI.
				Logger.LogError("NANO POP ERR: " + ex.StackTrace);
			}
		}
		else
		{
			// Resetting here lets the next opening of the popup replay the bump.
			bumpPlayed = false;
		}
	}

	/// <summary>
	/// Returns the first group-0 table entry whose level is exactly one lower than selNanoLevel,
	/// for example level 4 when selNanoLevel is 5. Returns null when no such entry exists.
	/// </summary>
	private NanoElement GetPreviousLevelNano(int selNanoLevel)
	{
		NanoTableScript nanoTable = CustomXDT.Tables.NanoTable.GetNanoTable();
		for (int i = 0; i < nanoTable.m_pNanoData.Length; i++)
		{
			if (nanoTable.m_pNanoData[i].m_iNanoGroup == 0 && selNanoLevel - nanoTable.m_pNanoData[i].m_iNanoLevel == 1)
			{
				return nanoTable.m_pNanoData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the inspected player's power-item list from the inspect GUI and returns the iOpt count
	/// stored for powerItemID. Returns 0 when the list is null or the id is not found.
	/// </summary>
	private int GetNanoPowerCount(int powerItemID)
	{
		sItemBase[] nanoPowerItems = Helpers.GuiHelper.GetGUI<PriteLio.PlayerInspectGui.PlayerInspectGui>().NanosTab.NanosTabHandler.nanoPowerItems;
		if (nanoPowerItems == null)
		{
			Logger.LogError("nanoPowerItems == null");
			return 0;
		}
		for (int i = 0; i < nanoPowerItems.Length; i++)
		{
			if (powerItemID == nanoPowerItems[i].iID)
			{
				Logger.LogWarning("powerItemID: " + powerItemID + " Count: " + nanoPowerItems[i].iOpt);
				return nanoPowerItems[i].iOpt;
			}
		}
		return 0;
	}

	/// <summary>
	/// Must run before the popup is shown: it fills every field that DoNanoPopup and
	/// DoNextNanoPopup read.
	/// </summary>
	public void OnNanoIconClicked(Models.PlayerInventoryItem ClickItem, GUIMode mode)
	{
		SoundUtil.Playsound("Open_Screen");
		mClickItem = ClickItem;
		InvenMode = mode;
		if (InvenMode == GUIMode.eGui_NanoMachine)
		{
			cnFirstUseSysManager.CheckCondition(22);
		}
		CnEvent cnEvent;
		// Clears all three ratio strings and values, so entries this call does not fill show empty
		// text and zero gauges.
		for (int i = 0; i < 3; i++)
		{
			strItemRatio[i] = "";
			strFMRatio[i] = "";
		}
		cnEvent = new CnEvent();
		for (int j = 0; j < 3; j++)
		{
			fFMRatio[j] = (fItemRatio[j] = 0f);
		}
		// When iOpt is -1, only ratio slot 0 is filled and the method returns early. Otherwise
		// only slots 1 and 2 are filled.
		bool flag = mClickItem.iOpt == -1;
		try
		{
			// For an inspected player's nano the skill id comes from the item's selNano. For the
			// local player it comes from the own nano bank indexed by the item id. A failure here
			// is logged and the ratio code still runs.
			curNanoInfo.SetData(19, mClickItem.iID, mClickItem.isOtherItem ? mClickItem.selNano.iSkillID : ownstatus.aNanoBank[mClickItem.iID].iSkillID, basestatus.iLevel, flag);
		}
		catch (System.Exception ex)
		{
			string str = "this.curNanoInfo.SetData ERR: ";
			System.Exception ex2 = ex;
			Logger.LogError(str + ((ex2 != null) ? ex2.ToString() : null));
		}
		if (flag)
		{
			cnEvent.Clear();
			cnEvent.iManager = 1;
			cnEvent.FuncNumber = 1;
			cnEvent[0] = 1;
			cnEvent[1] = 1;
			cnEvent[2] = basestatus.iLevel;
			CnEvent.SendEvent(cnEvent);
			_ = (AvatarGrowElement)cnEvent[0];
			NanoElement nextNanoInfo = ((NanoTableScript)TableContainer.GetTable(9)).m_pNanoData[ClickItem.iID];
			// Only group-0 nanos have a fusion-matter requirement, taken from the previous level's
			// entry. For other groups num is 0, so fFMRatio[0] becomes infinity or NaN, but
			// DoNextNanoPopup draws this gauge only for group 0.
			float num = ((nextNanoInfo.m_iNanoGroup != 0) ? 0f : GetPreviousLevelNano(nextNanoInfo.m_iNanoLevel).m_iNeedFusionMatterCnt);
			// Inspected players use the fusion-matter value shown on the inspect equipment tab.
			// The local player uses its own status.
			int num2 = (mClickItem.isOtherItem ? Helpers.GuiHelper.GetGUI<PriteLio.PlayerInspectGui.PlayerInspectGui>().EquipmentTab.EquipmentTabHandler.FM : ownstatus.iFusionMatter);
			// For example, 150 held against 200 needed gives 0.75, which DoNextNanoPopup draws as
			// a 131.25 px bar out of 175.
			fFMRatio[0] = (float)num2 / num;
			strFMRatio[0] = $"{num2} / {num}";
			return;
		}
		int num3 = (mClickItem.isOtherItem ? Helpers.GuiHelper.GetGUI<PriteLio.PlayerInspectGui.PlayerInspectGui>().EquipmentTab.EquipmentTabHandler.FM : ownstatus.iFusionMatter);
		// Ratios of 1 or more mean the requirement is met. DoNanoPopup enables an ACTIVATE button
		// only when both the fusion-matter ratio and the item ratio for that tune reach 1.
		fFMRatio[1] = (float)num3 / (float)curNanoInfo.arrTuneInfo[1].iFusionMatter;
		strFMRatio[1] = $"{num3} / {curNanoInfo.arrTuneInfo[1].iFusionMatter}";
		fFMRatio[2] = (float)num3 / (float)curNanoInfo.arrTuneInfo[2].iFusionMatter;
		strFMRatio[2] = $"{num3} / {curNanoInfo.arrTuneInfo[2].iFusionMatter}";
		int num4 = 0;
		cnEvent.Clear();
		// The first query returns, in cnEvent[0], a slot index for the tune item passed in
		// cnEvent[2], or -1 when there is none.
		cnEvent = new CnEvent(5, 16, 7);
		cnEvent[0] = 1;
		cnEvent[1] = 0;
		cnEvent[2] = curNanoInfo.arrTuneInfo[1].iTuneItem;
		cnEvent[3] = 7;
		CnEvent.SendEvent(cnEvent);
		int k = (int)cnEvent[0];
		// Walks the slots one at a time and adds each slot item's iItemOpt to the running count. A
		// null slot entity also ends the walk.
		while (k > -1)
		{
			cnEvent.Clear();
			cnEvent = new CnEvent(5, 16, 0);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = k;
			CnEvent.SendEvent(cnEvent);
			OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
			if (oCSlotEntity != null)
			{
				num4 += oCSlotEntity.Item.iItemOpt;
				cnEvent.Clear();
				// Asks for the following slot index for the same tune item. -1 ends the loop.
				cnEvent = new CnEvent(5, 16, 8);
				cnEvent[0] = 1;
				cnEvent[1] = 0;
				cnEvent[2] = curNanoInfo.arrTuneInfo[1].iTuneItem;
				cnEvent[3] = 7;
				CnEvent.SendEvent(cnEvent);
				k = (int)cnEvent[0];
			}
			else
			{
				k = -1;
			}
		}
		// For an inspected player, the inventory walk above is replaced by the count from the
		// inspect GUI.
		num4 = (mClickItem.isOtherItem ? GetNanoPowerCount(curNanoInfo.arrTuneInfo[1].iTuneItem) : num4);
		// For example, 3 items held against 5 required gives 0.6, which DoNanoPopup draws as a
		// 75.6 px bar out of 126.
		fItemRatio[1] = (float)num4 / (float)curNanoInfo.arrTuneInfo[1].iTuneItemCnt;
		strItemRatio[1] = $"{num4} / {curNanoInfo.arrTuneInfo[1].iTuneItemCnt}";
		num4 = 0;
		cnEvent.Clear();
		// Same slot walk as above, this time counting the second tune's item.
		cnEvent = new CnEvent(5, 16, 7);
		cnEvent[0] = 1;
		cnEvent[1] = 0;
		cnEvent[2] = curNanoInfo.arrTuneInfo[2].iTuneItem;
		cnEvent[3] = 7;
		CnEvent.SendEvent(cnEvent);
		int l = (int)cnEvent[0];
		while (l > -1)
		{
			cnEvent.Clear();
			cnEvent = new CnEvent(5, 16, 0);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = l;
			CnEvent.SendEvent(cnEvent);
			OCSlotEntity oCSlotEntity2 = (OCSlotEntity)cnEvent[0];
			if (oCSlotEntity2 != null)
			{
				num4 += oCSlotEntity2.Item.iItemOpt;
				cnEvent.Clear();
				cnEvent = new CnEvent(5, 16, 8);
				cnEvent[0] = 1;
				cnEvent[1] = 0;
				cnEvent[2] = curNanoInfo.arrTuneInfo[2].iTuneItem;
				cnEvent[3] = 7;
				CnEvent.SendEvent(cnEvent);
				l = (int)cnEvent[0];
			}
			else
			{
				l = -1;
			}
		}
		num4 = (mClickItem.isOtherItem ? GetNanoPowerCount(curNanoInfo.arrTuneInfo[2].iTuneItem) : num4);
		fItemRatio[2] = (float)num4 / (float)curNanoInfo.arrTuneInfo[2].iTuneItemCnt;
		strItemRatio[2] = $"{num4} / {curNanoInfo.arrTuneInfo[2].iTuneItemCnt}";
	}

	/// <summary>
	/// Draws inside a GUI group, so all coordinates after BeginGroup are relative to the popup. The
	/// caller's skin is restored at the end.
	/// </summary>
	private void DoNanoPopup()
	{
		GUISkin skin = GUI.skin;
		GUI.skin = NanoSkin;
		GUIStyle gUIStyle = new GUIStyle("TransparentBlue");
		GUI.depth = 5;
		gUIStyle.normal.textColor = new Color(0f, 0.2f, 0.4f);
		gUIStyle.alignment = TextAnchor.MiddleCenter;
		// Equipped nanos get an extra frame drawn 18 px above the panel and a title label. The
		// panel's y still comes from ApplyBump.
		if (mClickItem.IsEquipped)
		{
			float num = Screen.width / 2 - 402.5f;
			float num2 = Screen.height / 2 - 315;
			Rect position = new Rect(num + 2.5f, num2 + 18f, 360f, 620f);
			position = ApplyBump(position);
			Rect position2 = new Rect(num, position.y - 18f, 370f, 640f);
			Rect position3 = new Rect(num + 13.5f, position.y - 15f, 100f, 30f);
			GUI.Label(position2, texNanoPupupEquippedBG);
			GUI.Label(position3, TextManager.GetStr("equipped"), "popupTitle");
			// For an inspected player's item, the panel is placed with GlobalUIScaler relative
			// coordinates instead of the bumped rect, so the bump does not move it.
			GUI.BeginGroup(mClickItem.isOtherItem ? new Rect(GlobalUIScaler.GetRelativeX(0.1f, position.width, GlobalUIScaler.GUIAnchor.Center), GlobalUIScaler.GetRelativeY(position.height - 25f, 0f, GlobalUIScaler.GUIAnchor.Center), position.width, position.height) : position, texNanoPopupBG);
		}
		else
		{
			Rect position4 = new Rect(Screen.width / 2 + 100, Screen.height / 2 - 310, 360f, 620f);
			position4 = ApplyBump(position4);
			GUI.BeginGroup(mClickItem.isOtherItem ? new Rect(GlobalUIScaler.GetRelativeX(0.1f, position4.width, GlobalUIScaler.GUIAnchor.Center), GlobalUIScaler.GetRelativeY(position4.height - 25f, 0f, GlobalUIScaler.GUIAnchor.Center), position4.width, position4.height) : position4, texNanoPopupBG);
		}
		GUI.Label(new Rect(20f, 120f, 100f, 10f), TextManager.GetStr("current power"), gUIStyle);
		if (GUI.Button(new Rect(327f, 0f, 32f, 32f), "", "exitbutton"))
		{
			// The close button only sends an event. Hiding the popup is left to whatever handles
			// that event.
			CnEvent.SendEvent(new CnEvent(11, 13));
		}
		GUI.Label(new Rect(17f, 15f, 62f, 62f), curNanoInfo.Icon);
		GUI.Label(new Rect(88f, 15f, 200f, 15f), curNanoInfo.Name, "TransparentLightBlue");
		GUI.Label(new Rect(88f, 47f, 100f, 15f), curNanoInfo.TypeName, "TransparentYellow");
		GUI.Label(new Rect(17f, 85f, 335f, 27f), curNanoInfo.Description, "TransparentBlue");
		GUI.Label(new Rect(18f, 133f, 35f, 35f), curNanoInfo.arrTuneInfo[0].texTuneIcon);
		GUI.Label(new Rect(53f, 135f, 200f, 15f), curNanoInfo.arrTuneInfo[0].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(53f, 151f, 150f, 12f), curNanoInfo.arrTuneInfo[0].strTuneType, "TransparentYellowSmall");
		GUI.Label(new Rect(20f, 173f, 317f, 27f), curNanoInfo.arrTuneInfo[0].strTuneDesc, "TransparentBlue");
		GUI.Label(new Rect(16f, 222f, 35f, 35f), curNanoInfo.arrTuneInfo[1].texTuneIcon);
		GUI.Label(new Rect(53f, 227f, 200f, 15f), curNanoInfo.arrTuneInfo[1].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(53f, 243f, 150f, 12f), curNanoInfo.arrTuneInfo[1].strTuneType, "TransparentYellowSmall");
		if (InvenMode == GUIMode.eGui_NanoMachine)
		{
			GUI.Label(new Rect(20f, 261f, 213f, 40f), curNanoInfo.arrTuneInfo[1].strTuneDesc, "TransparentBlue");
			// Activation needs enough fusion matter and enough tune items, and no request may be
			// pending.
			if (fFMRatio[1] >= 1f && fItemRatio[1] >= 1f && bGUIEnabled)
			{
				if (GUI.Button(new Rect(236f, 267f, 100f, 26f), TextManager.GetStr("ACTIVATE")))
				{
					TuneNano(1);
				}
			}
			else
			{
				// Draws the same button greyed out. GUI.enabled is turned back on only when
				// bGUIEnabled is true, so a pending request keeps the rest of the popup disabled.
				GUI.enabled = false;
				GUI.Button(new Rect(236f, 267f, 100f, 26f), TextManager.GetStr("ACTIVATE"));
				if (bGUIEnabled)
				{
					GUI.enabled = true;
				}
			}
		}
		else
		{
			GUI.Label(new Rect(20f, 268f, 310f, 40f), curNanoInfo.arrTuneInfo[1].strTuneDesc, "TransparentBlue");
		}
		GUI.Label(new Rect(70f, 310f, 250f, 13f), TextManager.GetStr("To activate this power you need") + ":", "TransparentBlue");
		GUIStyle gUIStyle2 = new GUIStyle("TransparentBlue");
		gUIStyle2.alignment = TextAnchor.UpperRight;
		GUI.Label(new Rect(20f, 328f, 140f, 13f), TextManager.GetStr("FUSION MATTER"), gUIStyle2);
		GUI.Label(new Rect(20f, 345f, 140f, 13f), curNanoInfo.arrTuneInfo[1].strTuneItem, gUIStyle2);
		// The bar is drawn at its full 126 px once the ratio reaches 1, so an overfilled
		// requirement never draws past the gauge.
		if (fFMRatio[1] < 1f)
		{
			GUI.DrawTexture(new Rect(177f, 331f, 126f * fFMRatio[1], 9f), texGaugeFM);
		}
		else
		{
			GUI.DrawTexture(new Rect(177f, 331f, 126f, 9f), texGaugeFM);
		}
		if (fItemRatio[1] < 1f)
		{
			GUI.DrawTexture(new Rect(177f, 348f, 126f * fItemRatio[1], 9f), texGaugeItem);
		}
		else
		{
			GUI.DrawTexture(new Rect(177f, 348f, 126f, 9f), texGaugeItem);
		}
		GUIStyle gUIStyle3 = new GUIStyle("TransparentBlue");
		gUIStyle3.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(177f, 329f, 129f, 13f), strFMRatio[1], gUIStyle3);
		GUI.Label(new Rect(177f, 346f, 129f, 13f), strItemRatio[1], gUIStyle3);
		GUI.Label(new Rect(15f, 383f, 35f, 35f), curNanoInfo.arrTuneInfo[2].texTuneIcon);
		GUI.Label(new Rect(53f, 387f, 200f, 15f), curNanoInfo.arrTuneInfo[2].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(53f, 403f, 150f, 12f), curNanoInfo.arrTuneInfo[2].strTuneType, "TransparentYellowSmall");
		if (InvenMode == GUIMode.eGui_NanoMachine)
		{
			GUI.Label(new Rect(20f, 423f, 213f, 40f), curNanoInfo.arrTuneInfo[2].strTuneDesc, "TransparentBlue");
			if (fFMRatio[2] >= 1f && fItemRatio[2] >= 1f && bGUIEnabled)
			{
				if (GUI.Button(new Rect(236f, 427f, 100f, 26f), TextManager.GetStr("ACTIVATE")))
				{
					TuneNano(2);
				}
			}
			else
			{
				GUI.enabled = false;
				GUI.Button(new Rect(236f, 427f, 100f, 26f), TextManager.GetStr("ACTIVATE"));
				if (bGUIEnabled)
				{
					GUI.enabled = true;
				}
			}
		}
		else
		{
			GUI.Label(new Rect(20f, 430f, 310f, 40f), curNanoInfo.arrTuneInfo[2].strTuneDesc, "TransparentBlue");
		}
		GUI.Label(new Rect(70f, 474f, 250f, 13f), TextManager.GetStr("TO ACTIVATE THIS POWER YOU NEED") + ":", "TransparentBlue");
		GUI.Label(new Rect(20f, 493f, 140f, 13f), TextManager.GetStr("FUSION MATTER"), gUIStyle2);
		GUI.Label(new Rect(20f, 509f, 140f, 13f), curNanoInfo.arrTuneInfo[2].strTuneItem, gUIStyle2);
		// Same clamped gauges as for the first tune, shifted 1 px to the left.
		if (fFMRatio[2] < 1f)
		{
			GUI.DrawTexture(new Rect(176f, 492f, 126f * fFMRatio[2], 9f), texGaugeFM);
		}
		else
		{
			GUI.DrawTexture(new Rect(176f, 492f, 126f, 9f), texGaugeFM);
		}
		if (fItemRatio[2] < 1f)
		{
			GUI.DrawTexture(new Rect(176f, 509f, 126f * fItemRatio[2], 9f), texGaugeItem);
		}
		else
		{
			GUI.DrawTexture(new Rect(176f, 509f, 126f, 9f), texGaugeItem);
		}
		GUI.Label(new Rect(177f, 490f, 129f, 13f), strFMRatio[2], gUIStyle3);
		GUI.Label(new Rect(177f, 508f, 129f, 13f), strItemRatio[2], gUIStyle3);
		if (InvenMode == GUIMode.eGui_NanoMachine)
		{
			if (!mClickItem.IsEquipped)
			{
				GUI.Label(new Rect(155f, 556f, 55f, 14f), TextManager.GetStr("EQUIP"), "TransparentLightBlue");
				// iCurActiveNanoSlot is zero-based while the buttons are labelled 1 to 3, so the
				// button for the active slot is the one greyed out.
				if (avatarstatus.iCurActiveNanoSlot != 0)
				{
					if (GUI.Button(new Rect(25f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 1"))
					{
						EquipNano(1);
					}
				}
				else
				{
					GUI.enabled = false;
					GUI.Button(new Rect(25f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 1");
					if (bGUIEnabled)
					{
						GUI.enabled = true;
					}
				}
				if (avatarstatus.iCurActiveNanoSlot != 1)
				{
					if (GUI.Button(new Rect(130f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 2"))
					{
						EquipNano(2);
					}
				}
				else
				{
					GUI.enabled = false;
					GUI.Button(new Rect(130f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 2");
					if (bGUIEnabled)
					{
						GUI.enabled = true;
					}
				}
				if (avatarstatus.iCurActiveNanoSlot != 2)
				{
					if (GUI.Button(new Rect(235f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 3"))
					{
						EquipNano(3);
					}
				}
				else
				{
					GUI.enabled = false;
					GUI.Button(new Rect(235f, 574f, 101f, 26f), TextManager.GetStr("NANO") + " 3");
					if (bGUIEnabled)
					{
						GUI.enabled = true;
					}
				}
			}
			else if (GUI.Button(new Rect(220f, 574f, 120f, 26f), TextManager.GetStr("UNEQUIP")))
			{
				EquipNano(0);
			}
		}
		else
		{
			GUI.Label(new Rect(37f, 565f, 280f, 33f), TextManager.GetStr("To equip this Nano or change its current power, you must use a Nano Station."), "TransparentLightBlueSmall");
		}
		GUI.EndGroup();
		GUI.skin = skin;
	}

	/// <summary>
	/// Shows requirements for a nano not yet obtained. Only group 0 shows a fusion-matter gauge;
	/// groups 1 and 2 show fixed text.
	/// </summary>
	private void DoNextNanoPopup()
	{
		GUISkin skin = GUI.skin;
		GUI.depth = 5;
		GUI.skin = NanoSkin;
		Rect position = new Rect(Screen.width / 2 + 100, Screen.height / 2 - 230, 356f, 460f);
		position = ApplyBump(position);
		// Picks the background by nano group. The group-0 image comes from LoadEssentials and
		// stays null until that load succeeds.
		Texture image = ((curNanoInfo.iNanoGroup == 0) ? texNextNanoPopupBG : texNextNanoPopupBGn);
		GUI.BeginGroup(mClickItem.isOtherItem ? new Rect(GlobalUIScaler.GetRelativeX(0.1f, position.width, GlobalUIScaler.GUIAnchor.Center), GlobalUIScaler.GetRelativeY(position.width + 100f, 0f, GlobalUIScaler.GUIAnchor.Center), position.width, position.height) : position, image);
		if (GUI.Button(new Rect(323f, 0f, 32f, 32f), "", "exitbutton"))
		{
			CnEvent.SendEvent(new CnEvent(11, 13));
		}
		GUI.Label(new Rect(17f, 15f, 62f, 62f), curNanoInfo.Icon);
		GUI.Label(new Rect(86f, 13f, 200f, 15f), curNanoInfo.Name, "TransparentLightBlue");
		GUI.Label(new Rect(86f, 48f, 100f, 15f), curNanoInfo.TypeName, "TransparentYellow");
		GUI.Label(new Rect(12f, 94f, 335f, 27f), curNanoInfo.Description, "TransparentBlue");
		GUI.Label(new Rect(18f, 139f, 35f, 35f), curNanoInfo.arrTuneInfo[0].texTuneIcon);
		GUI.Label(new Rect(50f, 143f, 200f, 15f), curNanoInfo.arrTuneInfo[0].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(50f, 158f, 150f, 12f), curNanoInfo.arrTuneInfo[0].strTuneType, "TransparentYellowSmall");
		GUI.Label(new Rect(20f, 180f, 317f, 25f), curNanoInfo.arrTuneInfo[0].strTuneDesc, "TransparentBlue");
		GUI.Label(new Rect(18f, 221f, 35f, 35f), curNanoInfo.arrTuneInfo[1].texTuneIcon);
		GUI.Label(new Rect(51f, 226f, 200f, 15f), curNanoInfo.arrTuneInfo[1].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(51f, 241f, 150f, 12f), curNanoInfo.arrTuneInfo[1].strTuneType, "TransparentYellowSmall");
		GUI.Label(new Rect(20f, 261f, 315f, 25f), curNanoInfo.arrTuneInfo[1].strTuneDesc, "TransparentBlue");
		GUI.Label(new Rect(18f, 304f, 35f, 35f), curNanoInfo.arrTuneInfo[2].texTuneIcon);
		GUI.Label(new Rect(51f, 309f, 200f, 15f), curNanoInfo.arrTuneInfo[2].strTuneName, "TransparentLightBlue");
		GUI.Label(new Rect(51f, 324f, 150f, 12f), curNanoInfo.arrTuneInfo[2].strTuneType, "TransparentYellowSmall");
		GUI.Label(new Rect(20f, 345f, 315f, 25f), curNanoInfo.arrTuneInfo[2].strTuneDesc, "TransparentBlue");
		GUIStyle gUIStyle = new GUIStyle("TransparentBlue");
		gUIStyle.alignment = TextAnchor.UpperRight;
		GUIStyle gUIStyle2 = new GUIStyle("TransparentBlue");
		gUIStyle2.alignment = TextAnchor.MiddleCenter;
		GUIStyle gUIStyle3 = new GUIStyle("TransparentBlue");
		gUIStyle.alignment = TextAnchor.UpperCenter;
		GUI.Label(new Rect(21f, 398f, 330f, 13f), TextManager.GetStr("TO GET THE MISSION FOR THIS NANO, YOU NEED"), gUIStyle3);
		switch (curNanoInfo.iNanoGroup)
		{
		case 0:
			GUI.Label(new Rect(15f, 418f, 110f, 13f), TextManager.GetStr("FUSION MATTER"), gUIStyle);
			// A negative ratio draws a zero-width bar. Below 1 the bar scales with the ratio
			// across 175 px, and at 1 or more it is drawn full.
			if (fFMRatio[0] < 0f)
			{
				GUI.DrawTexture(new Rect(138f, 420f, 0f, 9f), texGaugeFM);
			}
			else if (fFMRatio[0] < 1f)
			{
				GUI.DrawTexture(new Rect(138f, 420f, 175f * fFMRatio[0], 9f), texGaugeFM);
			}
			else
			{
				GUI.DrawTexture(new Rect(138f, 420f, 175f, 9f), texGaugeFM);
			}
			GUI.Label(new Rect(137f, 418f, 178f, 12f), strFMRatio[0], gUIStyle2);
			break;
		case 1:
			GUI.Label(new Rect(15f, 418f, 320f, 13f), "FIND THE RELATED MISSION", gUIStyle3);
			break;
		case 2:
			GUI.Label(new Rect(15f, 418f, 320f, 13f), "COMPLETE EVENT [???]", gUIStyle3);
			break;
		}
		// Here the skin is restored before EndGroup, the reverse of the order in DoNanoPopup.
		GUI.skin = skin;
		GUI.EndGroup();
	}

	/// <summary>
	/// Slot 0 sends an unequip request for the slot in curNanoInfo. Slots 1 to 3 send an equip
	/// request for that slot, converted to zero-based.
	/// </summary>
	private void EquipNano(int iSlotNum)
	{
		CnEvent cnEvent = new CnEvent(3, 2);
		if (iSlotNum == 0)
		{
			// A negative iSlotNum sends nothing and leaves the GUI enabled.
			if (curNanoInfo.iSlotNum >= 0)
			{
				sP_CL2FE_REQ_NANO_UNEQUIP sP_CL2FE_REQ_NANO_UNEQUIP = default(sP_CL2FE_REQ_NANO_UNEQUIP);
				sP_CL2FE_REQ_NANO_UNEQUIP.iNanoSlotNum = (short)curNanoInfo.iSlotNum;
				csSocketData csSocketData = new csSocketData();
				// The packet buffer is sized from the marshalled struct layout before the struct
				// is written at offset 0.
				csSocketData.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_UNEQUIP)), 318767118);
				csSocketData.SetStruct(sP_CL2FE_REQ_NANO_UNEQUIP, 0);
				cnEvent[0] = csSocketData;
				Logger.Log("sP_CL2FE_REQ_NANO_UNEQUIP");
				CnEvent.SendEvent(cnEvent);
				// Disables the popup until bGUIEnabled becomes true again. Within this class only
				// Awake sets it back to true.
				bGUIEnabled = false;
			}
			return;
		}
		sP_CL2FE_REQ_NANO_EQUIP sP_CL2FE_REQ_NANO_EQUIP = default(sP_CL2FE_REQ_NANO_EQUIP);
		sP_CL2FE_REQ_NANO_EQUIP.iNanoID = (short)curNanoInfo.iID;
		// Button numbers 1 to 3 become packet slot numbers 0 to 2.
		sP_CL2FE_REQ_NANO_EQUIP.iNanoSlotNum = (short)(iSlotNum - 1);
		csSocketData csSocketData2 = new csSocketData();
		csSocketData2.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_EQUIP)), 318767117);
		csSocketData2.SetStruct(sP_CL2FE_REQ_NANO_EQUIP, 0);
		cnEvent[0] = csSocketData2;
		Logger.Log("sP_CL2FE_REQ_NANO_EQUIP");
		CnEvent.SendEvent(cnEvent);
		bGUIEnabled = false;
	}

	/// <summary>
	/// Builds a tune request listing the inventory slots that hold the chosen tune's item, adding
	/// slots until their counts cover iTuneItemCnt.
	/// </summary>
	private void TuneNano(int iWhichTune)
	{
		SoundUtil.Playsound("Add_Attribute");
		sP_CL2FE_REQ_NANO_TUNE sP_CL2FE_REQ_NANO_TUNE = default(sP_CL2FE_REQ_NANO_TUNE);
		// Room for 10 slot indices. Entries that are not filled stay 0.
		sP_CL2FE_REQ_NANO_TUNE.aiNeedItemSlotNum = new int[10];
		sP_CL2FE_REQ_NANO_TUNE.iNanoID = (short)curNanoInfo.iID;
		sP_CL2FE_REQ_NANO_TUNE.iTuneID = (short)curNanoInfo.arrTuneInfo[iWhichTune].iTuneNum;
		int num = 0;
		int num2 = 0;
		CnEvent cnEvent = new CnEvent(5, 16, 7);
		cnEvent[0] = 1;
		cnEvent[1] = 0;
		cnEvent[2] = curNanoInfo.arrTuneInfo[iWhichTune].iTuneItem;
		cnEvent[3] = 7;
		CnEvent.SendEvent(cnEvent);
		int num3 = (int)cnEvent[0];
		while (num3 > -1)
		{
			cnEvent.Clear();
			cnEvent = new CnEvent(5, 16, 0);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = num3;
			CnEvent.SendEvent(cnEvent);
			OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent[0];
			if (oCSlotEntity == null)
			{
				num3 = -1;
				continue;
			}
			num += oCSlotEntity.Item.iItemOpt;
			sP_CL2FE_REQ_NANO_TUNE.aiNeedItemSlotNum[num2] = num3;
			num2++;
			// Stops once enough items are collected. For example, with 5 needed and stacks of 3
			// and 4, both slots are listed and the walk ends at 7.
			if (num >= curNanoInfo.arrTuneInfo[iWhichTune].iTuneItemCnt)
			{
				break;
			}
			cnEvent.Clear();
			cnEvent = new CnEvent(5, 16, 8);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			cnEvent[2] = curNanoInfo.arrTuneInfo[iWhichTune].iTuneItem;
			cnEvent[3] = 7;
			CnEvent.SendEvent(cnEvent);
			num3 = (int)cnEvent[0];
		}
		// The request is sent even if the walk found fewer items than required. The ACTIVATE
		// button that calls this is enabled only when fItemRatio for the tune is at least 1.
		cnEvent = new CnEvent(3, 2);
		csSocketData csSocketData = new csSocketData();
		csSocketData.InitPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_TUNE)), 318767120);
		csSocketData.SetStruct(sP_CL2FE_REQ_NANO_TUNE, 0);
		cnEvent[0] = csSocketData;
		Logger.Log("sP_CL2FE_REQ_NANO_TUNE");
		CnEvent.SendEvent(cnEvent);
		// Blocks further equip and tune clicks while this request is pending.
		bGUIEnabled = false;
	}
}
