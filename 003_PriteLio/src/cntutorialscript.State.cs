using UnityEngine;
using System.Collections;

/// <summary>
/// The tutorial's state: the static flags other code reads (bTutorial, bEventScene, the input
/// locks), the step and event flags the chapters branch on, the chapter table, the display
/// records, and the opening scene's iterator state.
/// </summary>
public partial class cntutorialscript : MonoBehaviour
{
	/// <summary>pFlag[1] is the step, pFlag[2] the chapter, pFlag[6] a counter some steps use.</summary>
	private enum eTUTOLIAL_MAX_FLAG
	{
		MAXFLAG = 10,
	}

	/// <summary>
	/// pEventFlag is indexed by the eCheckEvent numbers the chapters ask CheckEvent for, then by the
	/// two eEventFlag events that have no eCheckEvent number.
	/// </summary>
	private enum eTUTOLIAL_MAX_EVENTFLAG
	{
		MAXEVENTFLAG = (int)eCheckEvent.Max + 2,
	}

	/// <summary>The chapter functions in arrayFunc, in the order InitChapter numbers them.</summary>
	private enum eMainFlag
	{
		Chapter02 = 0,
		Chapter03,
		Chapter04,
		Chapter05,
		Chapter06,
		Chapter07,
		Max,
	}

	/// <summary>Events that CheckEvent answers itself rather than from pEventFlag.</summary>
	private enum eTUTORIALEVENT
	{
		eEvent_MttackProcess = (int)eCheckEvent.DamageUser,
		eEvent_GotItem = (int)eTUTOLIAL_MAX_EVENTFLAG.MAXEVENTFLAG,
		eEvent_GotComputer,
		eEvent_Null,
	}

	/// <summary>Events RecieveEvent records, numbered as eCheckEvent.</summary>
	private enum eEventFlag
	{
		Player_Jump = (int)eCheckEvent.JumpEvent,
		InvatoryON = (int)eCheckEvent.OpenInventory,
		Player_Sit = (int)eCheckEvent.Max,
		ShhOFF,
	}

	/// <summary>sAttackResult.iHitFlag: bit 2 is a hard hit, as GameFrame reads it.</summary>
	private enum HITResult
	{
		HIT_NORMAL = 1,
		HIT_BAD = 2,
		HIT_TYPE_MASK = 3,
	}

	/// <summary>The avatar's three nano slots.</summary>
	private enum eQuickSlotInfo
	{
		eQuickSlot_Num = 3,
	}

	private enum eCharClass
	{
		Fighter = 1,
		Mechanic,
		Outlaw,
	}

	/// <summary>The chat line types of PriteLioChat.eChatType; a nano speaks as an NPC.</summary>
	private class ChatManager
	{
		public enum Chat_Event
		{
			Nano = (int)PriteLioChat.eChatType.NPC,
		}
	}

	/// <summary>GameFrame (manager 2) function 1 returns to the linked mode, closing a window.</summary>
	private class Cn
	{
		public enum CnEventType
		{
			Widow = 2,
		}
	}

	/// <summary>
	/// The managers the tutorial's exit addresses. Set goes to GameFrame (2) and STAT to the tables
	/// (1). The others have no manager in this client: they go to the hub itself (18), whose
	/// functions 0 to 2 they never name, so the hub drops them and a value the caller put in
	/// stays as it was.
	/// </summary>
	private enum eCnEventKind
	{
		STAT = 1,
		Set = 2,
		Get = 18,
		LockScreen = 18,
		TimerAyncDismiss = 18,
		MainGameForcedQuit = 18,
		AvatarLogicUnLock = 18,
		PortalLogicUnLock = 18,
		OwnAvatarForcedQuit = 18,
		Game_Close_Process = 18,
	}

	/// <summary>GameFrame functions: 7 sets the serial key, 3 passes an event to the current mode.</summary>
	private enum eGenEvent
	{
		LOAD_SCENE_AVATAR = 3,
		RETRIEVE_VARIABLE = 3,
		SET_VARIABLE = 7,
	}

	/// <summary>The main game mode's (mode 5) CreatePlayer handler.</summary>
	private enum eLoadScene
	{
		AVATAR_OPEN = 4,
	}

	private enum eRetrieveVar
	{
		SHARD_TYPE,
		SHARD_EN_TYPE,
	}

	private enum eSetVar
	{
		SERIAL_KEY,
	}

	private enum eSetVarArg
	{
		LONG = 0,
	}

	/// <summary>cnNetworkManager.ReceiveConnect reads the address at 0 and the port at 1.</summary>
	private enum eSetServerArg
	{
		STR = 0,
		INT = 1,
	}

