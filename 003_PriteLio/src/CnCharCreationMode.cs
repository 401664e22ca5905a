/*
 * Runs the character appearance screen in two modes: building a new character, or restyling the
 * player's own avatar in game. ReceiveEvent routes each incoming event through arrayCallFunc to
 * ReceivePacket, InitCreationMode or InitRecustomizeMode. The sStyle struct and the iEquipSlot
 * array hold the look and outfit being edited. Each selection handler updates them, pushes the
 * change into whichever of avatarMale or avatarFemale is active, and keeps the
 * PriteLioCharCreation GUI in step. Table lookups are built as Event_IO events, and the answer is
 * read back from slot 0 once CnEvent.SendEvent returns. EnterGame or ConfirmRecustomize sends the
 * result, and ReceivePacket or the recustomize reply handlers carry on from there.
 */
using UnityEngine;
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// 캐릭터 생성관련 마스터 
/// </summary>
public class CnCharCreationMode : MonoBehaviour
{
    // Default camera distance/height/angle captured at first ResetView,
    // restored by the Reset button.
    private bool m_viewDefaultsSet = false;
    private float m_defDistance;
    private float m_defHeight;
    private Vector3 m_defAngle;
    /// <summary>
    /// Whatever the inspector assigned here is replaced in Awake by the PriteLioCharCreation on
    /// this same GameObject, or by null if there is none.
    /// </summary>
    public PriteLioCharCreation guiCreation;
	/// <summary>
	/// Either avatar is created on demand by InitCreationMode or InitRecustomizeModeImpl when
	/// unassigned. Only the one matching sStyle.iGender is kept active.
	/// </summary>
	public GameObject avatarMale; // 남자 아바타
	public GameObject avatarFemale;// 여자 아바타
	
	/// <summary>
	/// World Y of the model's "Bip01 Head" bone, recorded each time that gender's model is built.
	/// ZoomIn and ZoomOut use it as the highest point the camera height may climb to.
	/// </summary>
	float fAvatarMaleHead;
	float fAvatarFemaleHead;
	/// <summary>
	/// The render camera's height and distance, read right after SetAvatar. ZoomIn only raises the
	/// height while the camera is closer than fCamDistance, and ZoomOut never lowers it below
	/// fCamHeight.
	/// </summary>
	float fCamHeight;
	float fCamDistance;
	
    /// <summary>
    /// ZoomByWheel clamps the camera distance to the range these two limits set, 1 to 3. ZoomIn and
    /// ZoomOut move at (3 - 1) / 5 = 0.4 distance units per second.
    /// </summary>
    float fZoomInLimit = 1f;
    float fZoomOutLimit = 3f;
    /// <summary>
    /// The look being edited. It is sent whole as PCStyle in EnterGame, and field by field in
    /// ConfirmRecustomize.
    /// </summary>
    public sPCStyle sStyle;
	/// <summary>
	/// Outfit ids for 12 equipment slots. RandomCharacter and GenderSelected write indexes 1, 2 and
	/// 3 for shirt, pants and shoes. The per-item handlers and EnterGame address the slots through
	/// ItemSlot.EQUIP_UBODY, EQUIP_LBODY and EQUIP_FOOT. The array itself is assigned to the
	/// avatar's iEquipSlot, so later writes here show up there too.
	/// </summary>
	public int[] iEquipSlot = new int[12];
    /// <summary>
    /// Yaw speed in degrees per second for RotateLeft and RotateRight. It is scaled by
    /// Time.smoothDeltaTime on each call.
    /// </summary>
    public float fSpeed = 100f;


    // ---- In-game style changer recustomize ----
    // When bRecustomize is true the creation screen becomes a body preview
    // bound to the player's own live avatar. Confirm sends the edited sPCStyle
    // to the server; cancel just returns to the game untouched.
    public bool bRecustomize = false;
    public const int RECUSTOMIZE_ITEM_USE_TYPE = 17;
    int[] iRecustomizeEquip = null; // player's current equip captured at open, so re-customize preserves outfit
    bool bConfirmPending = false;   // true after the recustomize request is sent; cleared on succ or fail
    float fConfirmSentTime = 0f;     // rate-limit guard: block repeated sends during a pending recustomize
	
    /// <summary>
    /// Character slot taken from the save-name reply. ExitCharacterCreation copies it into the
    /// placeholder character info when bAppearanceFlag is set.
    /// </summary>
    int iSlotNumber;
	/// <summary>
	/// Entries 0 and 1 match FuncType. Entry 2 is filled in Awake for InitRecustomizeMode by number
	/// alone. ReceiveEvent indexes this array with the event's ElementFuncNumber without checking
	/// it, so any value outside 0..2 throws IndexOutOfRangeException.
	/// </summary>
	CnCharCreationMode.ManagerFunc[] arrayCallFunc = new CnCharCreationMode.ManagerFunc[3];
    // Style changer slot when the creation screen is running in recustomize
    // mode; -1 in normal new-character mode.
    int iRecustomizeSlot = -1;
	/// <summary>
	/// Taken from slot 2 of the init event. It decides which branch ExitCharacterCreation takes.
	/// </summary>
	bool bAppearanceFlag;
	/// <summary>
	/// Taken from slot 1 of the init event. It becomes iNameCheck 1 (true) or 0 (false), both in
	/// sStyle and in the placeholder info built by ExitCharacterCreation.
	/// </summary>
	bool bGeneratedName = true;
    // Trace of the last preview-build attempt, by step.
    public string strPreviewDiag = "";
	
	void Start()
	{
	}

	/// <summary>
	/// Registers the three dispatch targets, makes sure iEquipSlot has 12 entries and caches the
	/// GUI component. This must run before any ReceiveEvent call.
	/// </summary>
	void Awake()
	{
		arrayCallFunc[(int)CnCharCreationMode.FuncType.ReceivePacket] = new CnCharCreationMode.ManagerFunc(ReceivePacket);
		arrayCallFunc[(int)CnCharCreationMode.FuncType.InitCreationMode] = new CnCharCreationMode.ManagerFunc(InitCreationMode);
        arrayCallFunc[2] = new CnCharCreationMode.ManagerFunc(InitRecustomizeMode);

		// A serialized array shorter than 12 would make the fixed index writes throw. It is copied
		// into a fresh 12-entry array that keeps the existing values, so {0,5,6,7} becomes
		// {0,5,6,7,0,0,0,0,0,0,0,0}. An array longer than 12 is left untouched.
		if( iEquipSlot == null || iEquipSlot.Length < 12 )
		{
			int[] temp = new int[12];
			if( iEquipSlot != null )
			{
				for( int i = 0; i < iEquipSlot.Length && i < 12; i++ )
					temp[i] = iEquipSlot[i];
			}
			iEquipSlot = temp;
		}

		guiCreation = GetComponent(typeof(PriteLioCharCreation)) as PriteLioCharCreation;
	}
	

	
	/// <summary>
	/// The only per-frame work is keeping the cursor unlocked, and KeepCursorFree does that only in
	/// recustomize mode.
	/// </summary>
	void Update()
	{	
        KeepCursorFree();
    }
	
    /// <summary>
    /// The event must carry an ElementFuncNumber of 0, 1 or 2. A null handler or an out-of-range
    /// index throws here, with no guard.
    /// </summary>
    public void ReceiveEvent(CnEvent myEvent)
    {
		this.arrayCallFunc[(int)myEvent.ElementFuncNumber](myEvent);
    }
	
