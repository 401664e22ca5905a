/*
 * Places and draws the overhead labels of one avatar, NPC or monster in Unity's immediate-mode
 * GUI: name and role tags, chat bubbles, combat and skill icons, an HP bar, voice talk icons and a
 * stall sign. PositionUpdate projects world points to screen rectangles and decides visibility. It
 * is throttled by printNameUpdInterval and called from LateUpdate only for objects without
 * cnAvatarStatus. DrawAll and DrawBarker only paint the rectangles and strings cached by the last
 * PositionUpdate, so they must run in an OnGUI pass after it. Chat entries are queued by
 * SetChatBubble and expire by age inside PositionUpdate.
 */
using UnityEngine;
using System.Collections;
using Helpers;

public class PrintName : MonoBehaviour {
	public GUISkin pBubbleSkin;
	/// <summary>
	/// Indexed directly by iRenderCombatIcon, so any value set through SetCombatIcon must be below
	/// this array's length.
	/// </summary>
	public Texture[] CombatIcon = new Texture[5];
	public Texture SkillIcon;
	public int iRenderCombatIcon = -1;
	public bool bRenderSkillIcon = false;
	public float fMaxChatBubbleTime = 7.0f;
	/// <summary>
	/// Holds cnChatString entries oldest first; index 0 is the bubble drawn for every type except
	/// FreeChat, which stacks the whole list.
	/// </summary>
	ArrayList ChatList = new ArrayList();

	bool bRenderFlag = true;
	public bool bDrawName = false;
	
	
	string _name = null;
	/// <summary>
	/// Indexes namecolors (0 to 4) and picks which display option gates the name in PositionUpdate:
	/// 1 others, 2 group, 3 NPC, 4 monster.
	/// </summary>
	int _colorindex		= 0;	
	
	bool bUser			= false;
	bool bMyUser		= false;
	bool bRDrawName		= false;
	bool bDrawHP		= false;
	int	iHP				= 0;
	/// <summary>
	/// Starts at 1 so the HP fraction in DrawAll has a nonzero divisor before SetMaxHP is called.
	/// </summary>
	int iMaxHP 			= 1;
	
	CharacterController	controller = null;
	Status	voiceStatus = null;
	NpcMoveController move = null;
	public bool bRenderEnable = true;
	float fHeight			= 0;
	int hitMask = 0;
	
	GUIStyle mButtonStyle = null;

	Vector2 storeSize;
	string storeName;
	Rect StoreBox;
	Vector3 kStorePos;
	const float STORE_SIGN_LIFT = 24f;

	/// <summary>
	/// Refreshed each PositionUpdate from RoleTagManager and kept only while the name is drawn for
	/// a user.
	/// </summary>
	RoleTagManager.Tag[] pRoleTags = null;
	int iRoleTagCount = 0;
	Rect RoleTagRect;
	/// <summary>
	/// 1 switches the name to the bouncing per-glyph drawing in DrawAll; any other value draws a
	/// plain shadowed label.
	/// </summary>
	int iNameFx = 0;
	const float ROLE_TAG_OFFSET = 16f;

	Vector3 kChatPos;
	public Vector3 kNamePos;
	Rect ChatRect;
	Rect NameRect;
	Color RenderIconColor;
	Color RenderIconColor2;
	Vector3 kIconPos;
	Rect IconRect;
	Vector3 kSkillPos;
	Rect kSkillRect;
	Rect rectHpBack;
	Rect rectHpBar;

	GUIStyle styleName = null;
	GUIStyle styleHpBack = null;
	GUIStyle styleHpBar = null;
	
	
	
	
	void Awake() {
		// The inverted constant makes the occlusion raycast in PositionUpdate test every layer
		// except the bits set here.
		hitMask = 1792;
		hitMask = ~hitMask;
		
		
		// Component presence fixes the avatar kind once: cnAvatarStatus marks a user,
		// cnOwnAvatarStatus marks the local player.
		if (GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus != null) {
			bUser = true;
		}
		
		if (GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus != null) {
			bMyUser = true;
		}
		
		controller 	= GetComponent(typeof(CharacterController)) as CharacterController;
		move		= GetComponent(typeof(NpcMoveController)) as NpcMoveController;
		this.cachedAnim = GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;

		if (bUser) {
			voiceStatus = GetComponent(typeof(Status)) as Status;
		}
	}

	// server id of this avatar for voice and stall lookups; 0 = none
	int VoiceId() {
		if (bMyUser) return Cached.localID;
		// Status is looked up again when it was missing in Awake, so the id appears once the
		// component exists.
		if (voiceStatus == null && bUser) voiceStatus = GetComponent(typeof(Status)) as Status;
		if (voiceStatus != null) return voiceStatus.iID;
		return 0;
	}
	
	public void SetVisible (bool flag) {
		bRenderFlag	= flag;
	}

	int istoreFlag = 0;
	StallManager.StallInfo stallInfo = null;
	public void SetStoreFlag (int flag) {
		istoreFlag = flag;
	}

