/// <summary>
/// Declarations only: enums, an all-int stat struct, constant limits, delegate signatures and two
/// interfaces, with no behavior of their own. The numeric values matter more than the names,
/// because enum members without an explicit number take their value from position, so inserting or
/// reordering a member shifts every later number.
/// </summary>
public enum ENUM_EMAIL_DATA_MODE
	{
		EEDM_None = 0,
		EEDM_MISSION,
		EEDM_NORMAL,
		/// <summary>
		/// EEDM_Max counts up to 3, one past the last real mode, so it can serve as an upper bound
		/// in range checks.
		/// </summary>
		EEDM_Max
	}
	
	public enum GUIAnchor {
		TopLeft,			// 좌상
		TopRight,		// 우상
		BottomLeft,		// 좌하
		BottomRight,	// 우하
		Center,			// 중앙
		MiddleLeft,			// 좌
		MiddleRight,		// 우
	}
	
	/// <summary>
	/// Members count up from eGui_Equip = 0 in order, so eGui_Dismantle is 11, and adding a mode
	/// anywhere but the end renumbers the ones after it.
	/// </summary>
	public enum GUIMode {
			eGui_Equip = 0,
			eGui_Bank,
			eGui_Trade,
			eGui_Vendor,
			eGui_Email,
			eGui_NanoMachine,
			eGui_Store,
			eGui_Combi,
			eGui_Enchant,
			eGui_EnchantPreview,
			eGui_Exit,
			eGui_Dismantle
		}
	
	 public struct AvatarAttrib
    {
        public int iPower;// 공격력
        public int iAccuracy;// 명중률
        public int iProtection;// 방어력
        public int iDodge;// 회피율
        public int iRunSpeed;// 이동속도
        public int iSwimSpeed;
        public int iJumpHeight;
        public int iJumpDistance;
        public int iAttackRange;// 사거리
        public int iAttackAngle;// 방위각.
        public int iAttackRate; // 공격속도
        public int iEffectArea;// 효과범위.
        public int iTargetMode;// 타겟팅방식
        public int iTargetNumber;// Burst Number
        public int iInitialTime;// 발사사간
        public int iDeliverTime;// 운동 시간.
        public int iDelayTime;// 지연시간.
        public int iDurationTime;// 지속시간.
        public int iBatteryDrain;
        public int iPointRat;
        public int iGroupRat;		// 14. 그룹 결속력
        public int iDefenseRat;		// 15. 방어율
        public int iHealthRat;		// 16. HP관련 비율.
    }
	
	
	
	public enum AvatarType
	{
		eMOB,
		eUSER,
		eOTHERUSER,
		eNPC,
		eNANO,
		eSHINY
    }
	 
	 /// <summary>
	 /// These are const fields, so their values are copied into the code that reads them at compile
	 /// time, and changing one means rebuilding that code as well.
	 /// </summary>
	 public static class GameConfig
	 {
	 	public const int CLIENT_VERSION = 3;
        public const int SIZEOF_NANO_BANK_SLOT = 42;
        public const int SIZEOF_EQUIP = 12;
        public const int SIZEOF_NANO_SLOTS = 3;
        public const int SIZEOF_INVEN_SLOT = 50;
		public const float NPC_GARGLING_DIST = 5625f;
		public const int NPC_MIN_FPS = 16;
		public const int NPC_MAX_FPS = 32;
		public const int PRINTNAME_FPS = 25;
		public const int SIZEOF_VENDOR_SLOT = 21;
        public const int SIZEOF_ATTENDANCE_DAY = 18;
	 }
	 
	 public enum FFRParticleSpiralShapeType
{
	FlatCircle		= 0,
	ConeInward		= 1,
	ConeOutward		= 2,
	EvenDistribution	= 3
}

	/// <summary>
	/// Every value is a distinct bit within the byte, so several states can be combined with
	/// bitwise OR and tested with AND.
	/// </summary>
	public enum SpecialState : byte
	{
		ePrintGM = 0x01,
		eInvisible = 0x02,
		eInVulerale = 0x04,
		eFullUI = 0x10,
		eCombat = 0x20,
	}
	
	// 몬스터 공격 반응, 타격 반응 여부 체크
	public enum eAniType
	{
		eAniType_Move = 0,
		eAniType_Attack = 1,
	}
	
	public enum Bullet_Status
	{
		Move = 0,
		End,
		Hide,
		Start
	}
	
	public enum NameColor
	{
		eUSER,
		eOTHERUSER,
		eGROUP,
		eNPC,
		eMOB,
		MAX
	}
	
	public enum RebornDefine
{
	PRE_USE_ANIMATED_NANOS = 0,
	PRE_ADD_ATTENDANCE_EVENT = 1,
	PRE_ADD_ITEM_ENCHANT = 2,
	PRE_ADD_ITEMCOLLECTION = 3,
};
	public enum FFRParticleEasingMode
{
	Linear		= 0,
	EaseIn		= 1,
	EaseOut		= 2,
	EaseInOut	= 3,
	Bounce		= 4
};

	public delegate void ButtonClickHandler();

	public delegate void ButtonHoldHandler();

	public delegate int ConditionDelegate(sEventConditionState pState);

	public delegate void InputFieldSubmitHandler(string text);

	/// <summary>
	/// Enable and Disable return IEnumerator, so an implementation can spread its work over several
	/// frames when run as a Unity coroutine.
	/// </summary>
	public interface IGameEvent
	{
		string GetName();
		string GetSoundTrack();
		string GetAmbienceTrack();
		System.Collections.IEnumerator Enable();
		System.Collections.IEnumerator Disable();
	}

	public interface IGuiContent
	{
		bool CanRender { get; set; }
	}
