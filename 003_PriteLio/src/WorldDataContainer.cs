/*
 * Loads world lookup data and tracks which named area the player's avatar is in. LoadAssets fills
 * the area list, the NPC minimap positions, the mob spawn positions and the zone level limits from
 * JSON tables. Other code reaches that data in two ways: through the static helpers on the single
 * instance set in Awake, or by sending events whose function number selects a handler. Most of
 * those handlers write their answer back into the event's slots. Update checks the avatar's ground
 * position about once per interval, drives the music controller, and broadcasts an event whenever
 * the avatar enters a different area.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class WorldDataContainer : MonoBehaviour
{
	public enum FuncType
	{
		ClientNpcData,
		ClientNpcPos,
		ClientNpcDongName,
		GetDongName,
		GetPtDongName,
		GetWarpDongName,
		ResetMusic,
		PlayLobbyMusic,
		SetAvatar,
		GetPtDong,
		Max
	}

	/// <summary>
	/// Handler shape for ReceiveEvent; a handler reads its inputs from the event slots and
	/// overwrites slots 0 and 1 with its answer.
	/// </summary>
	public delegate void ManagerFunc(CnEvent myEvent);

	public Dictionary<string, string> localZoneName = new Dictionary<string, string>();

	private bool zoneLevelsLoaded;

	/// <summary>
	/// Stays -1 until LoadZoneLevels finds a "maxContentLevel" key, and also when the file or the
	/// key is absent.
	/// </summary>
	public static int ContentLevelCap = -1;

	public static string OwnName = "WorldDataManager";

	public MusicController musicController;

	public MiniMapNpc MiniMapNpcData;

	/// <summary>
	/// Seconds between two avatar position checks in Update; with 1, the area lookup runs at most
	/// about once per second.
	/// </summary>
	public float fTimeInterval = 1f;

	/// <summary>
	/// Indexed by CnEvent.FuncNumber; the ten slots match FuncType in order, and Max (10) equals
	/// the array length.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[10];

	public Dictionary<int, List<Vector3>> MobPosByType;

	public WorldNameScript WorldNameData;

	public static WorldDataContainer ms_worldDataContainer;

	/// <summary>
	/// Last area found to contain the avatar; it is kept when the avatar moves to a point that no
	/// area covers.
	/// </summary>
	private DongNameData pCurDong;

	private float fSearchTime;

	private bool bLobbyMusic;

	/// <summary>
	/// While true, Update does nothing, so neither the music nor the current area is updated.
	/// </summary>
	private bool bSkip;

	private Transform myuser;

	// Expansive custom zone'larin (kucuk harf ZoneName) overworld DongName'i.
	public Dictionary<string, string> expansiveCSBGs;

	/// <summary>
	/// Each block runs once per instance: the area list loads only while WorldNameData is null, and
	/// the NPC data only while MiniMapNpcData is null. If the NPC JSON is missing, the method
	/// returns before mob positions and custom effects are loaded.
	/// </summary>
	public void LoadAssets()
	{
		LoadZoneLevels();
		if (WorldNameData == null)
		{
			JsonData jsonData = TableContainer.ms_tableContainer.CustomXDTManager.LoadWorldNameAsset();
			if (jsonData == null)
			{
				Logger.LogError("Failed to load worldname JSON!");
				return;
			}
			List<DongNameData> list = JsonMapper.ToObject<List<DongNameData>>(jsonData["m_pWorldNameData"].ToJson());
			WorldNameData = (WorldNameScript)ScriptableObject.CreateInstance("WorldNameScript");
			WorldNameData.m_pWorldNameData = list.ToArray();
			// Areas with a negative Area.x are recorded under their lowercased zone name; for a
			// repeated name the first entry wins. GetExpansiveCSBG therefore needs a lowercase
			// key.
			expansiveCSBGs = new Dictionary<string, string>();
			for (int i = 0; i < WorldNameData.m_pWorldNameData.Length; i++)
			{
				DongNameData dongNameData = WorldNameData.m_pWorldNameData[i];
				string key = dongNameData.ZoneName.ToLower();
				if (dongNameData.Area.x < 0f && !expansiveCSBGs.ContainsKey(key))
				{
					expansiveCSBGs.Add(key, dongNameData.DongName);
				}
			}
			Logger.LogWarning("WORLDNAME ASSET LOADED");
			TableContainer.ms_tableContainer.CustomXDTManager.DisposeWorldNameAsset();
		}
		if (MiniMapNpcData != null)
		{
			return;
		}
		// The loaded asset's element array is replaced below with the JSON entries, so it serves
		// as the holder object.
		MiniMapNpcData = (MiniMapNpc)AssetLoader.Load("clientnpc" + localized.attachStr[(int)localized.local] + ".asset", typeof(MiniMapNpc), true, false, true);
		List<MiniMapNpcElement> list2 = new List<MiniMapNpcElement>();
		JsonData jsonData2 = TableContainer.ms_tableContainer.CustomXDTManager.LoadNPCsAsset();
		if (jsonData2 == null)
		{
			return;
		}
		JsonData jsonData3 = jsonData2["NPCs"];
		Logger.LogWarning("LOADING NPC ASSET");
		foreach (KeyValuePair<string, JsonData> item in jsonData3)
		{
			JsonData value = item.Value;
			// An entry without "iShow" counts as shown; only an explicit 0 hides it.
			if (value.ContainsKey("iShow") && (int)value["iShow"] == 0)
			{
				continue;
			}
			int result;
			if (value.ContainsKey("iEffect") && int.TryParse(item.Key, out result))
			{
				// The entry with key N writes override slot N+1; keys that are not integers are
				// skipped here but still added as NPCs.
				NpcContainer.EffectOverride[result + 1] = (int)value["iEffect"];
			}
			MiniMapNpcElement miniMapNpcElement = new MiniMapNpcElement();
			miniMapNpcElement.m_iType = (int)value["iNPCType"];
			// Stored in hundredths: iX 12345 becomes x 123.45. JSON iZ goes to the vertical y and
			// iY to z, so x and z form the ground plane that the area lookups use.
			miniMapNpcElement.kPos = new Vector3((int)value["iX"] / 100f, (int)value["iZ"] / 100f, (int)value["iY"] / 100f);
			list2.Add(miniMapNpcElement);
		}
		MiniMapNpcData.m_pElements = list2.ToArray();
		Logger.LogWarning("NPC ASSET LOADED");
		TableContainer.ms_tableContainer.CustomXDTManager.DisposeNPCsAsset();
		if (MobPosByType == null)
			LoadMobPositions();
		CustomEffects.Preload();
	}

	private void MakeLocalZoneName()
	{
		try
		{
			JsonData jsonData = TableContainer.ms_tableContainer.CustomXDTManager.LoadWorldNameAsset();
			List<DongNameData> list = JsonMapper.ToObject<List<DongNameData>>(jsonData["m_pWorldNameData"].ToJson());
			if (WorldNameData == null)
			{
				WorldNameData = (WorldNameScript)ScriptableObject.CreateInstance("WorldNameScript");
			}
			WorldNameData.m_pWorldNameData = list.ToArray();
			Logger.Log(string.Format("WorldName Loaded! ({0} entries)", WorldNameData.m_pWorldNameData.Length));
		}
		catch (System.Exception ex)
		{
			Logger.LogError("WORLDNAME LOAD ERR: " + ((ex != null) ? ex.ToString() : null));
		}
	}

	private void Awake()
	{
		// The static helpers all go through this reference, so they fail before Awake has run; a
		// second instance would replace it.
		ms_worldDataContainer = this;
		base.transform.name = OwnName;
		arrayCallFunc[0] = ReceiveClientNpcData;
		arrayCallFunc[3] = ReceiveDongName;
		arrayCallFunc[1] = ReceiveClientNpcPos;
		arrayCallFunc[2] = ReceiveClientNpcDongName;
		arrayCallFunc[4] = ReceivePtDongName;
		arrayCallFunc[5] = ReceiveWarpDongName;
		arrayCallFunc[6] = ReceiveResetMusic;
		arrayCallFunc[7] = ReceiveLobbyMusic;
		arrayCallFunc[8] = ReceiveSetAvatar;
		arrayCallFunc[9] = ReceivePtDong;
	}

	private void ReceiveResetMusic(CnEvent myEvent)
	{
		// Unity's object bool check, so a destroyed controller counts as missing as well as a null
		// one.
		if ((bool)(UnityEngine.Object)musicController)
		{
			musicController.ResetAmbientSound();
		}
		// Clearing the flag stops Update from reloading the lobby sound while no avatar is set.
		bLobbyMusic = false;
	}

	private void ReceiveLobbyMusic(CnEvent myEvent)
	{
		if ((bool)(UnityEngine.Object)musicController)
		{
			musicController.LoadSoundByCoordinate(new Vector2(1f, 1f), false);
		}
		bLobbyMusic = true;
	}

	/// <summary>
	/// Looks up the first NPC whose type matches slot 0 and replaces slot 0 with its position, or
	/// with Vector3.zero when no type matches.
	/// </summary>
	private void ReceiveClientNpcPos(CnEvent myEvent)
	{
		int num = (int)myEvent[0];
		for (int i = 0; i < MiniMapNpcData.m_pElements.Length; i++)
		{
			if (num == MiniMapNpcData.m_pElements[i].m_iType)
			{
				myEvent[0] = MiniMapNpcData.m_pElements[i].kPos;
				return;
			}
		}
		myEvent[0] = Vector3.zero;
	}

	private void LoadZoneLevels()
	{
		if (zoneLevelsLoaded)
			return;
		// Set before loading, so a missing file or a parse error is not retried on later calls.
		zoneLevelsLoaded = true;
		try
		{
			TextAsset zl = AssetLoader.Load(CustomResourceHandler.GetResourcePath("FFRShared/zonelevels.txt"), typeof(TextAsset), false, false, true) as TextAsset;
			if (zl == null)
			{
				Logger.LogWarning("zonelevels.txt yok - icerik level limiti kapali");
				return;
			}
			JsonData root = JsonMapper.ToObject(zl.text);
			UnityEngine.Object.DestroyImmediate(zl);
			int cap = root.ContainsKey("maxContentLevel") ? (int)root["maxContentLevel"] : -1;
			// One minimum level per index 0 to 255; indexes not listed stay 0, and keys that are
			// not numeric or fall outside that range are ignored.
			int[] levels = new int[256];
			if (root.ContainsKey("dongMinLevel"))
			{
				foreach (KeyValuePair<string, JsonData> kv in root["dongMinLevel"])
				{
					int idx;
					if (int.TryParse(kv.Key, out idx) && idx >= 0 && idx < 256)
						levels[idx] = (int)kv.Value;
				}
			}
			// ContentLevelCap is set only after this call succeeds; an exception leaves it at its
			// earlier value.
			DongLoader.SetContentLevels(levels, cap);
			ContentLevelCap = cap;
			Logger.LogWarning("ZONE LEVELS LOADED cap=" + cap);
		}
		catch (System.Exception e)
		{
			Logger.LogError("LoadZoneLevels err: " + ((e != null) ? e.ToString() : null));
		}
	}

	private void LoadMobPositions()
	{
		try
		{
			JsonData root = TableContainer.ms_tableContainer.CustomXDTManager.LoadMobsAsset();
			if (root == null)
			{
				return;
			}
			// A new dictionary is created only after the asset loads, so GetMobPos keeps returning
			// zero if loading fails here.
			MobPosByType = new Dictionary<int, List<Vector3>>();
			AddMobSpawns(root, "mobs");
			AddMobSpawns(root, "groups");
			Logger.LogWarning("MOB POS LOADED (" + MobPosByType.Count + " tip)");
		}
		catch (System.Exception e)
		{
			Logger.LogError("LoadMobPositions err: " + ((e != null) ? e.ToString() : null));
		}
	}

	private void AddMobSpawns(JsonData root, string section)
	{
		if (root == null || !root.ContainsKey(section))
		{
			return;
		}
		foreach (KeyValuePair<string, JsonData> kv in root[section])
		{
			JsonData m = kv.Value;
			if (m == null || !m.ContainsKey("iNPCType") || !m.ContainsKey("iX"))
			{
				continue;
			}
			int type = (int)m["iNPCType"];
			if (type == 0)
			{
				continue;
			}
			// x=iX*0.01f, z=iY*0.01f, y=iZ*0.01f
			Vector3 pos = new Vector3((int)m["iX"] / 100f, (int)m["iZ"] / 100f, (int)m["iY"] / 100f);
			AddMobSpawn(type, pos);
			// Followers are recorded at their leader's position; a follower of type 0 is skipped,
			// like a top-level type 0.
			if (m.ContainsKey("aFollowers"))
			{
				JsonData fs = m["aFollowers"];
				for (int i = 0; i < fs.Count; i++)
				{
					JsonData fm = fs[i];
					if (fm != null && fm.ContainsKey("iNPCType"))
					{
						int ft = (int)fm["iNPCType"];
						if (ft != 0)
							AddMobSpawn(ft, pos);
					}
				}
			}
		}
	}

	private void AddMobSpawn(int type, Vector3 pos)
	{
		List<Vector3> list;
		if (!MobPosByType.TryGetValue(type, out list))
		{
			list = new List<Vector3>();
			MobPosByType[type] = list;
		}
		// Every spawn is appended, including duplicates, so a type with three spawns plus one
		// follower entry holds four positions. GetMobPos then picks among those entries evenly.
		list.Add(pos);
	}

	public static Vector3 GetMobPos(int type)
	{
		WorldDataContainer wd = ms_worldDataContainer;
		if (wd == null || wd.MobPosByType == null)
		{
			return Vector3.zero;
		}
		List<Vector3> list;
		if (!wd.MobPosByType.TryGetValue(type, out list) || list.Count == 0)
		{
			return Vector3.zero;
		}
		// The integer Range excludes its upper bound, so it yields an index from 0 to Count-1.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Same linear search as ReceiveClientNpcPos; it returns the first matching type, or
	/// Vector3.zero when none matches.
	/// </summary>
	public static Vector3 GetClientNpcPos(int iType)
	{
		for (int i = 0; i < ms_worldDataContainer.MiniMapNpcData.m_pElements.Length; i++)
		{
			if (iType == ms_worldDataContainer.MiniMapNpcData.m_pElements[i].m_iType)
			{
				return ms_worldDataContainer.MiniMapNpcData.m_pElements[i].kPos;
			}
		}
		return Vector3.zero;
	}

	public static void SkipUpdate(bool bskip)
	{
		ms_worldDataContainer.bSkip = bskip;
	}

	private void ReceiveClientNpcDongName(CnEvent myEvent)
	{
		int num = (int)myEvent[0];
		for (int i = 0; i < MiniMapNpcData.m_pElements.Length; i++)
		{
			if (num == MiniMapNpcData.m_pElements[i].m_iType)
			{
				// The NPC's x and z are used as a 2D point because its ground position lies in
				// that plane.
				Vector2 point = default(Vector2);
				point.x = MiniMapNpcData.m_pElements[i].kPos.x;
				point.y = MiniMapNpcData.m_pElements[i].kPos.z;
				// The first area containing the point wins, so the order of the area list decides
				// overlaps; "unknown" fills both slots when none matches.
				for (int j = 0; j < WorldNameData.m_pWorldNameData.Length; j++)
				{
					if (WorldNameData.m_pWorldNameData[j].Area.Contains(point))
					{
						myEvent[0] = WorldNameData.m_pWorldNameData[j].DongName;
						myEvent[1] = WorldNameData.m_pWorldNameData[j].ZoneName;
						return;
					}
				}
				myEvent[0] = "unknown";
				myEvent[1] = "unknown";
				return;
			}
		}
		myEvent[0] = "unknown";
		myEvent[1] = "unknown";
	}

	private void ReceivePtDongName(CnEvent myEvent)
	{
		Vector2 point = (Vector2)myEvent[0];
		for (int i = 0; i < WorldNameData.m_pWorldNameData.Length; i++)
		{
			if (WorldNameData.m_pWorldNameData[i].Area.Contains(point))
			{
				myEvent[0] = WorldNameData.m_pWorldNameData[i].DongName;
				myEvent[1] = WorldNameData.m_pWorldNameData[i].ZoneName;
				return;
			}
		}
		myEvent[0] = "unknown";
		myEvent[1] = "unknown";
	}

	private void ReceivePtDong(CnEvent myEvent)
	{
		Vector2 point = (Vector2)myEvent[0];
		for (int i = 0; i < WorldNameData.m_pWorldNameData.Length; i++)
		{
			if (WorldNameData.m_pWorldNameData[i].Area.Contains(point))
			{
				myEvent[0] = WorldNameData.m_pWorldNameData[i];
				return;
			}
		}
		// Unlike the name lookups, a miss returns null rather than "unknown" strings.
		myEvent[0] = null;
	}

	private void ReceiveWarpDongName(CnEvent myEvent)
	{
		Vector2 vector = (Vector2)myEvent[0];
		for (int i = 0; i < WorldNameData.m_pWorldNameData.Length; i++)
		{
			// Matches on 512-unit cells: an area with xMin 1024 and yMin 1536 gives cell (2, 3),
			// and so does the input (2.7, 3.1). Both casts truncate toward zero, so -0.5 falls in
			// cell 0.
			if ((int)(WorldNameData.m_pWorldNameData[i].Area.xMin / 512f) == (int)vector.x && (int)(WorldNameData.m_pWorldNameData[i].Area.yMin / 512f) == (int)vector.y)
			{
				myEvent[0] = WorldNameData.m_pWorldNameData[i].DongName;
				myEvent[1] = WorldNameData.m_pWorldNameData[i].ZoneName;
				return;
			}
		}
		myEvent[0] = "unknown";
		myEvent[1] = "unknown";
	}

	private void ReceiveClientNpcData(CnEvent myEvent)
	{
		myEvent[0] = MiniMapNpcData;
	}

	public static string GetDongName()
	{
		// An active name from Zone160DongRootSupport takes precedence, and then both getters
		// return that same string.
		string zoneDong = Zone160DongRootSupport.ActiveZoneName();
		if (zoneDong != null)
			return zoneDong;
		if (ms_worldDataContainer.pCurDong != null)
			return ms_worldDataContainer.pCurDong.DongName;
		return "unknown";
	}

	public static string GetZoneName()
	{
		string zoneDong = Zone160DongRootSupport.ActiveZoneName();
		if (zoneDong != null)
			return zoneDong;
		if (ms_worldDataContainer.pCurDong != null)
			return ms_worldDataContainer.pCurDong.ZoneName;
		return "unknown";
	}

	public static string GetLocalZoneName(string zoneName)
	{
		// The US locale always gets the name unchanged; other locales fall back to it when the map
		// has no entry or holds a null or empty value.
		if (localized.local == eLocal.eUs)
			return zoneName;
		if (!ms_worldDataContainer.localZoneName.ContainsKey(zoneName))
			return zoneName;
		string value = ms_worldDataContainer.localZoneName[zoneName];
		if (value == null || value == "")
			return zoneName;
		return value;
	}

	private void ReceiveDongName(CnEvent myEvent)
	{
		if (pCurDong != null)
		{
			myEvent[0] = pCurDong.DongName;
			myEvent[1] = pCurDong.ZoneName;
		}
		else
		{
			myEvent[0] = "unknown";
			myEvent[1] = "unknown";
		}
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// A FuncNumber outside 0 to 9 throws an index error, and a slot without a handler throws
		// on invoke.
		arrayCallFunc[myEvent.FuncNumber].Invoke(myEvent);
	}

	private void Start()
	{
		fSearchTime = Time.time;
	}

	public void ReceiveSetAvatar(CnEvent mevent)
	{
		myuser = (Transform)mevent[0];
	}

	private void Update()
	{
		// Runs only when more than fTimeInterval seconds have passed since the last check and
		// updates are not paused.
		if (!(Time.time - fSearchTime <= fTimeInterval) && !bSkip)
		{
			fSearchTime = Time.time;
			Vector2 point = default(Vector2);
			if (!myuser)
			{
				// Without an avatar, lobby music is reloaded on every check while the lobby flag
				// is set.
				if (bLobbyMusic && (bool)(UnityEngine.Object)musicController)
				{
					musicController.LoadSoundByCoordinate(new Vector2(1f, 1f), false);
				}
				return;
			}
			if (!GameFrame.IsReadyForPlay())
			{
				if ((bool)(UnityEngine.Object)musicController)
				{
					musicController.LoadSoundByCoordinate(new Vector2(1f, 1f), false);
				}
				return;
			}
			// The avatar's world x and z become the 2D point tested against the area rectangles.
			point = Vector2.zero;
			point.x = myuser.position.x;
			point.y = myuser.position.z;
			if ((bool)(UnityEngine.Object)musicController)
			{
				cnOwnAvatarStatus cnOwnAvatarStatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
				musicController.LoadSoundByCoordinate(point, cnOwnAvatarStatus.bInsMap);
			}
			// On the first check the cached area is set and announced, and the method returns
			// whether or not any area matched.
			if (pCurDong == null)
			{
				for (int i = 0; i < WorldNameData.m_pWorldNameData.Length; i++)
				{
					if (WorldNameData.m_pWorldNameData[i].Area.Contains(point))
					{
						pCurDong = WorldNameData.m_pWorldNameData[i];
						CnEvent.SendEvent(new CnEvent(2, 4, 6)
						{
							[0] = 5,
							[1] = pCurDong.DongName,
							[2] = pCurDong.ZoneName
						});
						break;
					}
				}
				return;
			}
			// Staying inside the cached area skips the search, so the event fires only on a
			// change.
			if (pCurDong.Area.Contains(point))
			{
				return;
			}
			for (int j = 0; j < WorldNameData.m_pWorldNameData.Length; j++)
			{
				if (WorldNameData.m_pWorldNameData[j].Area.Contains(point))
				{
					pCurDong = WorldNameData.m_pWorldNameData[j];
					CnEvent.SendEvent(new CnEvent(2, 4, 6)
					{
						[0] = 5,
						[1] = pCurDong.DongName,
						[2] = pCurDong.ZoneName
					});
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the zone name has no entry.
	/// </summary>
	public static string GetExpansiveCSBG(string zoneName)
	{
		if (ms_worldDataContainer.expansiveCSBGs.ContainsKey(zoneName))
		{
			return ms_worldDataContainer.expansiveCSBGs[zoneName];
		}
		return null;
	}
}