	public void SetStallSign (StallManager.StallInfo info) {
		stallInfo = info;
	}
	public void SetChatBubble(string chat, eChatbubbleType ChatType) {
		// Empty text and a single space are dropped before anything is logged or queued.
		if (chat == null || chat.Length == 0 || chat.Equals(" "))
			return;
		// strip item-link codes for the textual channels (speech bubble +
		// npc event log) so the raw tags don't show as literal text
		chat = ItemLink.Strip(chat);
		// npc chat lands in the event log even when the speech bubble option
		// is off
		if (move != null) {
			PriteLioChat.AddEventString(4, move.pStringTable.m_strName + ": " + chat);
		}
		// The event log line above is written before this check, so turning balloon chat off hides
		// only the bubble.
		if (!cnOption.displayOption.bBaloonChat)
			return;
		cnChatString str = new cnChatString();
		str.fStartTime 	= Time.time;
		str.chatstring 	= chat;

		Vector2 rect, textSize;

		// mButtonStyle is created in Start, so bubbles can only be queued after Start; with word
		// wrap off, the max width is the width of the text on one line.
		mButtonStyle.CalcMinMaxWidth(new GUIContent(str.chatstring), out rect.x, out textSize.x);

		// Width is clamped to 100..300 px, e.g. a 450 px line becomes a 300 px wide bubble and
		// CalcHeight wraps it over more lines.
		textSize.x 	= Mathf.Max(100, Mathf.Min(300, textSize.x));

		textSize.y 	= pBubbleSkin.box.CalcHeight(new GUIContent(str.chatstring), textSize.x);

		str.ChatSize 	= textSize;
		str.ChatType = ChatType;
		str.fMaxTime = Mathf.Max (fMaxChatBubbleTime, textSize.y / 5);
		{
			float tChars = ChatType == eChatbubbleType.FreeChat ? TYPE_CHARS_PER_SEC : TYPE_CHARS_PER_SEC_NPC;
			// The lifetime covers the pop-in, the full letter reveal and 2.5 s of reading, but
			// never less than the value above: 120 free-chat chars give 0.18 + 2 + 2.5 = 4.68 s,
			// so the 7 s default wins.
			str.fMaxTime = Mathf.Max(str.fMaxTime, BUBBLE_POP_TIME + chat.Length / tChars + 2.5f);
		}

		if(move != null)
		{
			// NPC quest lines queue behind earlier quest lines: each start time is pushed to the
			// previous one's end (start 10 with 7 s life gives 17), and the new line is inserted
			// before the first non-quest entry.
			if(ChatType == eChatbubbleType.QuestChat)
			{
				for(int i = 0; i < ChatList.Count; ++i)
				{
					cnChatString t_str = (cnChatString)ChatList[i];
					if(t_str.ChatType != eChatbubbleType.QuestChat)
					{
						ChatList.Insert(i, str);
						return;
					}
					else
					{
						str.fStartTime = t_str.fStartTime + t_str.fMaxTime;
					}
				}
				// Reached when every queued entry is a quest line or the list is empty.
				ChatList.Add(str);
			}
			else
			{
				ChatList.Add(str);
			}
		}
		else
		{
			// Non-NPC lists keep at most BUBBLE_STACK_MAX entries by dropping the oldest; NPC
			// lists have no cap and expire only from the head.
			ChatList.Add(str);
			while (ChatList.Count > BUBBLE_STACK_MAX) ChatList.RemoveAt(0);
		}
	}
	public void SetCombatIcon(int iNum) {
		iRenderCombatIcon = iNum;
		// Icon 0 on an NPC whose Status has one specific table id raises a first-use condition
		// check.
		if (iRenderCombatIcon == 0 && move != null) {
			Status t_status = GetComponent(typeof(Status)) as Status;
			if (t_status != null && t_status.iTableID == 82) {
				cnFirstUseSysManager.CheckCondition(48);
			}
		}
	}
	public void SetSkillIcon(bool bFlag) {
		bRenderSkillIcon = bFlag;
	}	
	public void SetName(string name, int colorindex) {
		_name		= name;
		// The local player's name always uses colour index 0, whatever the caller passes;
		// ChangeColor keeps the same rule.
		if (bMyUser) {
			_colorindex = 0;	
		}
		else {
			_colorindex = colorindex;
		}
		
	}
	public string GetName() {
		return	_name;
	}
	public void SetHP(int hp) {
		// HP is only stored and the bar only enabled for the Type1 bar layout; otherwise the bar
		// stays hidden.
		if (localized.expBartype == eExpBar.Type1) {
			iHP = hp;
			bDrawHP = true;
		}
	}	
	public void SetMaxHP(int hp) {
		iMaxHP = hp;
	}	

	
	public void ChangeColor(int colorindex) {
		if (bMyUser) {
			_colorindex = 0;	
		}
		else {
			_colorindex = colorindex;
		}		
	}	
	
	void Start () {
		mButtonStyle = new GUIStyle(pBubbleSkin.box);
		mButtonStyle.wordWrap = false;
	}
	
	
	public void ClearChat() {
		ChatList.Clear();
	}

	Transform pLiftBone = null;
	const float BUBBLE_STACK_GAP = 2f;    // screen px between a fresh bubble and the one above

	// chat bubbles pop in (scale + grow out of the avatar's mouth) and fade
	// out at the end of their lifetime
	const float BUBBLE_POP_TIME = 0.18f;              // seconds the pop-in scale runs
	/// <summary>
	/// Free-chat text reveals at 60 chars/s, NPC barker, menu and quest lines at 120 chars/s; the
	/// same rates also set the bubble lifetime.
	/// </summary>
	const float TYPE_CHARS_PER_SEC = 60f;             // free-chat text reveal (letter by letter)
	const float TYPE_CHARS_PER_SEC_NPC = 120f;        // npc barker/menu lines (faster)
	const float BUBBLE_VOICE_LIFT = 72f;              // px a FreeChat bubble raises while voice talk-icons shown
	const float BUBBLE_FADE_TIME = 0.4f;              // seconds of fade at the end of the lifetime
	const int BUBBLE_STACK_MAX = 3;                   // visible bubbles kept stacked up

