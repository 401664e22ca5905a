/*
 * Draws an immediate-mode GUI panel with the player's avatar, three nano slots, a vehicle slot and
 * character stats. It uses one of two layouts, chosen by the inventory manager's InvenMode: the
 * nano-machine view or the clothes view. Start builds the layout rectangles and takes its label
 * styles from the inventory manager's skin. Update turns health and fusion matter into 0..1
 * ratios, and SetNanoInfo fills the per-slot arrays from the data tables. Each frame, OnGUI
 * centres the window and slides it in through ScrollWindow, then RenderClothe draws from that
 * cached state. ShowWindow restarts the slide and loads the backgrounds and class names, while
 * LateUpdate adjusts the avatar skin's back-weapon pose.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System;
using Models;

/// <summary>
/// Start overwrites many of the public Rect fields, so editor values for those fields are replaced
/// at runtime. The arrays with three entries are indexed by nano slot, 0 to 2.
/// </summary>
public class Panel_UserClothes : MonoBehaviour
{
	/// <summary>
	/// When true, OnGUI sets GUI.enabled to false, so the whole panel ignores input.
	/// </summary>
	public bool bSend;
	public GameObject mInventoryManager;
	public Texture barTexture;
	public Texture fmbarTexture;
	public Texture panelBackText;
	/// <summary>
	/// Loaded on first use by DrawBack and then kept.
	/// </summary>
	private Texture userBackText;
	public Texture userStText;
	public Texture nanowinText;
	public Texture vehiclewinText;
	public Texture backFillImage;
	public Texture backImage;
	public Texture backImage2;
	public Texture OneText;
	public Texture ManyText;
	public Texture DefenseText;
	public Texture HealthText;
	public Rect rectHealthLabel;
	public Texture GuideBoxText;
	public Texture DexIconText;
	public Texture MojojoIconText;
	public Texture BenIconText;
	public Texture EddIconText;
	public Texture ComIconText;
	public Texture infoHpBackText;
	/// <summary>
	/// Current HP over maximum HP, capped at 1 by Update and used to scale the HP bar width.
	/// </summary>
	private float character_hpValue;
	/// <summary>
	/// Fusion matter over its maximum, capped at 1 by Update and used to scale the second bar in
	/// the new inventory layout.
	/// </summary>
	private float character_fmValue;
	public Rect panelBack;
	public Rect userBack;
	public Rect UserClothesRect;
	public Rect nanoBarStart;
	public Rect nanoAtri;
	public Rect Vehicle;
	public Rect Vehiclewin;
	public Rect rectUserInfo;
	public Rect rectUserInfo2;
	public Rect rectGuide;
	public Rect rectLevel;
	public Rect rectLevel2;
	public Rect rectSt;
	public Rect rectHpBar;
	public Rect rectHpBar2;
	public Rect rectGuideBox;
	public Rect rectGuideName;
	public Rect rectGuideIcon;
	public Rect rectHpBarBack;
	public Rect rectHpBarBack2;
	public Rect rectHpBarName;
	public Rect rectHpString;
	public Rect rectOneIcon;
	public Rect rectManyIcon;
	public Rect rectDefenseIcon;
	public Rect rectOneLabel;
	public Rect rectManyLabel;
	public Rect rectDefenseLabel;
	public Rect rectLeftTurn;
	public Rect rectRightTurn;
	private InventoryManagerScript mInventoryManagerScript;
	public cnOwnAvatarStatus ownStatus;
	public cnAvatarStatus avStatus;
	/// <summary>
	/// Slide-in progress from 0 to 1. ShowWindow resets it to 0 and ScrollWindow advances it.
	/// </summary>
	private float fWindowScroll;
	/// <summary>
	/// Slide speed in progress per second. Start sets it to 1, so the slide takes about one second.
	/// </summary>
	public float fScrollFos;
	private GUIStyle infoStyle;
	private GUIStyle rightLable;
	private GUIStyle centerLable;
	private GUIStyle whitesmalllabel;
	private GUIStyle lightbluesmalllabel;
	private GUIStyle bluesmalllabel;
	private GUIStyle redsmalllabel;
	private GUIStyle yellowsmalllabel;
	private GUIStyle leftTurn;
	private GUIStyle rightTurn;
	private string strVehicleName;
	/// <summary>
	/// ShowWindow clears this flag and the LoadTexture coroutine sets it after its three loads
	/// finish.
	/// </summary>
	private bool bLoadTexture;
	private Rect rectGuideBox2;
	private Rect rectGuide2;
	private Rect rectGuideName2;
	private Rect rectGuideIcon2;
	private Rect rectClassBox;
	private Rect rectClassLabel;
	private Rect rectClassName;
	private Rect rectClassIcon;
	public bool bNanoTuningAnimation;
	public Rect vrect;
	public Rect vSlot;
	public Rect vButRect;
	/// <summary>
	/// Counts FreeAssets calls so that garbage collection runs only on every fifth call.
	/// </summary>
	public int openCount;
	/// <summary>
	/// Indexed by a slot's iNanoType value, so that value must be 0, 1 or 2 for DrawNanoType.
	/// </summary>
	public Texture[] nanoTypeText;
	/// <summary>
	/// Indexed by ownStatus.iGuide - 1 and filled in Start in the same order as GuideName, so guide
	/// values 1..5 pair each name with its icon.
	/// </summary>
	public Texture[] GuideIconText;
	public Texture[] ClassIconText;
	public Texture[] ClassIcon;
	public Rect ownuser;
	public Rect[] nano;
	public Rect[] nano2;
	public Rect[] nanowin;
	public Rect[] nanowin2;
	public Rect[] nanotype;
	public Rect[] nanotype2;
	public Rect vehicle;
	public Rect vehiclewin;
	public Rect nanoName;
	public Rect nanoSlotNum;
	public Rect nanoTypeRect;
	public Rect nanoSkillIcon;
	public Rect rectName;
	public Rect rectAccuracy;
	public Rect rectPower;
	public Rect rectDefense;
	public Rect rectDodge;
	public Rect rectAccuracyVal;
	public Rect rectPowerVal;
	public Rect rectDefenseVal;
	public Rect rectDodgeVal;
	/// <summary>
	/// Per-slot name, type text, stamina ratio, style number and skill icon, written by SetNanoInfo
	/// and read by DrawNanoWin and DrawNanoType.
	/// </summary>
	private string[] strNanoName;
	private string[] strNanoType;
	private float[] fNanoStminaRatio;
	private int[] iNanoType;
	private Texture[] texSkillIcon;
	private string[] GuideName;
	private string[] ClassName;
	public Camera cmNanoMachine;
	public Camera cmNanoTuningAnimation;

	/// <summary>
	/// Runs once, so GuideName is translated only once. Because each entry is replaced in place, a
	/// second pass would translate text that is already translated.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < GuideName.Length; i++)
		{
			GuideName[i] = TextManager.GetStr(GuideName[i]);
		}
		panelBack = new Rect(0f, 0f, 1036f, 653f);
		userBack = new Rect(0f, 0f, 1036f, 653f);
		ownuser = new Rect(0f, -50f, 500f, 564f);
		nanowin[0] = new Rect(24f, 215f, 126f, 69f);
		nanowin[1] = new Rect(335f, 175f, 126f, 69f);
		nanowin[2] = new Rect(348f, 350f, 126f, 69f);
		vehiclewin = new Rect(10f, 270f, 126f, 69f);
		nanowin2[0] = new Rect(27f, 440f, 126f, 69f);
		nanowin2[1] = new Rect(192f, 440f, 126f, 69f);
		nanowin2[2] = new Rect(357f, 440f, 126f, 69f);
		nano[0] = new Rect(45f, 110f, 128f, 128f);
		nano[1] = new Rect(355f, 69f, 128f, 128f);
		nano[2] = new Rect(368f, 244f, 128f, 128f);
		vehicle = new Rect(40f, 149f, 128f, 128f);
		nano2[0] = new Rect(43f, 328f, 128f, 128f);
		nano2[1] = new Rect(210f, 328f, 128f, 128f);
		nano2[2] = new Rect(380f, 328f, 128f, 128f);
		// These type badges are placed relative to their nano rects. For example, nano[0] at
		// (45,110) gives a badge at (79,180).
		nanotype[0] = new Rect(nano[0].x + 34f, nano[0].y + 70f, 59f, 61f);
		nanotype[1] = new Rect(nano[1].x + 34f, nano[1].y + 70f, 59f, 61f);
		nanotype[2] = new Rect(nano[2].x + 34f, nano[2].y + 70f, 59f, 61f);
		nanotype2[0] = new Rect(79f, 405f, 59f, 61f);
		nanotype2[1] = new Rect(246f, 405f, 59f, 61f);
		nanotype2[2] = new Rect(411f, 405f, 59f, 61f);
		nanoName = new Rect(5f, 33f, 100f, 14f);
		nanoBarStart = new Rect(7f, 59f, 104f, 4f);
		nanoAtri = new Rect(101f, 31f, 21f, 21f);
		nanoSlotNum = new Rect(5f, 18f, 48f, 9f);
		nanoTypeRect = new Rect(5f, 45f, 92f, 14f);
		nanoSkillIcon = new Rect(101f, 31f, 20f, 20f);
		rectUserInfo = new Rect(0f, 517f, 498f, 115f);
		rectUserInfo2 = new Rect(0f, 531f, 498f, 108f);
		rectName = new Rect(13f, 12f, 308f, 40f);
		rectLevel = new Rect(18f, 43f, 100f, 20f);
		rectLevel2 = new Rect(18f, 58f, 100f, 20f);
		rectSt = new Rect(333f, 10f, 140f, 80f);
		rectHpBar = new Rect(14f, 69f, 470f, 15f);
		rectHpBar2 = new Rect(14f, 77f, 310f, 8f);
		rectHpBarBack = new Rect(13f, 68f, 472f, 17f);
		rectHpBarBack2 = new Rect(13f, 76f, 312f, 10f);
		rectHpBarName = new Rect(17f, 66f, 200f, 20f);
		rectHpString = new Rect(17f, 66f, 450f, 20f);
		rectGuideBox = new Rect(350f, 7f, 139f, 57f);
		rectGuideBox2 = new Rect(350f, 7f, 139f, 46f);
		rectGuide = new Rect(360f, 16f, 100f, 20f);
		rectGuide2 = new Rect(360f, 16f, 100f, 20f);
		rectGuideName = new Rect(360f, 36f, 100f, 20f);
		rectGuideName2 = new Rect(360f, 35f, 100f, 20f);
		rectGuideIcon = new Rect(440f, 16f, 36f, 36f);
		rectGuideIcon2 = new Rect(440f, 14f, 36f, 33f);
		rectClassBox = new Rect(350f, 56f, 139f, 46f);
		rectClassLabel = new Rect(360f, 65f, 100f, 20f);
		rectClassName = new Rect(360f, 84f, 100f, 20f);
		rectClassIcon = new Rect(440f, 63f, 36f, 33f);
		rectOneIcon = new Rect(45f, 0f, 92f, 92f);
		rectManyIcon = new Rect(155f, 0f, 92f, 92f);
		rectDefenseIcon = new Rect(265f, 0f, 92f, 92f);
		rectOneLabel = new Rect(45f, 85f, 92f, 20f);
		rectManyLabel = new Rect(155f, 85f, 92f, 20f);
		rectDefenseLabel = new Rect(265f, 85f, 92f, 20f);
		rectHealthLabel = new Rect(375f, 85f, 92f, 20f);
		rectAccuracy = new Rect(1f, 3f, 70f, 15f);
		rectPower = new Rect(1f, 23f, 70f, 15f);
		rectDefense = new Rect(1f, 42f, 70f, 15f);
		rectDodge = new Rect(1f, 61f, 70f, 15f);
		rectAccuracyVal = new Rect(80f, 7f, 70f, 15f);
		rectPowerVal = new Rect(80f, 25f, 70f, 15f);
		rectDefenseVal = new Rect(80f, 45f, 70f, 15f);
		rectDodgeVal = new Rect(80f, 65f, 70f, 15f);
		rectLeftTurn = new Rect(120f, 440f, 43f, 78f);
		rectRightTurn = new Rect(340f, 440f, 43f, 78f);
		// Every label style below is fetched from the inventory manager's FFGuiSkin, so this
		// component needs that manager and its InventoryManagerScript to exist when Start runs.
		mInventoryManager = GlobalManager.GetManager(11);
		mInventoryManagerScript = (mInventoryManager.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript);
		infoStyle = mInventoryManagerScript.FFGuiSkin.GetStyle("userstback");
		rightLable = mInventoryManagerScript.FFGuiSkin.GetStyle("rightLabel");
		centerLable = mInventoryManagerScript.FFGuiSkin.GetStyle("centerLabel");
		whitesmalllabel = mInventoryManagerScript.FFGuiSkin.GetStyle("whitesmalllabel");
		lightbluesmalllabel = mInventoryManagerScript.FFGuiSkin.GetStyle("lightbluesmalllabel");
		bluesmalllabel = mInventoryManagerScript.FFGuiSkin.GetStyle("bluesmalllabel");
		redsmalllabel = mInventoryManagerScript.FFGuiSkin.GetStyle("redsmalllabel");
		yellowsmalllabel = mInventoryManagerScript.FFGuiSkin.GetStyle("yellowsmalllabel");
		leftTurn = mInventoryManagerScript.FFGuiSkin.GetStyle("leftturn");
		rightTurn = mInventoryManagerScript.FFGuiSkin.GetStyle("rightturn");
		// This order matches GuideName's order from the constructor, so one guide index selects
		// the matching name and icon.
		GuideIconText[0] = EddIconText;
		GuideIconText[1] = DexIconText;
		GuideIconText[2] = MojojoIconText;
		GuideIconText[3] = BenIconText;
		GuideIconText[4] = ComIconText;
		vrect = new Rect(0f, 375f, 167f, 52f);
		vSlot = new Rect(6f, 3f, 60f, 20f);
		vButRect = new Rect(25f, 431f, 100f, 25f);
		// A rate of 1 per second makes the slide in ScrollWindow last one second.
		fScrollFos = 1f;
	}

	private void Update()
	{
		// Ratios are recomputed every frame because the bars read them during OnGUI. For example,
		// 150/200 gives 0.75. Mathf.Min keeps an over-maximum value such as 250/200 from drawing a
		// bar longer than its frame.
		character_hpValue = Mathf.Min(1f, (float)mInventoryManagerScript.baseStatus.iCurHP / (float)mInventoryManagerScript.baseStatus.iMaxHP);
		character_fmValue = Mathf.Min(1f, (float)mInventoryManagerScript.ownstatus.iFusionMatter / (float)mInventoryManagerScript.ownstatus.iMaxFusionMatter);
	}

	/// <summary>
	/// Runs after animation each frame and is skipped in nano-machine mode. Each guard returns
	/// early, so nothing is changed until the player, its animation component, the owned avatar and
	/// its skin all exist.
	/// </summary>
	private void LateUpdate()
	{
		if (mInventoryManagerScript == null || mInventoryManagerScript.InvenMode == GUIMode.eGui_NanoMachine)
		{
			return;
		}
		Transform player = UserContainer.GetPlayer();
		if (player == null)
		{
			return;
		}
		cnAvatarAnimation cnAvatarAnimation = (player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation);
		if (cnAvatarAnimation == null)
		{
			return;
		}
		GameObject ownAvatar = mInventoryManagerScript.OwnAvatar;
		if (ownAvatar == null)
		{
			return;
		}
		cnAvatarStatus cnAvatarStatus = (ownAvatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		if (cnAvatarStatus == null || cnAvatarStatus.actorSkin == null)
		{
			return;
		}
		// With iVehicle equal to 4, the stored offset is applied. Otherwise the rest pose is
		// restored first and the offset is captured from that pose. Because of this order, the
		// stored offset comes from the most recent frame spent outside that state.
		if (cnAvatarAnimation.iVehicle == 4)
		{
			cnAvatarStatus.actorSkin.ApplyBackWeaponOffset();
		}
		else
		{
			cnAvatarStatus.actorSkin.RestoreWearRestPose();
			cnAvatarStatus.actorSkin.CaptureBackWeaponOffset();
		}
	}

	/// <summary>
	/// Coroutine version of ShowWindow's synchronous loads. Each texture is requested only while
	/// its field is null, and each request waits for the loader before the next one starts.
	/// </summary>
	private IEnumerator LoadTexture()
	{
		AssetLoader.ResultHolder resultHolder;
		if (backFillImage == null)
		{
			resultHolder = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("TutorialAssets/panelback.png", typeof(Texture), resultHolder);
			backFillImage = resultHolder.result as Texture;
		}
		if (backImage == null)
		{
			resultHolder = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("TutorialAssets/colthback.png", typeof(Texture), resultHolder);
			backImage = resultHolder.result as Texture;
		}
		if (backImage2 == null)
		{
			resultHolder = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("TutorialAssets/colthback2.png", typeof(Texture), resultHolder);
			backImage2 = resultHolder.result as Texture;
		}

		// Set only after all three requests have completed.
		bLoadTexture = true;
	}

	/// <summary>
	/// Allocates every per-slot array with exactly three entries and the icon arrays at their fixed
	/// sizes. Start later replaces many of these rect values.
	/// </summary>
	public Panel_UserClothes()
	{
		nanoTypeText = new Texture[3];
		GuideIconText = new Texture[5];
		ClassIconText = new Texture[4];
		ClassIcon = new Texture[3];
		ownuser = new Rect(10f, 0f, 700f, 500f);
		nano = new Rect[3];
		nano2 = new Rect[3];
		nanowin = new Rect[3];
		nanowin2 = new Rect[3];
		nanotype = new Rect[3];
		nanotype2 = new Rect[3];
		vehicle = new Rect(40f, 149f, 128f, 128f);
		vehiclewin = new Rect(20f, 260f, 126f, 69f);
		nanoName = new Rect(5f, 30f, 100f, 14f);
		nanoSlotNum = new Rect(5f, 22f, 48f, 9f);
		nanoTypeRect = new Rect(5f, 43f, 92f, 14f);
		nanoSkillIcon = new Rect(100f, 29f, 21f, 21f);
		rectName = new Rect(10f, 500f, 100f, 20f);
		rectAccuracy = new Rect(200f, 500f, 100f, 20f);
		rectPower = new Rect(200f, 525f, 100f, 20f);
		rectDefense = new Rect(200f, 550f, 100f, 20f);
		rectDodge = new Rect(200f, 575f, 100f, 20f);
		rectAccuracyVal = new Rect(200f, 500f, 100f, 20f);
		rectPowerVal = new Rect(200f, 525f, 100f, 20f);
		rectDefenseVal = new Rect(200f, 550f, 100f, 20f);
		rectDodgeVal = new Rect(200f, 575f, 100f, 20f);
		strNanoName = new string[3];
		strNanoType = new string[3];
		fNanoStminaRatio = new float[3];
		iNanoType = new int[3];
		texSkillIcon = new Texture[3];
		// Five entries, one per GuideIconText entry. Start translates them in place.
		GuideName = new string[5] { "EDD", "SELNORIX", "MOJO JOJO", "BEN TENNYSON", "COMPUTRESS" };
		// Empty strings mark the class names as not yet loaded, and ShowWindow tests ClassName[0]
		// against this.
		ClassName = new string[4] { "", "", "", "" };
		cmNanoMachine = new Camera();
		cmNanoTuningAnimation = new Camera();
	}

	/// <summary>
	/// Call this each time the panel opens. It resets the avatar's rotation so the turn controls
	/// start from the default facing, and sets the slide back to 0 so the panel animates in again.
	/// </summary>
	public void ShowWindow()
	{
		if (mInventoryManagerScript != null)
		{
			ownStatus = mInventoryManagerScript.ownstatus;
			avStatus = mInventoryManagerScript.status;
			if (mInventoryManagerScript.OwnAvatar != null)
			{
				mInventoryManagerScript.OwnAvatar.transform.rotation = Quaternion.identity;
			}
		}
		fWindowScroll = 0f;
		bLoadTexture = false;
		// These are blocking loads. Each runs only when its texture is still null, so later
		// openings reuse the loaded textures.
		if (backFillImage == null)
		{
			Logger.Log("ShowWindow");
			backFillImage = AssetLoader.Load("TutorialAssets/panelback.png", (typeof(Texture)), true, false, true) as Texture;
		}
		if (backImage == null)
		{
			backImage = AssetLoader.Load("TutorialAssets/colthback.png", (typeof(Texture)), true, false, true) as Texture;
		}
		if (backImage2 == null)
		{
			backImage2 = AssetLoader.Load("TutorialAssets/colthback2.png", (typeof(Texture)), true, false, true) as Texture;
		}
		// Class names are read from the tables once, using entries 1 to 4, each class entry's name
		// id, then the string entry. ClassName[i] holds class i+1, which matches the iClass - 1
		// indexing in DrawUserInfp.
		if (ClassName[0] == "")
		{
			for (int i = 0; i < 4; i++)
			{
				ClassTypeElement classTypeElement = (ClassTypeElement)TableContainer.GetTableData(37, 0, i + 1);
				StringTableElement stringTableElement = (StringTableElement)TableContainer.GetTableData(37, 2, classTypeElement.m_iClassName);
				ClassName[i] = stringTableElement.m_strName;
			}
		}

		// The nano-machine camera receives its avatar through SendMessage, using the target held
		// by the first NpcIconMode found in the scene.
		var pTarget = UnityEngine.Object.FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode;
		(cmNanoMachine as Component).SendMessage("SetAvatar", pTarget.pTarget);
	}

	/// <summary>
	/// Collection runs on calls 5, 10, 15 and so on, not on every close.
	/// </summary>
	public void FreeAssets()
	{
		openCount++;
		if (openCount % 5 == 0)
		{
			DongLoader.GabageCollect();
		}
	}

	/// <summary>
	/// Recomputes the window origin each frame so the panel stays centred if the screen size
	/// changes, then applies the slide-in offset.
	/// </summary>
	private void ScrollWindow()
	{
		int num = 0;
		// The horizontal offset is half the extra width. For example, a screen 200 px wider than
		// iWidth gives an offset of 100. A narrower screen keeps the offset at 0.
		if (Screen.width > InventoryManagerScript.iWidth)
		{
			num = (Screen.width - InventoryManagerScript.iWidth) / 2;
		}
		// A screen shorter than iHeight gives a negative value, which is clamped to 0 so the top
		// edge stays on screen.
		int num2 = (Screen.height - InventoryManagerScript.iHeight) / 2;
		if (num2 < 0)
		{
			num2 = 0;
		}
		panelBack = new Rect(num, num2, panelBack.width, panelBack.height);
		userBack = new Rect(num, num2, userBack.width, userBack.height);
		if ((double)fWindowScroll < 1.0)
		{
			fWindowScroll += Time.deltaTime * fScrollFos;
			if ((double)fWindowScroll > 1.0)
			{
				fWindowScroll = 1f;
			}
			// This is an ease-out offset factor. At progress 0 it is 1, and the window starts (num
			// + 475) px to the left, at x = -475. At 0.5 it is about 0.29, and at 1 it is 0, which
			// is the final position.
			float num3 = (float)(1.0 - Mathf.Sin((float)Math.PI / 2f * fWindowScroll));
			num -= (int)((float)(num + 475) * num3);
			// Input stays disabled for the rest of this frame's drawing until the slide finishes.
			GUI.enabled = false;
		}
		UserClothesRect = new Rect(num, num2, 512f, 649f);
	}

	/// <summary>
	/// Sets the UI scale, swaps in the inventory skin and restores the previous skin at the end, so
	/// other GUI code keeps its own skin.
	/// </summary>
	private void OnGUI()
	{
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		GUI.depth = 9;
		GUISkin skin = GUI.skin;
		GUI.skin = mInventoryManagerScript.FFGuiSkin;
		// The 1920x1440 backdrop is centred on the screen. The 585x653 panel image sits at the
		// left edge of a centred 1036x653 area.
		GUI.DrawTexture(new Rect((Screen.width - 1920) / 2, (Screen.height - 1440) / 2, 1920f, 1440f), backFillImage, ScaleMode.ScaleToFit);
		Rect position = new Rect((Screen.width - 1036) / 2, (Screen.height - 653) / 2, 585f, 653f);
		if (mInventoryManagerScript.InvenMode == GUIMode.eGui_NanoMachine)
		{
			GUI.DrawTexture(position, backImage2, ScaleMode.ScaleToFit);
		}
		else
		{
			GUI.DrawTexture(position, backImage, ScaleMode.ScaleToFit);
		}
		// If ShowWindow has not set the statuses, they are taken from the player's components, so
		// RenderClothe can read nano slots and guide or class values.
		if (ownStatus == null)
		{
			Transform player = UserContainer.GetPlayer();
			ownStatus = (player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		}
		if (avStatus == null)
		{
			Transform player2 = UserContainer.GetPlayer();
			avStatus = (player2.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		}
		ScrollWindow();
		// An open system popup disables the panel's controls while it is still drawn.
		if (cnSystemMessageManager.IsSysPopUp() || PopupControll.IsShowPopup())
		{
			GUI.enabled = false;
		}
		RenderClothe();
		GUI.skin = skin;
	}

	/// <summary>
	/// Draws the two backgrounds at depth 10, then sets depth 7 for what follows. The bool test
	/// uses Unity's object check, so a texture that failed to load or was destroyed is skipped.
	/// </summary>
	private void DrawBack()
	{
		GUI.depth = 10;
		GUI.DrawTexture(panelBack, panelBackText);
		if (userBackText == null)
		{
			userBackText = AssetLoader.Load("TutorialAssets/userequipback.png", (typeof(Texture)), true, false, true) as Texture;
		}
		if ((bool)userBackText)
		{
			GUI.DrawTexture(userBack, userBackText);
		}
		GUI.depth = 7;
	}

	/// <summary>
	/// The group makes every inner rect relative to the slot window.
	/// </summary>
	private void DrawNanoWin(Rect rect, int iIndex, bool empty)
	{
		GUI.BeginGroup(rect, nanowinText);
		if (!empty)
		{
			// The stamina bar is scaled from its full width. With the 104 px width set in Start
			// and a ratio of 0.5, it is 52 px long.
			Rect screenRect = nanoBarStart;
			screenRect.width *= fNanoStminaRatio[iIndex];
			GUI.DrawTexture(screenRect, barTexture);
			string text = string.Format("nano {0}", iIndex + 1);
			GUI.Label(nanoSlotNum, text, whitesmalllabel);
			GUI.Label(nanoName, strNanoName[iIndex], lightbluesmalllabel);
			// The style number picks the type label's colour: 0 blue, 1 red, 2 yellow. Any other
			// value draws no type label.
			if (iNanoType[iIndex] == 0)
			{
				GUI.Label(nanoTypeRect, strNanoType[iIndex], bluesmalllabel);
			}
			else if (iNanoType[iIndex] == 1)
			{
				GUI.Label(nanoTypeRect, strNanoType[iIndex], redsmalllabel);
			}
			else if (iNanoType[iIndex] == 2)
			{
				GUI.Label(nanoTypeRect, strNanoType[iIndex], yellowsmalllabel);
			}
			if (texSkillIcon[iIndex] != null)
			{
				GUI.DrawTexture(nanoSkillIcon, texSkillIcon[iIndex]);
			}
		}
		else
		{
			GUI.Label(nanoName, TextManager.GetStr("EMPTY"), lightbluesmalllabel);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Draws the vehicle slot. When empty is false, it passes strVehicleName through
	/// TextManager.GetStr.
	/// </summary>
	private void DrawVehicle(bool empty)
	{
		GUI.BeginGroup(vrect, vehiclewinText);
		GUI.Label(vSlot, TextManager.GetStr("vehicle"), whitesmalllabel);
		// The name line is built from the nano slot-number rect. With Start's values (5,18,48,9),
		// it becomes (5,24,158,9).
		Rect rect = nanoSlotNum;
		rect.width += 110f;
		rect.y += 6f;
		if (!empty)
		{
			GUI.Label(rect, TextManager.GetStr(strVehicleName), lightbluesmalllabel);
		}
		else
		{
			GUI.Label(rect, TextManager.GetStr("EMPTY"), lightbluesmalllabel);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Fills the whole group with the texture for the slot's style number. An empty slot draws
	/// nothing.
	/// </summary>
	private void DrawNanoType(Rect rect, int iIndex, bool empty)
	{
		GUI.BeginGroup(rect);
		if (!empty)
		{
			GUI.DrawTexture(new Rect(0f, 0f, rect.width, rect.height), nanoTypeText[iNanoType[iIndex]]);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Draws one of two info layouts, selected by localized.newInv. The caller's GUI.color is saved
	/// here and restored at the end.
	/// </summary>
	private void DrawUserInfp()
	{
		Color color = GUI.color;
		if (localized.newInv.Equals(eNewInv.NEWINV_ON))
		{
			GUI.BeginGroup(rectUserInfo, infoStyle);
			GUI.color = new Color(0.8f, 1f, 1f);
			string text = mInventoryManagerScript.status.szFirstName + " ";
			text += mInventoryManagerScript.status.szLastName;
			GUIStyle gUIStyle = new GUIStyle(GUI.skin.GetStyle("label"));
			gUIStyle.alignment = TextAnchor.UpperLeft;
			GUI.Label(rectName, text, gUIStyle);
			// GUILayout areas use local coordinates inside the group, the same way the plain GUI
			// calls in this group do.
			GUILayout.BeginArea(rectLevel);
			GUILayout.BeginHorizontal();
			Color color2 = GUI.color;
			GUI.color = Color.yellow;
			GUILayout.Label(TextManager.GetStr("LEVEL") + " : ", mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
			GUILayout.Label(mInventoryManagerScript.baseStatus.iLevel.ToString(), mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
			GUI.color = color2;
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.color = Color.white;
			GUI.DrawTexture(rectHpBarBack, infoHpBackText);
			Rect screenRect = rectHpBar;
			screenRect.width *= character_hpValue;
			GUI.DrawTexture(screenRect, barTexture);
			// Two copies of the small white style are made. The white one is drawn over the whole
			// bar, and a black copy is clipped to the filled width, so the numbers read dark over
			// the filled part and light over the empty part.
			GUIStyle gUIStyle2 = new GUIStyle(whitesmalllabel);
			GUIStyle gUIStyle3 = new GUIStyle(gUIStyle2);
			gUIStyle3.normal.textColor = Color.black;
			// For example, with rectHpBar at x 14, width 470 and a ratio of 0.5, the clip region
			// starts at 14 and is 235 px wide.
			float fillX = rectHpBar.x;
			float fillW = rectHpBar.width * character_hpValue;
			string text2 = mInventoryManagerScript.baseStatus.iCurHP.ToString() + "/" + mInventoryManagerScript.baseStatus.iMaxHP.ToString();
			gUIStyle2.alignment = TextAnchor.MiddleLeft;
			GUI.Label(rectHpBarName, "health", gUIStyle2);
			gUIStyle2.alignment = TextAnchor.MiddleRight;
			gUIStyle3.alignment = TextAnchor.MiddleRight;
			GUI.Label(rectHpString, text2, gUIStyle2);
			DrawFillClippedLabel(rectHpString, text2, gUIStyle3, fillX, fillW);
			// The fusion matter row repeats the HP row 22 px lower, with its own ratio and bar
			// texture.
			Rect screenRect2 = new Rect(rectHpBarBack);
			screenRect2.y += 22f;
			GUI.DrawTexture(screenRect2, infoHpBackText);
			Rect position = new Rect(rectHpBar);
			position.y += 22f;
			screenRect = position;
			screenRect.width *= character_fmValue;
			GUI.DrawTexture(screenRect, fmbarTexture);
			Rect position2 = new Rect(rectHpBarName);
			position2.y += 22f;
			gUIStyle2.alignment = TextAnchor.MiddleLeft;
			GUI.Label(position2, "fusion matter", gUIStyle2);
			Rect position3 = new Rect(rectHpString);
			position3.y += 22f;
			gUIStyle2.alignment = TextAnchor.MiddleRight;
			string text3 = mInventoryManagerScript.ownstatus.iFusionMatter.ToString() + "/" + mInventoryManagerScript.ownstatus.iMaxFusionMatter.ToString();
			GUI.Label(position3, text3, gUIStyle2);
			DrawFillClippedLabel(position3, text3, gUIStyle3, rectHpBar.x, rectHpBar.width * character_fmValue);
			GUI.DrawTexture(rectGuideBox, GuideBoxText);
			GUI.Label(rectGuide, TextManager.GetStr("GUIDE") + ":", lightbluesmalllabel);
			GUI.color = new Color(0.8f, 1f, 1f);
			// iGuide is 1-based, so values 1 to 5 map to GuideName and GuideIconText indices 0 to
			// 4.
			GUI.Label(rectGuideName, GuideName[ownStatus.iGuide - 1], lightbluesmalllabel);
			GUI.color = Color.white;
			GUI.DrawTexture(rectGuideIcon, GuideIconText[ownStatus.iGuide - 1]);
		}
		else if (localized.newInv.Equals(eNewInv.NEWINV_OFF))
		{
			// This layout shows a thinner HP bar without numbers and no fusion matter row, and it
			// adds a class box.
			GUI.BeginGroup(rectUserInfo2, infoStyle);
			GUI.color = new Color(0.8f, 1f, 1f);
			string text4 = mInventoryManagerScript.status.szFirstName + " ";
			text4 += mInventoryManagerScript.status.szLastName;
			GUIStyle gUIStyle4 = new GUIStyle(GUI.skin.GetStyle("label"));
			gUIStyle4.alignment = TextAnchor.UpperLeft;
			GUI.Label(rectName, text4, gUIStyle4);
			GUILayout.BeginArea(rectLevel2);
			GUILayout.BeginHorizontal();
			GUILayout.Label(TextManager.GetStr("LEVEL") + " : ", mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
			GUILayout.Label(mInventoryManagerScript.baseStatus.iLevel.ToString(), mInventoryManagerScript.FFGuiSkin.GetStyle("label"));
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.color = Color.white;
			GUI.DrawTexture(rectHpBarBack2, infoHpBackText);
			Rect screenRect3 = rectHpBar2;
			screenRect3.width *= character_hpValue;
			GUI.DrawTexture(screenRect3, barTexture);
			GUI.DrawTexture(rectGuideBox2, GuideBoxText);
			GUI.Label(rectGuide2, TextManager.GetStr("GUIDE") + ":", lightbluesmalllabel);
			GUI.color = new Color(0.8f, 1f, 1f);
			GUI.Label(rectGuideName2, GuideName[ownStatus.iGuide - 1], lightbluesmalllabel);
			GUI.color = Color.white;
			GUI.DrawTexture(rectGuideIcon2, GuideIconText[ownStatus.iGuide - 1]);
			GUI.DrawTexture(rectClassBox, GuideBoxText);
			GUI.Label(rectClassLabel, TextManager.GetStr("CLASS") + ":", lightbluesmalllabel);
			GUI.color = new Color(0.8f, 1f, 1f);
			// iClass is 1-based, so values 1 to 4 map to ClassName and ClassIconText indices 0 to
			// 3.
			GUI.Label(rectClassName, ClassName[avStatus.iClass - 1], lightbluesmalllabel);
			GUI.color = Color.white;
			GUI.DrawTexture(rectClassIcon, ClassIconText[avStatus.iClass - 1]);
		}
		GUI.color = color;
		GUI.EndGroup();
	}

	/// <summary>
	/// Clips a label to the horizontal span [fillX, fillX + fillW] while keeping the text where the
	/// unclipped label sits. For example, with labelRect.x 17 and fillX 14, the label goes at x 3
	/// inside the group, which is absolute x 17. A zero or negative fill draws nothing.
	/// </summary>
	private void DrawFillClippedLabel(Rect labelRect, string text, GUIStyle style, float fillX, float fillW)
	{
		if (!(fillW <= 0f))
		{
			GUI.BeginGroup(new Rect(fillX, labelRect.y, fillW, labelRect.height));
			GUI.Label(new Rect(labelRect.x - fillX, 0f, labelRect.width, labelRect.height), text, style);
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Draws the icons and values for the four attribute ratings, with the values read from
	/// status.CurAttrib.
	/// </summary>
	private void DrawStatCircles()
	{
		GUIStyle gUIStyle = new GUIStyle(GUI.skin.GetStyle("label"));
		gUIStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(rectOneIcon, OneText);
		GUI.Label(rectManyIcon, ManyText);
		GUI.Label(rectDefenseIcon, DefenseText);
		// The health icon is loaded on first use and drawn at its native size, centred on
		// (421,46). A 92x92 texture therefore starts at (375,0), which lines up with
		// rectHealthLabel's x of 375.
		if (HealthText == null)
		{
			HealthText = AssetLoader.LoadCustom("FFRGui/Common/chr_health.png", (typeof(Texture)),true,true) as Texture;
		}
		if (HealthText != null)
		{
			float width = HealthText.width;
			float height = HealthText.height;
			GUI.DrawTexture(new Rect(421f - width * 0.5f, 46f - height * 0.5f, width, height), HealthText);
		}
		Color color = GUI.color;
		GUI.color = new Color(0.8f, 1f, 1f);
		GUI.Label(rectOneLabel, mInventoryManagerScript.status.CurAttrib.iPointRat.ToString(), gUIStyle);
		GUI.Label(rectManyLabel, mInventoryManagerScript.status.CurAttrib.iGroupRat.ToString(), gUIStyle);
		GUI.Label(rectDefenseLabel, mInventoryManagerScript.status.CurAttrib.iDefenseRat.ToString(), gUIStyle);
		GUI.Label(rectHealthLabel, mInventoryManagerScript.status.CurAttrib.iHealthRat.ToString(), gUIStyle);
		GUI.color = color;
	}

	/// <summary>
	/// Draws inside UserClothesRect, so every rect below is relative to the sliding window. The
	/// draw order sets the layering: the nano type badges and info box go over the rendered models.
	/// </summary>
	private void RenderClothe()
	{
		GUI.BeginGroup(UserClothesRect);
		Transform player = UserContainer.GetPlayer();
		cnAvatarAnimation cnAvatarAnimation = (player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation);
		if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine)
		{
			Rect ownerRect = ownuser;
			// The avatar preview is moved down by 100 px when iVehicle is 1 or 2, and by 120 px
			// when it is 4.
			if (cnAvatarAnimation.iVehicle == 1 || cnAvatarAnimation.iVehicle == 2)
			{
				ownerRect.y += 100f;
			}
			else if (cnAvatarAnimation.iVehicle == 4)
			{
				ownerRect.y += 120f;
			}
			mInventoryManagerScript.RenderCharactor(ownerRect);
		}
		// A slot holds a nano when its iNanoSlot value is above 0. Otherwise its window shows the
		// empty label. The mode chooses between the lower row (nanowin2) and the spread layout
		// (nanowin).
		for (int i = 0; i < 3; i++)
		{
			if (mInventoryManagerScript.InvenMode == GUIMode.eGui_NanoMachine)
			{
				if (ownStatus.iNanoSlot[i] > 0)
				{
					DrawNanoWin(nanowin2[i], i, false);
				}
				else
				{
					DrawNanoWin(nanowin2[i], i, true);
				}
			}
			else if (ownStatus.iNanoSlot[i] > 0)
			{
				DrawNanoWin(nanowin[i], i, false);
			}
			else
			{
				DrawNanoWin(nanowin[i], i, true);
			}
		}
		cnAvatarThirdPersonMove cnAvatarThirdPersonMove = (player.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove);
		cnOwnAvatarStatus cnOwnAvatarStatus = (player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		// Any iVehicle value above 0 counts as mounted. This decides both the button text and
		// which request is sent.
		bool flag = cnAvatarAnimation.iVehicle > 0;
		if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine)
		{
			DrawVehicle(strVehicleName == null);
		}
		bool flag2 = GameCondition.IsEventCondition(eCondition.eC_Combat) ? true : false;
		string text = flag ? "HOP OFF" : "HOP ON";
		bool flag3 = GUI.enabled;
		// The mount button is usable only if input was already enabled, no combat condition is
		// active, a vehicle is equipped, bInsMap is false and no special animation is playing.
		GUI.enabled = flag3 && (!flag2 && strVehicleName != null && !cnOwnAvatarStatus.bInsMap && !cnAvatarAnimation.IsSpecialAnimation());
		if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine && strVehicleName != null && GUI.Button(vButRect, text))
		{
			// Focus is moved out before a request is sent. When the cooldown check blocks
			// mounting, no packet is sent and the focus change is undone.
			cnSystemMessageManager.SetFocusOUt(true);
			if (flag)
			{
				sP_CL2FE_REQ_PC_VEHICLE_OFF data = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);
				// The packet bodies are default structs, so only the message id and size carry the
				// request.
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_OFF)), 318767264, data);
			}
			else if (!GameCondition.IsCoolTime(10))
			{
				sP_CL2FE_REQ_PC_VEHICLE_ON data2 = default(sP_CL2FE_REQ_PC_VEHICLE_ON);
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_ON)), 318767263, data2);
			}
			else
			{
				cnSystemMessageManager.SetFocusOUt(false);
			}
		}
		// Input is put back to its earlier state after the mount button, so the later controls are
		// not affected by the state it set.
		GUI.enabled = flag3;
		if (mInventoryManagerScript.InvenMode == GUIMode.eGui_NanoMachine)
		{
			// In nano-machine mode, the nano camera view is drawn first and the nano models over
			// it. The tuning-animation camera is added only while bNanoTuningAnimation is set.
			AvatarUtil.DrawCamera(new Rect(0f, 0f, 500f, 300f), cmNanoMachine, GlobalUIScaler.GUIAnchor.Center);
			mInventoryManagerScript.RenderNanoMachine(nano2[0], nano2[1], nano2[2]);
			if (bNanoTuningAnimation)
			{
				AvatarUtil.DrawCamera(new Rect(0f, 0f, 500f, 330f), cmNanoTuningAnimation, GlobalUIScaler.GUIAnchor.Center);
			}
		}
		else
		{
			mInventoryManagerScript.RenderClothes(nano[0], nano[1], nano[2]);
			DrawStatCircles();
		}
		for (int j = 0; j < 3; j++)
		{
			if (mInventoryManagerScript.InvenMode == GUIMode.eGui_NanoMachine)
			{
				if (ownStatus.iNanoSlot[j] > 0)
				{
					DrawNanoType(nanotype2[j], j, false);
				}
				else
				{
					DrawNanoType(nanotype2[j], j, true);
				}
			}
			else if (ownStatus.iNanoSlot[j] > 0)
			{
				DrawNanoType(nanotype[j], j, false);
			}
			else
			{
				DrawNanoType(nanotype[j], j, true);
			}
		}
		DrawUserInfp();
		if (mInventoryManagerScript.InvenMode != GUIMode.eGui_NanoMachine)
		{
			// Each repeat button turns the avatar 1 degree about Y on every GUI event that reports
			// it held. The button at rectLeftTurn gives +1 and the one at rectRightTurn gives -1.
			if (GUI.RepeatButton(rectLeftTurn, "", rightTurn))
			{
				mInventoryManagerScript.OwnAvatar.transform.Rotate(0f, 1f, 0f);
			}
			if (GUI.RepeatButton(rectRightTurn, "", leftTurn))
			{
				mInventoryManagerScript.OwnAvatar.transform.Rotate(0f, -1f, 0f);
			}
			// A left-button drag over the avatar area, but not over the turn buttons and not while
			// an item is being dragged, turns the avatar by the horizontal mouse movement. For
			// example, 10 px to the right turns it -10 degrees.
			if (GUI.enabled && Event.current.type == EventType.MouseDrag && Event.current.button == 0 && mInventoryManagerScript.OwnAvatar != null && mInventoryManagerScript.mActiveDragItem == null && ownuser.Contains(Event.current.mousePosition) && !rectLeftTurn.Contains(Event.current.mousePosition) && !rectRightTurn.Contains(Event.current.mousePosition))
			{
				mInventoryManagerScript.OwnAvatar.transform.Rotate(0f, 0f - Event.current.delta.x, 0f);
				// The drag event is consumed here, so the drop target drawn below does not also
				// receive it.
				Event.current.Use();
			}
		}
		InventoryManagerScript inventoryManagerScript = mInventoryManagerScript;
		// The drop area covers the central 60% of the window. With a 512x649 window, it is (102.4,
		// 129.8, 307.2, 389.4).
		Rect position = new Rect(UserClothesRect.width * 0.2f, UserClothesRect.height * 0.2f, UserClothesRect.width * 0.6f, UserClothesRect.height * 0.6f);
		inventoryManagerScript.DragButton(position, new GUIContent(""), null, new PlayerInventoryItem(0, 4, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false), false, true, InventoryManagerScript.sItemType.eItemType_Head, false, false);
		GUI.EndGroup();
	}

	/// <summary>
	/// Rebuilds the cached per-slot data and vehicle name from the player's components and the data
	/// tables. Call it after nano slots or equipment change so the next draw shows the new values.
	/// </summary>
	public void SetNanoInfo()
	{
		Transform player = UserContainer.GetPlayer();
		ownStatus = (player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		cnAvatarStatus cnAvatarStatus = (player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		cnAvatarAnimation cnAvatarAnimation = (player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation);
		for (int i = 0; i < 3; i++)
		{
			// The skill icon is cleared before any checks, so a skipped slot or a slot with no
			// skill shows no old icon.
			texSkillIcon[i] = null;
			// Only slot values from 1 to 41 are looked up. Values of 0 or below are drawn as empty
			// slots by RenderClothe.
			if (ownStatus.iNanoSlot[i] <= 0 || ownStatus.iNanoSlot[i] >= 42)
			{
				continue;
			}
			NanoElement nanoElement = (NanoElement)TableContainer.GetTableData(9, 0, ownStatus.iNanoSlot[i]);
			StringTableElement stringTableElement = (StringTableElement)TableContainer.GetTableData(9, 1, nanoElement.m_iNanoName);
			int iNanoBattery = nanoElement.m_iNanoBattery1;
			// The nano bank is indexed by the nano id stored in the slot, not by the slot number.
			sNano sNano = ownStatus.aNanoBank[ownStatus.iNanoSlot[i]];
			// Stamina over battery capacity, capped at 1. For example, 75 stamina with a battery
			// of 150 gives a half-length bar.
			fNanoStminaRatio[i] = Mathf.Min(1f, (float)sNano.iStamina / (float)iNanoBattery);
			strNanoName[i] = stringTableElement.m_strName;
			strNanoType[i] = stringTableElement.m_strComment1;
			iNanoType[i] = nanoElement.m_iStyle;
			SkillElement skillElement = (SkillElement)TableContainer.GetTableData(12, 0, sNano.iSkillID);
			// The icon is set only when the skill table returns an entry for the nano's skill id.
			if (skillElement != null)
			{
				IconElement iconElement = (IconElement)TableContainer.GetTableData(12, 2, skillElement.m_iIcon);
				texSkillIcon[i] = AvatarUtil.GetIconTexture(iconElement, 0);
			}
		}
		// Equip slot 8 decides strVehicleName. A null value makes DrawVehicle show the empty label
		// and hides the mount button.
		if (cnAvatarStatus.iEquipSlot[8] > 0)
		{
			ItemElement itemElement = (ItemElement)TableContainer.GetTableData(26, 0, cnAvatarStatus.iEquipSlot[8]);
			StringTableElement stringTableElement2 = (StringTableElement)TableContainer.GetTableData(26, 1, itemElement.m_iItemName);
			strVehicleName = stringTableElement2.m_strName;
		}
		else
		{
			strVehicleName = null;
		}
	}
}