    /// <summary>
    /// New-character entry point. Slot 0 of the event must hold the save-name success struct, slot
    /// 1 a bool for "name was generated" and slot 2 a bool for the appearance flag. A different
    /// type in any slot makes the cast throw. Gender is fixed before RandomCharacter, because every
    /// table lookup there reads sStyle.iGender.
    /// </summary>
    void InitCreationMode(CnEvent myEvent)
	{
		// Assets are loaded before avatars are created or styled, since RandomCharacter reads the
		// GUI's per-gender row maximums.
		guiCreation.LoadAssets();

		// A missing avatar is created as an empty child of this object. Its cnAvatarStatus
		// component is added by type name, and the component is then fetched by type just below.
		if( avatarMale == null )
		{
			avatarMale = new GameObject("avatarMale");
			avatarMale.transform.parent = transform;
			avatarMale.AddComponent("cnAvatarStatus");
		}

		if( avatarFemale == null )
		{
			avatarFemale = new GameObject("avatarFemale");
			avatarFemale.transform.parent = transform;
			avatarFemale.AddComponent("cnAvatarStatus");
		}

		// 캐릭터 생성을 위한 품질 설정
		(avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;
		(avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;

        // Only the UID, slot number and both name parts are taken from the reply. Every other
        // sStyle field is set by RandomCharacter.
        sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC data = (sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC)myEvent[0];

        sStyle.iPC_UID       = data.iPC_UID;
        iSlotNumber = (int)data.iSlotNum;
        sStyle.szFirstName   = data.szFirstName;
        sStyle.szLastName    = data.szLastName;
		bGeneratedName = (bool)myEvent[1];
        bAppearanceFlag = (bool)myEvent[2];
        if (bGeneratedName)
			sStyle.iNameCheck = 1;
        else
            sStyle.iNameCheck = 0;
		sStyle.iGender = 1;
		// 캐릭터 생성시 기본 남자
	
		guiCreation.SetGender(sStyle.iGender);
		// RandomCharacter needs both avatars and a cnSimpleCharRenderCamera child to exist
		// already. It dereferences the camera without a null check.
		RandomCharacter();
		// ResetView runs after the model is placed. On its first call for this component, it
		// records the camera framing that every later Reset returns to.
		ResetView();

        // The GUI is switched on only after the random look is applied, so the first frame the
        // player sees already matches sStyle.
        guiCreation.bGUIEnabled = true;
        SoundUtil.PlayLoopSound("CC Sound/CharacterCreation_Loop.mp3");
	}

	// --------------------------------------------------------------
	// In-game recustomize entry. Runs the creation screen as a preview
	// editor bound to the player's real avatar, not a new-character flow.
	// Everything is try/catch-wrapped and logged so a failure is visible.
	// --------------------------------------------------------------
	void InitRecustomizeMode(CnEvent myEvent)
	{
        try
        {
            InitRecustomizeModeImpl(myEvent);
        }
        catch (Exception e)
        {
            // Record which step failed and why.
            strPreviewDiag = "INIT ERR@" + strPreviewDiag + ": " + e.Message;
            Logger.LogError("[RECUSTOMIZE] InitRecustomizeMode ERR: " + e);

            // Never strand the player in charCreate.
            if (guiCreation != null)
                guiCreation.bGUIEnabled = true;
        }
    }

    /// <summary>
    /// Prefills the editor from the player's live avatar. strPreviewDiag moves from "s1" to "s6" as
    /// each stage finishes. The order matters: sStyle must be filled before FindCreationRow, which
    /// reads sStyle.iGender, and before BuildPreviewAvatar, which passes sStyle to SetLook.
    /// </summary>
    void InitRecustomizeModeImpl(CnEvent myEvent)
    {
        bRecustomize = true;
        // Slot 0 must hold a boxed int. It is sent back to the server as iSlotNum by
        // ConfirmRecustomize and reset to -1 by ExitRecustomize.
        iRecustomizeSlot = (int)myEvent[0];
        strPreviewDiag = "s1";

        // Class selection is turned off here because a restyle only touches looks.
        // ConfirmRecustomize never sends iClass.
        guiCreation.bClassSelection = false;
        guiCreation.bGUIEnabled = true;
        // The cursor is released at once. KeepCursorFree then keeps it released for as long as
        // bRecustomize stays true.
        Screen.lockCursor = false;

        guiCreation.LoadAssets();
        strPreviewDiag = "s2";
        if (avatarMale == null)
        {
            avatarMale = new GameObject("avatarMale");
            avatarMale.transform.parent = transform;
            avatarMale.AddComponent("cnAvatarStatus");
        }
        if (avatarFemale == null)
        {
            avatarFemale = new GameObject("avatarFemale");
            avatarFemale.transform.parent = transform;
            avatarFemale.AddComponent("cnAvatarStatus");
        }
        (avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;
        (avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;
        strPreviewDiag = "s3";

        // Without a player avatar there is nothing to prefill. The method stops with the avatars
        // created but unstyled, and bRecustomize already true.
        cnAvatarStatus own = GetOwnAvatarStatus();
        if (own == null)
        {
            strPreviewDiag = "no own avatar";
            return; // portrait stays empty; user can still Cancel
        }
        // Records the raw values read from the live avatar before any casting, so a later display
        // of strPreviewDiag shows exactly what was copied.
        strPreviewDiag = "s4 g" + own.iGender + " f" + own.iSkinFaceStyle + " h" + own.iHairStyle + " sk" + own.iSkinColor + " ht" + own.iHeightType + " bd" + own.iShapeType;

        // Prefill from the player's live avatar, not the creation defaults.
        sStyle = new sPCStyle();
        // Any gender value other than 2 is treated as 1, so a value of 0 still selects the male
        // preview.
        sStyle.iGender = (sbyte)(own.iGender == 2 ? 2 : 1);
        // In the default unchecked context, each sbyte cast keeps only the low 8 bits. A source
        // value of 200 would be stored as -56.
        sStyle.iFaceStyle = (sbyte)own.iSkinFaceStyle;
        sStyle.iHairStyle = (sbyte)own.iHairStyle;
        sStyle.iHairColor = own.iHairColor;
        sStyle.iEyeColor = own.iEyeColor;
        sStyle.iSkinColor = (sbyte)own.iSkinColor;
        sStyle.iHeight = (sbyte)own.iHeightType;
        sStyle.iBody = (sbyte)own.iShapeType;
        sStyle.iClass = own.iClass;
        sStyle.iNameCheck = (sbyte)own.iNameCheck;
        sStyle.szFirstName = own.szFirstName;
        sStyle.szLastName = own.szLastName;
        // Equipped outfit slots (1..3); all other slots stay 0.
        iRecustomizeEquip = new int[12];
        // Only slots 1 to 3 are copied from the live avatar. Slot 0 and slots 4 to 11 become 0.
        // Each value is written both to the snapshot that RandomCharacter later restores and to
        // the live iEquipSlot used by the preview.
        for (int s = 0; s < 12; s++)
        {
            int id = 0;
            if (s >= 1 && s <= 3 && own.iEquipSlot != null && s < own.iEquipSlot.Length)
                id = own.iEquipSlot[s];
            iRecustomizeEquip[s] = id;
            if (iEquipSlot != null && s < iEquipSlot.Length)
                iEquipSlot[s] = id;
        }
        strPreviewDiag = "s5";
        // SetGender goes first, so the setters that follow fill the controls of the right gender.
        guiCreation.SetGender(sStyle.iGender);
        // Highlight + fill the sliders to match the player's current look.
        guiCreation.SetBuild(sStyle.iBody);
        guiCreation.SetHeight(sStyle.iHeight);
        guiCreation.SetSkinColor(sStyle.iSkinColor);
        guiCreation.SetHairColor(sStyle.iHairColor);
        guiCreation.SetEyeColor(sStyle.iEyeColor);
        // Select the grid rows that hold the player's current hair and face.
        guiCreation.SetHairStyle(FindCreationRow(true, sStyle.iHairStyle));
        guiCreation.SetFaceStyle(FindCreationRow(false, sStyle.iFaceStyle));
        // Tables 21 and 18 are the hair and face name tables used with key type 1 throughout this
        // class. An unknown id gives an empty label.
        guiCreation.strHairText = GetStyleName(21, sStyle.iHairStyle);
        guiCreation.strFaceText = GetStyleName(18, sStyle.iFaceStyle);
        // Bind the preview models to the player's identity and outfit attributes.
        SetPreviewIdentity(Cached.localID, own);
        strPreviewDiag = "s6";
        // The model is built before ResetView, so the rotation reset and restored framing apply to
        // the model that is now shown.
        BuildPreviewAvatar();
        ResetView();
    }

    /// <summary>
    /// While recustomize is up, keep the cursor unlocked. Called every frame
    /// from Update().
    /// </summary>
    void KeepCursorFree()
    {
        // In normal creation mode, cursor locking is left to other code.
        if (!bRecustomize) return;
        if (Screen.lockCursor) Screen.lockCursor = false;
    }

    /// <summary>
    /// Bind both preview avatars to the given identity. Slots 1..3 take the
    /// attributes/options of the player's own avatar (when one is given and
    /// iID is not 0); all other slots are cleared.
    /// </summary>
    void SetPreviewIdentity(int iID, cnAvatarStatus own)
    {
        GameObject[] previews = new GameObject[] { avatarMale, avatarFemale };
        for (int p = 0; p < previews.Length; p++)
        {
            // A preview that is missing, or has no cnAvatarStatus, is skipped rather than failing
            // the whole binding.
            if (previews[p] == null) continue;
            cnAvatarStatus preview = previews[p].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            if (preview == null) continue;
            preview.iID = iID;
            for (int s = 0; s < 9; s++)
            {
                int att = 0, opt = 0;
                // Values are copied only from slots 1 to 3, and only when a source avatar and a
                // nonzero id are given. ExitRecustomize calls this with (0, null), which zeroes
                // indexes 0 through 8 on both previews.
                if (own != null && iID != 0 && s >= 1 && s <= 3)
                {
                    if (own.iEquipAttri != null && s < own.iEquipAttri.Length) att = own.iEquipAttri[s];
                    if (own.iEquipOpt != null && s < own.iEquipOpt.Length) opt = own.iEquipOpt[s];
                }
                // Each write is bounds-checked against the preview's own arrays, so a shorter
                // array is filled only as far as it reaches.
                if (preview.iEquipAttri != null && s < preview.iEquipAttri.Length) preview.iEquipAttri[s] = att;
                if (preview.iEquipOpt != null && s < preview.iEquipOpt.Length) preview.iEquipOpt[s] = opt;
            }
        }
    }

    /// <summary>
    /// The player's own avatar status. Null if there is no player yet.
    /// </summary>
    cnAvatarStatus GetOwnAvatarStatus()
    {
        // The returned component may still be null when the player transform carries no
        // cnAvatarStatus. Callers check for that case.
        Transform player = UserContainer.GetPlayer();
        if (player == null)
            return null;
        return player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
    }

    /// <summary>
    /// Resolve which row of the current gender's creation grid holds
    /// `styleId`. Falls back to row 2 when no row matches.
    /// </summary>
    int FindCreationRow(bool bHair, int styleId)
    {
        try
        {
            // The row count depends on the part and the gender. Gender 1 uses the male maximums,
            // and any other value uses the female ones.
            int rowMax = bHair
                ? (sStyle.iGender == 1 ? guiCreation.iHairMMax : guiCreation.iHairFMax)
                : (sStyle.iGender == 1 ? guiCreation.iFaceMMax : guiCreation.iFaceFMax);
            // With iHairMMax = 5, the rows checked are 2, 3, 4, 5 and 6. This matches the 2-based
            // range that RandomCharacter draws from.
            for (int r = 2; r <= rowMax + 1; r++) // grid rows run 2..max+1
            {
                // Request layout: slot 0 holds the table, slot 1 the key kind (0 means grid row),
                // slot 2 the key. After SendEvent returns, slot 0 holds the answer.
                CnEvent req = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                req[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                req[1] = 0; // iType 0: grid-index key
                req[2] = r;
                CnEvent.SendEvent(req);
                // If slot 0 comes back holding something other than a CreationItemElement, this
                // cast throws. The catch logs it and the method returns row 2.
                CreationItemElement item = (CreationItemElement)req[0];
                if (item != null)
                {
                    int id = bHair
                        ? (sStyle.iGender == 1 ? item.m_iHairM : item.m_iHairF)
                        : (sStyle.iGender == 1 ? item.m_iFaceM : item.m_iFaceF);
                    // The first row whose id for this gender matches wins. Later rows with the
                    // same id are never reached.
                    if (id == styleId) return r;
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogError("[RECUSTOMIZE] FindCreationRow(" + bHair + "," + styleId + ") ERR: " + e);
        }
        // Reached both when nothing matched and after an exception.
        return 2; // not found: first row
    }

    /// <summary>
    /// NameString store ID → display text (Table21 hair / Table18 face).
    /// </summary>
    string GetStyleName(int iTable, int styleId)
    {
        try
        {
            CnEvent req = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
            req[0] = iTable;
            req[1] = 1; // iType 1: NameTable ID key
            req[2] = styleId;
            CnEvent.SendEvent(req);
            StringTableElement se = (StringTableElement)req[0];
            if (se != null) return se.m_strName;
        }
        catch (Exception e)
        {
            Logger.LogError("[RECUSTOMIZE] GetStyleName(" + iTable + "," + styleId + ") ERR: " + e);
        }
        return "";
    }

    /// <summary>
    /// Show the avatar of the current gender, point the render camera at it
    /// and apply the style; fails soft.
    /// </summary>
    void BuildPreviewAvatar()
    {
        try
        {
        // This uses GetComponentInChildren without includeInactive, so it searches only active
        // objects. The fallback to guiCreation.cam covers the case where no such child is found.
        cnSimpleCharRenderCamera rc = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        cnAvatarStatus avatar = null;
        if (sStyle.iGender == 2)
        {
            avatarMale.SetActiveRecursively(false);
            avatarFemale.SetActiveRecursively(true);
            avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        }
        else
        {
            avatarFemale.SetActiveRecursively(false);
            avatarMale.SetActiveRecursively(true);
            avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        }

        // Fall back to the render camera on the GUI camera.
        if (rc == null && guiCreation != null && guiCreation.cam != null)
            rc = guiCreation.cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        Transform modelRoot = (sStyle.iGender == 2) ? avatarFemale.transform : avatarMale.transform;
        if (rc != null)
        {
            rc.SetAvatar(modelRoot);
            // The camera values right after SetAvatar become the baseline that ZoomIn and ZoomOut
            // measure against.
            fCamHeight = rc.fHeight;
            fCamDistance = rc.Distance;
        }

        // This assigns the array reference, not a copy. Later changes to iEquipSlot, such as
        // restoring the snapshot, are seen through avatar.iEquipSlot.
        avatar.iEquipSlot = iEquipSlot;
        avatar.SetLook(sStyle);
        if (avatar.Model != null && avatar.Model.animation != null)
            avatar.Model.animation.Play("stand1");

        // This replaces the "s6" step marker with a summary of what was actually found: model,
        // skin, render camera and GUI camera presence.
        strPreviewDiag = "g" + sStyle.iGender + " model=" + (avatar.Model != null)
            + " skin=" + (avatar.actorSkin != null)
            + " rc=" + (rc != null)
            + " cam=" + (guiCreation != null && guiCreation.cam != null);

        // If the bone is missing, the stored head height keeps its previous value, which is 0
        // before any model was built.
        Transform head = AvatarUtil.FindObjectByName(modelRoot, "Bip01 Head");
        if (head != null)
        {
            if (sStyle.iGender == 2) fAvatarFemaleHead = head.position.y;
            else fAvatarMaleHead = head.position.y;
        }

        // Disable the child camera; the preview uses the render camera.
        Camera viewCam = GetComponentInChildren(typeof(Camera)) as Camera;
        if (viewCam)
            viewCam.enabled = false;
        }
        catch (Exception e)
        {
            strPreviewDiag = "ERR " + e.Message;
            Logger.LogError("[RECUSTOMIZE] BuildPreviewAvatar ERR: " + e);
        }
    }

    /// <summary>
    /// 스타일 체인저 confirm → server 로 P_CL2FE_REQ_PC_RECUSTOMIZE.
    /// </summary>
    public void ConfirmRecustomize()
    {
        if (!bRecustomize)
            return;

        // Rate-limit pending recustomize: block another send until the server
        // answers (SUCC/FAIL clears bConfirmPending) or 8s elapses.
        if (bConfirmPending && Time.time - fConfirmSentTime < 8.0f)
            return;

        // These are set before the packet is built, so a second call in the same frame is already
        // blocked.
        bConfirmPending = true;
        fConfirmSentTime = Time.time;

        // The struct is declared without new, so every field must be assigned before it is used.
        // Adding a field to the packet means adding an assignment here.
        sP_CL2FE_REQ_PC_RECUSTOMIZE sendData;
        sendData.iSlotNum    = iRecustomizeSlot;
        sendData.iFaceStyle  = sStyle.iFaceStyle;
        sendData.iHairStyle  = sStyle.iHairStyle;
        sendData.iHairColor  = sStyle.iHairColor;
        sendData.iEyeColor   = sStyle.iEyeColor;
        sendData.iSkinColor  = sStyle.iSkinColor;
        sendData.iHeight     = sStyle.iHeight;
        sendData.iBody       = sStyle.iBody;

        // The size passed in is the marshalled size of the struct layout, which may differ from
        // its managed size.
        CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_RECUSTOMIZE)),
            (uint)PACKETTYPE.P_CL2FE_REQ_PC_RECUSTOMIZE, sendData);
    }

    /// <summary>
    /// 서버 succ 응답 → own avatar 적용 후 게임으로.
    /// </summary>
    public void OnRecustomizeSucc(sP_FE2CL_REP_PC_RECUSTOMIZE_SUCC resp)
    {
        bConfirmPending = false;
        cnAvatarStatus own = GetOwnAvatarStatus();
        if (own != null)
        {
            own.ApplyNewStyle(resp.iFaceStyle, resp.iHairStyle,
                resp.iHairColor, resp.iEyeColor, resp.iSkinColor,
                resp.iHeight, resp.iBody, false);
        }
        ExitRecustomize();
    }

    /// <summary>
    /// 서버 fail 응답 → 안내 메시지 후 다시 편집 가능.
    /// </summary>
    public void OnRecustomizeFail(int iErrorCode)
    {
        bConfirmPending = false;
        string reason;
        switch (iErrorCode)
        {
            case 1: reason = TextManager.GetStr("You no longer have a Style Changer."); break;
            case 2: reason = TextManager.GetStr("That Style Changer is locked."); break;
            case 4: reason = TextManager.GetStr("You can't change your look right now."); break;
            default: reason = TextManager.GetStr("That look could not be saved."); break;
        }
        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, (GameObject)null, (string)null, (string)null, reason);
        guiCreation.bGUIEnabled = true; // re-enable the editor so the player can retry
    }

    /// <summary>
    /// Leaves recustomize mode and returns to the game without sending
    /// anything to the server.
    /// </summary>
    public void ExitRecustomize()
    {
        bRecustomize = false;
        iRecustomizeSlot = -1;
        bConfirmPending = false;
        strPreviewDiag = "";
        // Clear the preview identity binding so a later character creation
        // doesn't reuse it.
        SetPreviewIdentity(0, null);
        guiCreation.bGUIEnabled = true;
        // Resets the game-wide recustomize flag before the scene closes, so the game does not see
        // the editor as still open.
        GameFrame.bInGameRecustomize = false;
        // Hide preview avatars so the player doesn't see a stray male/female model.
        if (avatarMale != null)
            avatarMale.SetActiveRecursively(false);
        if (avatarFemale != null)
            avatarFemale.SetActiveRecursively(false);

        // Closing the event scene is the last step, after all local state has been reset.
        CnEvent.SendEvent(new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
            (int)cnObjectScene.EventType.CLOSE_EVENT_SCENE));
    }

    /// <summary>
    /// Picks a random look for the current gender and shows it. For each part, a random grid row
    /// from 2 to max+1 is turned into a style id through the creation-item table: the row goes to
    /// the GUI and the id goes to sStyle or iEquipSlot. Names come from tables 18 and 21. The
    /// render camera and both avatars must already exist, and sStyle.iGender must be PC_MALE or
    /// PC_FEMALE, or the shared apply step at the end dereferences null.
    /// </summary>
    public void RandomCharacter()
    {
        cnSimpleCharRenderCamera rc = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        guiCreation.SetGender(sStyle.iGender);
		// Range(0, 0x64) gives 0 to 99, so the stored skin value runs from 13 to 112. A roll of 0
		// gives 13 and a roll of 99 gives 112, the same ramp as ApplySkinColorRamp.
		sStyle.iSkinColor = (sbyte)(13 + UnityEngine.Random.Range( 0, 0x64 ));
        guiCreation.SetSkinColor(sStyle.iSkinColor);
        // Fully random hair color, 25..255 per channel.
        sStyle.iHairColor = (UnityEngine.Random.Range(25, 256) << 16) | (UnityEngine.Random.Range(25, 256) << 8) | UnityEngine.Random.Range(25, 256);
        guiCreation.SetHairColor(sStyle.iHairColor);

		// 남자 체형,얼굴,헤어 스타일
		int iFaceStyle;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			// 얼굴
			iFaceStyle = UnityEngine.Random.Range( 2, guiCreation.iFaceMMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
            testEvent[2] = iFaceStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		    
            // The male column of the chosen row is the style id that SetLook and the server
            // receive. The row number itself is kept only for the GUI.
            sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceM;
		}
		else
		{
			// 얼굴
			iFaceStyle = UnityEngine.Random.Range( 2, guiCreation.iFaceFMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iFaceStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceF;
		}
		
        // The GUI keeps the grid row while sStyle keeps the style id. FaceStyleSelected later
        // turns a row back into an id using the same table.
        guiCreation.SetFaceStyle(iFaceStyle);
		// Table 18, with key kind 1, maps the face style id to its display name. There is no null
		// check, so an id with no entry throws here.
		CnEvent testEvent1 = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		testEvent1[0] = 18;
		testEvent1[1] = 1;
		testEvent1[2] = (int)sStyle.iFaceStyle;
		CnEvent.SendEvent(testEvent1);
        StringTableElement StringTableElement = (StringTableElement)testEvent1[0];
        guiCreation.strFaceText = StringTableElement.m_strName;
		
		// ---------------------------------------
		// ---------------------------------------
		// 남자 헤어 스타일
		int iHairStyle;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			// 헤어
			iHairStyle = UnityEngine.Random.Range( 2, guiCreation.iHairMMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iHairStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		       
            sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairM;
		}
		else
		{
			// 헤어
			iHairStyle = UnityEngine.Random.Range( 2, guiCreation.iHairFMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iHairStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		       
            sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairF;
		}
		
        guiCreation.SetHairStyle(iHairStyle);
		CnEvent testEvent2 = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		testEvent2[0] = 21;
		testEvent2[1] = 1;
		testEvent2[2] = (int)sStyle.iHairStyle;
		CnEvent.SendEvent(testEvent2);
        StringTableElement StringTableElement1 = (StringTableElement)testEvent2[0];        
        guiCreation.strHairText = StringTableElement1.m_strName;

		// 눈동자 칼라
		sStyle.iEyeColor = (UnityEngine.Random.Range(10, 256) << 16) | (UnityEngine.Random.Range(10, 256) << 8) | UnityEngine.Random.Range(10, 256);
        guiCreation.SetEyeColor(sStyle.iEyeColor);

		// 체형
        sStyle.iBody = (sbyte)UnityEngine.Random.Range( 0, 3 );
        guiCreation.SetBuild(sStyle.iBody);
		
		// 키
        sStyle.iHeight = (sbyte)UnityEngine.Random.Range( 0, 5 );
        guiCreation.SetHeight(sStyle.iHeight);
		
		// 상의 착용 남녀
		int iShirtStyle;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iShirtStyle = UnityEngine.Random.Range( 2, guiCreation.iShirtMMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iShirtStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[1] = CreationItemElement.m_iShirtM;
		}
		else
		{
			iShirtStyle = UnityEngine.Random.Range( 2, guiCreation.iShirtFMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iShirtStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[1] = CreationItemElement.m_iShirtF;
		}		
        guiCreation.SetShirt(iShirtStyle);

		// 하의 착용(남여)
		int iPantsStyle;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iPantsStyle = UnityEngine.Random.Range( 2, guiCreation.iPantsMMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iPantsStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[2] = CreationItemElement.m_iPantsM;
		}
		else
		{
			iPantsStyle = UnityEngine.Random.Range( 2, guiCreation.iPantsFMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iPantsStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[2] = CreationItemElement.m_iPantsF;
			
		}
        guiCreation.SetPants(iPantsStyle);

		// 신발(남여)		
		int iShoesStyle;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iShoesStyle = UnityEngine.Random.Range( 2, guiCreation.iShoesMMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iShoesStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[3] = CreationItemElement.m_iShoesM;
		}
		else
		{
			iShoesStyle = UnityEngine.Random.Range( 2, guiCreation.iShoesFMax + 2 );
            CnEvent testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
			testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
			testEvent[1] = 0;
			testEvent[2] = iShoesStyle;
			CnEvent.SendEvent(testEvent);
            CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];		     
            iEquipSlot[3] = CreationItemElement.m_iShoesF;
		}
        guiCreation.SetShoes(iShoesStyle);

		// On recustomize, keep the player's captured outfit instead of the
		// random one. Fresh character creation has no snapshot.
		if (bRecustomize && iRecustomizeEquip != null)
		{
			for (int s = 0; s < 9 && s < iRecustomizeEquip.Length; s++)
				iEquipSlot[s] = iRecustomizeEquip[s];
		}

		// Exactly one of the two branches below runs for a valid gender. Otherwise avatar stays
		// null, and the next use of it throws.
		cnAvatarStatus avatar = null;
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			avatarFemale.SetActiveRecursively(false);
			avatarMale.SetActiveRecursively(true);
			avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		    rc.SetAvatar(avatarMale.transform);
		}
		else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			avatarFemale.SetActiveRecursively(true);
			avatarMale.SetActiveRecursively(false);
			avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
		    rc.SetAvatar(avatarFemale.transform);
		}
		
		// Shares the array with the avatar before SetLook, so the look is built with the outfit
		// just chosen.
		avatar.iEquipSlot = iEquipSlot;
		avatar.SetLook(sStyle);
        avatar.Model.animation.Play("stand1");
		// These are read after SetAvatar so the zoom baseline matches the newly framed model.
		fCamHeight = rc.fHeight;
		fCamDistance = rc.Distance;
	
		// FindObjectByName must find the head bone here. Unlike BuildPreviewAvatar, there is no
		// null guard.
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			Transform child = AvatarUtil.FindObjectByName(avatarMale.transform,"Bip01 Head");
			fAvatarMaleHead = child.position.y;
		}
		else
		{
			Transform child = AvatarUtil.FindObjectByName(avatarFemale.transform,"Bip01 Head");
			fAvatarFemaleHead = child.position.y;
		}
		// The scene's own camera is disabled so that only the render camera draws the preview.
		Camera exCam = GetComponentInChildren(typeof(Camera)) as Camera;
		if( exCam )
		{
			exCam.enabled = false;			
		}
    }

	/// <summary>
	/// Slot 0 of the event must hold a csSocketData, and the packet type picks the step. A
	/// successful create hands off to the tutorial scene. Character selection leads to a
	/// shard-select request, whose success connects to the server address it carries and sends the
	/// enter request. Enter success passes the reply on and stores the server time. Failures are
	/// logged, and some also show a message box.
	/// </summary>
	public void ReceivePacket( CnEvent myEvent )
	{
        csSocketData packet = (csSocketData)myEvent[0];

		if (packet == null) return;
        uint packetID = packet.GetPacketType();


        switch (packetID)
        {
            case (uint)PACKETTYPE.P_LS2CL_REP_CHAR_CREATE_SUCC:
                {				
                    // On a successful create, these run in order: close the creation scene, ready
                    // the tutorial scene with the UID and the shown avatar, send a further scene
                    // event, and clear first-use hints.
                    CnEvent ev = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                             (int)CnEvent.ObjectSceneEvent.OBJECT_SCENE_CLOSE);
                    ev[0] = 21;
                    CnEvent.SendEvent(ev);

                    ev = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                     (int)cnObjectScene.EventType.READY_EVENT_SCENE,
                                     1);
                    ev[0] = sStyle.iPC_UID;
                    ev[1] = cnSelnorixShipEventScene.eEventScene.SelectTutorial;
                    ev[2] = 0;
                    // Whichever avatar GameObject is active is treated as the created character
                    // and passed to the tutorial scene.
                    if (avatarMale.active) {
                        ev[3] = avatarMale;
                    }
                    else {
                        ev[3] = avatarFemale;
                    }
                    CnEvent.SendEvent(ev);
                    ev.Clear();

                    ev = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene, 4, 4);
                    ev[0] = 2;
                    CnEvent.SendEvent(ev);

                    // The game frame's first-use hints are cleared for the new character.
                    ev = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                     (int)GameFrame.FuncType.ClearFirstUse);
					CnEvent.SendEvent(ev);
                    SoundUtil.StopUIModeSound();
                    Logger.Log( "P_LS2CL_REP_CHAR_CREATE_SUCC" );
                    break;
                }
            case (uint)PACKETTYPE.P_LS2CL_REP_CHAR_CREATE_FAIL:
                {
                    Logger.Log( "P_LS2CL_REP_CHAR_CREATE_FAIL" );
					sP_LS2CL_REP_CHAR_CREATE_FAIL aCharCreateFailed = packet.GetStructT<sP_LS2CL_REP_CHAR_CREATE_FAIL>( 0 );
					Logger.Log(aCharCreateFailed.iErrorCode.ToString());
                    break;
                }
            case (uint)PACKETTYPE.P_LS2CL_REP_CHAR_SELECT_SUCC:
                {
                    Logger.Log("P_LS2CL_REP_CHAR_SELECT_SUCC");
                    int iShardNum = 0;

                    // Only the SELECT and KOREA locales ask a scene for the chosen shard. For
                    // every other locale the request carries shard 0.
                    if (localized.local == eLocal.SELECT) {
                        CnEvent get_shard_num = new CnEvent(
                            (int)CnEvent.EventClass.Event_ObjectScene,
                            (int)CnEvent.ObjectSceneEvent.REQ_DATA,
                            (int)cnObjectScene.SceneType.EVENT_SCENE_SHIP);
                        get_shard_num[0] = (int)cnSelnorixShipEventScene.eSCData.GET_SELECTED_SHARD_NUM;
                        CnEvent.SendEvent(get_shard_num);
                        iShardNum = (int)get_shard_num[0];
                    }
                    else if (localized.local == eLocal.KOREA) {
                        CnEvent get_shard_num = new CnEvent(
                            (int)CnEvent.EventClass.Event_ObjectScene,
                            (int)CnEvent.ObjectSceneEvent.REQ_DATA,
                            (int)cnObjectScene.SceneType.EVENT_SCENE_SELNORIX);
                        get_shard_num[0] = (int)cnSelnorixCharSlotEventScene.eSCData.GET_SLECTED_SHARD_NUM;
                        CnEvent.SendEvent(get_shard_num);
                        iShardNum = (int)get_shard_num[0];
                    }

                    // Built the same way EnterGame builds its request: a csSocketData sized by
                    // Marshal.SizeOf is placed in slot 0 of a CnEvent(3, 2).
                    sP_CL2LS_REQ_SHARD_SELECT sendData = new sP_CL2LS_REQ_SHARD_SELECT();
                    sendData.ShardNum = (sbyte)iShardNum;

                    CnEvent shardReqEvent = new CnEvent(3, 2);
                    csSocketData shardInfo = new csSocketData();

                    shardInfo.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_SELECT)),
              (uint)PACKETTYPE.P_CL2LS_REQ_SHARD_SELECT);
                    shardInfo.SetStruct((object)sendData);

                    shardReqEvent[0] = shardInfo;
                    CnEvent.SendEvent(shardReqEvent);
                }
                break;
            case (uint)PACKETTYPE.P_LS2CL_REP_SHARD_SELECT_SUCC:
                {
                    Logger.Log("sP_LS2CL_REP_SHARD_SELECT_SUCC");

                    sP_LS2CL_REP_SHARD_SELECT_SUCC aShardSelectSucc = packet.GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);
                    // The key is forwarded to the scene at once and reused below in the enter
                    // request.
                    long iEnterSerialKey = aShardSelectSucc.iEnterSerialKey;

                    CnEvent enterKeyEvent = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene, (int)CnEvent.ObjectSceneEvent.NOTIFY_ENTER_KEY);
                    enterKeyEvent[0] = iEnterSerialKey;
                    CnEvent.SendEvent(enterKeyEvent);

                    // The port read back from this event is added to the server port in the reply.
                    // A server port of 23000 with 2 returned gives 23002.
                    CnEvent portGetEvent = new CnEvent(2, (int)CnEvent.ObjectSceneEvent.REQ_AUTHEN_PORT);
                    CnEvent.SendEvent(portGetEvent);
                    int iAuthenPort = (int)portGetEvent[0];

                    CnEvent IPGetEvent = new CnEvent(3, 0);

                    // Encoding.Default is the platform's default encoding, not necessarily UTF-8,
                    // whatever the local variable is called.
                    Encoding utf8 = System.Text.Encoding.Default;
                    IPGetEvent[0] = (object)(utf8.GetString(aShardSelectSucc.g_FE_ServerIP));
                    IPGetEvent[1] = (object)(aShardSelectSucc.g_FE_ServerPort + iAuthenPort);

                    CnEvent.SendEvent(IPGetEvent);

                    // The enter request is sent only when the connect event leaves iReturn at 0.
                    // Otherwise nothing further happens for this packet.
                    if (IPGetEvent.iReturn == 0) {
                        CnEvent keyGetEvent = new CnEvent(2, (int)CnEvent.ObjectSceneEvent.REQ_AUTHEN_KEY);
                        CnEvent.SendEvent(keyGetEvent);

                        String szPlayerKey = (String)keyGetEvent[0];

                        sP_CL2FE_REQ_PC_ENTER PCEnterInfo = new sP_CL2FE_REQ_PC_ENTER();
                        PCEnterInfo.szID = szPlayerKey;
                        PCEnterInfo.iEnterSerialKey = iEnterSerialKey;

                        CnEvent serverReqEvent = new CnEvent(3, 2);
                        csSocketData packet_FE = new csSocketData();
                        packet_FE.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ENTER)),
                                        (uint)PACKETTYPE.P_CL2FE_REQ_PC_ENTER);
                        packet_FE.SetStruct(PCEnterInfo);
                        serverReqEvent[0] = packet_FE;

                        CnEvent.SendEvent(serverReqEvent);
                    }

                    // Set whatever the connect result was, so the caller sees this packet as
                    // handled.
                    myEvent.iReturn = 1;

                }
                break;
            case (uint)PACKETTYPE.P_LS2CL_REP_SHARD_SELECT_FAIL:
                {
                    sP_LS2CL_REP_SHARD_SELECT_FAIL SucPacket = packet.GetStructT<sP_LS2CL_REP_SHARD_SELECT_FAIL>(0);
                    Logger.Log(string.Format("sP_LS2CL_REP_SHARD_SELECT_FAIL : {0}", SucPacket.iErrorCode));
                    // Error codes 0, 1 and 2 show messages 193, 194 and 195. Each passes the same
                    // name as the ShardSelectFail method below. Any other code is only logged.
                    switch (SucPacket.iErrorCode)
                    {
                        case 0: Logger.Log(SucPacket.iErrorCode.ToString() + " Enter fail: Shard number error");
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 193, "ShardSelectFail");
                            break;
                        case 1: Logger.Log(SucPacket.iErrorCode.ToString() + " Enter fail: Shard connection error");
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 194, "ShardSelectFail");
                            break;
                        case 2: Logger.Log(SucPacket.iErrorCode.ToString() + " Enter fail: Selected character error");
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 195, "ShardSelectFail");
                            break;
                    }
                    break;
                }
            case (uint)PACKETTYPE.P_FE2CL_REP_PC_ENTER_SUCC:
                {
						// Closes the character-select scene before passing the enter reply on,
						// then stores the server time and re-enables the GUI.
						CnEvent _P_FE2CL_REP_PC_ENTER_SUCC_ = new CnEvent( (int)CnEvent.EventClass.Event_ObjectScene, (int)CnEvent.ObjectSceneEvent.OBJECT_SCENE_CLOSE );
						_P_FE2CL_REP_PC_ENTER_SUCC_[0] = (int)cnObjectScene.SceneType.EX_CHARACTER_SELECT_EVENT_SCENE;
						CnEvent.SendEvent( _P_FE2CL_REP_PC_ENTER_SUCC_ );
						
						sP_FE2CL_REP_PC_ENTER_SUCC enterSucc = packet.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);

						CnEvent _P_FE2CL_REP_ENTER_SUCC_ = new CnEvent( (int)CnEvent.EventClass.Event_ObjectScene, (int)cnObjectScene.EventType.READY_EVENT_SCENE, 4 );
						_P_FE2CL_REP_ENTER_SUCC_[0] = enterSucc;
						CnEvent.SendEvent( _P_FE2CL_REP_ENTER_SUCC_ );
						
						GameFrame.uiServerTime = enterSucc.uiSvrTime;
						
						guiCreation.bGUIEnabled = true;
				}
                break;
            case (uint)PACKETTYPE.P_FE2CL_REP_PC_ENTER_FAIL:
                {
                    // Any enter failure shows message 152 with "EndGame", whatever the error code.
                    sP_FE2CL_REP_PC_ENTER_FAIL sFailPacket = packet.GetStructT<sP_FE2CL_REP_PC_ENTER_FAIL>(0);
                    Debug.Log("PC Enter fail (error code : " + sFailPacket.iErrorCode.ToString() + ")");
                    cnSystemMessageManager.SendSystemMessageBox(gameObject, 152, "EndGame");
                }
                break;
        }
	}

    /// <summary>
    /// Switches the shown model and re-resolves each part for the new gender. The GUI rows for
    /// face, hair, shirt, pants and shoes are kept, but any row past the new gender's maximum is
    /// moved to its last row, max+1. For example, hair row 7 with iHairFMax = 5 becomes row 6. The
    /// matching ids are written to sStyle and iEquipSlot, then the look is applied and the head
    /// height recorded.
    /// </summary>
    public void GenderSelected(int iGender)
    {
        sStyle.iGender = (sbyte)iGender;
        cnSimpleCharRenderCamera simpleRenderCamera = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        cnAvatarStatus avatar = new cnAvatarStatus();
        
        if ((int)cePC_Gender_Type.PC_FEMALE == iGender)
        {
            avatarFemale.SetActiveRecursively(true);
            avatarMale.SetActiveRecursively(false);
            avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            simpleRenderCamera.SetAvatar(avatarFemale.transform);

            CnEvent testEvent;
            // Rows run from 2 to max+1, so a selected row greater than max+1 means it lay past the
            // end for this gender. In that case the last row is used, and the GUI is moved there
            // too.
            if (guiCreation.iFaceStyleSelected > guiCreation.iFaceFMax)
            {
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iFaceFMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceF;

                guiCreation.SetFaceStyle(guiCreation.iFaceFMax + 1);
            }
            else
            {
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iFaceStyleSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceF;
            }




            // The face name is looked up again after the id changes, even if the row stayed the
            // same.
            testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
            testEvent[0] = 18;
            testEvent[1] = 1;
            testEvent[2] = (int)sStyle.iFaceStyle;
            CnEvent.SendEvent(testEvent);
            StringTableElement StringTableElement = (StringTableElement)testEvent[0];
            guiCreation.strFaceText = StringTableElement.m_strName;

            // 머리 스타일
            if (guiCreation.iHairStyleSelected > guiCreation.iHairFMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iHairFMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairF;

                guiCreation.SetHairStyle(guiCreation.iHairFMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iHairStyleSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairF;
            }


            testEvent.Clear();
            testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
            testEvent[0] = 21;
            testEvent[1] = 1;
            testEvent[2] = (int)sStyle.iHairStyle;
            CnEvent.SendEvent(testEvent);
            StringTableElement = (StringTableElement)testEvent[0];
            guiCreation.strHairText = StringTableElement.m_strName;


            // Shirt
            if (guiCreation.iShirtSelected > guiCreation.iShirtFMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShirtFMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[1] = CreationItemElement.m_iShirtF;

                guiCreation.SetShirt(guiCreation.iShirtFMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShirtSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[1] = CreationItemElement.m_iShirtF;

                guiCreation.SetShirt(guiCreation.iShirtSelected);
            }

            // Pants
            if (guiCreation.iPantsSelected > guiCreation.iPantsFMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iPantsFMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[2] = CreationItemElement.m_iPantsF;

                guiCreation.SetPants(guiCreation.iPantsFMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iPantsSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[2] = CreationItemElement.m_iPantsF;

                guiCreation.SetPants(guiCreation.iPantsSelected);
            }

            // Shoes
            if (guiCreation.iShoesSelected > guiCreation.iShoesFMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShoesFMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[3] = CreationItemElement.m_iShoesF;

                guiCreation.SetShoes(guiCreation.iShoesFMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShoesSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[3] = CreationItemElement.m_iShoesF;

                guiCreation.SetShoes(guiCreation.iShoesSelected);
            }
        }
        else if ((int)cePC_Gender_Type.PC_MALE == iGender)
        {
            avatarFemale.SetActiveRecursively(false);
            avatarMale.SetActiveRecursively(true);
            avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            simpleRenderCamera.SetAvatar(avatarMale.transform);

            CnEvent testEvent;
            // The male branch mirrors the female one, reading the M maximums and the M columns of
            // each creation item.
            if (guiCreation.iFaceStyleSelected > guiCreation.iFaceMMax)
            {
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iFaceMMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceM;

                guiCreation.SetFaceStyle(guiCreation.iFaceMMax + 1);
            }
            else
            {
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iFaceStyleSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iFaceStyle = (sbyte)CreationItemElement.m_iFaceM;
            }




            testEvent.Clear();
            testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
            testEvent[0] = 18;
            testEvent[1] = 1;
            testEvent[2] = (int)sStyle.iFaceStyle;
            CnEvent.SendEvent(testEvent);
            StringTableElement StringTableElement = (StringTableElement)testEvent[0];
            guiCreation.strFaceText = StringTableElement.m_strName;

            // Hair Style Check
            if (guiCreation.iHairStyleSelected > guiCreation.iHairMMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iHairMMax + 1;                
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairM;

                guiCreation.SetHairStyle(guiCreation.iHairMMax + 1);
            }
            else
            {
                testEvent.Clear();                
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iHairStyleSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                sStyle.iHairStyle = (sbyte)CreationItemElement.m_iHairM;
            }


            testEvent.Clear();
            testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
            testEvent[0] = 21;
            testEvent[1] = 1;
            testEvent[2] = (int)sStyle.iHairStyle;
            CnEvent.SendEvent(testEvent);
            StringTableElement = (StringTableElement)testEvent[0];        
            guiCreation.strHairText = StringTableElement.m_strName;

            // Shirt
            if (guiCreation.iShirtSelected > guiCreation.iShirtMMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShirtMMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[1] = CreationItemElement.m_iShirtM;

                guiCreation.SetShirt(guiCreation.iShirtMMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShirtSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[1] = CreationItemElement.m_iShirtM;

                guiCreation.SetShirt(guiCreation.iShirtSelected);
            }

            // Pants
            if (guiCreation.iPantsSelected > guiCreation.iPantsMMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iPantsMMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[2] = CreationItemElement.m_iPantsM;

                guiCreation.SetPants(guiCreation.iPantsMMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iPantsSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[2] = CreationItemElement.m_iPantsM;

                guiCreation.SetPants(guiCreation.iPantsSelected);
            }

            // Shoes
            if (guiCreation.iShoesSelected > guiCreation.iShoesMMax)
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShoesMMax + 1;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[3] = CreationItemElement.m_iShoesM;

                guiCreation.SetShoes(guiCreation.iShoesMMax + 1);
            }
            else
            {
                testEvent.Clear();
                testEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
                testEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
                testEvent[1] = 0;
                testEvent[2] = guiCreation.iShoesSelected;
                CnEvent.SendEvent(testEvent);
                CreationItemElement CreationItemElement = (CreationItemElement)testEvent[0];
                iEquipSlot[3] = CreationItemElement.m_iShoesM;

                guiCreation.SetShoes(guiCreation.iShoesSelected);
            }
        }

        
        // Assigns the shared array and applies the whole look once, after every part has been
        // resolved.
        avatar.iEquipSlot = iEquipSlot;
        avatar.SetLook(sStyle);

        if (sStyle.iGender == (int)cePC_Gender_Type.PC_MALE)
        {
            Transform child = AvatarUtil.FindObjectByName(avatarMale.transform, "Bip01 Head");
            fAvatarMaleHead = child.position.y;
        }
        else
        {
            Transform child = AvatarUtil.FindObjectByName(avatarFemale.transform, "Bip01 Head");
            fAvatarFemaleHead = child.position.y;
        }
        // The idle animation is restarted on the model that was just styled.
        avatar.Model.animation.Play("stand1");        
    }

    /// <summary>
    /// The GUI index is 0-based and the stored value is index + 1, so index 4 stores 5. Nothing is
    /// rebuilt when the value is unchanged.
    /// </summary>
    public void SkinColorSelected(int iSkinColor)
    {
		if( iSkinColor + 1 != sStyle.iSkinColor )
		{
			sStyle.iSkinColor = (sbyte)(iSkinColor + 1);
			
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				// Every look-type change in this class follows the same sequence:
				// SetAvatarLookType, then Generate, then reset oldHeight and oldShape to -1, then
				// SetNewShape.
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_SKIN_BODY_TONE, sStyle.iSkinColor,1);// 아바타 재설정
				avatar.actorSkin.Generate();
				avatar.actorSkin.oldHeight = -1; // 체형정보 변경
				avatar.actorSkin.oldShape = -1;
				avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_SKIN_BODY_TONE, sStyle.iSkinColor,1);// 아바타 재설정
				avatar.actorSkin.Generate();
				avatar.actorSkin.oldHeight = -1; // 체형정보 변경
				avatar.actorSkin.oldShape = -1;
				avatar.actorSkin.SetNewShape();
			}
		}

    }

    /// <summary>
    /// live 피부색 재합성 (옵션창 슬라이더). pos 0..99 → ramp 13+pos.
    /// </summary>
    public void ApplySkinColorRamp(int pos)
    {
        // These are two separate if statements on one line, and both are always checked.
        if (pos < 0) pos = 0; if (pos > 99) pos = 99;
        int v = 13 + pos;
        // An unchanged value returns before sStyle or the model is touched, so repeated slider
        // events at the same position cost nothing.
        if (v == sStyle.iSkinColor) return;
        sStyle.iSkinColor = (sbyte)v;
        GameObject go = (sStyle.iGender == 2) ? avatarFemale : avatarMale;
        if (go == null) return;
        cnAvatarStatus avatar = go.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (avatar == null) return;
        avatar.iSkinColor = v;
        if (avatar.actorSkin != null)
            avatar.actorSkin.ApplySkinColorLive(UserContainer.SkinColorFromIndex(v));
    }

    /// <summary>
    /// live 머리카락 재합성 (packed 0xRRGGBB).
    /// </summary>
    public void ApplyHairColorPacked(int packed)
    {
        if (packed == sStyle.iHairColor) return;
        sStyle.iHairColor = packed;
        GameObject go = (sStyle.iGender == 2) ? avatarFemale : avatarMale;
        if (go == null) return;
        cnAvatarStatus avatar = go.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (avatar == null) return;
        avatar.iHairColor = packed;
        if (avatar.actorSkin != null)
            avatar.actorSkin.ApplyHairColorLive(UserContainer.HairColorFromPacked(packed));
    }

    /// <summary>
    /// live 눈동자 재합성 — cnAvatarStatus.RecomposeEyeColor 위임.
    /// </summary>
    public void ApplyEyeColorPacked(int packed)
    {
        if (packed == sStyle.iEyeColor) return;
        sStyle.iEyeColor = packed;
        GameObject go = (sStyle.iGender == 2) ? avatarFemale : avatarMale;
        if (go == null) return;
        cnAvatarStatus avatar = go.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (avatar == null) return;
        avatar.RecomposeEyeColor(packed);
    }
    
    /// <summary>
    /// Sets the skin's shape to iBuild / 2, giving 0, 0.5 or 1 for builds 0 to 2, and records the
    /// index on the avatar. No Generate call is made here.
    /// </summary>
    public void BuildSelected(int iBuild)
    {
		if( iBuild != sStyle.iBody )
		{
			sStyle.iBody = (sbyte)iBuild;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.actorSkin.shape = iBuild / 2.0F;
				avatar.iShapeType = iBuild;
			}
			else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.actorSkin.shape = iBuild / 2.0F;
				avatar.iShapeType = iBuild;
			}
		}
    }
    /// <summary>
    /// Sets the skin's height to 1 - iHeight / 4. Index 0 gives 1.0, index 1 gives 0.75 and index 4
    /// gives 0.0, so a higher index gives a lower value.
    /// </summary>
    public void HeightSelected(int iHeight)
    {
		if( iHeight != sStyle.iHeight )
		{
			sStyle.iHeight = (sbyte)iHeight;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.actorSkin.height = 1.0F - iHeight / 4.0F;
				avatar.iHeightType = iHeight;
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.actorSkin.height = 1.0F - iHeight / 4.0F;
				avatar.iHeightType = iHeight;
			}
		}

    }
    /// <summary>
    /// Turns a grid row into the style id for the current gender. The hair name is always
    /// refreshed, but the model is regenerated only when the id actually changes. For a gender
    /// other than male or female, the id stays 0.
    /// </summary>
    public void HairStyleSelected(int iHair)
    {
		int iStyle = 0;
		
		CnEvent myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
		myEvent[1] = 0;
		myEvent[2] = iHair;
		CnEvent.SendEvent(myEvent);
        CreationItemElement CreationItemElement = (CreationItemElement)myEvent[0];
		
		if( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iStyle = CreationItemElement.m_iHairM;
		}
		else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			iStyle = CreationItemElement.m_iHairF;
		}
		
		myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = 21;
		myEvent[1] = 1;
		myEvent[2] = iStyle;
		CnEvent.SendEvent(myEvent);

        StringTableElement StringTableElement = (StringTableElement)myEvent[0];        
        guiCreation.strHairText = StringTableElement.m_strName;
		
		if( iStyle != sStyle.iHairStyle )
		{
			sStyle.iHairStyle = (sbyte)iStyle;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_HEAD_STYLE, (int)sStyle.iHairStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_HEAD_STYLE, (int)sStyle.iHairStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
		}
    }
    /// <summary>
    /// Same flow as HairStyleSelected, using the face columns and table 18 for the name.
    /// </summary>
    public void FaceStyleSelected(int iFace)
    {
		int iStyle = 0;
		
		CnEvent myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
		myEvent[1] = 0;
		myEvent[2] = iFace;
		CnEvent.SendEvent(myEvent);
        CreationItemElement CreationItemElement = (CreationItemElement)myEvent[0];
		
		if( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iStyle = CreationItemElement.m_iFaceM;
		}
		else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			iStyle = CreationItemElement.m_iFaceF;
		}
		
		myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = 18;
		myEvent[1] = 1;
		myEvent[2] = iStyle;
		CnEvent.SendEvent(myEvent);
        StringTableElement StringTableElement = (StringTableElement)myEvent[0];        
        guiCreation.strFaceText = StringTableElement.m_strName;
		
		if( iStyle != sStyle.iFaceStyle )
		{
			sStyle.iFaceStyle = (sbyte)iStyle;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_FACE_STYLE, sStyle.iFaceStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_FACE_STYLE, sStyle.iFaceStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
		}
    }
    /// <summary>
    /// Resolves the row to a shirt id for the current gender and stores it in the EQUIP_UBODY slot.
    /// The model is regenerated only on a change. No name is looked up for outfit parts.
    /// </summary>
    public void ShirtSelected(int iShirt)
    {
		int iStyle = 0;
		
		CnEvent myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
		myEvent[1] = 0;
		myEvent[2] = iShirt;
		CnEvent.SendEvent(myEvent);
        CreationItemElement CreationItemElement = (CreationItemElement)myEvent[0];
		
		if( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iStyle = CreationItemElement.m_iShirtM;
		}
		else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			iStyle = CreationItemElement.m_iShirtF;
		}
		
		if( iStyle != iEquipSlot[(int)ItemSlot.EQUIP_UBODY] )
		{
			iEquipSlot[(int)ItemSlot.EQUIP_UBODY] = iStyle;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_UPPER_BODY, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_UPPER_BODY, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
		}
    }
    /// <summary>
    /// Same flow as ShirtSelected for the EQUIP_LBODY slot, using the pants columns.
    /// </summary>
    public void PantsSelected(int iPlant)
    {
		int iStyle = 0;
		
		CnEvent myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
		myEvent[1] = 0;
		myEvent[2] = iPlant;
		CnEvent.SendEvent(myEvent);
        CreationItemElement CreationItemElement = (CreationItemElement)myEvent[0];
		
		if( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iStyle = CreationItemElement.m_iPantsM;
		}
		else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			iStyle = CreationItemElement.m_iPantsF;
		}
		
		if( iStyle != iEquipSlot[(int)ItemSlot.EQUIP_LBODY] )
		{
			iEquipSlot[(int)ItemSlot.EQUIP_LBODY] = iStyle;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_LOWER_BODY, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_LOWER_BODY, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
		}


    }
    /// <summary>
    /// Same flow as ShirtSelected for the EQUIP_FOOT slot, using the shoes columns.
    /// </summary>
    public void ShoesSelected(int iShoes)
    {
		int iStyle = 0;
		
		CnEvent myEvent = new CnEvent((int)CnEvent.EventClass.Event_IO, 1);
		myEvent[0] = (int)StringTableManager.TableTypes.eTable_CreationItem;
		myEvent[1] = 0;
		myEvent[2] = iShoes;
		CnEvent.SendEvent(myEvent);
        CreationItemElement CreationItemElement = (CreationItemElement)myEvent[0];
		
		if( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			iStyle = CreationItemElement.m_iShoesM;
		}
		else if( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
		{
			iStyle = CreationItemElement.m_iShoesF;
		}
		
		if( iStyle != iEquipSlot[(int)ItemSlot.EQUIP_FOOT] )
		{
			iEquipSlot[(int)ItemSlot.EQUIP_FOOT] = iStyle;
			if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
			{
				cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_FOOT, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
			else if ( sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE )
			{
				cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				avatar.SetAvatarLookType((int)ECN_GDPC_SKIN_HEAD_BODY_COLOR_RECOSTOM.CN_GDPC_LOOK_TYPE_FOOT, iStyle,1);// 아바타 재설정
                avatar.actorSkin.Generate();
                avatar.actorSkin.oldHeight = -1; // 체형정보 변경
                avatar.actorSkin.oldShape = -1;
                avatar.actorSkin.SetNewShape();
			}
		}
    }
    /// <summary>
    /// Negative yaw at fSpeed degrees per second. At 100 degrees per second and a smoothDeltaTime
    /// of 0.02, one call turns the model 2 degrees.
    /// </summary>
    public void RotateRight()
    {
        if (sStyle.iGender == (int)cePC_Gender_Type.PC_MALE)
        {
            avatarMale.transform.Rotate(0.0F, -Time.smoothDeltaTime * fSpeed, 0.0F);
        }
        else if (sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE)
        {
            avatarFemale.transform.Rotate(0.0F, -Time.smoothDeltaTime * fSpeed, 0.0F);
        }
    }

    /// <summary>
    /// Direct-manipulation mouse drag over the preview. Yaw is applied to the
    /// ACTIVE model root.
    /// </summary>
    public void RotateByDrag(float degrees)
    {
        // Unlike RotateRight and RotateLeft, any gender other than female rotates the male model.
        GameObject go = (sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE) ? avatarFemale : avatarMale;
        if (go != null)
            go.transform.Rotate(0.0F, degrees, 0.0F);
    }

    /// <summary>
    /// Scroll wheel zoom. Changes simpleRenderCamera.Distance, clamped to
    /// the zoom limits (fZoomInLimit..fZoomOutLimit).
    /// </summary>
    public void ZoomByWheel(float wheel)
    {
        cnSimpleCharRenderCamera sc = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        if (sc != null)
        {
            // Positive wheel values move the camera away. A distance of 2.9 with a wheel value of
            // 1 gives 3.05, which is clamped to 3.0.
            sc.Distance = Mathf.Clamp(sc.Distance + wheel * 0.15f, fZoomInLimit, fZoomOutLimit);
        }
    }

    /// <summary>
    /// Drag pan: moves the render camera's pan offset by 0.004 per unit,
    /// without clamping.
    /// </summary>
    public void PanByDrag(float dx, float dy)
    {
        // There is no clamp, so repeated drags can move the framing arbitrarily far. A 100-unit
        // drag moves the offset by 0.4.
        cnSimpleCharRenderCamera sc = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        if (sc != null)
        {
            Vector3 p = sc.panOffset;
            p.x += dx * 0.004f;
            p.y += dy * 0.004f;
            sc.panOffset = p;
        }
    }

    /// <summary>
    /// Put the preview framing back: restores the render camera values
    /// captured on the first call, clears the pan and resets the model rotation.
    /// </summary>
    public void ResetView()
    {
        cnSimpleCharRenderCamera sc = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        if (sc != null)
        {
            if (!m_viewDefaultsSet)
            {
                m_defDistance = sc.Distance;
                m_defHeight = sc.fHeight;
                m_defAngle = sc.vAngle;
                m_viewDefaultsSet = true;
            }
            sc.Distance = m_defDistance;
            sc.fHeight = m_defHeight;
            sc.vAngle = m_defAngle;
            // The pan offset has no saved default. Reset always returns it to zero.
            sc.panOffset = Vector3.zero;
        }
        // Both models are reset, so the hidden one also faces forward when a gender switch shows
        // it.
        if (avatarMale != null)
            avatarMale.transform.localRotation = Quaternion.identity;
        if (avatarFemale != null)
            avatarFemale.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Positive yaw at fSpeed degrees per second, the mirror of RotateRight.
    /// </summary>
    public void RotateLeft()
    {
        if (sStyle.iGender == (int)cePC_Gender_Type.PC_MALE)
        {
            avatarMale.transform.Rotate(0.0F, Time.smoothDeltaTime * fSpeed, 0.0F);
        }
        else if (sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE)
        {
            avatarFemale.transform.Rotate(0.0F, Time.smoothDeltaTime * fSpeed, 0.0F);
        }
    }
    /// <summary>
    /// Moves the camera in at 0.4 units per second while it is beyond 1. There is no clamp, so a
    /// single step can pass the limit slightly. Once closer than the baseline distance, the height
    /// climbs toward the head height at (head - baseline) / 2.5 per second. With a head at 1.6 and
    /// a baseline of 1.1, that is 0.2 per second.
    /// </summary>
    public void ZoomIn()
    {
		cnSimpleCharRenderCamera simpleRenderCamera = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		float fValue = ( fZoomOutLimit - fZoomInLimit ) / 5.0F;
		if( simpleRenderCamera.Distance > fZoomInLimit )
		{
			simpleRenderCamera.Distance -= Time.smoothDeltaTime * fValue;
		}
		
        if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			fValue = ( fAvatarMaleHead - fCamHeight ) / 2.5F;
			if( simpleRenderCamera.Distance < fCamDistance && simpleRenderCamera.fHeight < fAvatarMaleHead )
			{
				simpleRenderCamera.fHeight += Time.smoothDeltaTime * fValue;
			}
		}
		else
		{
			fValue = ( fAvatarFemaleHead - fCamHeight ) / 2.5F;
			if( simpleRenderCamera.Distance < fCamDistance && simpleRenderCamera.fHeight < fAvatarFemaleHead )
			{
				simpleRenderCamera.fHeight += Time.smoothDeltaTime * fValue;
			}
		}
    }
    /// <summary>
    /// The reverse of ZoomIn. The distance grows toward 3, and the height drops back toward the
    /// baseline only while the camera is still closer than the baseline distance.
    /// </summary>
    public void ZoomOut()
    {
		cnSimpleCharRenderCamera simpleRenderCamera = GetComponentInChildren(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		float fValue = ( fZoomOutLimit - fZoomInLimit ) / 5.0F;
		if( simpleRenderCamera.Distance < fZoomOutLimit )
		{
			simpleRenderCamera.Distance += Time.smoothDeltaTime * fValue;
		}
		if ( sStyle.iGender == (int)cePC_Gender_Type.PC_MALE )
		{
			fValue = ( fAvatarMaleHead - fCamHeight ) / 2.5F;
		}
		else
		{
			fValue = ( fAvatarFemaleHead - fCamHeight ) / 2.5F;
		}
		if( simpleRenderCamera.Distance < fCamDistance && simpleRenderCamera.fHeight > fCamHeight )
		{
			simpleRenderCamera.fHeight -= Time.smoothDeltaTime * fValue;
		}
    }
    /// <summary>
    /// Builds the create request from sStyle and the three outfit slots. Hand, head, face and back
    /// are always 0. The index block also sends the GUI grid rows for each part, so the request
    /// carries both item ids and row numbers. Each is cast to short.
    /// </summary>
    public void EnterGame()
    {
        sP_CL2LS_REQ_CHAR_CREATE sCharCreateRequest;

        sCharCreateRequest = new sP_CL2LS_REQ_CHAR_CREATE();
        sCharCreateRequest.PCStyle = sStyle;
		
		sCharCreateRequest.sOn_Item.iEquipHandID = 0;
		sCharCreateRequest.sOn_Item.iEquipUBID = (short)iEquipSlot[(int)ItemSlot.EQUIP_UBODY];
		sCharCreateRequest.sOn_Item.iEquipLBID = (short)iEquipSlot[(int)ItemSlot.EQUIP_LBODY];
		sCharCreateRequest.sOn_Item.iEquipFootID = (short)iEquipSlot[(int)ItemSlot.EQUIP_FOOT];
		sCharCreateRequest.sOn_Item.iEquipHeadID = 0;
		sCharCreateRequest.sOn_Item.iEquipFaceID = 0;
		sCharCreateRequest.sOn_Item.iEquipBackID = 0;
		sCharCreateRequest.sOn_Item_Index.iEquipUBID_index = (short)guiCreation.iShirtSelected;
		sCharCreateRequest.sOn_Item_Index.iEquipLBID_index = (short)guiCreation.iPantsSelected;
		sCharCreateRequest.sOn_Item_Index.iEquipFootID_index = (short)guiCreation.iShoesSelected;
		sCharCreateRequest.sOn_Item_Index.iFaceStyle = (short)guiCreation.iFaceStyleSelected;
		sCharCreateRequest.sOn_Item_Index.iHairStyle = (short)guiCreation.iHairStyleSelected;

		// The packet goes in slot 0 of a CnEvent(3, 2), the same way ReceivePacket sends its
		// shard-select and enter requests.
		CnEvent myEvent = new CnEvent(3, 2);
        csSocketData packet;

        packet = new csSocketData();
        packet.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_CREATE)), (uint)PACKETTYPE.P_CL2LS_REQ_CHAR_CREATE);
        packet.SetStruct(sCharCreateRequest);

        myEvent[0] = packet;
        CnEvent.SendEvent(myEvent);
        Logger.Log("sP_CL2LS_REQ_CHAR_CREATE");
    }

    /// <summary>
    /// Closes the creation scene and stops the UI sound. Without the appearance flag it only
    /// readies scene 2. With it, it builds placeholder character info and readies scene 3 with it.
    /// That info has level 1, every style field set to 1, all 12 equipment entries with id 0 and
    /// option 1, and the UID, names and slot carried over.
    /// </summary>
    public void ExitCharacterCreation()
    {
        CnEvent closeEvent = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                         (int)CnEvent.ObjectSceneEvent.OBJECT_SCENE_CLOSE);
        closeEvent[0] = 2;
        CnEvent.SendEvent(closeEvent);
        SoundUtil.StopUIModeSound();
		if ( bAppearanceFlag == false )
		{
	        CnEvent.SendEvent(new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
	                                      (int)cnObjectScene.EventType.READY_EVENT_SCENE,
	                                      2)
	                         );
		}
        else
        {
		sP_LS2CL_REP_CHAR_INFO pData;
		pData = new sP_LS2CL_REP_CHAR_INFO();
		pData.iLevel = 1;
		pData.iSlot = (sbyte)iSlotNumber;
		pData.aEquip =new sItemBase[12];
		for(int i=0; i<12; i++)
		{
			pData.aEquip[i].iID = 0;
			pData.aEquip[i].iOpt = 1;
		}
		
		pData.sPC_Style.iBody = 1; 				// "체형"
		pData.sPC_Style.iHeight = 1; 			// "키"
		pData.sPC_Style.iEyeColor = 1; 			// "눈 컬러"
		pData.sPC_Style.iFaceStyle = 1; 		// "얼굴이형"
		pData.sPC_Style.iGender = 1; 			// "성별"
		pData.sPC_Style.iHairColor = 1; 		// "머리카락 컬러"
		pData.sPC_Style.iHairStyle = 1; 		// "머리 형태"
		pData.sPC_Style.iPC_UID = sStyle.iPC_UID;		
		pData.sPC_Style.iSkinColor = 1; 		// "피부 색상"
		pData.sPC_Style2.iAppearanceFlag = 0; 	// "외형변경 카운트"
		pData.sPC_Style2.iTutorialFlag = 0; 	// "튜토리얼 플래그"
		pData.sPC_Style2.iPayzoneFlag = 0; 		// "페이존에 진입했는지 여부"
		pData.sPC_Style.szFirstName = sStyle.szFirstName;
		pData.sPC_Style.szLastName = sStyle.szLastName;
		// Mirrors InitCreationMode's mapping: a generated name gives 1, otherwise 0.
		if ( bGeneratedName == true) 			// "이름확인요청. 0 : 비확인, 1 : 확인요청, 2 : 확인필요없음"
			pData.sPC_Style.iNameCheck = 1;
		else
			pData.sPC_Style.iNameCheck = 0;
	        CnEvent appearanceEvent = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
	                                      (int)cnObjectScene.EventType.READY_EVENT_SCENE,
	                                      3);
	        appearanceEvent[0] = pData;
	        CnEvent.SendEvent(appearanceEvent);
       }

    }


    /// <summary>
    /// Asks event (3, 1) for a status and acts only when iReturn is 0. It then closes scene 1 and
    /// readies scene 8. Outside the editor it also takes focus from the message box, sends event
    /// (9, 6), pauses world updates, clears bSaveResolution and calls the hosting page's "HomePage"
    /// function.
    /// </summary>
    void ShardSelectFail()
    {
        CnEvent isPayCheck = new CnEvent(3, 1);
        CnEvent.SendEvent(isPayCheck);

        if (isPayCheck.iReturn == 0)
        {
            CnEvent closeEvent = new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                             (int)CnEvent.ObjectSceneEvent.OBJECT_SCENE_CLOSE);
            closeEvent[0] = 1;
            CnEvent.SendEvent(closeEvent);
            CnEvent.SendEvent(new CnEvent((int)CnEvent.EventClass.Event_ObjectScene,
                                      (int)cnObjectScene.EventType.READY_EVENT_SCENE,
                                      8)
                             );

            if (!Application.isEditor)
            {
                cnSystemMessageManager.SetFocusOUt(true);
                CnEvent.SendEvent(new CnEvent(9, 6));
                WorldDataContainer.SkipUpdate(true);

                GameFrame.bSaveResolution = false;
                Application.ExternalCall("HomePage", new object[] { gameObject });
            }

        }

    }

    /// <summary>
    /// Records the class in sStyle and on the active avatar only. The model is not regenerated.
    /// </summary>
    public void ClassSelected(int iClass)
    {
        sStyle.iClass = (sbyte)iClass;

        if (sStyle.iGender == (int)cePC_Gender_Type.PC_MALE)
        {
            cnAvatarStatus avatar = avatarMale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            avatar.iClass = iClass;
        }
        else if (sStyle.iGender == (int)cePC_Gender_Type.PC_FEMALE)
        {
            cnAvatarStatus avatar = avatarFemale.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            avatar.iClass = iClass;
        }
    }

    /// <summary>
    /// Signature shared by every arrayCallFunc entry. Each entry receives the whole CnEvent and
    /// reads its own slots.
    /// </summary>
    public delegate void ManagerFunc(CnEvent myEvent);
    /// <summary>
    /// Names dispatch indexes 0 and 1. Index 2, InitRecustomizeMode, is registered in Awake by
    /// number and has no name here.
    /// </summary>
    public enum FuncType
    {
        ReceivePacket = 0,
        InitCreationMode = 1,
        Max = 2
    }
}