	// the pelvis bone height above the avatar's feet, less a slowly learned
	// resting level, lifts the overhead texts during animated poses
	const float LIFT_BASE_RISE = 0.5f;        // units/sec the resting base creeps up (slow)
	const float LIFT_BASE_RISE_FAST = 1f;     // units/sec the base climbs during a sustained rise (fast)
	const float LIFT_CREEP_GATE = 0.3f;       // below this, a rise is creep, not a spike
	const float LIFT_SPIKE_HOLD = 3f;         // sustained rise longer than this is an animated pose: climb fast
	const float LIFT_DEADBAND = 0.25f;        // subtracted so exactly static avatars are unchanged
	const float LIFT_MAX = 6f;                // largest lift ever applied
	float fLiftBase       = 0f;               // learned (small) resting value of that bone lift
	float fAnimLift       = 0f;               // offset reported to every caller this frame
	float fNextBoneSearch = 0f;               // throttles the bone search
	float fSpikeStart     = 0f;               // when the current sustained rise began (0 = none)
	bool  bLiftBaseSet    = false;
	cnAvatarAnimation cachedAnim = null; // looked up once in Awake instead of every update
	/// <summary>
	/// Produces fAnimLift, the height added to every overhead label; users only, others keep 0.
	/// </summary>
	void UpdateAnimLift () {
		fAnimLift = 0f;
		if (!bUser) return;
		if (pLiftBone == null) {
			// the bone lives under the current avatar model instance and
			// disappears around model swaps: look again once a second
			bLiftBaseSet = false;
			// While the bone is missing, the search runs at most once a second and the learned
			// base is reset.
			if (Time.time < fNextBoneSearch) return;
			fNextBoneSearch = Time.time + 1.0f;
			pLiftBone = AvatarUtil.FindObjectByName (transform, "Bip01 Pelvis");
			if (pLiftBone == null) return;
		}
		// Bone height over the feet; e.g. base 0.9 and lift 2.0 give 2.0 - 0.9 - 0.25 = 0.85 units
		// of lift.
		float t_lift = pLiftBone.position.y - transform.position.y;
		// One jump upward is never taken as the resting level
		if (!bLiftBaseSet || t_lift < fLiftBase) {
			// A lower reading replaces the base at once, so the base can only sit at or below the
			// real resting level.
			fLiftBase = t_lift;
			bLiftBaseSet = true;
			fSpikeStart = 0f;
		} else if (t_lift - fLiftBase < LIFT_CREEP_GATE) {
			// Small rises (under 0.3 above the base) creep the base up at 0.5 units/s, never past
			// the current reading.
			fLiftBase = Mathf.Min (fLiftBase + LIFT_BASE_RISE * Time.deltaTime, t_lift);
			fSpikeStart = 0f;
		} else if (fSpikeStart == 0f) {
			// A larger rise starts a timer instead; the base is left alone for the first 3 s so
			// short jumps show as lift.
			fSpikeStart = Time.time;
		} else if (Time.time - fSpikeStart > LIFT_SPIKE_HOLD) {
			// sustained rise = a real animated pose: climb the base quickly
			fLiftBase = Mathf.Min (fLiftBase + LIFT_BASE_RISE_FAST * Time.deltaTime, t_lift);
		}
		// Clamped to 0..6, so a base above the reading or a huge pose never pushes labels down or
		// too far up.
		fAnimLift = Mathf.Clamp (t_lift - fLiftBase - LIFT_DEADBAND, 0f, LIFT_MAX);
	}
	
	public float			dx		  = 0;
	float nextUpdateTime = 0;
	float printNameUpdInterval;

	float fNextPosUpd = 0;
	const float NAME_CULL_DIST_SQ = 300 * 300;
	const float STALL_CULL_DIST_SQ = 1000 * 1000;
	public void PositionUpdate() {
		// Throttle: with printNameUpdInterval at 0 this runs every call.
		if (Time.time < fNextPosUpd) return;
		fNextPosUpd = Time.time + printNameUpdInterval;

		// attach the open stall tag
		if (stallInfo == null && bUser && istoreFlag > 0) {
			// Stall info is fetched by server id only while a store flag is set and no info is
			// held yet.
			stallInfo = StallManager.Get(VoiceId());
			if (stallInfo != null)
				cnStallIdle.Attach(gameObject);
		}

		// culling - avatars far from the camera skip all of the screen
		// placement below; squared distances avoid the sqrt
		if (!bMyUser && Cached.MainCamera != null) {
			Vector3 fromCam = transform.position - Cached.MainCamera.transform.position;
			// Stall owners stay visible up to 1000 units, everything else up to 300; both are
			// compared squared.
			float cullDist = (stallInfo != null) ? STALL_CULL_DIST_SQ : NAME_CULL_DIST_SQ;
			if (fromCam.sqrMagnitude > cullDist) {
				bRenderEnable = false;
				// Zeroing z stops DrawAll drawing the stall sign, whose check needs z above 0.
				kStorePos.z = 0;
				return;
			}
		}
		cnAvatarAnimation animation = bUser ? cachedAnim : null;
		dx = 0;
		if (animation) {
			// Vehicle types 1 and 2 raise every label by a fixed offset; other values add nothing.
			if (animation.iVehicle == 1) dx = 0.35f;
			else if (animation.iVehicle == 2) dx = 0.3f;
		}
		
		UpdateAnimLift();
		
		if (ChatList.Count > 0) {
			// Players drop every expired bubble; NPCs only drop the head, so queued quest lines
			// wait their turn.
			if (move == null) {
				for (int i = ChatList.Count - 1; i >= 0; i--) {
					cnChatString entry = (cnChatString)ChatList[i];
					if (Time.time - entry.fStartTime > entry.fMaxTime)
						ChatList.RemoveAt(i);
				}
			}
			else {
				cnChatString str = (cnChatString)ChatList[0];
				if (Time.time - str.fStartTime > str.fMaxTime) {
					ChatList.RemoveAt(0);
				}				
			}
		}
		
		bRDrawName = false;
		
		if (bDrawName) {
			// The local player's case is an else-if with index 1; indices 2 to 4 are tested on
			// their own, but only one can match.
			if (bMyUser && cnOption.displayOption.bMyName) {
				bRDrawName = true;
			}
			else if (_colorindex == 1 && cnOption.displayOption.bOtherName) {
				bRDrawName = true;
			}
			if (_colorindex == 2 && cnOption.displayOption.bGroupName) {
				bRDrawName = true;
			}
			if (_colorindex == 3 && cnOption.displayOption.bNpcName) {
				bRDrawName = true;
			}
			if (_colorindex == 4 && cnOption.displayOption.bMonsterName) {
				bRDrawName = true;
			}
		}
		
		// In the editor during the tutorial, names are forced on regardless of options.
		if (Application.isEditor && cntutorialscript.bTutorial) {
			bRDrawName = true;
		}
		
		// server role tags + name fx - named users only, the state
		// lives in RoleTagManager keyed by server id
		pRoleTags = (bRDrawName && bUser) ? RoleTagManager.GetTags(VoiceId()) : null;
		iRoleTagCount = (pRoleTags != null) ? pRoleTags.Length : 0;
		iNameFx = (bRDrawName && bUser) ? RoleTagManager.NameFx(VoiceId()) : 0;

		Vector3 temppos = transform.position;
		temppos.y += dx;
		
		if (controller) {
			// Height comes from the CharacterController first, else from the NPC mover, else keeps
			// the last value.
			fHeight = controller.height;
		}
		else if (move) {
			fHeight = move.fHeight;
		}
		
		if (bDrawHP) {
			if (bUser) {
				temppos.y += fHeight * 0.9f;	
			}
			else {
				temppos.y += fHeight * 0.8f;	
			}
			temppos.y += fAnimLift;
			
			// 메인 카메라 스케일 적용
			kNamePos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));
			
