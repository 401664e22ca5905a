/*
 * Tracks every other player's avatar in a Hashtable keyed by player ID and holds the local
 * player's avatar in pOwnUser. Events reach ReceiveEvent, which calls the handler stored at index
 * FuncNumber of the delegate table that Awake fills in. The handlers create or destroy avatars,
 * answer spatial queries (near, view/attack cone, skill cone, nearest store) by filling
 * caller-supplied lists, and return palette colours. Avatar looks load through the LoadUserModel
 * coroutine, which tracks up to four loads at a time and starts the nearest first, while a
 * periodic watchdog re-queues stalled or broken loads. Each LateUpdate ranks on-screen avatars by
 * distance into crowd LOD tiers, drives their movement and occlusion, and handles GM-only
 * diagnostic keys reported by OnGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class UserContainer : MonoBehaviour
{	
	/// <summary>
	/// Scratch list reused by each UpdateCrowdLOD pass: it is cleared, filled with in-range
	/// on-screen avatars, then sorted by distance so a list index becomes an LOD rank.
	/// </summary>
	private List<UserMoveController> lodVisible = new List<UserMoveController>();

	//
	// 기본적으로 사용되는 클래스 변수
	//
	private			Hashtable	member		= new Hashtable();
	/// <summary>
	/// Awake assigns this as the container object's name, replacing whatever name the scene gave
	/// it.
	/// </summary>
	static public	string		OwnName		= "UserManager";

	/// <summary>
	/// Shared handler signature: each handler reads its arguments from the event's slots and
	/// usually writes its results back into the same event.
	/// </summary>
	public delegate void ManagerFunc(CnEvent myEvent);

	//
	//	Delegate function 변수
	//	배열로 넣어 Delegate. 함수를 부르고 싶을때는 가능하면 배열의 숫자로 literal로 쓰지 말것.
	//	예를 들어, arrayCallFunc[1](myEvent)
	//	이런 호출보다는 arrayCallFunc[(int)FuncType.Add](myEvent) 가 좋다는 잦임
	//
	private	ManagerFunc[]	arrayCallFunc	= new ManagerFunc[(int)FuncType.Max];
	/// <summary>
	/// Queue of cnAvatarStatus waiting for their look to load. AddLoadList appends to it and
	/// LoadUserModel takes the nearest entry out. Destroyed entries are pruned when the queue is
	/// scanned.
	/// </summary>
	private ArrayList LoadModelList = new ArrayList();
	/// <summary>
	/// Avatars whose SetLook coroutine has started but is not yet known to be finished. The list is
	/// capped at MAX_CONCURRENT_LOADS.
	/// </summary>
	private List<cnAvatarStatus> loadingNow = new List<cnAvatarStatus>();
	/// <summary>
	/// Parallel to loadingNow: entry i is the Time.time at which loadingNow[i] started. Both lists
	/// must always be added to and removed from together, or the timeout check reads the wrong
	/// start time.
	/// </summary>
	private List<float> loadingStart = new List<float>();

	public	Transform			pOtherUserPrefab;
	public	Transform			pOwnUserPrefab;
	public	bsddata				bsdManager;
	public	GameObject			userSlot;
	[NonSerialized]
	public	UserSlot			slotscript;
	public	Texture				m_pMainSpec;
	public	Texture				m_pSubSpec;
	public	Texture				m_pNotMainSpec;
	public	Texture				m_pNotSubSpec;
	private	GameObject			mKFM;
	private	GameObject			wKFM;
	private	Transform			pOwnUser;
	private	cnAvatarThirdPersonMove	pOwnMove;
	[NonSerialized]
	public static UserContainer	ms_userContainer;

	// 모델 로딩 제어
	private const int	MAX_CONCURRENT_LOADS	= 4;
	/// <summary>
	/// Seconds between LoadWatchdogSweep runs.
	/// </summary>
	private const float	LOAD_WATCHDOG_PERIOD	= 2.0f;
	/// <summary>
	/// Seconds since fLookLoadStart that an incomplete load must wait, while absent from both
	/// queues, before the watchdog re-queues it.
	/// </summary>
	private const float	LOAD_RETRY_GRACE		= 25.0f;
	/// <summary>
	/// Cap on iLookLoadRetries. Once an avatar reaches 3, RequeueLook leaves it alone.
	/// </summary>
	private const int	LOAD_MAX_RETRIES		= 3;
	/// <summary>
	/// Seconds after a load starts before a load that reported missing parts may be healed.
	/// </summary>
	private const float	PART_HEAL_GRACE			= 3.0f;
	/// <summary>
	/// Cap on iPartHealRetries, counted separately from the full-reload retries.
	/// </summary>
	private const int	PART_HEAL_MAX			= 3;
	/// <summary>
	/// The next Time.time at which the watchdog sweeps. Starting at 0 lets the first sweep run on
	/// the loader's first frame.
	/// </summary>
	private float		nextLoadWatchdog		= 0.0f;

	/// <summary>
	/// Cached result of BuildSkinRamp. Nothing in this class clears it, so it reflects the palette
	/// as it was on the first successful build.
	/// </summary>
	static Color[] s_skinRamp = null;
	
	/// <summary>
	/// The German spec-ramp setting selects m_pMainSpec; any other setting selects m_pNotMainSpec.
	/// The same rule holds for GetSubSpec.
	/// </summary>
	public static Texture GetMainSpec()
	{
		if (localized.specRamp == eSpecRamp.German) // 독일
			return ms_userContainer.m_pMainSpec;
		return ms_userContainer.m_pNotMainSpec;
	}
	
	public static Texture GetSubSpec()
	{
		if (localized.specRamp == eSpecRamp.German) // 독일
			return ms_userContainer.m_pSubSpec;
		return ms_userContainer.m_pNotSubSpec;
	}
	
	public void LoadAssets()
	{
		// Loads the bsd asset only when the inspector left bsdManager unassigned. The colour
		// lookups below depend on it.
		if( bsdManager == null)	// bsdManager를 평션단위로 쓰고 있죠.
			bsdManager = (bsddata)AssetLoader.Load("male.bsd.asset", typeof(bsddata), true);	
	}
	
	public static UnityEngine.Transform GetPlayer()
	{
		// Returns null until ReceiveCreatePlayer has created the local avatar.
		return ms_userContainer.pOwnUser;
	}
	
	public static UnityEngine.Color GetHairColor(int idx)
	{
		// Only the upper bound is checked here. Any idx below 20 indexes the bsd hair palette
		// directly.
		if (idx >= 20)				// default hair color: white
			return Color.white;
		return ms_userContainer.bsdManager.cHairColor.hairColor[idx];
	}

	public static UnityEngine.Color GetSkinColor(int idx)
	{
		if (idx >= 20)				// default skin color: white
			return Color.white;
		return ms_userContainer.bsdManager.cSkinColor.skinColor[idx];
	}

	// Palette ramp for packed-RGB skin tones, ORDERED DARK -> LIGHT by
	// perceived luminance.
	// Two guard stops (one dimmer than darkest, one brighter than
	// lightest) so a lerp across the real tones never clips into the crush /
	// blowout regions. Constant: depends only on the bsd palette, so it is
	// built once and cached.
	static Color[] BuildSkinRamp()
	{
		// A null or empty palette returns null without caching anything, so the next call tries to
		// build the ramp again.
		if (s_skinRamp != null)
			return s_skinRamp;

		Color[] pal = ms_userContainer.bsdManager.cSkinColor.skinColor;
		if (pal == null || pal.Length == 0)
			return null;

		// copy + insertion sort (small list; explicit luminance-asc order)
		Color[] sorted = new Color[pal.Length];
		for (int i = 0; i < pal.Length; ++i) sorted[i] = pal[i];
		for (int i = 1; i < sorted.Length; ++i)
		{
			Color key = sorted[i];
			// Uses the Rec. 601 luma weights 0.299/0.587/0.114. The same formula is recomputed for
			// each comparison in the inner loop.
			float keyLum = key.r * 0.299f + key.g * 0.587f + key.b * 0.114f;
			int j = i - 1;
			while (j >= 0)
			{
				float prevLum = sorted[j].r * 0.299f + sorted[j].g * 0.587f + sorted[j].b * 0.114f;
				// Stopping on equal luminance keeps the sort stable: colours of equal brightness
				// keep their palette order.
				if (prevLum <= keyLum) break;
				sorted[j + 1] = sorted[j];
				--j;
			}
			sorted[j + 1] = key;
		}

		// A single colour has no neighbour to extrapolate from, so it is cached as the whole ramp
		// without guard stops.
		if (sorted.Length < 2)
		{
			s_skinRamp = sorted;
			return s_skinRamp;
		}

		// The guards below extrapolate one step beyond each end. For example, if the two darkest
		// red channels are 0.30 and 0.40, the low guard's red is 0.30 + (0.30 − 0.40) = 0.20,
		// clamped to the range 0..1.
		int last = sorted.Length - 1;

		// pre-start guard: extend the first tone's own edge further by the same
		// inter-stop delta -> one step below the darkest palette color.
		Color below = new Color(
			Mathf.Clamp01(sorted[0].r + (sorted[0].r - sorted[1].r)),
			Mathf.Clamp01(sorted[0].g + (sorted[0].g - sorted[1].g)),
			Mathf.Clamp01(sorted[0].b + (sorted[0].b - sorted[1].b)), 1.0f);

		// tail guard: extend the last tone's own edge -> one step above lightest.
		Color above = new Color(
			Mathf.Clamp01(sorted[last].r + (sorted[last].r - sorted[last - 1].r)),
			Mathf.Clamp01(sorted[last].g + (sorted[last].g - sorted[last - 1].g)),
			Mathf.Clamp01(sorted[last].b + (sorted[last].b - sorted[last - 1].b)), 1.0f);

		// The layout is [below guard, sorted tones…, above guard], so a 20-colour palette yields
		// 22 stops.
		Color[] ramp = new Color[sorted.Length + 2];
		ramp[0] = below;
		for (int i = 0; i < sorted.Length; ++i)
			ramp[i + 1] = sorted[i];
		ramp[ramp.Length - 1] = above;

		s_skinRamp = ramp;
		return s_skinRamp;
	}

	public static UnityEngine.Color SkinColorFromIndex(int idx)
	{
		// 1..12: stock hand-authored palette
		if (idx <= 12)
		{
			// Maps idx 1..12 to palette entries 0..11. For example, idx 5 reads entry 4. Any idx
			// of 0 or below clamps to entry 0.
			int pal = idx - 1;
			if (pal < 0) pal = 0;
			if (pal > 11) pal = 11;
			return GetSkinColor(pal);
		}

		// 13..112: idx maps linearly onto a 100-stop ramp over luminance-sorted packed colors
		Color[] ramp = BuildSkinRamp();
		// Without a usable ramp, palette entry 0 is used instead.
		if (ramp == null || ramp.Length == 0)
			return GetSkinColor(0);
		if (ramp.Length == 1)
			return ramp[0];

		// idx 13 gives t=0, which is ramp[0], the dark guard rather than a real tone. idx 112
		// gives t=1, the light guard. Values outside 13..112 clamp to these ends.
		float t = (idx - 13) / 99.0f;			// linear 0..1 over 100 stops
		if (t < 0f) t = 0f;
		if (t > 1f) t = 1f;

		// Example with a 22-stop ramp: idx 62 gives t=49/99≈0.495, so f≈10.39, i0=10 and
		// frac≈0.39, and the colour is blended 39% of the way from ramp[10] toward ramp[11].
		float f = t * (ramp.Length - 1);		// continuous index across the extended ramp
		int i0 = (int)f;
		// Only t=1 reaches this case, since then f equals the last index. Returning early keeps
		// i0+1 inside the array.
		if (i0 >= ramp.Length - 1)
			return ramp[ramp.Length - 1];
		float frac = f - i0;
		return Color.Lerp(ramp[i0], ramp[i0 + 1], frac);
	}

	// Decode a character's PCPalette.packed (0xRRGGBB) into a hair/brow color.
	// Clamp each channel to >= 0x19 (never black/invisible).
	public static UnityEngine.Color HairColorFromPacked(int packed)
	{
		// Reads the low 24 bits as 0xRRGGBB and ignores the top byte. For example, 0x102030 gives
		// r=0x10, which is raised to 0x19, while g=0x20 and b=0x30 stay unchanged.
		int r = (packed >> 16) & 0xFF;
		int g = (packed >> 8) & 0xFF;
		int b = packed & 0xFF;
		if (r < 0x19) r = 0x19;
		if (g < 0x19) g = 0x19;
		if (b < 0x19) b = 0x19;
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, 1.0f);
	}

	// Decode a character's PCPalette.eyeIndex packed (0xRRGGBB) into an eye-tile tint.
	// Clamp each channel to >= 0x0A (never black/invisible iris).
	public static UnityEngine.Color EyeColorFromPacked(int packed)
	{
		// Same layout as HairColorFromPacked with a lower floor. For example, 0x050A40 gives
		// r=0x0A (raised from 0x05), g=0x0A and b=0x40.
		int r = (packed >> 16) & 0xFF;
		int g = (packed >> 8) & 0xFF;
		int b = packed & 0xFF;
		if (r < 0x0A) r = 0x0A;
		if (g < 0x0A) g = 0x0A;
		if (b < 0x0A) b = 0x0A;
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, 1.0f);
	}
	
	// 실제 pub 되는 부분에서는 CharacterContainer나 고정 Container 같은게 하나 있어서 그걸 받아서 Create를 시키는게 좋은 구조이죠.
	public static void AddPlayer(sPCAppearanceData Data)
	{
		// The static wrappers forward to the instance that Awake stored, so they fail if called
		// before Awake has run.
		ms_userContainer.Add(Data);
	}
	
	//
	public static void DeletePlayer(int id)
	{
		ms_userContainer.Delete(id);
	}
	
	public static void DelayDeletePlayer(int id)
	{
		ms_userContainer.DelayDelete(id);
	}

	public Hashtable GetMember()
	{
		// Returns the live table itself. Callers that add or remove entries change the container's
		// state directly.
		return member;
	}
	
	//
	public static Transform SearchPlayer(int id)
	{
		return ms_userContainer.Search(id);
	}
	
	//
	//  Game functions
	//
	
	// 최초 클래스가 만들어 질때
	void Awake()
	{
		//Frame 의 성격상 Instance의 값이 유효할때만 Awake() 까지 진행 됨으로 따로 검사를 하지 않음.
		//안전성을 고려해서 검사를 할 도 있으나 비교적 변하지 않는 코드이므로 성능상 이득을 보려면 검사하지 않는것.
		// 접근하기 쉽도록 ms_userContainer 에 this 저장
		// 레벨이 올라가도 계속 메모리에 상주해야 하는 클래스들에게서만 쓰는 방법
		// 전용 매니져는 매니져용 오브젝트를 reside하느냐 아니냐.
		ms_userContainer = this;
		this.transform.name = OwnName;

		// Reuses a scene object that has the slot prefab's name, and instantiates the prefab only
		// when none exists. From here on userSlot refers to that scene instance rather than the
		// prefab.
		GameObject temp = GameObject.Find(userSlot.name);
		if (temp == null)
		{
			temp = Instantiate(userSlot) as GameObject;			// 혼자 플레이 할때는.. 기존에 작업하던배로..
		}
		userSlot = temp;			// = global이죠. 다른곳에서 찾아 쓰지 마세요. 이것도 다른곳에서 하는데 조작시 에러나는것 확인
		// slotscript has to be set before the table below is filled, because the last two entries
		// bind to its methods.
		slotscript = userSlot.GetComponent(typeof(UserSlot)) as UserSlot;

		
		//
		// Delegate function 초기화
		//
		arrayCallFunc[(int)FuncType.Delete]			= new ManagerFunc(ReceiveDelete);
		// Entries are placed by FuncType value, so the order of these assignments does not matter.
		// Any FuncType left without an assignment stays null in the array.
		arrayCallFunc[(int)FuncType.Add]				= new ManagerFunc(ReceiveAdd);
		arrayCallFunc[(int)FuncType.Search]			= new ManagerFunc(ReceiveSearch);
		// GetNearList requests go to the version that applies no team filter.
		arrayCallFunc[(int)FuncType.GetNearList]		= new ManagerFunc(ReceiveNearListAnyTeam);
		arrayCallFunc[(int)FuncType.GetConeList]		= new ManagerFunc(ReceiveConeList);
		arrayCallFunc[(int)FuncType.GetSkillConeList]	= new ManagerFunc(ReceiveSkillConeList);
		arrayCallFunc[(int)FuncType.SendToElement]	= new ManagerFunc(SendToElement);
		arrayCallFunc[(int)FuncType.RemoveAll]		= new ManagerFunc(RemoveAll);
		arrayCallFunc[(int)FuncType.GetPlayer]		= new ManagerFunc(ReceivePlayer);
		arrayCallFunc[(int)FuncType.SendToPlayer]		= new ManagerFunc(SendToPlayer);
		arrayCallFunc[(int)FuncType.CreatePlayer]		= new ManagerFunc(ReceiveCreatePlayer);
		arrayCallFunc[(int)FuncType.CreateDummy]		= new ManagerFunc(ReceiveCreateDummy);
		arrayCallFunc[(int)FuncType.GetSkinColor]		= new ManagerFunc(ReceiveGetSkinColor);
		arrayCallFunc[(int)FuncType.GetHairColor]		= new ManagerFunc(ReceiveGetHairColor);
		arrayCallFunc[(int)FuncType.GetEmptySlot]		= new ManagerFunc(ReceiveGetEmptySlot);
		arrayCallFunc[(int)FuncType.ReceiveSlot]		= new ManagerFunc(ReceiveSlot);
		arrayCallFunc[(int)FuncType.RemoveGroup]		= new ManagerFunc(ReceiveRemoveGroup);
		arrayCallFunc[(int)FuncType.AddGroup]			= new ManagerFunc(ReceiveAddGroup);
		arrayCallFunc[(int)FuncType.SetShadow]		= new ManagerFunc(SetShadow);
		arrayCallFunc[(int)FuncType.RemovePlayer]		= new ManagerFunc(ReceiveRemovePlayer);
		arrayCallFunc[(int)FuncType.SearchStore]		= new ManagerFunc(ReceiveSearchStore);
		arrayCallFunc[(int)FuncType.SearchItem]		= new ManagerFunc(slotscript.ReceiveSearchItem);
		arrayCallFunc[(int)FuncType.GetEmptySlotNums]	= new ManagerFunc(slotscript.ReceiveGetEmptySlotNums);

		StartCoroutine(CheckUserLod());
    }

	IEnumerator CheckUserLod()
	{
		while (true)
		{
			yield break;
		}
	}

	void Start()
	{
		// Starting the coroutine by name in Start means it begins only after every Awake has run,
		// and StopCoroutine("LoadUserModel") can stop it.
		StartCoroutine("LoadUserModel");
	}

	public void SetShadow(CnEvent myEvent)
	{
		// The event's contents are ignored. The current shadow option is pushed to each remote
		// avatar's DamageMotion and, through SendMessage, to the local avatar.
		foreach (DictionaryEntry user in member)
		{
			DamageMotion sm = ((UserMoveController)user.Value).GetComponent(typeof(DamageMotion)) as DamageMotion;
			if (sm != null)
				sm.VisibleShadow(cnOption.graphicOption.GetPlayerShadows());
		}

		if(pOwnUser)
			pOwnUser.SendMessage("VisibleShadow", cnOption.graphicOption.GetPlayerShadows(), SendMessageOptions.DontRequireReceiver);
	}

	public void ReceiveRemoveGroup(CnEvent myEvent)
	{
		// An empty event resets the name colour of every remote avatar to 1. Otherwise only the
		// listed IDs are reset.
		if (myEvent.GetCount() == 0)
		{
			foreach (DictionaryEntry value in member)
				(((UserMoveController)value.Value).GetComponent(typeof(PrintName)) as PrintName).ChangeColor(1);
			return;
		}
			
		foreach (int iID in myEvent.ValueList)
		{
			// Search also matches the local avatar by its Status ID, so the local player's name
			// can be recoloured here.
			Transform target = Search(iID);
			if(target)
				(target.GetComponent(typeof(PrintName)) as PrintName).ChangeColor(1);
		}
	}

	public void ReceiveAddGroup(CnEvent myEvent)
	{
		foreach (int iID in myEvent.ValueList)
		{
			// SearchController looks only at remote members, so the local avatar is never given
			// colour 2 here.
			UserMoveController target = SearchController(iID);
			if(target)
				(target.GetComponent(typeof(PrintName)) as PrintName).ChangeColor(2);
		}

	}


	public void ReceiveGetEmptySlot(CnEvent myEvent)
	{
		slotscript.ReceiveGetEmptySlot(myEvent);
	}

	public void ReceiveSlot(CnEvent myEvent)
	{
		slotscript.ReceiveEvent(myEvent);
	}

	public void ReceiveDelete(CnEvent myEvent)
	{
		foreach (int iID in myEvent.ValueList)
		{
			Delete(iID);
		}
	}

	public void ReceiveCreateDummy(CnEvent myEvent)
	{
		sPCStyle Data			= (sPCStyle)myEvent[0];
		// Replaces the style in slot 0 with the created Transform, and sets iReturn to 1 to report
		// success.
		myEvent[0]				= CreateDummy(Data, pOtherUserPrefab, (int)eCharType.Player);		// mission 작업 시 케쉬샵 화면에 사용
		myEvent.iReturn			= 1;
	}
	
	public void ReceiveAdd(CnEvent myEvent)	// PC가 ADD될때 호출 됨.
	{
		Logger.LogWarning("ReceiveAdd() - PC ADD");
		sPCAppearanceData Data	= (sPCAppearanceData)myEvent[0];
		// Removing and destroying any existing avatar for this ID first keeps Hashtable.Add below
		// from throwing on a duplicate key.
		Delete(Data.iID);				// 중복 등장을 막기 위해 사용
		UserMoveController clone = CreateClone(Data, pOtherUserPrefab, (int)eCharType.Player);
		// When CreateClone fails and returns null, the ID stays unregistered.
		if (clone != null)
			member.Add(Data.iID, clone);				// AOI에 들어와서 처리 되므로, 이ID가 추가됨으로써, 관리 할수 있음
	}

	private void Add(sPCAppearanceData Data)
	{
		// If the ID already maps to a live controller, the call does nothing. An entry whose
		// object was destroyed compares as null in Unity, so it is dropped and the avatar is
		// rebuilt.
		if (member.ContainsKey(Data.iID))
		{
			if((member[Data.iID] as UserMoveController) != null)
				return;
			member.Remove(Data.iID);
		}
		Delete(Data.iID);
		UserMoveController clone = CreateClone(Data, pOtherUserPrefab, (int)eCharType.Player);
		if (clone != null)
		{
			Logger.LogWarning("Add player Data.iID: " + Data.iID.ToString());
			member.Add(Data.iID, clone);
		}
	}
	
	public void ReceiveCreatePlayer(CnEvent myEvent)
	{
		sP_FE2CL_REP_PC_ENTER_SUCC Data	= (sP_FE2CL_REP_PC_ENTER_SUCC)myEvent[0];
		// Any previous local avatar, and its current nano, is destroyed before the new one is
		// created.
		if (pOwnUser != null) {
			// 오브젝트 삭제, 연기삭제?
			NanoContainer nanocontainer = pOwnUser.GetComponent(typeof(NanoContainer)) as NanoContainer;
			if (nanocontainer && nanocontainer.m_pCurNano)
				Destroy(nanocontainer.m_pCurNano.gameObject);
			Destroy(pOwnUser.gameObject);
		}
		// The loading screen receives the enter data in slot 0 before the avatar is built.
		CnEvent loadingEvent = new CnEvent((int)Enums.GUIType.GUI05_LOADING, (int)GUI05_Loading.FuncType.ClearScreen);
		loadingEvent[0] = Data;
		CnEvent.SendEvent(loadingEvent);
		pOwnUser								= CreateOwnClone(Data, pOwnUserPrefab, (int)eCharType.Avatar);				// 아바타용 Player 객체 생성.

		pOwnMove								= pOwnUser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove; // 필드용 Player 객체 능력 셋팅.
		
		// The caller's arguments are cleared and slot 0 returns the new local avatar.
		myEvent.Clear();
		myEvent[0]								= pOwnUser;
		CnEvent minimapEvent = new CnEvent((int)Enums.GUIType.GUI03_MINIMAP, (int)GUI03_MiniMap.FuncType.SetPlayer);
		minimapEvent[0] = pOwnUser;
		CnEvent.SendEvent(minimapEvent);	// 미니맵에 플레이어 설정
		CnEvent questEvent = new CnEvent((int)Enums.GUIType.GUI04_QUESTACCEPT, (int)GUI04_QuestAccept.FuncType.ChangeMap);
		questEvent[0] = true;
		CnEvent.SendEvent(questEvent); // 퀘스트에 맵이동

		// Server time is taken from the enter packet.
		GameFrame.uiServerTime		= Data.uiSvrTime;
		(pOwnUser.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack).ChangeWpn();			// 툴에서 설정을 읽어 무기 정보 셋팅
	}

	//
	//  수신된 이벤트 처리(수신된 패킷 분석)
	//
		
	private void ReceiveRemovePlayer(CnEvent myEvent)
	{
		// Once Destroy takes effect, Unity's null comparison treats pOwnUser as null, so the later
		// checks on it skip it.
		if (pOwnUser != null) {
			// 오브젝트 삭제, 연기삭제?
			NanoContainer nanocontainer = pOwnUser.GetComponent(typeof(NanoContainer)) as NanoContainer;
			if (nanocontainer && nanocontainer.m_pCurNano)
				Destroy(nanocontainer.m_pCurNano.gameObject);
			Destroy(pOwnUser.gameObject);
		}
		
		SoundUtil.StopAllSound();
	}

	//
	public void ReceiveSearch(CnEvent myEvent)
	{
		// Slot 0 carries the ID in and returns the Transform, or null when no avatar has that ID.
		int iID							= (int)myEvent[0];
		myEvent[0]						= Search(iID);
	}

	public void ReceiveNearListAnyTeam(CnEvent myEvent)
	{
		Vector3 kPt						= (Vector3)myEvent[0];
		float fNear						= (float)myEvent[1];
		// The arguments are read before Clear so the cleared ValueList can be filled by reference
		// with matches only.
		myEvent.Clear();
		GetNearListAnyTeam(ref myEvent.ValueList, kPt, fNear);
	}

	public void ReceiveSearchStore(CnEvent myEvent)
	{
		Vector3 kPt						= (Vector3)myEvent[0];
		myEvent.Clear();
		GetNearStore(ref myEvent.ValueList, kPt);
	}

	private void ReceiveConeList(CnEvent myEvent)
	{
		// The caller supplies both lists and they are filled in place: view-cone hits go into the
		// first and attack-cone hits into the second.
		ArrayList n1				= (ArrayList)myEvent[0];
		ArrayList n2				= (ArrayList)myEvent[1];
		Transform pTransform			= (Transform)myEvent[2];
		GetConeList(ref n1, ref n2, pTransform);
	}

	private void ReceiveSkillConeList(CnEvent myEvent)
	{
		// Slot 1 is the cone angle in degrees and slot 2 the extra reach. The hits are added to
		// the caller's list in slot 0.
		ArrayList n1				= (ArrayList)myEvent[0];
		float fAngle					= (float)myEvent[1];
		float fDistance					= (float)myEvent[2];
		Transform pTransform			= (Transform)myEvent[3];
		GetSkillConeList(ref n1, fAngle, fDistance, pTransform);
	}

	public void ReceivePlayer(CnEvent myEvent)
	{
		myEvent.Clear();
		myEvent[0] = pOwnUser;
	}
	
	public void ReceiveEvent(CnEvent myEvent)
	{
		// FuncNumber indexes arrayCallFunc directly. The SetViewName slot is never assigned in
		// Awake, so calling it throws.
		arrayCallFunc[myEvent.FuncNumber](myEvent);	// Frame에는 CnEvent에 FunNum으로 호출 옴. 실패여부를 실패시 return이 0이 됨
	}

	public void ReceiveGetSkinColor(CnEvent myEvent)
	{
		// Uses the same bound as GetSkinColor. The palette colour or white replaces the index in
		// slot 0.
		if ((int)myEvent[0] >= 20)
		{
			myEvent[0]				= Color.white;
		}
		else
			myEvent[0]				= bsdManager.cSkinColor.skinColor[(int)myEvent[0]];
		myEvent.iReturn				= 1;
	}

	public void ReceiveGetHairColor(CnEvent myEvent)
	{
		if ((int)myEvent[0] >= 20)
		{
			myEvent[0]				= Color.white;
		}
		else
			myEvent[0]				= bsdManager.cHairColor.hairColor[(int)myEvent[0]];
		myEvent.iReturn				= 1;
	}

	// delay delete 구현
	public void DelayDelete(int ID)
	{
		// Unlike Delete, this first plays the AppearEffect removal on the avatar and on its
		// current nano.
		if(!member.ContainsKey(ID))
			return;

		Component target		= ((UserMoveController)member[ID]) as Component;

		AppearEffect appear		= target.GetComponent(typeof(AppearEffect)) as AppearEffect;
		if (appear)
			appear.Delete();
		
		NanoContainer nanocontainer	= target.GetComponent(typeof(NanoContainer)) as NanoContainer;
		if (nanocontainer && nanocontainer.m_pCurNano )
		{
			appear	= nanocontainer.m_pCurNano.GetComponent(typeof(AppearEffect)) as AppearEffect;
			if (appear)
			{
				appear.Delete();
			}
		}
		
		// The entry is removed from the table and from the dye and role-tag managers before
		// Destroy, so no later lookup in this frame finds it.
		member.Remove(ID);
		DyeManager.RemoveRemote(ID);
		RoleTagManager.Remove(ID);
		if (nanocontainer && nanocontainer.m_pCurNano )
			Destroy(nanocontainer.m_pCurNano.gameObject);
		Destroy(target.gameObject);
	}

	public void Delete(int ID)
	{
		if (member.ContainsKey(ID))
		{
			// The entry is removed from the table before the objects are destroyed. The current
			// nano is destroyed along with the avatar.
			UserMoveController uc	= (UserMoveController)member[ID];
			member.Remove(ID);
			DyeManager.RemoveRemote(ID);
			RoleTagManager.Remove(ID);
			Component target		= uc as Component;
			NanoContainer nanocontainer	= target.GetComponent(typeof(NanoContainer)) as NanoContainer;
			if (nanocontainer && nanocontainer.m_pCurNano )
				Destroy(nanocontainer.m_pCurNano.gameObject);
			Destroy(target.gameObject);
		}
	}

	//
	public void RemoveAll(CnEvent myEvent)
	{
		// Destroys every remote avatar during the loop and clears the table only after the loop,
		// because changing a Hashtable during foreach throws.
		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc	= (UserMoveController)user.Value;
			Component target		= uc as Component;
			NanoContainer nanocontainer	= target.GetComponent(typeof(NanoContainer)) as NanoContainer;
			if (nanocontainer && nanocontainer.m_pCurNano )
				Destroy(nanocontainer.m_pCurNano.gameObject);
			Destroy(target.gameObject);
		}
		member.Clear();
		DyeManager.ClearRemote();
		RoleTagManager.Clear();
		// The load queues and the parallel list of start times are emptied together, so the loader
		// keeps no references to avatars that were just destroyed.
		LoadModelList.Clear();
		loadingNow.Clear();
		loadingStart.Clear();
	}
	
	//
	public Transform Search(int iID)
	{
		// The local avatar is checked first, so an ID that matches both it and a table entry
		// returns the local avatar.
		if (pOwnUser != null)
		{
			Status ownStatus	= pOwnUser.GetComponent(typeof(Status)) as Status;
			if (ownStatus != null && ownStatus.iID == iID)
				return pOwnUser;
		}
		if (member.ContainsKey(iID))
			return ((UserMoveController)member[iID]).transform;
		return null;
	}

	public UserMoveController SearchController(int iID)
	{
		if (member.ContainsKey(iID))
			return (UserMoveController)member[iID];
		return null;
	}

	public void GetSkillConeList(ref ArrayList n1, float angle, float distance, Transform obj)
	{
		// The cone origin is raised to mid-body: half the CharacterController height, otherwise
		// the NPC's fHeight, otherwise 0.8.
		Vector3 vPos			= obj.position;
		
		CharacterController cc	= obj.GetComponent(typeof(CharacterController)) as CharacterController;

		if (cc != null)
			vPos.y				+= cc.height * 0.5f;
		else
		{
			NpcMoveController npc = obj.GetComponent(typeof(NpcMoveController)) as NpcMoveController;	// NPC의 경우 CharacterController를 사용하지 않음
			if (npc)
				vPos.y += npc.fHeight;
			else
				vPos.y				+= 0.8f;		// height is 1.80
		}
			
		// 시선방향 구함
		Vector3 vFwd			= new Vector3(0.0f, 0.0f, 1.0f);
		// This forward is flattened on y, as in GetConeList; the angle is measured in that
		// projection.
		vFwd					= Matrix4x4.TRS(Vector3.zero, obj.rotation, Vector3.one).MultiplyVector(vFwd);
		// Forward is taken from obj's rotation with y removed. The target direction keeps its y,
		// so height differences widen the measured angle.
		vFwd.y					= 0.0f;
		vFwd.Normalize();

		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Status status				= uc.GetComponent(typeof(Status)) as Status;
			// Targets are skipped when dead, lacking a Status, or in special state 4 or 2.
			if (status == null || status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.GetComponent(typeof(CharacterController)) as CharacterController;
			if (lcc == null)
				continue;

			// The vector runs from the origin to the target's mid-height.
			Vector3 vPos2				= (uc as Component).transform.position - vPos;
			vPos2.y						+= lcc.height * 0.5f;

			Vector3 vOwn = vPos2;
			vOwn.Normalize();

			// Acos of the dot product of two unit vectors gives the unsigned angle in radians
			// between the target direction and forward.
			float fDot = Mathf.Acos(Vector3.Dot(vOwn, vFwd));
		
			// The distance is recorded for every live target before the angle test, so out-of-cone
			// targets still get it updated.
			status.SetDistance(vPos2.magnitude);

			// The conversion uses 3.14 as pi. For example, angle 60 gives ≈1.047 rad, so a target
			// about 50° off forward passes and one 70° off is skipped.
			if (fDot > angle / 180.0f * 3.14f)			// 여기에서 angle값은 90도당 1.57라디안이다, 각도를 구하려면 1/2배 한다.
				continue;
			
			// Reach is the target's larger extent plus distance, compared in squares to avoid a
			// square root. For example, radius 0.4, height 1.8 and distance 5 give max 5.9, so the
			// target must be within √34.81.
			float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + distance;
			if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
			{
				// OTHER USER에 대한 처리
				n1.Add((uc as Component).transform);
			}
		}
		
		AvatarUtil.SortAvatar(n1);
	}

	/// <summary>
	/// Applies the same tests as the ArrayList overload, but appends to a SearchList and orders it
	/// with SearchList.Sort.
	/// </summary>
	public void GetSkillConeList(SearchList n1, float angle, float distance, Transform obj)
	{
		Vector3 vPos			= obj.position;
		CharacterController cc	= obj.GetComponent(typeof(CharacterController)) as CharacterController;

		if (cc != null)
			vPos.y				+= cc.height * 0.5f;
		else
		{
			NpcMoveController npc = obj.GetComponent(typeof(NpcMoveController)) as NpcMoveController;	// NPC의 경우 CharacterController를 사용하지 않음
			if (npc)
				vPos.y += npc.fHeight;
			else
				vPos.y				+= 0.8f;		// height is 1.80
		}
			
		// 시선방향 구함
		Vector3 vFwd			= new Vector3(0.0f, 0.0f, 1.0f);

		vFwd					= Matrix4x4.TRS(Vector3.zero, obj.rotation, Vector3.one).MultiplyVector(vFwd);
		vFwd.y					= 0.0f;
		vFwd.Normalize();

		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Status status				= uc.GetComponent(typeof(Status)) as Status;
			if (status == null || status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.GetComponent(typeof(CharacterController)) as CharacterController;
			if (lcc == null)
				continue;

			Vector3 vPos2				= (uc as Component).transform.position - vPos;
			vPos2.y						+= lcc.height * 0.5f;

			Vector3 vOwn = vPos2;
			vOwn.Normalize();

			float fDot = Mathf.Acos(Vector3.Dot(vOwn, vFwd));
		
			status.SetDistance(vPos2.magnitude);

			if (fDot > angle / 180.0f * 3.14f)			// 여기에서 angle값은 90도당 1.57라디안이다, 각도를 구하려면 1/2배 한다.
				continue;
			
			float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + distance;
			if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
			{
				// OTHER USER에 대한 처리
				n1.Add((uc as Component).transform);
			}
		}
		
		n1.Sort();
	}

	public void GetConeList(SearchList n1, SearchList n2, Transform obj)
	{
		Vector3 vPos			= obj.position;
		CharacterController cc	= obj.GetComponent(typeof(CharacterController)) as CharacterController;

		if (cc != null)
			vPos.y				+= cc.height * 0.5f;
		else
		{
			NpcMoveController npc = obj.GetComponent(typeof(NpcMoveController)) as NpcMoveController;	// NPC의 경우 CharacterController를 사용하지 않음
			if (npc)
				vPos.y += npc.fHeight;
			else
				vPos.y				+= 0.8f;		// height is 1.80
		}
			
		// 시선방향 구함
		Vector3 vFwd			= new Vector3(0.0f, 0.0f, 1.0f);

		// The forward direction comes from the main camera's rotation, not from obj's, and is
		// flattened on y. Camera.main is the fallback when no cached camera exists.
		Camera camera			= Cached.MainCamera;
		if (camera == null) camera = Camera.main;
		vFwd				= Matrix4x4.TRS(Vector3.zero, camera.transform.rotation, Vector3.one).MultiplyVector(vFwd);
		vFwd.y						= 0.0f;
		vFwd.Normalize();

		// Without a cnAvatarStatus there are no view or attack values, so the method returns
		// before touching any member or its icons.
		cnAvatarStatus cnasc		= obj.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (cnasc == null)
			return;
			
		foreach (UserMoveController uc in member.Values)
		{
			Status status				= uc.cachedStatus;
			if (status == null)
				continue;

			PrintName printname_pc		= uc.pPrintName;
			// The combat and skill icons are cleared for every member that has a Status, including
			// members that the tests below then skip.
			printname_pc.SetCombatIcon(-1);
			printname_pc.SetSkillIcon(false);
	
			if (status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.controller;
			if (lcc == null)
				continue;

			// The target point's height is moved to the part of the target's capsule nearest the
			// origin's height. For example, with the target's feet at 0, a height of 1.8 and an
			// origin at 0.9, the point is at 0.9 and the vertical gap is 0.
			Vector3 vPos2				= (uc as Component).transform.position;			// height가 180으로 바뀌어면서 문제 수정
			if((uc as Component).transform.position.y < vPos.y && vPos.y < (uc as Component).transform.position.y + lcc.height)
				vPos2.y = vPos.y;
			else if((uc as Component).transform.position.y > vPos.y)
				vPos2.y = (uc as Component).transform.position.y;
			else if((uc as Component).transform.position.y + lcc.height < vPos.y)
				vPos2.y = (uc as Component).transform.position.y + lcc.height;
				
				vPos2 -= vPos;
				// In this overload only, the vertical offset is halved, which weakens its effect
				// on both the angle and the distance.
				vPos2.y						*= 0.5f;

			Vector3 vOwn = vPos2;
			vOwn.Normalize();

			// 타인의 시전거리를 구한다.
			status.SetDistance(vPos2.magnitude);
		
			float fDot = Mathf.Acos(Vector3.Dot(vOwn, vFwd));
			// View cone: iViewAnge degrees are converted by CoordUtil, and the reach adds half of
			// the view distance after its server-to-client conversion.
			if (fDot <= CoordUtil.DegreeToRad(cnasc.iViewAnge))
			{
				float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + CoordUtil.Distance_SToC(cnasc.iViewDistance)*0.5f;
				if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
					n1.Add((uc as Component).transform);
			}
			// Attack cone: uses a strict comparison and the full attack range. A target can land
			// in both lists.
			if (fDot < CoordUtil.DegreeToRad(cnasc.CurAttrib.iAttackAngle))					// else if 구문에서 continue가 종종 발생하여 if 문으로 변경
			{
				float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + CoordUtil.Distance_SToC(cnasc.CurAttrib.iAttackRange);
				if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
					n2.Add((uc as Component).transform);
			}
		}
		
		n1.Sort();
		n2.Sort();
	}

	public void GetConeList(ref ArrayList n1, ref ArrayList n2, Transform obj)
	{
		// Same as the SearchList overload except the vertical offset is not halved, and results
		// are ordered with AvatarUtil.SortAvatar.
		Vector3 vPos			= obj.position;
		CharacterController cc	= obj.GetComponent(typeof(CharacterController)) as CharacterController;

		if (cc != null)
			vPos.y				+= cc.height * 0.5f;
		else
		{
			NpcMoveController npc = obj.GetComponent(typeof(NpcMoveController)) as NpcMoveController;	// NPC의 경우 CharacterController를 사용하지 않음
			if (npc)
				vPos.y += npc.fHeight;
			else
				vPos.y				+= 0.8f;		// height is 1.80
		}
			
		// 시선방향 구함
		Vector3 vFwd			= new Vector3(0.0f, 0.0f, 1.0f);

		Camera camera			= Cached.MainCamera;
		if (camera == null) camera = Camera.main;
		vFwd				= Matrix4x4.TRS(Vector3.zero, camera.transform.rotation, Vector3.one).MultiplyVector(vFwd);
		vFwd.y						= 0.0f;
		vFwd.Normalize();

		cnAvatarStatus cnasc		= obj.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (cnasc == null)
			return;
			
		foreach (UserMoveController uc in member.Values)
		{
			Status status				= uc.cachedStatus;
			if (status == null)
				continue;

			PrintName printname_pc		= uc.pPrintName;
			printname_pc.SetCombatIcon(-1);
			printname_pc.SetSkillIcon(false);
	
			if (status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.controller;
			if (lcc == null)
				continue;

			Vector3 vPos2				= (uc as Component).transform.position;			// height가 180으로 바뀌어면서 문제 수정
			if((uc as Component).transform.position.y < vPos.y && vPos.y < (uc as Component).transform.position.y + lcc.height)
				vPos2.y = vPos.y;
			else if((uc as Component).transform.position.y > vPos.y)
				vPos2.y = (uc as Component).transform.position.y;
			else if((uc as Component).transform.position.y + lcc.height < vPos.y)
				vPos2.y = (uc as Component).transform.position.y + lcc.height;
				
				vPos2 -= vPos;

			Vector3 vOwn = vPos2;
			vOwn.Normalize();

			// 타인의 시전거리를 구한다.
			status.SetDistance(vPos2.magnitude);
		
			float fDot = Mathf.Acos(Vector3.Dot(vOwn, vFwd));
			if (fDot <= CoordUtil.DegreeToRad(cnasc.iViewAnge))
			{
				float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + CoordUtil.Distance_SToC(cnasc.iViewDistance)*0.5f;
				if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
					n1.Add((uc as Component).transform);
			}
			if (fDot < CoordUtil.DegreeToRad(cnasc.CurAttrib.iAttackAngle))					// else if 구문에서 continue가 종종 발생하여 if 문으로 변경
			{
				float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + CoordUtil.Distance_SToC(cnasc.CurAttrib.iAttackRange);
				if (vPos2.sqrMagnitude < max*max)		// 자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
					n2.Add((uc as Component).transform);
			}
		}
		
		AvatarUtil.SortAvatar(n1);
		AvatarUtil.SortAvatar(n2);
	}
	
	public void GetNearListAnyTeam(ref ArrayList nearlist, Vector3 kPt, float fNear)
	{
		// No team filter is applied. Each target's mid-height point is measured from kPt.
		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Status status				= uc.GetComponent(typeof(Status)) as Status;
			if (status == null || status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.GetComponent(typeof(CharacterController)) as CharacterController;
			if (lcc == null)
				continue;

			Vector3 vPos				= (uc as Component).transform.position;

			vPos.y						+= lcc.height * 0.5f;
			vPos						-= kPt;

			// Every live target considered gets its distance to kPt recorded, whether or not it
			// ends up in range.
			status.SetDistance(vPos.magnitude);

			// Example: radius 0.5, height 1.8 and fNear 3 give max 3.5, so the target must be
			// strictly within 3.5 units of kPt.
			float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + fNear;	//자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
			if (vPos.sqrMagnitude < max*max)
			{
				// OTHER USER에 대한 처리
				nearlist.Add((uc as Component).transform);
			}
		}
		AvatarUtil.SortAvatar(nearlist);
	}

	public void GetNearStore(ref ArrayList nearlist, Vector3 kPt)
	{
		// Keeps only the nearest avatar whose store is ready or open. Each closer find clears the
		// list, so the result has at most one entry, and a tie in distance goes to the avatar
		// found later.
		float fClose = 100000000.0f;
		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Status status				= uc.GetComponent(typeof(Status)) as Status;
			if (status == null || status.IsLive() == false)
				continue;
			if (status.storeState != eStoreState.eStoreReady && status.storeState != eStoreState.eStoreOpen)
				continue;

			Vector3 vPos				= (uc as Component).transform.position;
			vPos						-= kPt;
			if (fClose < vPos.sqrMagnitude)
				continue;

			nearlist.Clear();
			nearlist.Add((uc as Component).transform);
			fClose = vPos.sqrMagnitude;
		}
	}

	public void GetNearListAnyTeam(SearchList nearlist, Vector3 kPt, float fNear)
	{
		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Status status				= uc.GetComponent(typeof(Status)) as Status;
			if (status == null || status.IsLive() == false || status.CheckSpecialState(4) || status.CheckSpecialState(2))
				continue;
			CharacterController lcc		= uc.GetComponent(typeof(CharacterController)) as CharacterController;
			if (lcc == null)
				continue;

			Vector3 vPos				= (uc as Component).transform.position;

			vPos.y						+= lcc.height * 0.5f;
			vPos						-= kPt;

			status.SetDistance(vPos.magnitude);

			float max = Mathf.Max(lcc.radius, lcc.height*0.5f) + fNear;	//자신과 타인의 반경 값으로 검사, 조금씩 여유값을 둔다.
			if (vPos.sqrMagnitude < max * max)
				nearlist.Add((uc as Component).transform);
		}
		nearlist.Sort();
	}
	
	//
	//
	
	public Transform CreateDummy(sPCStyle Data, UnityEngine.Transform pPrefab, int iAvatarType)
	{
		// 원래의 CreateClone이 서버 데아터를 사용하는 것에 비해, 무려 data를 받아 dummy를 만드는 것은..
		// Pos 값이 필요치 않음으로 공동으로 사용하기에는 문제가 있음..
		// 네트워크에 관련된 data가 없으므로, 별도의 Dummy Create함수를 설계함. 10.25.

		Vector3 vPos;
		// A dummy needs no server position, so it is built at the world origin.
		vPos							= new Vector3();
		Transform clone					= (Transform)Instantiate(pPrefab, vPos, Quaternion.Euler(0, 0, 0));
		GameObject newModel = null;
		
		{
			// Gender 1 loads Actor/m.kfm and gender 2 loads Actor/w.kfm.
			if (Data.iGender == 1)
			{
				newModel = (GameObject)Instantiate(AssetLoader.Load("Actor/m.kfm", typeof(GameObject)), vPos, Quaternion.identity);
			}
			else if (Data.iGender == 2)
			{
				newModel = (GameObject)Instantiate(AssetLoader.Load("Actor/w.kfm", typeof(GameObject)), vPos, Quaternion.identity);
			}
		}
		
		newModel.transform.parent		= clone as Transform;		// ignoreAttachment
		// The model is handed over before the style, so SetLook's receivers already have their
		// model. No network fields are filled for a dummy.
		clone.SendMessage("SetModel", newModel.transform);
		clone.SendMessage("SetLook", Data);

		return clone;
	}

	void SetCollision(Collider collider)
	{
		// Makes the given controller ignore collisions with every remote avatar's controller and
		// the local one's. It skips itself so it never ignores its own collider.
		if (collider == null)
			return;
		
		foreach (DictionaryEntry user in member)
		{
			UserMoveController uc		= (UserMoveController)user.Value;
			Component target			= uc as Component;
			CharacterController cc			= target.GetComponent(typeof(CharacterController)) as CharacterController;
			if (cc != null && cc != collider)
				Physics.IgnoreCollision(collider, cc);
		}

		if (pOwnUser != null)
		{
			Component target			= pOwnUser as Component;
			CharacterController cc			= target.GetComponent(typeof(CharacterController)) as CharacterController;
			if (cc != null && cc != collider)
				Physics.IgnoreCollision(collider, cc);
		}
	}
	
	public static void SetGMEffect(Transform pModel)
	{
		// The effect attaches under the child named state.
		Transform state = AvatarUtil.FindObjectByName(pModel, "state");
				
		UnityEngine.Object gmEffPtc = AssetLoader.LoadCustom("FFRShared/Particles/NewGmEffect.prefab", typeof(GameObject));
		GameObject gmEffPtcClone = (GameObject)Instantiate(gmEffPtc);
		
		ParticleRenderer gmEffPtcRenderer = gmEffPtcClone.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
		
		if(gmEffPtcRenderer != null)
		{
			Material gmEffMat = AssetLoader.LoadCustom("FFRShared/Materials/gmEffMat.mat", typeof(Material)) as Material;
			Texture gmEffTex = AssetLoader.LoadCustom("FFRShared/Textures/Effect/gmeff.png", typeof(Texture)) as Texture;
			
			gmEffMat.mainTexture = gmEffTex;
			
			gmEffPtcRenderer.material = gmEffMat;
		}
		else
		{
			Logger.Log("gmEffPtc == null");
		}
		
		gmEffPtcClone.transform.parent = state;
		gmEffPtcClone.transform.localPosition = new Vector3(0, 0, 0);
		// TransformPoint applies the state object's rotation and scale. This sets the final
		// position, overriding the zero local position set just above.
		gmEffPtcClone.transform.position = state.TransformPoint(new Vector3(0, 0.45f, 0));
	}
	
	public UserMoveController CreateClone(sPCAppearanceData Data, UnityEngine.Transform pPrefab, int iAvatarType)
	{
		// Any exception inside this block is caught below, logged, and answered with null, and the
		// callers then skip registering the ID.
		try
		{
		Vector3 vPos;
		vPos							= new Vector3();
		// Server coordinates are converted to client space, then raised one unit.
		CoordUtil.ServerToClient(ref Data.iX, ref Data.iY, ref Data.iZ, ref vPos);
		vPos.y							= vPos.y + 1;

		// The root uses iAngle while the model uses iAngle+180, so the mesh faces the same way as
		// the root's view direction.
		Transform clone					= (Transform)Instantiate(pPrefab, vPos, Quaternion.Euler(0, Data.iAngle, 0));	// 시선 방향과 실제 방향을 맞춤

		GameObject pModel				= null;
		// The model template is chosen by gender. Turning off playAutomatically on the template
		// before instancing means the copy does not start an animation by itself.
		pModel							= AvatarAnimationChanger.AvatarModels[(int)Data.PCStyle.iGender];
		if (pModel && pModel.animation)
			pModel.animation.playAutomatically = false;

		GameObject newModel				= (GameObject)Instantiate(pModel, vPos, Quaternion.Euler(0, Data.iAngle+180, 0));	// 시선 방향과 실제 방향을 맞춤
		newModel.transform.parent		= clone as Transform;		// ignoreAttachment
		
		// Each component that tracks the visible model receives the new model transform.
		cnAvatarStatus cnass			= clone.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (cnass != null)
			cnass.SetModel(newModel.transform);
		
		cnAvatarAnimation cnaa			= clone.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		if (cnaa)
			cnaa.SetModel(newModel.transform);

		UserMoveController uc			= clone.GetComponent(typeof(UserMoveController)) as UserMoveController;
		if (uc)
			uc.SetModel(newModel.transform);
		
		DamageMotion dm					= clone.GetComponent(typeof(DamageMotion)) as DamageMotion;
		if (dm)
			dm.SetModel(newModel.transform);
		
		VisibleNpc vn					= clone.GetComponent(typeof(VisibleNpc)) as VisibleNpc;
		if (vn)
			vn.SetModel(newModel.transform);

		Status status					= clone.GetComponent(typeof(Status)) as Status;
		if (status)
			status.SetModel(newModel.transform);
	

		NanoContainer nanocontainer		= clone.GetComponent(typeof(NanoContainer)) as NanoContainer;

		// This is the same Status component as status above. It receives the identity and style
		// fields from the packet.
		Status status_pc				= clone.GetComponent(typeof(Status)) as Status;			// 리스트에 넣을 Status의 스타일 처리
		if (status_pc != null)					// assert error가 발생하는 것을 방지
		{
			status_pc.iType				= iAvatarType;
			status_pc.iTeam				= (int)TeamType.OwnUser;
			status_pc.iLevel			= Data.iLv;
			status_pc.iSpecialState		= Data.iSpecialState;
			status_pc.iID				= Data.iID;
			status_pc.iStyle			= -1;				// 기본적으로 (rt : 우)A사이드를 바라보고 있다.
			status_pc.iSkillconditionBitFlag	= Data.iConditionBitFlag;
			status_pc.iUniqueID		    = Data.PCStyle.iPC_UID;
		}
		
		cnass.container					= this;

		cnass.iID						= Data.iID;
		cnass.SetAppearanceData(Data);

		uc.nanocontainer				= nanocontainer;

		SetViewName(clone);
		
		UserMoveController umc			= clone.GetComponent(typeof(UserMoveController)) as UserMoveController;
		if (umc)
			umc.GotoDir(Vector3.zero, 6.0f);
		
		CharacterController cc			= clone.GetComponent(typeof(CharacterController)) as CharacterController;
		SetCollision(cc);
		if (status_pc != null)
		{
			// Maximum HP comes from the grow table row for the packet's level. Current HP comes
			// from the packet.
			AvatarGrowElement table = (AvatarGrowElement)TableContainer.GetTableData((int)eTYPE.eType_AvatarGrow, 1, Data.iLv);
			status_pc.iMaxHP		= table.m_iMaxHP;
			status_pc.iCurHP		= Data.iHP;
			// 버프 스킬 아이콘들을 셋팅한다.
			status_pc.UpdateSkillBuff();
			// 특수 상태 표시
			status_pc.SetSpecialState(Data.iSpecialState);
			status_pc.SetStreetStore(Data.iPCState);
		}
		// Remote nanos get priority 2, while the local avatar's nano is set to 0 in
		// CreateOwnClone.
		nanocontainer.iPriority			= 2;		// 캐릭터보다는 낮은값 == 낮은 우선순위이면서, remote class로서 삭제의 대상

		// 자신 이외의 캐릭터 오브젝트 이름은 변동(캐쉬 문제).
		clone.name = string.Format("OtherUser_{0}", UnityEngine.Random.Range(1, 999999));

		// On remote avatars, footsteps go on the root object, whereas CreateOwnClone adds them to
		// the model.
		CnComponentManager.AddCnComponent<cnAvatarFootsteps>(clone.gameObject, Enums.GUIType.None);

		cnass.UpdateEnchantLevels(Data.aiEnchantLevels);
		// umc is the same UserMoveController as uc, fetched again.
		return umc;
		}
		catch (Exception ex)
		{
			Logger.LogError("CreateClone ERR: " + ex);
		}
		return null;
	}

	// 다른 것 보다 RAM에 가벼운 효과를 주기 위해 비동기로 Loading 작업.
	// Loading 작업 중이라 NPC Model이 몸-얼굴 분리 생성. 그러므로 생성완료 Mesh형태의 것은 몸-얼궁 합치기를 설정해야 함.
	public void AddLoadList(cnAvatarStatus status)
	{
		// No duplicate check is made here. The watchdog checks both queues before calling this.
		LoadModelList.Add(status);
	}

	// 코루틴으로 캐릭터 모델을 로드한다.
	private IEnumerator LoadUserModel()
	{
		while(true)
		{
			// 끝났거나 너무 오래 걸린 로딩 슬롯을 비운다.
			for (int i = loadingNow.Count - 1; i >= 0; i--)
			{
				// The scan runs backwards so that RemoveAt does not shift entries that have not
				// been checked yet.
				cnAvatarStatus loading	= loadingNow[i];
				bool done				= loading == null || loading.gameObject == null || loading.bLoadComplete;
				// A timeout only frees the slot. The avatar's own SetLook coroutine keeps running,
				// and if it never completes, the watchdog later handles it.
				bool timedOut			= !done && Time.time - loadingStart[i] > 5.0f;
				if (done || timedOut)
				{
					if (timedOut)
						Logger.LogError("[LoadWatchdog] avatar load slot timed out (5s): " + loading.szFirstName + " " + loading.szLastName);
					loadingNow.RemoveAt(i);
					loadingStart.RemoveAt(i);
				}
			}

			// 동시 로딩 수를 제한하고, 나와 가까운 캐릭터부터 로드한다.
			while (loadingNow.Count < MAX_CONCURRENT_LOADS && LoadModelList.Count > 0 && GameFrame.IsReadyForPlay())
			{
				// Picks the queued avatar nearest the local one. For example, with queued
				// distances 30, 12 and 45, the one at 12 is started.
				int bestIndex			= -1;
				cnAvatarStatus best		= null;
				float bestDist			= 1000000.0f;
				for (int i = 0; i < LoadModelList.Count; i++)
				{
					cnAvatarStatus candidate	= (cnAvatarStatus)LoadModelList[i];
					// Destroyed entries compare as null in Unity. They are removed, and i is
					// stepped back so the next entry is not skipped.
					if (candidate == null)
					{
						LoadModelList.RemoveAt(i);
						i--;
						continue;
					}
					// Without a local avatar every distance is 0, and the strict < keeps the first
					// entry, so the queue is served in order.
					float dist = pOwnUser ? (candidate.transform.position - pOwnUser.position).magnitude : 0.0f;
					if (dist < bestDist)
					{
						bestDist	= dist;
						best		= candidate;
						bestIndex	= i;
					}
				}
				if (best == null || bestIndex < 0)
					break;

				LoadModelList.RemoveAt(bestIndex);
				// The coroutine runs on the avatar itself, so destroying the avatar ends it, and
				// the check above then frees the slot.
				best.StartCoroutine(best.SetLook());
				loadingNow.Add(best);
				loadingStart.Add(Time.time);
			}

			// The watchdog runs at most once every LOAD_WATCHDOG_PERIOD seconds, however often
			// frames arrive.
			if (Time.time >= nextLoadWatchdog)
			{
				nextLoadWatchdog = Time.time + LOAD_WATCHDOG_PERIOD;
				LoadWatchdogSweep();
			}

			// Yielding 0 resumes the loop on the next frame.
			yield return 0;
		}
	}

	// 로딩이 끝나지 않았거나 결과가 깨진 캐릭터를 다시 로딩 대기열에 넣는다.
	private void LoadWatchdogSweep()
	{
		// The sweep is skipped while the diagnostic switches hide or disable the remote avatars.
		if (diagHideAll || diagNuke)
			return;

		SweepOwnAvatarLoad();

		foreach (DictionaryEntry entry in member)
		{
			UserMoveController uc	= entry.Value as UserMoveController;
			if (uc == null)
				continue;
			cnAvatarStatus st		= uc.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			if (st == null)
				continue;

			if (!st.bLoadComplete)
			{
				// A load is re-queued only when it is in neither queue and the retry grace has
				// passed since it started.
				if (!LoadModelList.Contains(st) && !loadingNow.Contains(st) && Time.time - st.fLookLoadStart >= LOAD_RETRY_GRACE)
					RequeueLook(st, "load never completed (coroutine lost)");
			}
			else if (uc.crowdTier <= 2 && !uc.bOccluded)
			{
				// Only avatars in tiers 0–2 that are not occluded are checked for broken results.
				// A missing mesh forces a full reload, a disabled renderer re-runs
				// OnModelLoadComplete, and anything else goes to the parts check.
				SkinnedMeshRenderer smr = st.actorSkin != null ? st.actorSkin.renderer as SkinnedMeshRenderer : null;
				if (smr == null)
					continue;
				if (smr.sharedMesh == null)
					RequeueLook(st, "load done but combined mesh missing");
				else if (!smr.enabled)
				{
					Logger.LogError("[LoadWatchdog] renderer left disabled on rendered tier " + uc.crowdTier.ToString() + ", re-applying LOD: " + st.szFirstName + " " + st.szLastName);
					uc.OnModelLoadComplete();
				}
				else
					HealMissingParts(st, "avatar");
			}
		}
	}

	private void SweepOwnAvatarLoad()
	{
		// Applies the same rules to the local avatar, minus the tier, occlusion and
		// disabled-renderer checks. A missing renderer falls through to the parts check.
		if (pOwnUser == null)
			return;
		cnAvatarStatus st = pOwnUser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (st == null || st.Model == null)
			return;

		if (!st.bLoadComplete)
		{
			if (LoadModelList.Contains(st) || loadingNow.Contains(st))
				return;
			if (Time.time - st.fLookLoadStart < LOAD_RETRY_GRACE)
				return;
			RequeueLook(st, "OWN avatar load never completed (coroutine lost)");
			return;
		}

		SkinnedMeshRenderer smr = st.actorSkin != null ? st.actorSkin.renderer as SkinnedMeshRenderer : null;
		if (smr != null && smr.sharedMesh == null)
		{
			RequeueLook(st, "OWN avatar load done but combined mesh missing");
			return;
		}
		HealMissingParts(st, "OWN avatar");
	}

	private void HealMissingParts(cnAvatarStatus st, string who)
	{
		// Healing needs reported missing parts, retries under the cap, the grace period elapsed,
		// and the avatar absent from both queues.
		if (!st.bPartsMissing)
			return;
		if (st.iPartHealRetries >= PART_HEAL_MAX)
			return;
		if (Time.time - st.fLookLoadStart < PART_HEAL_GRACE)
			return;
		if (LoadModelList.Contains(st) || loadingNow.Contains(st))
			return;

		// Unlike RequeueLook, this does not call ResetLookLoadState. Resetting fLookLoadStart
		// restarts both grace timers for this avatar.
		st.iPartHealRetries++;
		st.bLoadComplete	= false;
		st.fLookLoadStart	= Time.time;
		AddLoadList(st);
		Logger.LogError("[LoadWatchdog] " + who + " loaded with missing parts -> re-queued (heal " + st.iPartHealRetries.ToString() + "/" + PART_HEAL_MAX.ToString() + "): " + st.szFirstName + " " + st.szLastName);
	}

	private void RequeueLook(cnAvatarStatus st, string reason)
	{
		// After LOAD_MAX_RETRIES retries, the avatar is left as it is and nothing more is logged.
		if (st.iLookLoadRetries >= LOAD_MAX_RETRIES)
			return;

		st.iLookLoadRetries++;
		st.ResetLookLoadState();
		st.bLoadComplete	= false;
		st.fLookLoadStart	= Time.time;
		AddLoadList(st);
		Logger.LogError("[LoadWatchdog] " + reason + " -> re-queued (retry " + st.iLookLoadRetries.ToString() + "/" + LOAD_MAX_RETRIES.ToString() + "): " + st.szFirstName + " " + st.szLastName);
	}

	public Transform CreateOwnClone(sP_FE2CL_REP_PC_ENTER_SUCC Data, UnityEngine.Transform pPrefab, int iAvatarType)
	{
		try
		{
		// The slot entity array is filled from the enter data before the avatar is built.
		if (userSlot != null)
		{
			CnEvent oEvent		= new CnEvent();
			oEvent[0]			= Data.PCLoadData2CL;
			slotscript.ReceiveSetEntityArray(oEvent);
		}

		Vector3 vPos;
		vPos							= new Vector3();
		CoordUtil.ServerToClient(ref Data.PCLoadData2CL.iX, ref Data.PCLoadData2CL.iY, ref Data.PCLoadData2CL.iZ, ref vPos);

		CnEvent.SendEvent(new CnEvent((int)Enums.GUIType.GUI02_FIELDMENU, (int)GUI02_FieldMenu.FuncType.EnableButton));
		DongLoader.LoadPosition(vPos);

		// The local avatar is not raised one unit as remote ones are. Its root and model both use
		// iAngle+180, and fCurAngle is set to match.
		Transform clone					= (Transform)Instantiate(pPrefab, vPos, Quaternion.Euler(0, Data.PCLoadData2CL.iAngle+180, 0));	// 180FLIP
		(clone.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).fCurAngle = Data.PCLoadData2CL.iAngle+180;

		GameObject pModel				= null;
		pModel							= AvatarAnimationChanger.AvatarModels[Data.PCLoadData2CL.PCStyle.iGender];
		if (pModel && pModel.animation)
			pModel.animation.playAutomatically = false;
		GameObject newModel				= (GameObject)Instantiate(pModel, vPos, Quaternion.Euler(0, Data.PCLoadData2CL.iAngle+180, 0));	// 시선 방향과 실제 방향을 맞춤
		newModel.transform.parent		= clone as Transform;		// ignoreAttachment
		// DontRequireReceiver keeps a prefab that has no SetModel receiver from reporting an
		// error.
		clone.SendMessage("SetModel", newModel.transform, SendMessageOptions.DontRequireReceiver);
		
		Status status_pc				= clone.GetComponent(typeof(Status)) as Status;			// 이 Level도 스타일!! -> 가격을 결정하는 요인이라서 이것도 스타일에 포함시켰음.
		if (status_pc != null)
		{
			status_pc.iType				= iAvatarType;
			status_pc.iTeam				= (int)TeamType.OwnUser;
			status_pc.iLevel			= Data.PCLoadData2CL.iLevel;
			status_pc.iID				= Data.iID;
			status_pc.iStyle			= -1;		// DEFAULT 방향이 RT로 설정.
			status_pc.iSkillconditionBitFlag	= Data.PCLoadData2CL.iConditionBitFlag;
			status_pc.iUniqueID			= Data.PCLoadData2CL.PCStyle.iPC_UID;
		}
		
		cnAvatarStatus cnass			= clone.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		if (cnass != null)
			cnass.container				= this;

		cnOwnAvatarStatus cos		= clone.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		cos.SetLoadData(Data.PCLoadData2CL);

		SetViewName(clone);								// 네임 표시


		CharacterController cc			= clone.GetComponent(typeof(CharacterController)) as CharacterController;
		SetCollision(cc);

		if (status_pc != null)
		{
			AvatarGrowElement table = (AvatarGrowElement)TableContainer.GetTableData((int)eTYPE.eType_AvatarGrow, 1, Data.PCLoadData2CL.iLevel);
			status_pc.iMaxHP		= table.m_iMaxHP;		// default HP
			status_pc.iCurHP		= Data.PCLoadData2CL.iHP;		// HP rate
			// 버프 스킬 아이콘들을 셋팅한다.
			status_pc.UpdateSkillBuff();

			// 특수 상태 표시
			status_pc.SetSpecialState(Data.PCLoadData2CL.iSpecialState);
		}

		cnAvatarAttack attack			= clone.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
		if (attack)
			attack.SetModel(newModel.transform);
			
		NanoContainer nanocontainer		= clone.GetComponent(typeof(NanoContainer)) as NanoContainer;
		// The local avatar's nano gets the highest priority, 0.
		nanocontainer.iPriority			= 0;		// craete 당시 단 1개라는 "설계"가 있으므로. fix-O highest

		// Occlusion culling is set up again once the local avatar exists.
		if (GameFrame.Instance().FFOcclusionCulling != null)
			GameFrame.Instance().FFOcclusionCulling.Setup();

		// 기본 콤포넌트 추가
		CnComponentManager.AddCnComponent<cnAvatarFootsteps>(newModel, Enums.GUIType.None);
		// The lean components go on the model, not the root object.
		CnComponentManager.AddCnComponent<cnAvatarUpperBodyLean>(newModel, Enums.GUIType.None);
		CnComponentManager.AddCnComponent<cnVehicleLean>(newModel, Enums.GUIType.None);
		CnComponentManager.AddCnComponent<cnAvatarLegLean>(newModel, Enums.GUIType.None);
		CnComponentManager.AddCnComponent<cnAvatarArmSpread>(newModel, Enums.GUIType.None);

		return clone;
		}
		catch (Exception ex)
		{
			Logger.LogError("CreateOwnClone ERR: " + ex);
		}
		return null;
	}

	// object의 시선방향에 따라 NameTag의 명칭, 위치 설정시 사용..
	private void SetViewName(Transform clone)
	{
		// The name tag is enabled for drawing. Nothing else about it is changed here.
		PrintName printname	= clone.GetComponent(typeof(PrintName)) as PrintName;
		if (printname != null)
			printname.bDrawName = true;
	}

	public void SendToElement(CnEvent myEvent)
	{
		// The whole event goes to the member's controller. For an unknown ID the event is cleared,
		// so the caller sees empty results.
		int iID						= (int)myEvent[0];
		UserMoveController pUser			= SearchController(iID);

		if (pUser != null)					// assert error가 발생하는 것을 방지
	       pUser.ReceiveEvent(myEvent);        
		else
			myEvent.Clear();
	}

	public void SendToPlayer(CnEvent myEvent)
	{
		if(pOwnUser)
			((cnOwnAvatarStatus)pOwnUser.GetComponent(typeof(cnOwnAvatarStatus))).ReceiveEvent(myEvent);
	}
	
	public static void OnOwnGUI()
	{
		// Static entry point that draws through the singleton.
		ms_userContainer.DrawAll();
	}
	
	void DrawAll()
	{			
		// Drawing happens only on Repaint events, so labels are not drawn again for the layout and
		// input events OnGUI also receives.
		if (Event.current.type != EventType.Repaint)
			return;

		foreach (object user in member.Values)
		{			
			// Remote avatars use the cached pPrintName. The local avatar's PrintName is looked up
			// on every repaint.
			PrintName printname_pc	= ((UserMoveController)user).pPrintName;
			printname_pc.DrawAll();
			printname_pc.DrawBarker();
		}
		if (pOwnUser)
		{
			PrintName printname_pc	= pOwnUser.GetComponent(typeof(PrintName)) as PrintName;
			printname_pc.DrawAll();
			printname_pc.DrawBarker();
		}
	}


	// ── 크라우드 LOD ─────────────────────────────────
	// 나를 기준으로 거리순으로 단계를 정한다.
	const float FAR_HIDE_DIST_SQ = 600 * 600;	// 이보다 멀면 숨김
	/// <summary>
	/// Viewport margin: a point counts as on-screen when x and y lie strictly between −0.2 and 1.2
	/// and it is in front of the camera.
	/// </summary>
	const float CULL_MARGIN  = 0.2f;		// 화면 한 변의 20%까지만 여유

	/// <summary>
	/// The next Time.time at which UpdateCrowdLOD may run.
	/// </summary>
	float nextCrowdLodTime = 0.0f;
	/// <summary>
	/// Set before sorting, because CompareByLodDistance reads it.
	/// </summary>
	Vector3 lodOrigin;
	/// <summary>
	/// Hysteresis state for the crowd skin quality, kept between LOD passes.
	/// </summary>
	bool skinCrowdMode = false;

	/// <summary>
	/// Distance ranks 0–9 get tier 0, ranks 10–17 tier 1, ranks 18–49 tier 2, and rank 50 and
	/// beyond tier 3.
	/// </summary>
	const int LOD_FULL  = 10;
	const int LOD_ROBOTIC  = 18;
	const int MAX_VISIBLE = 50;		// 메쉬로 보이는 캐릭터 상한.
	
	int CompareByLodDistance(UserMoveController a, UserMoveController b)
	{
		// Comparing squared distances gives the same order as real distances without a square
		// root.
		float da = (a.transform.position - lodOrigin).sqrMagnitude;
		float db = (b.transform.position - lodOrigin).sqrMagnitude;
		if (da < db) return -1;
		if (da > db) return 1;
		return 0;
	}
	
	// F9 성능HUD.
	bool showPerfHud = false;
	/// <summary>
	/// Frame time accumulated until the 0.5-second window closes.
	/// </summary>
	float perfAccum = 0.0f;
	int perfFrames = 0;
	float perfFps = 0.0f;
	int perfPktTotal = 0;
	int perfPktAround = 0;
	int perfPktMove = 0;
	
	// 성능HUD가 켜져 있을 때 키로 토글하는 진단 스위치.
	bool diagShadowOff = false;	// F5 다른캐릭 그림자 끔
	bool diagMoveOff = false;	// F6 다른캐릭 이동 갱신 끔
	bool diagHideAll = false;	// F7 다른캐릭 전원 숨김
	bool diagNuke = false;		// F8 다른캐릭 스크립트·자식 전부 끔(최후 수단)
	bool diag1 = false;	// 1 PrintName 끔
	bool diag2 = false;	// 2 cnAvatarAttack 끔

	void ApplyNuke(bool nuke)
	{
		// Toggles every Behaviour on each remote avatar and its children except ActorSkinCombiner.
		// Switching back on sets all of them enabled, whatever their earlier state was. Avatars
		// added afterwards are not affected.
		foreach (DictionaryEntry entry in member)
		{
			UserMoveController cc = (UserMoveController)entry.Value;
			if (cc == null) continue;
			foreach (Component comp in cc.GetComponentsInChildren(typeof(Behaviour)))
			{
				Behaviour b = comp as Behaviour;
				if (b == null) continue;
				if (b is ActorSkinCombiner) continue;
				b.enabled = !nuke;
			}
		}
	}

	void ApplyTypeDisable(string typeName, bool disable)
	{
		foreach (DictionaryEntry entry in member)
		{
			UserMoveController cc = (UserMoveController)entry.Value;
			if (cc == null) continue;
			foreach (Component comp in cc.GetComponentsInChildren(typeof(Behaviour)))
			{
				Behaviour b = comp as Behaviour;
				if (b == null) continue;
				// Matches on the short type name only, so the comparison ignores namespaces.
				if (b.GetType().Name == typeName) b.enabled = !disable;
			}
		}
	}

	//
	//  프레임당 갱신되어야 하는 작업 처리
	//
	void LateUpdate()
	{
		// When profiling is on, the work is charged with the growth in managed heap.
		// GetTotalMemory(false) does not force a collection, so a collection during the work can
		// make the charge negative.
		if (!DongProfiler.Enabled) { LateUpdateInner(); return; }
		long gc0 = System.GC.GetTotalMemory(false);
		LateUpdateInner();
		DongProfiler.Charge("late:UserContainer", System.GC.GetTotalMemory(false) - gc0);
	}

	void LateUpdateInner()
	{
		// The debug keys are read only when the local player is a GM.
		if (PriteLioChat.IsLocalGM())
		{
			if (Input.GetKeyDown(KeyCode.F9)) showPerfHud = !showPerfHud;
			if (Input.GetKeyDown(KeyCode.F10)) UserMoveController.DebugMoveLog = !UserMoveController.DebugMoveLog;
			if (showPerfHud)
			{
				if (Input.GetKeyDown(KeyCode.F5)) diagShadowOff = !diagShadowOff;
				if (Input.GetKeyDown(KeyCode.F6)) diagMoveOff = !diagMoveOff;
				if (Input.GetKeyDown(KeyCode.F7)) diagHideAll = !diagHideAll;
				if (Input.GetKeyDown(KeyCode.F8)) { diagNuke = !diagNuke; ApplyNuke(diagNuke); }
				if (Input.GetKeyDown(KeyCode.Alpha1)) { diag1 = !diag1; ApplyTypeDisable("PrintName", diag1); }
				if (Input.GetKeyDown(KeyCode.Alpha2)) { diag2 = !diag2; ApplyTypeDisable("cnAvatarAttack", diag2); }
				if (Input.GetKeyDown(KeyCode.Alpha3)) NpcMoveController.EnableOcclusionCull = !NpcMoveController.EnableOcclusionCull;	// 3 NPC occlusion 토글
				if (Input.GetKeyDown(KeyCode.Alpha4)) FFOcclusionCulling.diagDisabled = !FFOcclusionCulling.diagDisabled;		// 4 map occlusion 정지
				if (Input.GetKeyDown(KeyCode.Alpha5)) NpcMoveController.DiagNoVisibilityFlips = !NpcMoveController.DiagNoVisibilityFlips;	// 5 NPC visibility 플립 정지
				if (Input.GetKeyDown(KeyCode.Alpha6)) NpcMoveController.DiagHideAllNpcs = !NpcMoveController.DiagHideAllNpcs;		// 6 NPC 전부 숨김
				if (Input.GetKeyDown(KeyCode.Alpha7)) FFOcclusionCulling.EnablePropOcclusion = !FFOcclusionCulling.EnablePropOcclusion;	// 7 map prop occlusion 토글
			}
		}
		perfFrames++;
		perfAccum += Time.deltaTime;
		// Every 0.5 seconds, FPS and packets per second are computed and the GameFrame counters
		// reset. For example, 30 frames in 0.5 seconds gives 60 FPS.
		if (perfAccum >= 0.5f)
		{
			perfFps = perfFrames / perfAccum;
			perfPktTotal = (int)(GameFrame.dbgPktTotal / perfAccum);
			perfPktAround = (int)(GameFrame.dbgPktAround / perfAccum);
			perfPktMove = (int)(GameFrame.dbgPktMove / perfAccum);
			GameFrame.dbgPktTotal = 0;
			GameFrame.dbgPktAround = 0;
			GameFrame.dbgPktMove = 0;
			perfFrames = 0;
			perfAccum = 0.0f;
		}

		cnBusContainer.ForceAllUpdate();

		// Hiding all skips the LOD pass and marks every remote avatar as culled.
		if (diagHideAll)
		{
			foreach (UserMoveController cc in member.Values)
				cc.SetCrowdCulled(true);
		}
		else
			UpdateCrowdLOD();

		Camera camera = Cached.MainCamera;
		// Occlusion runs only when both a cached camera and the local avatar exist.
		bool haveCam = camera != null && pOwnUser != null; // 카메라와 자기 아바타가 있을 때만 occlusion 처리
		Vector3 camPos = haveCam ? camera.transform.position : Vector3.zero;
		Vector3 ownPos = haveCam ? pOwnUser.position : Vector3.zero;

		foreach (UserMoveController gc in member.Values)
		{
			if (haveCam) gc.UpdateOcclusion(camPos, ownPos);
			// The shadow is written only when its state differs from the switch. For example, with
			// shadows switched off, a shadow that is still enabled matches diagShadowOff and gets
			// disabled.
			if (gc.shadow != null && gc.shadow.enabled == diagShadowOff) // 그림자 켬끔 상태 맞춤
			{
				gc.shadow.enabled = !diagShadowOff;
				if (gc.shadow.renderer != null)
					gc.shadow.renderer.enabled = !diagShadowOff;
			}
			if (!diagMoveOff)
			{
				// Culled avatars in tier 2 are moved loosely and their shadows updated, while
				// other culled tiers are not moved. Avatars that are not culled get a full
				// ForceUpdate.
				if (gc.crowdCulled) // culled 면 이동 안함
				{
					if (gc.crowdTier == 2) // 화면 밖이면 느슨히 이동
					{
						gc.LodSmoothMove();
						if (gc.shadow != null) gc.shadow.OnUpdate();
					}
				}
				else gc.ForceUpdate();
			}
		}
		// The local avatar is updated after all remote ones.
		if (pOwnUser)
			// player과 npc간 충돌 시 튀는 문제
			//	player도 cc를 사용하지만 idle시에는 CharacterController.move(0)로
			//	강제 업데이트 해 봐도 npc와 충돌하여 약간씩 튀는 현상이 발생
			((cnAvatarThirdPersonMove)(pOwnUser.GetComponent(typeof(cnAvatarThirdPersonMove)))).ForceUpdate();
	}

	void UpdateCrowdLOD()
	{
		// Runs at most about once every 0.15 seconds. Without a camera or a local avatar, it
		// returns after setting the next time.
		if (Time.time < nextCrowdLodTime)
			return;
		nextCrowdLodTime = Time.time + 0.15f;

		Camera camera = Cached.MainCamera;
		if (camera == null || pOwnUser == null)
			return;
		lodOrigin = pOwnUser.position;
		lodVisible.Clear();

		foreach (UserMoveController cc in member.Values)
		{
			// Beyond 600 units, an avatar is set to tier 3 without a screen test.
			if ((cc.transform.position - lodOrigin).sqrMagnitude > FAR_HIDE_DIST_SQ)
				cc.RequestCrowdTier(3);        // 너무 멀면 숨김
			else
			{
				// The test point is one unit above the avatar's position, and vp.z > 0 requires it
				// to be in front of the camera.
				Vector3 vp = camera.WorldToViewportPoint(cc.transform.position + Vector3.up);
				bool onScreen = vp.z > 0f && vp.x > -CULL_MARGIN && vp.x < 1f + CULL_MARGIN && vp.y > -CULL_MARGIN && vp.y < 1f + CULL_MARGIN;
				if (!onScreen)
					cc.RequestCrowdTier(2);					// 카메라 밖
				else lodVisible.Add(cc);
			}
		}

		// 가시 후보를 나 기준 거리순으로 정렬해 단계를 정한다.
		lodVisible.Sort(CompareByLodDistance);
		for (int i = 0; i < lodVisible.Count; i++)
		{
			// Example: with 25 avatars visible, ranks 0–9 get tier 0, 10–17 get tier 1, and 18–24
			// get tier 2.
			int tier = i < LOD_FULL ? 0 : i < LOD_ROBOTIC ? 1 : i < MAX_VISIBLE ? 2 : 3;
			lodVisible[i].RequestCrowdTier(tier);
		}

		// 보이는 인원이 많으면 크라우드 스킨 모드 (히스테리시스)
		int visCount = lodVisible.Count;
		// Crowd mode turns on above 5 visible avatars and off at 4 or fewer. At exactly 5 it keeps
		// its current state.
		if (skinCrowdMode)
		{
			if (visCount <= 4) skinCrowdMode = false;
		}
		else if (visCount > 5) skinCrowdMode = true;
		// Static flag read by every ActorSkinCombiner, not by a single avatar.
		ActorSkinCombiner.s_crowdMode = skinCrowdMode;

		for (int i = 0; i < lodVisible.Count; i++)
		{
			// Skin quality is applied only to the avatars counted as visible in this pass.
			cnAvatarStatus so = lodVisible[i].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
			if (so != null && so.actorSkin != null)
				so.actorSkin.ApplySkinQuality(!skinCrowdMode);
	}
	}

	void OnGUI()
	{
		// The move log overlay is independent of the performance HUD.
		if (UserMoveController.DebugMoveLog)
		{
			StringBuilder logSb = new StringBuilder();
			logSb.Append("MOVE DEBUG (F10)\n");
			for (int i = 0; i < UserMoveController.MoveLog.Count; i++)
				logSb.Append((string)UserMoveController.MoveLog[i]).Append('\n');
			Color logPrevColor = GUI.color;
			GUI.color = Color.cyan;
			GUI.Label(new Rect(12f, 150f, 760f, 340f), logSb.ToString());
			GUI.color = logPrevColor;
		}

		if (!showPerfHud) return;
		// Culled avatars are counted on every OnGUI call while the HUD is shown.
		int total = member.Count;
		int culled = 0;
		foreach (DictionaryEntry entry in member)
		{
			UserMoveController cc = (UserMoveController)entry.Value;
			if (cc.crowdCulled) culled++;
		}
		Color prevColor = GUI.color;
		GUI.color = Color.yellow;
		GUI.Label(new Rect(12f, 12f, 700f, 24f),
			"FPS " + (int)perfFps + "    players " + total + "    visible " + (total - culled) + "    culled " + culled);
		GUI.Label(new Rect(12f, 34f, 760f, 24f),
			"DIAG  F5 shadowsOff=" + diagShadowOff + "   F6 moveOff=" + diagMoveOff + "   F7 hideAll=" + diagHideAll + "   F8 nuke=" + diagNuke);
		GUI.Label(new Rect(12f, 56f, 700f, 24f),
			"PKT/s  total " + perfPktTotal + "    AROUND " + perfPktAround + "    MOVE " + perfPktMove);
		GUI.Label(new Rect(12f, 78f, 760f, 24f),
			"BISECT  1 PrintNameOff=" + diag1 + "   2 cnAvatarAttackOff=" + diag2);
		GUI.Label(new Rect(12f, 100f, 760f, 24f),
			"OCC  3 occCull=" + NpcMoveController.EnableOcclusionCull + "   npcHidden " + NpcMoveController.OccludedCount + "   playerHidden " + UserMoveController.OccludedCount);
		GUI.Label(new Rect(12f, 122f, 760f, 24f),
			"PAN DIAG  4 ffOccOff=" + FFOcclusionCulling.diagDisabled + "   5 npcFlipsOff=" + NpcMoveController.DiagNoVisibilityFlips + "   6 npcHideAll=" + NpcMoveController.DiagHideAllNpcs);
		GUI.Label(new Rect(12f, 144f, 760f, 24f),
			"PROP OCC  7 propOcc=" + FFOcclusionCulling.EnablePropOcclusion + "   propHidden " + FFOcclusionCulling.PropOccludedCount);
		GUI.color = prevColor;
	}
				
	/// <summary>
	/// The numeric values index arrayCallFunc and must match the FuncNumber that senders use, so
	/// reordering entries changes which handler each number reaches.
	/// </summary>
	public enum FuncType
	{
		Delete	= 0,
		Add,
		Search,
		GetNearList,
		GetConeList,
		GetSkillConeList,
		SetViewName,
		RemoveAll,
		SendToElement,
		SendToPlayer,
		GetPlayer,
		CreatePlayer,
		CreateDummy,
		GetSkinColor,
		GetHairColor,
		GetEmptySlot,
		ReceiveSlot,
		RemoveGroup,
		AddGroup,
		SetShadow,
		RemovePlayer,
		SearchStore,
		SearchItem,
		GetEmptySlotNums,
		/// <summary>
		/// Sizes the delegate array. It is not a handler.
		/// </summary>
		Max,
	}
}