	private enum eLockScreen
	{
		THIRDPLAYERDELINFO = 3,
	}

	private enum eLockScreenArg
	{
		BOOL = 0,
	}

	private enum eTimerAyncDismiss
	{
		AYCN_PAUSEFREEZONE = 3,
	}

	/// <summary>TableContainer function 1 (a table row): table 1 (avatar growth) by class, gender and level.</summary>
	private enum eStatEvent
	{
		GET_GROWTH = 1,
	}

	private enum eStatEventArg
	{
		GETGROWTH_CLASS = 0,
		GETGROWTH_GENDER = 1,
		GETGROWTH_LEVEL = 2,
		RETURN_1 = 0,
	}

	private class TutDisplay
	{
		public Texture ShowTexture;
		public Rect TexRect;
		public bool b3DPos;
		public Vector3 vPos;
		public eAnidirection dir;
	}

	private class StringDisplay
	{
		public string strSubText;
		public Vector2 TextPos;
		public Color subColor;
	}

	public static bool bTutorial = false;

	public static bool bEventScene = false;

	/// <summary>Raised while a chapter is paused; locks all input with the tutorial on.</summary>
	private static bool bBackground = false;

	private static bool[] bInputLock = new bool[(int)eLock.Max];

	private static bool[] bInputLockTemp = new bool[(int)eLock.Max];

	public static int tutStep = 0;

	public static bool bDontKill = false;

	public static bool bMyPointEvent = false;

	public static bool bWayPointEvent = false;

	private System.Collections.Generic.List<TutDisplay> TextureList = new System.Collections.Generic.List<TutDisplay>();

	private System.Collections.Generic.List<StringDisplay> StringList = new System.Collections.Generic.List<StringDisplay>();

	/// <summary>Effects the chapters spawn, destroyed together when they end.</summary>
	private ArrayList arrEffect = new ArrayList();

	private int[] pFlag = new int[(int)eTUTOLIAL_MAX_FLAG.MAXFLAG];

	private int[] pEventFlag = new int[(int)eTUTOLIAL_MAX_EVENTFLAG.MAXEVENTFLAG];

	private ScriptFunc[] arrayFunc = new ScriptFunc[(int)eMainFlag.Max];

	/// <summary>Where the tutorial puts the player; the opening camera looks at it.</summary>
	public Vector3 StartPos;

	public int iStartAngle = 0;

	/// <summary>The click area of the screen-centred buttons, sized by each step.</summary>
	private Rect ScreenRect;

	private string SubTitle = "";

	private Texture[] PanTexture = new Texture[8];

	/// <summary>Damage a scripted NPC attack does.</summary>
	public int iMobAttack = 10;

	/// <summary>How fast the camera closes on its target, per second.</summary>
	public float fDelta = 5f;

	/// <summary>Equips an item in the slot of its type (weapon 0, and so on).</summary>
	void EquipItem(int type, int id)
	{
		EquipItem(type, id, type);
	}

	/// <summary>
	/// The last chapter: the tutorial is over, so the character goes back to the login road, once the game is back in its
	/// main mode as the back key's skip asks (the lair's exit window closes after its warp; the login server's replies go
	/// to the mode the game is in).
	/// </summary>
	private void Chapter_07()
	{
		if (pFlag[1] == 0 && GameFrame.myGameFrame.IsGameMode(eGameMode.MainGame))
		{
			pFlag[1] = 1;
			ExitTutorial();
		}
	}

	/// <summary>
	/// While an event scene runs, the back key ends it: its coroutines stop and the HUD, the sound
	/// listener and the camera go back to the player.
	/// </summary>
	private void SkipEventScene()
	{
		if (!bEventScene || !ConfigurableInput.GetKeyDown(ConfigurableInput.Key.UIBACK))
			return;
		StopAllCoroutines();
		bEventScene = false;
		CinematicScreenFalg = false;
		PlayerCamera.pCustomControll = null;
		Pop_ShowHUD();
		if (myuser)
			SoundUtil.SetPlayer(myuser.transform);
	}

	/// <summary>The Tech Square opening (scene BasicMoveEvent), as BasicMoveEventIterator runs it.</summary>
	private IEnumerator BasicMoveEvent()
	{
		BasicMoveEventIterator scene = new BasicMoveEventIterator(0);
		scene.owner = this;
		return scene;
	}

	private sealed partial class BasicMoveEventIterator
	{
		public int state;
		public object current;
		public cntutorialscript owner;
		public Transform npc204, npc205, npc200, npc201, npc202, npc203, npc330, npc101;
		public string subtitleText;
		public int count;

		public BasicMoveEventIterator(int state)
		{
			this.state = state;
		}

		public void Dispose()
		{
		}
	}
}