			// HP bar is anchored 10 px below the projected point, then 100x6 back and 98x4 bar
			// rectangles are centred on x; Screen.height - y converts the bottom-up screen y to
			// GUI's top-down y.
			kNamePos.y -= 10.0f;
			
			
			rectHpBack = new Rect(kNamePos.x-50, Screen.height - kNamePos.y - 3, 100, 6);
			rectHpBar  = new Rect(kNamePos.x-49, Screen.height - kNamePos.y - 2, 98, 4);
			
			// 캐릭터 이동중에도 이름표가 따라가게 하기 위한 수정 
			temppos = transform.position;
		}
		
		
		if (bMyUser) {
			// The local player is always enabled; others need something to show and a clear line
			// of sight.
			bRenderEnable = true;
		} else if ((ChatList.Count > 0 && cnOption.displayOption.bBaloonChat) ||
				   bRDrawName || iRenderCombatIcon >= 0 || bRenderSkillIcon) {
			float fFromHeight = (bUser) ? fHeight : fHeight * 0.9f;
			Vector3 toPos = transform.position + transform.up * fFromHeight - Cached.MainCamera.transform.position;
			float fDist = toPos.magnitude;
			toPos.Normalize();
			
			// A hit on any unmasked collider between camera and the head-height point hides all
			// labels of this object for this update.
			if (Physics.Raycast(Cached.MainCamera.transform.position, toPos, (float)fDist, hitMask)) {
				bRenderEnable = false;
			}
			else {
				bRenderEnable = true;
			}
		}else {
			bRenderEnable = false;
		}

		if (ChatList.Count > 0 && cnOption.displayOption.bBaloonChat) {
			temppos = transform.position;
			temppos.y += dx;
			if (bUser) {
				temppos.y += fHeight * 0.96f;	
			}else {
				temppos.y += fHeight * 0.86f;
			}
			temppos.y += fAnimLift;
			
			kChatPos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));
			cnChatString chat = (cnChatString)ChatList[0];
			
			if (bRDrawName) {
				// With a name shown, the bubble anchor moves up 20 px plus 16 px per role tag to
				// clear them.
				kChatPos.y += 20.0f + (iRoleTagCount * ROLE_TAG_OFFSET);
			}
			
			// The rectangle is centred on x with its bottom at the anchor, so the bubble grows
			// upwards.
			ChatRect = new Rect (kChatPos.x - chat.ChatSize.x / 2, Screen.height - kChatPos.y - chat.ChatSize.y, chat.ChatSize.x, chat.ChatSize.y);
		}
		
		
		
		if (bRDrawName)	{
			temppos = transform.position;
			
			temppos.y += dx;
			if (bUser) {
				temppos.y += fHeight * 0.96f;	
			}else {
				temppos.y += fHeight * 0.86f;
			}
			temppos.y += fAnimLift;
			
			kNamePos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));
			
			NameRect  = new Rect (kNamePos.x - 100, Screen.height - kNamePos.y - 15, 200, 30);
			if (iRoleTagCount > 0) {
				// Tag rows start iRoleTagCount * 16 px above the name; DrawAll steps each next tag
				// down 16 px, so the last one sits one row above the name.
				RoleTagRect = new Rect(NameRect.x, NameRect.y - (iRoleTagCount * ROLE_TAG_OFFSET),
					NameRect.width, NameRect.height);
			}
		}
		
		if (iRenderCombatIcon >= 0) {
			// Pulse brightness runs from 0.5 to 1.0 ((sin + 1) * 0.25 spans 0..0.5), with a period
			// of about 1.26 s.
			RenderIconColor = Color.white * (0.5f+ ((Mathf.Sin(Time.time*5.0f) + 1.0f) * 0.25f));
			if (bMyUser) {
				// The local player's icon is centred on the screen, and z is set to 1 so DrawAll's
				// in-front test passes.
				kIconPos.z = 1;
				float x = Screen.width/2;
				float y = Screen.height/2;
				GUI.color = RenderIconColor;
				
				IconRect = new Rect(x-CombatIcon[iRenderCombatIcon].width/2,
					y-CombatIcon[iRenderCombatIcon].height/2,
					(float)CombatIcon[iRenderCombatIcon].width,
					(float)CombatIcon[iRenderCombatIcon].height);						
				
			}else {			
				temppos = transform.position;
				
				// Icons 0 and 1 sit at half height, higher indices at 0.8 of the height.
				if (iRenderCombatIcon <= 1) {
					temppos.y += fHeight * 0.5f;						
				}else {
					temppos.y += fHeight * 0.8f;						
				}
				kIconPos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));

				
				IconRect = new Rect(kIconPos.x-CombatIcon[iRenderCombatIcon].width/2,
					Screen.height - kIconPos.y-CombatIcon[iRenderCombatIcon].height/2,
					(float)CombatIcon[iRenderCombatIcon].width,
					(float)CombatIcon[iRenderCombatIcon].height);						
				
			}
		}
		
		
		if (bRenderSkillIcon) {
			RenderIconColor2 =	Color.white * (0.5f+ ((Mathf.Sin(Time.time*5.0f) + 1.0f) * 0.25f));
			temppos = transform.position;
			temppos.y += fHeight * 0.5f;	
			
			kSkillPos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));
			
			kSkillRect = new Rect(kSkillPos.x-SkillIcon.width/2,
				Screen.height - kSkillPos.y-SkillIcon.height/2,
				(float)SkillIcon.width,
				(float)SkillIcon.height);						
			
		}		
		
		
		if (istoreFlag > 0) {
			// here for users whose status for vending-tent changed to open after they had connected to the server
			if (stallInfo == null && bUser) {
				stallInfo = StallManager.Get(VoiceId());
				if (stallInfo != null)
					cnStallIdle.Attach(gameObject);
			}
			temppos = transform.position;
			temppos.y += dx;
			if (bUser) {
				temppos.y += fHeight * 0.96f;	
			}else {
				temppos.y += fHeight * 0.86f;	
			}
			temppos.y += fAnimLift;
			
			kStorePos = (GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(temppos)));
			
			if (bRDrawName) {
				kStorePos.y += STORE_SIGN_LIFT + (iRoleTagCount * ROLE_TAG_OFFSET); // keeps the store sign above the name and its tags
			}
			
			storeName = _name + " Store Ready";
			// Flag 1 reads Ready, 2 Open; any other positive value keeps the Ready text set above.
			if (istoreFlag == 1) {
				storeName = _name + " Store Ready";
			}
			else if (istoreFlag == 2) {
				storeName = _name + " Store Open";
			}

			// the tag carries the stall title, plus the time left for the owner;
			// without stall info the plain ready/open sign stays
			if (stallInfo != null) {
				string title = stallInfo.Title;
				if (title == null || title.Length == 0)
					title = _name + TextManager.GetStr("'s Store");
				// The owner sees the remaining time; a closed stall shows the localized CLOSED
				// marker; an empty title falls back to the name plus a localized suffix.
				if (!stallInfo.IsOpen)
					storeName = title + " (" + TextManager.GetStr("CLOSED") + ")";
				else if (stallInfo.IsMine)
					storeName = title + "  [" + StallManager.FormatRemaining(stallInfo) + "]";
				else
					storeName = title;
			}

			Vector2 rect, textSize;
			
			mButtonStyle.CalcMinMaxWidth(new GUIContent(storeName), out rect.x, out textSize.x);
			
			storeSize = new Vector2();
			// Sign sizing follows the bubble rule: single-line width clamped to 100..300 px,
			// height from the wrapped box style.
			storeSize.x = Mathf.Max(100, Mathf.Min(300, textSize.x));
			storeSize.y = pBubbleSkin.box.CalcHeight(new GUIContent(storeName), storeSize.x);
			
			StoreBox	= new Rect (kStorePos.x - storeSize.x / 2, Screen.height - kStorePos.y - storeSize.y, storeSize.x, storeSize.y);
		}
	}
	
	private void LateUpdate () 
	{
		if (Time.time < nextUpdateTime) return;
		nextUpdateTime = Time.time + printNameUpdInterval;

		// only npcs and monsters update here
		if (!bUser) PositionUpdate();
	}
	
	public void DrawAll()
	{
		// Every call reports user ids to the voice manager, before any visibility check.
		if (bUser || bMyUser) VoiceManager.DebugNoteAvatar (VoiceId());
		
		// talk / idle icon - sits immediately above the chat pop-up window.
		if (bRenderFlag && VoiceManager.BubbleOptionOn()) {
			if (bUser || bMyUser) {
				int vid = VoiceId();
				if (VoiceManager.IsTalking(vid)) {
					// Height falls back to 3 units when neither controller nor mover exists.
					float fh = (controller != null) ? controller.height : ((move != null) ? move.fHeight : 3.0f);
					Vector3 ip = transform.position;
					ip.y += fh * 0.96f + fAnimLift;
					Vector3 sp = GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(ip));
					if (sp.z > 0.0f) {
						bool speaking = VoiceManager.IsSpeaking(vid);

						// A 32x32 icon centred on x and 52 px above the projected head point.
						Rect r = new Rect(sp.x - 16, Screen.height - sp.y - 52, 32, 32);
						GUI.depth = 900;
						Cached.GlobalUIScaler.SetScaledRect(r);
						Texture2D fr0, fr1; float cr;
						VoiceManager.GetPulseFrames(speaking, out fr0, out fr1, out cr);
						// Two pulse frames cross-fade by cr (alpha 1 - cr and cr); with no frames
						// a "..." box is drawn instead.
						if (fr0 != null || fr1 != null) {
							if (fr0 != null) {
								GUI.color = new Color(1f, 1f, 1f, 1f - cr);
								GUI.DrawTexture(r, fr0);
							}
							if (fr1 != null) {
								GUI.color = new Color(1f, 1f, 1f, cr);
								GUI.DrawTexture(r, fr1);
							}
						} else {
							GUI.Box(r, "...", pBubbleSkin.GetStyle("fbBox"));
						}
						GUI.color = Color.white;
					}
				}
			}
		}
		
		if (bRenderFlag && bRenderEnable) {
			GUI.skin	= pBubbleSkin;
			// Styles are looked up once, on the first draw, and reused.
			if (styleName == null) {
				styleName	 = pBubbleSkin.GetStyle("imagewindow");
				styleHpBack  = pBubbleSkin.GetStyle("HpBack");
				styleHpBar   = pBubbleSkin.GetStyle("HpBar");
			}
			if (ChatList.Count > 0 && kChatPos.z > 0 && cnOption.displayOption.bBaloonChat) {
				GUI.color = Color.white;

				// the bubbles themselves are drawn by DrawBarker
				cnChatString chat = (cnChatString)ChatList[0];	
			}
			if (bRDrawName && _name != null && kNamePos.z > 0) {
				GUI.depth = 1000;
				Cached.GlobalUIScaler.SetScaledRect(NameRect);
				Color nameColor = namecolors[_colorindex];
				if (iNameFx == 1) {	// glyphs bounce in a staggered wave
					DrawDominoName(NameRect, _name, styleName, RoleTagManager.DominoColor(nameColor));
				} else {
					// The black copy one pixel down and right gives the name a drop shadow.
					GUI.color = new Color(0, 0, 0, nameColor.a);
					GUI.Label(new Rect(NameRect.x + 1, NameRect.y + 1, NameRect.width, NameRect.height), _name, styleName);
					GUI.color = nameColor;
					GUI.Label(NameRect, _name, styleName);
				}
				// extra role-tag lines stack above the name
				bool bTagShine = iRoleTagCount > 0 && RoleTagManager.ShineActive();
				for (int iTag = 0; iTag < iRoleTagCount; iTag++) {
					RoleTagManager.Tag tag = pRoleTags[iTag];
					// Tags with an empty label leave their row blank but keep the spacing.
					if (string.IsNullOrEmpty(tag.Label)) continue;
					Rect tagRect = new Rect(RoleTagRect.x,
						RoleTagRect.y + (iTag * ROLE_TAG_OFFSET),
						RoleTagRect.width, RoleTagRect.height);
					// Each row index has its own GlyphRun, so glyph measurements are kept between
					// frames.
					GlyphRun run = TagRun(iTag);
					run.Sync(tag.Label, styleName);
					Cached.GlobalUIScaler.SetScaledRect(tagRect);
					DrawGlyphRun(run, tagRect, RoleTagManager.TagColor(tag), false, bTagShine && RoleTagManager.HasShine(tag));
				}

			}
			if (iRenderCombatIcon >= 0 && kIconPos.z > 0) {
				GUI.depth = 900;
				GUI.color = RenderIconColor;
				Cached.GlobalUIScaler.SetScaledRect(IconRect);
				GUI.DrawTexture(IconRect, CombatIcon[iRenderCombatIcon]);
			}		
			
			// The plain Ready/Open sign is drawn only without stall info and while no bubble is
			// queued.
			if (stallInfo == null && ChatList.Count == 0) {
				if (istoreFlag == 1 || istoreFlag == 2) {
					GUI.color = Color.white;
					GUI.Box (StoreBox, storeName, GUI.skin.GetStyle("fbBox"));
					Cached.GlobalUIScaler.SetScaledRect (StoreBox);
					GUI.Label(new Rect(StoreBox.x+StoreBox.width/2-4, StoreBox.yMax, 5, 20),"", GUI.skin.GetStyle("fbLabel"));
				}
			}
			
			if (bRenderSkillIcon && kSkillPos.z > 0) {
				GUI.color = RenderIconColor2;
				Cached.GlobalUIScaler.SetScaledRect (kSkillRect);
				GUI.DrawTexture(kSkillRect, SkillIcon);
			}
			if (bDrawHP) {
				GUI.color = Color.white;
				GUI.Label(rectHpBack, "", styleHpBack);

				Rect t_rect = rectHpBar;
				// Bar width is the hp fraction, capped at full: 50 of 200 hp gives 98 * 0.25 =
				// 24.5 px.
				t_rect.width = t_rect.width * Mathf.Min(1.0f, (float)iHP / (float)iMaxHP);
				Cached.GlobalUIScaler.SetScaledRect(t_rect);
				GUI.Label(t_rect, "", styleHpBar);
			}
		}
		
		// With stall info the sign is drawn here, outside the occlusion check, so it shows even
		// when names are hidden.
		if(bRenderFlag && stallInfo != null && istoreFlag > 0 && ChatList.Count == 0 &&	kStorePos.z > 0)
		{
			GUI.skin = pBubbleSkin;

			GUI.color = Color.white;
			GUI.depth = 950;
			Cached.GlobalUIScaler.SetScaledRect(StoreBox);
			GUI.Box (StoreBox, storeName, GUI.skin.GetStyle("fbBox"));
			GUI.Label(new Rect(StoreBox.x+StoreBox.width/2-4, StoreBox.yMax, 5, 20),"", GUI.skin.GetStyle("fbLabel"));
		}
	}	
	
	public void DrawBarker()
	{
		if(bRenderFlag && bRenderEnable)
		{
			GUI.skin = pBubbleSkin;

			if(ChatList.Count > 0 && kChatPos.z > 0 && cnOption.displayOption.bBaloonChat)
			{
				GUI.color = Color.white;		
				cnChatString chat = (cnChatString)ChatList[0];	
				
				switch (chat.ChatType) {
					case eChatbubbleType.MenuChat:
						// Menu bubbles use the skin's default box and label styles.
						DrawAnimatedBubble (chat, ChatRect, null, null, true);
						GUI.color = Color.white;
						break;
					case eChatbubbleType.FreeChat:
						// the bubbles stack upwards, newest at the bottom
						float baseX = kChatPos.x;
						float baseY = Screen.height - kChatPos.y;
						if (VoiceManager.BubbleOptionOn()) {
							if (bUser || bMyUser) {
								if (VoiceManager.IsTalking(VoiceId()))
									baseY -= (bRDrawName ? 52.0f : BUBBLE_VOICE_LIFT);
							}
						}
						float up = 0f;
						// Walks newest to oldest, stacking each older bubble above by its drawn
						// height plus a 2 px gap; only the newest gets a tail.
						for (int i = ChatList.Count - 1; i >= 0; --i) {
							cnChatString entry = (cnChatString)ChatList[i];
							Rect entryRect = new Rect(baseX - entry.ChatSize.x / 2, baseY - up - entry.ChatSize.y, entry.ChatSize.x, entry.ChatSize.y);
							float used = DrawAnimatedBubble (entry, entryRect, "fbBox", "fbLabel", (i == ChatList.Count - 1));
							up += used + BUBBLE_STACK_GAP;
						}
						GUI.color = Color.white;
						break;
					case eChatbubbleType.Barker:
						DrawAnimatedBubble (chat, ChatRect, "bbBox", "bbLabel", true);
						GUI.color = Color.white;
						break;
					case eChatbubbleType.QuestChat:
						DrawAnimatedBubble (chat, ChatRect, "qbBox", "qbLabel", true);
						GUI.color = Color.white;
						break;						
				}
			}
		}
	}
	
	/// <summary>
	/// Indexed by _colorindex: 0 and 1 white, 2 green, 3 yellow, 4 red.
	/// </summary>
	static Color[] namecolors = new Color[5] {
		new Color(1f, 1f, 1f, 1f),
		new Color(1f, 1f, 1f, 1f),
		new Color(0.25f, 0.63f, 0.08f, 1f),
		new Color(1f, 0.78f, 0f, 1f),
		new Color(0.89f, 0.17f, 0.17f, 1f)
	};

	/// <summary>
	/// Cached per-glyph layout of one string: Chars holds one-character strings, CharX holds n + 1
	/// left edges, so glyph i spans CharX[i] to CharX[i + 1].
	/// </summary>
	class GlyphRun {
		public string Text;
		public string[] Chars;
		public float[] CharX;
		public float TotalW;
		public GUIStyle Style;
		GUIStyle pSrcStyle;
		public void Sync(string text, GUIStyle style) {
			// Re-measures only when the text or the style object changes.
			if (Text == text && pSrcStyle == style && Chars != null) return;
			int n = text.Length;
			Chars = new string[n];
			CharX = new float[n + 1];
			float part = style.CalcSize(new GUIContent("|")).x;
			CharX[0] = 0f;
			for (int i = 0; i < n; i++) {
				Chars[i] = text.Substring(i, 1);
				// Appending "|" and subtracting its own width gives the advance to the end of each
				// prefix, e.g. "ab" yields CharX 0, w(a), w(ab).
				CharX[i + 1] = style.CalcSize(new GUIContent(text.Substring(0, i + 1) + "|")).x - part;
			}
			TotalW = CharX[n];
			Text = text;
			pSrcStyle = style;
			Style = MakeLeftAligned(style);
		}
	}

	const string FX_MEASURE_SENTINEL = "|";
	const float FX_GLYPH_SLACK = 24f;         // per-glyph GUI.Label clip pad
	/// <summary>
	/// Keeps the vertical anchor and forces left alignment, since every glyph is placed by its own
	/// x and centring would shift it.
	/// </summary>
	static GUIStyle MakeLeftAligned(GUIStyle src) {
		GUIStyle st = new GUIStyle(src);
		switch (src.alignment) {
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight: st.alignment = TextAnchor.UpperLeft; break;
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight: st.alignment = TextAnchor.MiddleLeft; break;
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight: st.alignment = TextAnchor.LowerLeft; break;
		}
		return st;
	}

	GlyphRun[] pTagRuns = null;
	GlyphRun TagRun(int index) {
		// Grows the array to index + 1, keeping existing runs and their caches.
		if (pTagRuns == null || pTagRuns.Length <= index) {
			GlyphRun[] bigger = new GlyphRun[index + 1];
			if (pTagRuns != null) pTagRuns.CopyTo(bigger, 0);
			pTagRuns = bigger;
		}
		if (pTagRuns[index] == null) pTagRuns[index] = new GlyphRun();
		return pTagRuns[index];
	}

	// draws a glyph run centred on rect: bLift bounces the glyphs in a staggered wave, bShine brightens a moving band
	void DrawGlyphRun(GlyphRun run, Rect rect, Color color, bool bLift, bool bShine) {
		float scale = (Cached.GlobalUIScaler != null) ? Cached.GlobalUIScaler.customScaleFactor : 1f;
		// A missing scaler or a non-positive factor is treated as a scale of 1.
		if (scale <= 0f) scale = 1f;
		// positions are rounded in scaled screen space, then mapped back to UI space
		float pivX = rect.x + rect.width * 0.5f;
		float pivY = rect.y + rect.height * 0.5f;
		float curX = rect.x + (rect.width - run.TotalW) * 0.5f;
		// The start is rounded in scaled screen space about the rect centre, then mapped back:
		// scale 2, centre 100 and start 80.3 round to 61 and map back to 80.5.
		float corX = Mathf.Round(pivX + (curX - pivX) * scale);
		float corY = Mathf.Round(pivY + (rect.y - pivY) * scale);
		float toUI = 1f / scale;
		float rectX = pivX + (corX - pivX) / scale;
		float rectY = pivY + (corY - pivY) / scale;
		if (!bLift && !bShine) {
			// single label keeps glyph kerning pairs, no cursor skew
			float padW = run.TotalW + FX_GLYPH_SLACK;
			GUI.color = new Color(0f, 0f, 0f, color.a);
			// Shadow offset is 1/scale UI units, which is one screen pixel after scaling.
			GUI.Label(new Rect(rectX + toUI, rectY + toUI, padW, rect.height), run.Text, run.Style);
			GUI.color = color;
			GUI.Label(new Rect(rectX, rectY, padW, rect.height), run.Text, run.Style);
			return;
		}
		// Guards the shine position against a zero-width run.
		float total = (run.TotalW > 0f) ? run.TotalW : 1f;
		for (int i = 0; i < run.Chars.Length; i++) {
			float gw = run.CharX[i + 1] - run.CharX[i];
			// Zero-width glyphs are skipped.
			if (gw <= 0f) continue;
			float gcx = corX + Mathf.Round(run.CharX[i] * scale);
			// DominoLift(i) raises glyph i by its own amount, giving the staggered wave.
			float gcy = corY - (bLift ? Mathf.Round(RoleTagManager.DominoLift(i) * scale) : 0f);
			float gux = pivX + (gcx - pivX) / scale;
			float guy = pivY + (gcy - pivY) / scale;
			float cw = gw + FX_GLYPH_SLACK;
			Color c = color;
			if (bShine) {
				// Shine is sampled at the glyph's midpoint as a 0..1 fraction of the run width.
				float tmid = (run.CharX[i] + run.CharX[i + 1]) * 0.5f / total;
				c = RoleTagManager.ShineColor(color, RoleTagManager.ShineAt(tmid));
			}
			GUI.color = new Color(0f, 0f, 0f, color.a);
			GUI.Label(new Rect(gux + toUI, guy + toUI, cw, rect.height), run.Chars[i], run.Style);
			GUI.color = c;
			GUI.Label(new Rect(gux, guy, cw, rect.height), run.Chars[i], run.Style);
		}
	}

	GlyphRun pNameRun = null;
	void DrawDominoName(Rect rect, string text, GUIStyle style, Color color) {
		if (string.IsNullOrEmpty(text)) return;
		if (pNameRun == null) pNameRun = new GlyphRun();
		pNameRun.Sync(text, style);
		DrawGlyphRun(pNameRun, rect, color, true, false);
	}

	// the chat bubble pops up from the avatar's mouth, holds, then fades out;
	// returns the height it used, for stacking bubbles above it
	float DrawAnimatedBubble (cnChatString entry, Rect rect, string boxStyle, string labelStyle, bool bDrawTail) {
		// Age in seconds; queued quest lines have a future start time and are clamped to 0 until
		// then.
		float t = Time.time - entry.fStartTime;
		if (t < 0f) t = 0f;

		// grows out of the avatar's mouth - the pivot is the bottom centre of the bubble rect
		float pop = (BUBBLE_POP_TIME <= 0f) ? 1f : Mathf.Clamp01(t / BUBBLE_POP_TIME);
		// Eases out: halfway through the pop, at 0.09 s, the linear 0.5 becomes 0.75.
		pop = 1f - (1f - pop) * (1f - pop); // quick start, eases to rest

		// scale up from the mouth side on the pop-in, full size beyond it
		float scale = BUBBLE_FADE_TIME + 0.6f * pop;
		Cached.GlobalUIScaler.SetScaledRect(rect);
		Matrix4x4 savedMatrix = GUI.matrix;
		if (pop < 1f) {
			Vector3 pivot = new Vector3(rect.x + rect.width / 2f, rect.yMax, 0f);
			// Moving the pivot to the origin, scaling and moving it back keeps the bubble's bottom
			// centre fixed while it grows.
			GUI.matrix = GUI.matrix
				* Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale, scale, 1f))
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
		}

		// fades in with the pop, out at the end of the lifetime
		float fade = pop;
		float timeLeft = entry.fMaxTime - t;
		// Fades over the last 0.4 s: with 7 s of life at t = 6.8, fade is 0.5.
		if (timeLeft < BUBBLE_FADE_TIME) fade *= Mathf.Clamp01(timeLeft / BUBBLE_FADE_TIME);
		GUI.color = new Color(1f, 1f, 1f, fade);

		// letter-by-letter reveal
		float cps = (entry.ChatType == eChatbubbleType.FreeChat) ? TYPE_CHARS_PER_SEC : TYPE_CHARS_PER_SEC_NPC;
		// Reveal starts after the pop: free chat at t = 0.68 shows (0.68 - 0.18) * 60 = 30 chars.
		int charsToShow = (int)(Mathf.Max(0f, t - BUBBLE_POP_TIME) * cps);
		if (charsToShow > entry.chatstring.Length) charsToShow = entry.chatstring.Length;
		// The shown substring is rebuilt only when the count changes and is cached on the entry.
		if (entry.iShownChars != charsToShow) {
			entry.iShownChars = charsToShow;
			entry.shownString = (charsToShow >= entry.chatstring.Length) ? entry.chatstring : entry.chatstring.Substring(0, charsToShow);
		}

		if (boxStyle == null) GUI.Box(rect, entry.shownString);
		else GUI.Box(rect, entry.shownString, GUI.skin.GetStyle(boxStyle));
		if (bDrawTail) {
			Rect tail = new Rect(rect.x + rect.width / 2f - 4, rect.yMax, 5, 20);
			if (labelStyle == null) GUI.Label(tail, "");
			else GUI.Label(tail, "", GUI.skin.GetStyle(labelStyle));
		}
		// The GUI matrix is restored so the scaling does not carry over to later draws.
		GUI.matrix = savedMatrix;

		// Returns the scaled height, which is the full height once the pop has finished.
		return entry.ChatSize.y * scale;
	}
}
