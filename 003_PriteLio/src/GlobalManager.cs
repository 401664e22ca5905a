/*
 * Creates or finds the game's manager objects in a fixed order when the scene wakes, and routes
 * numbered events between them. For each manager, Awake stores its GameObject in GameManagers and
 * its ReceiveEvent delegate in arrayCallFunc under the same slot number that ManagersDict gives
 * its script name. ReceiveEvent handles manager number 18 itself and forwards every other number
 * to the delegate in that slot. Coroutines retry loading cached data and GUI elements once a
 * second until they succeed. Private handlers pass login, launch type, focus and JSON data on to
 * the login mode, editors, voice manager or a local NPC; all of them expect Awake to have filled
 * the slots first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using UnityEngine;

public partial class GlobalManager : MonoBehaviour
{
	/// <summary>
	/// The first three values match the case numbers 0 to 2 that ReceiveEvent handles for manager
	/// 18.
	/// </summary>
	public enum FuncType
	{
		GetManager,
		LoadAssets,
		SetSkinFont,
		Max
	}

	/// <summary>
	/// Signature shared by each manager's ReceiveEvent, so any of them can sit in arrayCallFunc.
	/// </summary>
	public delegate void ManagerCallFunc(CnEvent myevent);

	/// <summary>
	/// Prefabs that Awake instantiates only when no scene object with the manager's name is found.
	/// </summary>
	public GameObject TableManager;

	public GameObject NpcManager;

	public GameObject UserManager;

	public GameObject BusManager;

	public GameObject ShinyManager;

	public GameObject BulletManager;

	public GameObject NetworkManager;

	public GameObject MainFrame;

	public GameObject WorldDataManager;

	public GameObject SystemMessageManager;

	public GameObject DongLoaderManager;

	public GameObject AssetLoaderManager;

	public GameObject MusicManager;

	public GameObject SwordTrailManager;

	public GameObject InvManager;

	public GameObject MissionManager;

	public GameObject GroupManager;

	public GameObject BuddyManager;

	public GameObject EmailManager;

	public GameObject FontLocalManager;

	/// <summary>
	/// Filled by Awake from the found or instantiated bus, user and network managers.
	/// </summary>
	private cnBusContainer busContainer;

	private UserContainer userContainer;

	private cnNetworkManager networkmanager;

	public GameObject CustomGUIObject;

	public DiscordStatusUpdater DiscordStatusUpdater;

	/// <summary>
	/// Passed as argument 0 of the event that Awake sends at its end, after every manager is
	/// registered.
	/// </summary>
	public int iStartGameMode = 1;

	public static string OwnName = "GlobalManager";

	/// <summary>
	/// Changed by the login handlers: SetTEGid sets 1, SetAuthid adds 1, NotCookie sets 3, DoAuth
	/// adds 4. For example, SetTEGid, then SetAuthid, then DoAuth leaves 6.
	/// </summary>
	public static int iWebLogin;

	/// <summary>
	/// Read by the static GetManager(int); it is null until Awake runs.
	/// </summary>
	private static GlobalManager ms_GlobalManager;

	/// <summary>
	/// Set by LauncherType; 3 opens the map editor and 4 opens the effect editor.
	/// </summary>
	public static int iLaunchType = 1;

	public static int iLaunchVersion = 1;
	
	public GCWatcher GCWatcher;
	
	/// <summary>
	/// Indexed by the slot numbers in ManagersDict. Awake never fills slot 0, and slot 16 gets a
	/// GameObject but no delegate.
	/// </summary>
	private GameObject[] GameManagers = new GameObject[17];

	/// <summary>
	/// Same indices as GameManagers. Slots 0 and 16 stay null after Awake.
	/// </summary>
	private ManagerCallFunc[] arrayCallFunc = new ManagerCallFunc[17];
	
	private bool _currentFocusState = true;
	
	/// <summary>
	/// Maps a manager's script name to its slot. GetManager(string) returns -1 for any name not
	/// listed here.
	/// </summary>
	private static Dictionary<string, int> ManagersDict = new Dictionary<string, int>
	{
		{ "TableContainer", 1 },
		{ "GameFrame", 2 },
		{ "cnNetworkManager", 3 },
		{ "NpcContainer", 4 },
		{ "UserContainer", 5 },
		{ "cnBusContainer", 6 },
		{ "cnShinyContainer", 7 },
		{ "BulletContainer", 8 },
		{ "WorldDataContainer", 9 },
		{ "cnSystemMessageManager", 10 },
		{ "InventoryManagerScript", 11 },
		{ "cnMissionManager", 12 },
		{ "cnGroupManager", 13 },
		{ "cnBuddySystemManager", 14 },
		{ "cnEmailSystemManager", 15 },
		{ "FontLocalManager", 16 }
	};

	/// <summary>
	/// Holds the same object as ms_GlobalManager and is returned by Instance().
	/// </summary>
	private static GlobalManager instance;

	/// <summary>Manager slots (and, for the chat, the main game's mode slot) by name.</summary>
	public enum STATE
	{
		/// <summary>
		/// Two names share value 5, the UserContainer slot, so converting 5 back to a name can give
		/// either one.
		/// </summary>
		TABLEMANAGER = 1,
		AVATARMANAGER = 5,
		CHATMANAGER = 5,
		INVENTORYMANAGER = 11,
	}

	/// <summary>Manager slots by the names cnMainGame and cnOptionMode use.</summary>
	public static class ScriptType
	{
		/// <summary>
		/// Slot 14 is where Awake registers cnBuddySystemManager.
		/// </summary>
		public const int BuddySystemManager = 14;
	}

	public static class ManagerType
	{
		/// <summary>
		/// Slot 11 is the InventoryManagerScript slot, which TryLoadCachedElements reads.
		/// </summary>
		public const int InventoryManager = 11;
		public const int Buddy = 14;
	}

	/// <summary>Functions by name: WorldDataContainer's area name of a dong cell, UserContainer's own avatar.</summary>
	public enum GlobalFuncType
	{
		GetAreaName = 5,
		GetOwnAvatar = 10,
	}

	/// <summary>The hub's scene steps, as cnMainGame waits on them.</summary>
	public enum EnumMode
	{
		/// <summary>
		/// Case 3 of ReceiveEvent returns GeneratePanel, which is 1.
		/// </summary>
		Default,
		GeneratePanel,
	}

	/// <summary>
	/// Used together with _currentFocusState to ignore a repeat of the same focus state within 0.2
	/// seconds.
	/// </summary>
	private float _lastFocusChangeTime = 0f;

	/// <summary>
	/// Tries once a second to load the shared data text and store it in Cached.XDTDataContent.
	/// Exceptions are logged and the load is tried again, with no limit on retries. After the loop,
	/// the text is parsed into Cached.NanoTable.
	/// </summary>
	private IEnumerator TryLoadCachedEssentials()
	{
		int _loadedEssentials = 0;
		TextAsset xdtDataTxt = null;
		while (_loadedEssentials <= 0)
		{
			try
			{
				xdtDataTxt = AssetLoader.Load(
					CustomResourceHandler.GetResourcePath("FFRShared/xdtdatas.txt"),
						typeof(TextAsset), false, false, true) as TextAsset;
				if (xdtDataTxt != null)
				{
					Cached.XDTDataContent = xdtDataTxt.text;
					_loadedEssentials++;
				}
			} 
			catch (Exception e)
			{
				Logger.LogError("TryLoadCachedEssentials: " + e);
			}
			// The wait also runs after a successful load, so parsing starts one second after the
			// text arrives.
			yield return new WaitForSeconds(1f);
		}
		Cached.NanoTable = JsonMapper.ToObject(Cached.XDTDataContent);
		xdtDataTxt = null;
		Logger.LogWarning("XDT DATA JSON LOADED!!" + Cached.XDTDataContent);
		yield return null;
	}
	
	/// <summary>
	/// Retries once a second until the inventory manager in slot 11 exists and the hover texture
	/// loads. Until then, a null manager throws inside the try and is retried. After success,
	/// Cached.BundlesReady becomes true.
	/// </summary>
	private IEnumerator TryLoadCachedElements()
	{
		bool isBundleLoaded = false;
		while (!isBundleLoaded)
		{
			try
			{
				InventoryManagerScript _manager = (InventoryManagerScript)
					GetManager(11)?.GetComponent(typeof(InventoryManagerScript));
				
				GUIStyle slotHoverStyle = new 
					GUIStyle(_manager.FFGuiSkin.GetStyle("slotbox"));
				
				Texture2D rarityNormalHover = AssetLoader.Load(
					CustomResourceHandler.GetResourcePath(
						"FFRGui/SlotRarity/Rarity_normal_h.png"),
							typeof(Texture2D), true, false, true) as Texture2D;
						
				// The texture is assigned before the null check. If it is null, this style is
				// dropped and a new one is built on the next pass.
				slotHoverStyle.hover.background = rarityNormalHover;
				
				if (rarityNormalHover != null)
				{
					Cached.InventoryManagerScript = _manager;
					
					// All four keys refer to the same GUIStyle object, so a change made through
					// one key affects the other three.
					ElementHandler.SafeDictAdd(Cached.GUIStyles, "FFSLOT_0", slotHoverStyle);
					ElementHandler.SafeDictAdd(Cached.GUIStyles, "FFSLOT_1", slotHoverStyle);
					ElementHandler.SafeDictAdd(Cached.GUIStyles, "FFSLOT_2", slotHoverStyle);
					ElementHandler.SafeDictAdd(Cached.GUIStyles, "FFSLOT_3", slotHoverStyle);
					ElementHandler.SafeDictAdd(Cached.GUIStyles, "FFSlotEmpty", _manager.FFGuiSkin.GetStyle("slotboxempty"));
					CachedElements.Buttons.Load();
					CachedElements.Fonts.Load();
					CachedElements.Shaders.Load();
					CachedElements.Materials.Load();
					Cached.LoadGuideInfos();
					Cached.LoadNanoGroupInfos();
					Cached.LoadNanoStyleInfos();
					Cached.LoadGUICamera();
					isBundleLoaded = true;
				}
			}
			catch (Exception e)
			{
				Logger.LogError("TryLoadCachedElements ERR: " + e);
			}
			yield return new WaitForSeconds(1f);
		}
		// Set only after the loop ends, meaning after every cached element above has loaded.
		Cached.BundlesReady = true;
	}
	
	
	/// <summary>
	/// Loads a base avatar model and logs the F and M transform indices
	/// of each ActorWearIndexTable it contains.
	/// </summary>
	private IEnumerator LoadBaseAvatarIndices()
	{
		// Each failed load throws inside the try and is retried one second later. The loop exits
		// only once an instance exists.
		GameObject _baseAvatar = null;
		while (true)
		{
			try
			{
				_baseAvatar = (GameObject) Instantiate(
					AssetLoader.Load("wear/m_shirt_snowboard.nif", typeof (GameObject), true, false, true));
				Logger.LogWarning("baseModel " + _baseAvatar.name + " loaded");
				if (_baseAvatar != null)
				{
					break;
				}
			}
			catch (Exception e)
			{
				Logger.LogError("LoadBaseAvatarIndices ERR: " + e);
			}
			yield return new WaitForSeconds(1f);
		}

		int _cnt = 0;
		foreach (ActorWearIndexTable _component in _baseAvatar.GetComponentsInChildren(typeof (ActorWearIndexTable)))
		{
			ActorWearIndexTable _arrayTable = _component;
			Logger.LogWarning("cnt: " + _cnt);
			string _sarray = "";
			if (_arrayTable != null)
			{
				Logger.LogWarning("___________F____________");
				// Each index is followed by a comma, so the indices 3 and 7 are logged as "3,7,".
				foreach (int _jindex in _arrayTable.transformIndicesF)
				{
					_sarray = _sarray + _jindex + ",";
				}
				Logger.LogWarning(_sarray);
				Logger.LogWarning("_________________________");
				_sarray = "";
				Logger.LogWarning("___________M____________");
				foreach (int _jindex in _arrayTable.transformIndicesM)
				{
					_sarray = _sarray + _jindex + ",";
				}
				Logger.LogWarning(_sarray);
				Logger.LogWarning("_________________________");
			}
			_cnt++; 
			Logger.LogWarning("__________________________________________________");
		}
		// The instance exists only to have its tables read, and is destroyed after they are
		// logged.
		Destroy(_baseAvatar);
	}
	
	/// <summary>
	/// Adds helper components to this GameObject and stores them in Cached, then starts the
	/// material and essentials loaders. Every step is in one try block, so an exception midway
	/// skips all later steps, including the essentials coroutine.
	/// </summary>
	private void SetCachedValues()
	{
		try
		{
			Cached.MonoBehaviour = this;
			Cached.CnTweenHandler = CnComponentManager.AddCnComponent<CnTweenHandler>(gameObject, Enums.GUIType.None);
			Cached.FreeCamera = CnComponentManager.AddCnComponent<FreeCamera>(
				gameObject, Enums.GUIType.None);
			Cached.SetValues();
			StartCoroutine(CachedElements.Materials.LoadBaseToonMaterial());
			Cached.GlobalUIScaler = CnComponentManager.AddCnComponent<GlobalUIScaler>(
				gameObject, Enums.GUIType.None);
			Cached.AssetLoadHandler = CnComponentManager.AddCnComponent<AssetLoadHandler>(gameObject, 
				Enums.GUIType.None);
			Cached.customNanoTracker =
				CnComponentManager.AddCnComponent<CustomNanoTracker>(gameObject, Enums.GUIType.None);
			DiscordStatusUpdater =
				CnComponentManager.AddCnComponent<DiscordStatusUpdater>(gameObject, Enums.GUIType.None);
			GCWatcher = CnComponentManager.AddCnComponent<GCWatcher>(
				gameObject, Enums.GUIType.None);
			StartCoroutine(TryLoadCachedEssentials());
		} 
		catch (Exception e)
		{
			Logger.LogError("SetCachedValues ERR: " + e);
		}
	}

	/// <summary>
	/// Sets both singleton fields first, so GetManager works for anything called afterwards. Then,
	/// for each manager, it finds the scene object by name or instantiates its prefab, and
	/// registers the object and its ReceiveEvent under the manager's slot. It finishes by loading
	/// options and sending the start-mode event.
	/// </summary>
	private void Awake()
	{
		Logger.LogWarning("GLOBALMANAGER AWAKE!");
		instance = this;
		ms_GlobalManager = this;
		transform.name = OwnName;
		Cached.MonoBehaviour = this;
		Cached.Address = ResourceLocator.GetAddress();
		SetCachedValues();
		// This local variable hides the component's gameObject property for the rest of Awake.
		// SetCachedValues has already run, so it used this object.
		GameObject gameObject = GameObject.Find(AssetLoaderManager.name);
		if (gameObject == null)
		{
			gameObject = Instantiate(AssetLoaderManager) as GameObject;
			gameObject.name = AssetLoaderManager.name;
		}
		
		gameObject = GameObject.Find(DongLoaderManager.name);
		if (gameObject == null)
		{
			gameObject = Instantiate(DongLoaderManager) as GameObject;
			gameObject.name = DongLoaderManager.name;
		}
		
		// Found by the container's OwnName, not the prefab's name. A fresh instance keeps the name
		// Instantiate gives it.
		gameObject = GameObject.Find(TableContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(TableManager) as GameObject;
		}
		TableContainer component = gameObject.GetComponent(typeof(TableContainer)) as TableContainer;
		arrayCallFunc[1] = component.ReceiveEvent;
		GameManagers[1] = gameObject;
		gameObject = GameObject.Find(cnNetworkManager.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(NetworkManager) as GameObject;
		}
		networkmanager = gameObject.GetComponent(typeof(cnNetworkManager)) as cnNetworkManager;
		arrayCallFunc[3] = networkmanager.ReceiveEvent;
		GameManagers[3] = gameObject;
		gameObject = GameObject.Find(WorldDataContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(WorldDataManager) as GameObject;
		}
		WorldDataContainer worldDataContainer = 
			gameObject.GetComponent(typeof(WorldDataContainer)) as WorldDataContainer;
		arrayCallFunc[9] = worldDataContainer.ReceiveEvent;
		GameManagers[9] = gameObject;
		gameObject = GameObject.Find(MusicManager.name);
		if (gameObject == null)
		{
			gameObject = Instantiate(MusicManager) as GameObject;
		}
		// The music controller is handed to the world data container and gets no slot of its own.
		worldDataContainer.musicController = (gameObject.GetComponent(typeof(MusicController))
            as MusicController);
		// The sword trail manager is only made sure to exist. It gets no slot and no delegate.
		gameObject = GameObject.Find(SwordTrailManager.name);
		if (gameObject == null)
		{
			gameObject = Instantiate(SwordTrailManager) as GameObject;
		}
		gameObject = GameObject.Find(NpcContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(NpcManager) as GameObject;
		}
		NpcContainer npcContainer = gameObject.GetComponent(typeof(NpcContainer)) as NpcContainer;
		arrayCallFunc[4] = npcContainer.ReceiveEvent;
		GameManagers[4] = gameObject;
		gameObject = GameObject.Find(UserContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(UserManager) as GameObject;
		}
		userContainer = gameObject.GetComponent(typeof(UserContainer)) as UserContainer;
		arrayCallFunc[5] = userContainer.ReceiveEvent;
		GameManagers[5] = gameObject;
		gameObject = GameObject.Find(cnBusContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(BusManager) as GameObject;
		}
		busContainer = gameObject.GetComponent(typeof(cnBusContainer)) as cnBusContainer;
		arrayCallFunc[6] = busContainer.ReceiveEvent;
		GameManagers[6] = gameObject;
		gameObject = GameObject.Find(cnShinyContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(ShinyManager) as GameObject;
		}
		cnShinyContainer pShinyContainer = gameObject.GetComponent(typeof(cnShinyContainer)) as cnShinyContainer;
		arrayCallFunc[7] = pShinyContainer.ReceiveEvent;
		GameManagers[7] = gameObject;
		gameObject = GameObject.Find(BulletContainer.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(BulletManager) as GameObject;
		}
		BulletContainer bulletContainer = gameObject.GetComponent(typeof(BulletContainer)) as BulletContainer;
		arrayCallFunc[8] = bulletContainer.ReceiveEvent;
		GameManagers[8] = gameObject;
		gameObject = GameObject.Find(cnSystemMessageManager.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(SystemMessageManager) as GameObject;
		}
		cnSystemMessageManager pSystemMessageManager = gameObject.GetComponent(typeof(cnSystemMessageManager))
            as cnSystemMessageManager;
		arrayCallFunc[10] = pSystemMessageManager.ReceiveEvent;
		GameManagers[10] = gameObject;
		gameObject = GameObject.Find(cnGroupManager.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(GroupManager) as GameObject;
		}
		cnGroupManager pGroupManager = gameObject.GetComponent(typeof(cnGroupManager)) as cnGroupManager;
		arrayCallFunc[13] = pGroupManager.ReceiveEvent;
		GameManagers[13] = gameObject;
		
		gameObject = GameObject.Find(cnBuddySystemManager.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(BuddyManager) as GameObject;
		}
		cnBuddySystemManager pBuddySystemManager = 
			(gameObject.GetComponent(typeof(cnBuddySystemManager)) as cnBuddySystemManager);
		arrayCallFunc[14] = pBuddySystemManager.ReceiveEvent;
		GameManagers[14] = gameObject;
		gameObject = GameObject.Find(InventoryManagerScript.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(InvManager) as GameObject;
		}
		InventoryManagerScript inventoryManagerScript = (gameObject.GetComponent(typeof(InventoryManagerScript))
            as InventoryManagerScript);
		arrayCallFunc[11] = inventoryManagerScript.ReceiveEvent;
		GameManagers[11] = gameObject;
		// Started once slot 11 holds the inventory manager, which its first pass reads.
		StartCoroutine(TryLoadCachedElements());
		
		gameObject = GameObject.Find(cnMissionManager.OwnName);
		if (gameObject == null && MissionManager != null)
		{
			gameObject = (GameObject) Instantiate(MissionManager);
		}
		cnMissionManager missionManager = ((cnMissionManager) gameObject.GetComponent(typeof (cnMissionManager)));
		arrayCallFunc[12] = missionManager.ReceiveEvent;
		GameManagers[12] = gameObject;
		// Slot 16 holds only the GameObject. It is reached through SendMessage("SetSkinFont") in
		// case 2 of ReceiveEvent.
		gameObject = GameObject.Find(SkinFont.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(FontLocalManager) as GameObject;
		}
		GameManagers[16] = gameObject;
		gameObject = GameObject.Find(GameFrame.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(MainFrame) as GameObject;
		}
		GameFrame gameFrame = gameObject.GetComponent(typeof(GameFrame)) as GameFrame;
		arrayCallFunc[2] = gameFrame.ReceiveEvent;
		GameManagers[2] = gameObject;
		gameObject = GameObject.Find(cnEmailSystemManager.OwnName);
		if (gameObject == null)
		{
			gameObject = Instantiate(EmailManager) as GameObject;
		}
		cnEmailSystemManager pEmailSystemManager = gameObject.GetComponent(typeof(cnEmailSystemManager))
            as cnEmailSystemManager;
		arrayCallFunc[15] = pEmailSystemManager.ReceiveEvent;
		GameManagers[15] = gameObject;
		// Options load only after every manager is registered, and before the start event below.
		cnOption.RegisterDesktopResolution();
		cnOption.Load();
		// Handed straight to ReceiveEvent, so its manager handles it before Awake returns.
		CnEvent cnEvent = new CnEvent(2, 0);
		cnEvent[0] = iStartGameMode;
		ReceiveEvent(cnEvent);
		GameCondition.InitCoolTime();
	}

	public static GlobalManager Instance()
	{
		return instance;
	}

	/// <summary>
	/// For example, "cnMissionManager" returns 12 and an unknown name returns -1.
	/// </summary>
	public static int GetManager(string managerName)
	{
		int result;
		if (ManagersDict.TryGetValue(managerName, out result))
		{
			return result;
		}
		return -1;
	}

	/// <summary>
	/// Does no bounds check, so valid indices are 0 to 16. Slot 0 is never filled and returns null.
	/// </summary>
	public static GameObject GetManager(int iNum)
	{
		return ms_GlobalManager.GameManagers[iNum];
	}

	/// <summary>
	/// Number 18 lies outside the 17 slots and addresses this hub itself. Case 0 replaces argument
	/// 0, a slot index, with that slot's GameObject: for example, 11 becomes the inventory object.
	/// Case 1 sends LoadAssets to the table, bullet, NPC, user, world, mission and system message
	/// managers, in that order. Every other number calls the delegate in that slot.
	/// </summary>
	public void ReceiveEvent(CnEvent myevent)
	{
		if (myevent.iManager == 18)
		{
			switch (myevent.FuncNumber)
			{
				case 0:
					myevent[0] = GameManagers[(int)myevent[0]];
					break;
				case 1:
					GameManagers[1].SendMessage("LoadAssets");

					GameManagers[8].SendMessage("LoadAssets");

					GameManagers[4].SendMessage("LoadAssets");

					GameManagers[5].SendMessage("LoadAssets");

					GameManagers[9].SendMessage("LoadAssets");

					GameManagers[12].SendMessage("LoadAssets");
					
					GameManagers[10].SendMessage("LoadAssets");
					break;
				case 2:
					GameManagers[16].SendMessage("SetSkinFont");
					break;
				case 3:
					// GetEnumValue: this hub builds no panels in steps, so its step is always
					// GeneratePanel.
					myevent[0] = (int)EnumMode.GeneratePanel;
					break;
			}
		}
		else if (DongProfiler.Enabled)
		{
			// Charges the change in managed heap size during the call under "event:N". A
			// collection during the call can make the change negative.
			long totalBefore = GC.GetTotalMemory(false);
			arrayCallFunc[myevent.iManager](myevent);
			DongProfiler.Charge("event:" + myevent.iManager, GC.GetTotalMemory(false) - totalBefore);
		}
		else
		{
			arrayCallFunc[myevent.iManager](myevent);
		}
	}

	/// <summary>
	/// Like SetAuthid, NotCookie and DoAuth, this finds the GameFrame in slot 2, takes its object
	/// 1, and forwards to that object's CnLoginMode. If any link is missing, the value is dropped
	/// without notice.
	/// </summary>
	private void SetTEGid(string tegid)
	{
		Logger.LogWarning("SetTEGid " + tegid);
		iWebLogin = 1;
		GameFrame gameFrame = GameManagers[2].GetComponent(typeof(GameFrame)) as GameFrame;
		if (gameFrame)
		{
			GameObject mainLoginGameObject = gameFrame.GetGameObject(1);
			if (mainLoginGameObject)
			{
				CnLoginMode cnLoginMode = 
					mainLoginGameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
				if (cnLoginMode)
				{
					cnLoginMode.SetTEGid(tegid);
				}
			}
		}
	}

	private void SetAuthid(string authID)
	{
		Logger.LogWarning("SetAuthid " + authID);
		iWebLogin++;
		GameFrame gameFrame = GameManagers[2].GetComponent(typeof(GameFrame)) as GameFrame;
		if (gameFrame)
		{
			GameObject mainLoginGameObject = gameFrame.GetGameObject(1);
			if (mainLoginGameObject)
			{
				CnLoginMode cnLoginMode = 
					mainLoginGameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
				if (cnLoginMode)
				{
					cnLoginMode.SetAuthid(authID);
				}
			}
		}
	}

	/// <summary>
	/// Clears server logs for every launch type. Values other than 3 and 4 are only stored.
	/// </summary>
	private void LauncherType(int launchType)
	{
		iLaunchType = launchType;
		Logger.ClearLogsFromServer(launchType);
		if (launchType == 3)
		{
			Debug.LogWarning("[MapEditor] launchType 3 received -> entering editor mode");
			StartCoroutine(EnterEditorMode());
		}
		if (launchType == 4)
		{
			Debug.LogWarning("[FxEditor] launchType 4 received -> entering effect editor");
			StartCoroutine(EnterFxEditorMode());
		}
	}

	
	/// <summary>
	/// Waits one second, deactivates the whole slot 2 hierarchy, then starts the map editor.
	/// </summary>
	private IEnumerator EnterEditorMode()
	{
		// small delay so all bootstrap versions have arrived
		yield return new WaitForSeconds(1f);

		if (GameManagers[2] != null)
		{
			// GameFrame is a GO index, not a component - disable the GO to kill login UI
			GameManagers[2].SetActiveRecursively(false);
			Debug.LogWarning("[MapEditor] login GameFrame disabled");
		}
		else
		{
			Debug.LogWarning("[MapEditor] login GameFrame (GameManagers[2]) was null");
		}

		MapEditorMode.Bootstrap();
		Debug.LogWarning("[MapEditor] Bootstrap called");
	}
	
	/// <summary>
	/// Follows the same sequence as EnterEditorMode, but starts the effect editor and logs nothing.
	/// </summary>
	private IEnumerator EnterFxEditorMode()
	{
		yield return new WaitForSeconds(1f);

		if (GameManagers[2] != null)
		{
			GameManagers[2].SetActiveRecursively(false);
		}

		EffectEditorMode.Bootstrap();
	}

	private void LauncherVersion(int launchVer)
	{
		iLaunchVersion = launchVer;
	}

	private void NotCookie(int param)
	{
		iWebLogin = 3;
		GameFrame gameFrame = GameManagers[2].GetComponent(typeof(GameFrame)) as GameFrame;
		if (gameFrame)
		{
			GameObject mainLoginGameObject = gameFrame.GetGameObject(1);
			if (mainLoginGameObject)
			{
				CnLoginMode cnLoginMode = 
					mainLoginGameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
				if (cnLoginMode)
				{
					cnLoginMode.NotCookie(param);
				}
			}
		}
	}

	private void DoAuth(int param)
	{
		iWebLogin += 4;
		GameFrame gameFrame = GameManagers[2].GetComponent(typeof(GameFrame)) as GameFrame;
		if (gameFrame)
		{
			GameObject mainLoginGameObject = gameFrame.GetGameObject(1);
			if (mainLoginGameObject)
			{
				CnLoginMode cnLoginMode = 
					mainLoginGameObject.GetComponent(typeof(CnLoginMode)) as CnLoginMode;
				if (cnLoginMode)
				{
					cnLoginMode.DoAuth(param);
				}
			}
		}
	}

	/// Voice chat bridges. See VoiceManager for the payload format.
	public void VoiceDevices(string payload)
	{
		VoiceManager.SetDeviceList(payload);
	}
	/// <summary>
	/// The low two bits hold the speaking state and the remaining bits hold the character UID. For
	/// example, 4937 gives speaking 1 (4937 &amp; 3) and UID 1234 (4937 / 4).
	/// </summary>
	public void VoiceTalking(int packed)
	{
		int speaking = packed & 3;
		int charUID = packed / 4;
		VoiceManager.SetTalking(charUID, speaking);
	}
	public void VoiceSelfSpeaking(int speaking)
	{
		VoiceManager.SetSelfSpeaking(speaking != 0);
	}

	/// <summary>
	/// The voice manager ticks every frame. F9 and F10 are blocked while their editor is already
	/// active, and F10 is also blocked while the map editor is active.
	/// </summary>
	public void Update()
	{
		VoiceManager.Tick();
		if (Input.GetKeyDown(KeyCode.F11) && PriteLioChat.IsLocalGM())
		{
			VoiceManager.DebugOverlay = !VoiceManager.DebugOverlay;
		}
		// DEBUG: F9 enters MapEditor
		if (Input.GetKeyDown(KeyCode.F9) && !MapEditorMode.Active && PriteLioChat.EditorShortcutsAllowed())
		{
			Debug.LogWarning("[MapEditor] F9 pressed -> entering editor mode");
			StartCoroutine(EnterEditorMode());
		}
		// DEBUG: F10 enters FxEditor (effects / SFX browser)
		if (Input.GetKeyDown(KeyCode.F10) && !EffectEditorMode.Active && !MapEditorMode.Active && PriteLioChat.EditorShortcutsAllowed())
		{
			Debug.LogWarning("[FxEditor] F10 pressed -> entering effect editor");
			StartCoroutine(EnterFxEditorMode());
		}
		// DEBUG: F8 manual GC to test memory release
		if (Input.GetKeyDown(KeyCode.F8) && PriteLioChat.IsLocalGM())
		{
			Logger.LogWarning("Managed heap: " + 
			                  (GC.GetTotalMemory(false) / 1024f / 1024f) + " MB");
			
			// Force .NET garbage collection
			DongLoader.ms_Singleton.StartCoroutine(DongLoader.ms_Singleton.PerformGarbageCollect());
			// Runs at once, while the DongLoader garbage-collect coroutine continues over later
			// frames.
			GC.Collect();
		}
	}

	private void OnGUI()
	{
		if (VoiceManager.DebugOverlay)
		{
			VoiceManager.DrawDebug();
		}
	}

	/// <summary>
	/// The parameter is ignored here and in OnBlur.
	/// </summary>
	private void OnFocus(int param)
	{
		cnSystemMessageManager.SetFocusOUt(false);
	}

	private void OnBlur(int param)
	{
		cnSystemMessageManager.SetFocusOUt(true);
	}

	/// <summary>
	/// This gets called whenever 
	/// 1: Alt-Tabbing out 
	/// 2: Re-Focusing from being Alt-Tabbed out
	/// </summary>
	public void OnWindowFocusChanged(int focused)
	{
		// Only 1 counts as focused; any other value counts as unfocused. A change of state is
		// always handled. The same state repeated within 0.2 seconds is ignored: after focus at
		// t=4.9, another focus at 5.0 is ignored, but one at 5.3 is handled.
		bool isFocused = (focused == 1);

		if (isFocused == _currentFocusState && Time.realtimeSinceStartup - _lastFocusChangeTime < 0.2f)
			return;

		_currentFocusState = isFocused;
		_lastFocusChangeTime = Time.realtimeSinceStartup;

		Logger.LogWarning("[GlobalManager] Focus changed → " + (isFocused ? "Focused" : "Unfocused"));

		cnPlayerCamera cnPlayerCamera = (cnPlayerCamera) 
                Camera.main.GetComponent(typeof(cnPlayerCamera));

		if (!isFocused)
		{
			cnSystemMessageManager.SetFocusOUt(true);
			if (cnPlayerCamera != null)
			{
				cnPlayerCamera.DisableRenderTexture();
			}
		}
		else
		{
			cnSystemMessageManager.SetFocusOUt(false);
			if (cnPlayerCamera != null)
			{
				cnPlayerCamera.EnableRenderTexture();
			}
			if (DongLoader.ms_Singleton != null)
			{
				DongLoader.ms_Singleton.StartCoroutine(DongLoader.ms_Singleton.PerformGarbageCollect());
			}
		}
		
	}

	/// <summary>
	/// Looks up the NPC table element for itype through an event, then reads the element back from
	/// argument 0 to get its HP. Coordinates are scaled by 100 and truncated, so 1.234 becomes 123.
	/// Returns whatever NpcContainer.SearchNpc finds for iID.
	/// </summary>
	private Transform AddNpc(float x, float y, float z, int itype, int iID)
	{
		CnEvent cnEvent = 
			new CnEvent(1, 1) { [0] = 10, [1] = 0, [2] = itype };
		CnEvent.SendEvent(cnEvent);
		NpcTableElement npcTableElement = (NpcTableElement)cnEvent[0];

		NpcContainer.AddNpc(new sNPCAppearanceData { 
			iNPC_ID = iID, 
			iNPCType = itype, 
			iX = (int) (x * 100.0f), 
			iY = (int) (y * 100.0f), 
			iZ = (int) (z * 100.0f), 
			iHP = npcTableElement.m_iHP, 
			iConditionBitFlag = 0
		});
		return NpcContainer.SearchNpc(iID);
	}

	/// <summary>
	/// Null until the first ReceiveJson call creates the NPC.
	/// </summary>
	public Transform localNpc = null;
	
	/// <summary>
	/// The first call only spawns the NPC and ignores jsonText. Each later call parses jsonText as
	/// an HNpcTableElement and dresses the NPC in it.
	/// </summary>
	public void ReceiveJson(string jsonText)
	{
		Logger.Log("[ReceiveJson] Received JSON legth: "+jsonText.Length);

		Transform _localPlayer = UserContainer.GetPlayer();
		
		if (localNpc == null)
		{
			// The player's coordinates are passed as x, z, y. The transform is then set straight
			// to the player's position. The ID is a random number from 10000 to 99998.
			localNpc = AddNpc(_localPlayer.position.x, _localPlayer.position.z, 
				_localPlayer.position.y, 3314, 
				UnityEngine.Random.Range(10000, 99999));

			localNpc.position = _localPlayer.position;
			Logger.LogWarning("NPC Created!");
		}
		else
		{
			HNpcTableElement hnpc = JsonMapper.ToObject<HNpcTableElement>(jsonText);
			NpcMoveController npcMoveController = (NpcMoveController) 
                localNpc.GetComponent(typeof(NpcMoveController));
            
			// Old items are removed before the WearItems coroutine starts, so the new items
			// replace the old ones.
			npcMoveController.DestroyItems();
			npcMoveController.StartCoroutine(npcMoveController.WearItems(hnpc));
			Logger.LogWarning("NPC Updated!");
		}
	}
}
