/*
 * Runs one server-driven NPC on the client. It builds the NPC's model, either from a mesh-table
 * asset or as a humanoid assembled from wear pieces. It moves the NPC toward server-sent targets,
 * using ground and wall raycasts. It turns the head and spine toward the player, and it spawns
 * icons, quest symbols, skill effects, barks and voice lines. Server events arrive through
 * ReceiveEvent, which indexes a delegate table that Awake fills by FuncType. Update chooses an
 * effective crowd tier, culls occluded NPCs under a shared per-frame budget, and throttles
 * animation, ground checks and movement by distance; LateUpdate then layers the look-at over the
 * animated bones. The loading coroutines must reach SetModel before the icon, look and shadow code
 * can act, and bLoadComplete and pModel gate those paths.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;
using Helpers;

public class NpcMoveController : MonoBehaviour
{
    //
	// Variables
	//
    // Update throttling timers
    private float groundCheckElapsed;
    private float moveUpdateElapsed;
    /// <summary>
    /// Accumulates deltaTime in UpdateInner and resets to zero each time it reaches the
    /// distance-based animation interval.
    /// </summary>
    private float moveTimer;

    /// <summary>
    /// When positive, overrides the table scale in both model-loading coroutines; zero keeps the
    /// table value.
    /// </summary>
    public float fCustomScale = 0f;
    public int iCustomMaxHP = 0;

    // Child transforms, collected a few seconds after the model is set
    private Component[] bTransforms;
    // Crowd LOD tier: 0 full, 1 animation/status components frozen,
    // 2 also no legacy animation or movement, 3 hidden.
    public int crowdTier = 0;
    public float lodDist = 0f;
    // Guards SetSiblingsFrozen so it only acts on a change
    private bool bSiblingsFrozen = false;

    // Set once the NPC has been hidden for tier 3
    private bool bRenderHidden = false;

    /// <summary>
    /// Cached by SetModel so SetSiblingsFrozen can toggle it; stays null until a model with a
    /// Status sibling is set.
    /// </summary>
    private Status statusComp;

    // Camera occlusion cutoff: an NPC is hidden once it stays behind a wall
    // for two checks in a row.
    public bool bOccluded = false;
    /// <summary>
    /// Counts consecutive blocked occlusion results; any clear, near or disabled check resets it to
    /// zero.
    /// </summary>
    private int occBlockedStreak = 0;
    /// <summary>
    /// Time.time before which this NPC skips its occlusion test; set to zero on entering view so
    /// the first in-view frame tests at once.
    /// </summary>
    private float fNextOccCheck = 0f;
    /// <summary>
    /// Tracks whether the previous UpdateOcclusion call saw the NPC in view, so a fresh entry into
    /// view can be detected.
    /// </summary>
    private bool bOccWasInView = false;
    /// <summary>
    /// Layer mask passed to Physics.Raycast by the occlusion probes.
    /// </summary>
    private static readonly int occMask = 47105;
    private const float OCC_CHECK_INTERVAL = 0.2f; // per-NPC delay between checks
    private const float OCC_MIN_DIST_SQR = 144f; // 12u; closer than this is rarely behind a wall
    // Global cap on occlusion checks per frame.
    private const int OCC_MAX_CHECKS_PER_FRAME = 10;
    /// <summary>
    /// Frame number that the shared check counter belongs to; when Time.frameCount differs, the
    /// counter restarts at zero.
    /// </summary>
    private static int occFrameStamp = -1;
    /// <summary>
    /// Shared by every instance, so at most OCC_MAX_CHECKS_PER_FRAME NPCs in total run probes in
    /// one frame.
    /// </summary>
    private static int occChecksThisFrame = 0;
    /// <summary>
    /// When false, each UpdateOcclusion call clears this NPC's occlusion and streak and returns.
    /// </summary>
    public static bool EnableOcclusionCull = true;
    /// <summary>
    /// Number of live instances with bOccluded set, kept by SetOccluded and lowered in OnDestroy.
    /// </summary>
    public static int OccludedCount = 0;
    // Diagnostics
    public static bool DiagNoVisibilityFlips = false; // treat every NPC as in-view
    public static bool DiagHideAllNpcs = false; // hide every NPC

    /// <summary>
    /// Assigned in SetModel from the VisibleNpc sibling; Update, SetupNPC and DestroyItems drive
    /// its visibility.
    /// </summary>
    public VisibleNpc vNpc;

    /// <summary>
    /// Set by ResetRotation for its whole run; while it is set, UpdateInner skips movement and
    /// LateUpdate releases the look.
    /// </summary>
    public bool settingOgRot = false;
    // Head tracking toward the player. Bones are looked up lazily once the model is set.
    private Transform pHeadBone, pSpineBone;
    /// <summary>
    /// Makes the bone-name search in LateUpdate run once per model; SetModel clears it so a new
    /// model is searched again.
    /// </summary>
    private bool bLookBonesSearched = false;
    // Smoothed yaw targets so the head turns naturally rather than snapping.
    private float fHeadYaw = 0f, fSpineYaw = 0f;
    /// <summary>
    /// Smoothed pitch in degrees, eased toward the weighted target pitch in LateUpdate.
    /// </summary>
    private float fHeadPitch = 0f;
    // Bone rotations captured at the END of our LateUpdate. If the animation re-samples the bone
    // in the frame gap, the captured rotation won't match these and we recapture it as the new
    // animation state instead of fighting the animation system.
    private Quaternion headBaseRot, headAppliedRot, spineBaseRot, spineAppliedRot;
    /// <summary>
    /// True once LateUpdate has written the bone; until then the current bone rotation is always
    /// taken as the animated pose.
    /// </summary>
    private bool bHeadApplied = false, bSpineApplied = false;
    // Eased look strength (0 = at rest / animation driving the bones, 1 = tracking).
    private float fLookBlend = 0f;
    // Head/spine bones' rest rotation expressed in actor-local space.
    private Quaternion headRestOffset = Quaternion.identity, spineRestOffset = Quaternion.identity;
    /// <summary>
    /// False until LateUpdate stores the first actor-local rest offsets; SetModel clears it so a
    /// new rig is sampled from scratch.
    /// </summary>
    private bool bRestCaptured = false;
    // Number of rest pose samples taken so far.
    private int iRestSamples = 0;

    //
	// Fields
	//
    public NpcTableElement pTable;
	public StringTableElement pStringTable;
	/// <summary>
	/// Supplies the four bark lines; when null, the bark step at the end of UpdateInner returns
	/// early.
	/// </summary>
	public StringTableElement pBarkerTable;
    public IconElement pIconTable;
    public MeshNameElement pMeshTable;
    /// <summary>
    /// The single spawned icon effect; GameIconCoroutine does not spawn another while this exists.
    /// </summary>
    public GameObject pEffectGameIcon;
    /// <summary>
    /// Quest marker effect spawned by LoadQuestSymbol and parented under the icon root.
    /// </summary>
    public GameObject pQuestSymbol;
	/// <summary>
	/// Selection indicator spawned by LoadSmartIndicator; a null value means none is shown.
	/// </summary>
	public GameObject pSmartIdicator;
    /// <summary>
    /// Reference height: if the NPC drops more than 100 units below its y, UpdateInner puts it back
    /// at this height.
    /// </summary>
    public Vector3 ServerStartPos;
    /// <summary>
    /// Quest symbol effect currently shown; 0 means none.
    /// </summary>
    public int iQuestSymbol;

    /// <summary>
    /// Surface normal that tilts the body when the table leg style is 0; for other styles it is
    /// reset to straight up each update.
    /// </summary>
    private Vector3 UpAngle;
    /// <summary>
    /// Vertical speed used by the ground step; it decreases by fGravity per second and is clamped
    /// at -fGravity.
    /// </summary>
    private float fVelocityZ;

    /// <summary>
    /// Current rotation; each update it is slerped toward targetRotation and written to the
    /// transform.
    /// </summary>
    private Quaternion kRotation;
    /// <summary>
    /// Destination set by move packets or Goto; ForceStop sets it to the current position so the
    /// movement vector becomes zero.
    /// </summary>
    private Vector3 kTargetPosition;
    private float fBarkerTime;	// 다음 활성화 시간.

	/// <summary>
	/// Fetched in Awake; the movement, attack and skill handlers call it without a null check.
	/// </summary>
	NpcAnimation anicontroller = null;
    public Texture pMobIcon = null;
    private int iNPCSkillReadyTargetPosEffect = 486;

    /// <summary>
    /// Base effect number in ReceiveCorruptionSkillReady; the packet style is added to it.
    /// </summary>
    private int iNpcCorruptionSkillReadyEffect1 = 530;
    /// <summary>
    /// Extra effect spawned in ReceiveCorruptionSkillReady when the table sound field is 2.
    /// </summary>
    private int iNpcCorruptionSkillReadyEffect2 = 592;

    public int iUseSkill = 0;
	public ActorShadowCaster pShadowCaster;

    /// <summary>
    /// Layer mask for the downward ground ray and the horizontal wall ray, filled in Awake.
    /// </summary>
    private int hitMask = 0;

    /// <summary>
    /// Root of the instantiated model; null before loading and after DestroyItems, and icon and
    /// quest code checks it.
    /// </summary>
    public Transform pModel;
    /// <summary>
    /// Effect number for the game icon; -1 means none, and MakeGameIcon(int) ignores negatives. A
    /// branch that does not assign it keeps the previous value.
    /// </summary>
    private int iParticleNum = -1;

    /// <summary>
    /// True for move style 0; passed to MoveMotion to choose between walking and running.
    /// </summary>
    private bool bWalk;
    /// <summary>
    /// Fetched in Awake and used for bark chat bubbles.
    /// </summary>
    private PrintName Printname = null;
    /// <summary>
    /// Cleared at the start of each load and set back to true on the load-failure exits as well as
    /// on success, so it marks that loading has stopped.
    /// </summary>
    public bool bLoadComplete = false;
    /// <summary>
    /// True while GameIconCoroutine runs; SetQuestSymbol leaves the effects alone while it is set.
    /// </summary>
    private bool bEffectIcon = false;

    private Quaternion ogRot = Quaternion.identity;
    /// <summary>
    /// Yaw the body turns toward; kRotation eases to it, and ResetRotation lands on it exactly.
    /// </summary>
    private Quaternion targetRotation;

    /// <summary>
    /// When set through SetForceUpdate, UpdateInner returns before movement, ground checks and
    /// barks.
    /// </summary>
    private bool bForceUpdate = false;
    /// <summary>
    /// Once set, SetSmartIndicator ignores all requests until SetSmartIndicatorDelete(false).
    /// </summary>
    private bool bForceDeleteIndicator = false;
    /// <summary>
    /// True while LoadSmartIndicator is loading, so a second spawn or an early delete is skipped.
    /// </summary>
    private bool bLoadIndicator = false;
    /// <summary>
    /// True while LoadQuestSymbol is loading; SetQuestSymbol returns at once during that time.
    /// </summary>
    private bool bLoadQuestSymbol = false;
    /// <summary>
    /// Set while a PlayVO clip plays; UpdateInner clears it and lowers the sound count once the
    /// AudioSource stops.
    /// </summary>
    private bool bVOPlay = false;

    /// <summary>
    /// Cleared by UpdateInner once more than 2 seconds have passed since fCorruptTimer, or by a
    /// corruption hit.
    /// </summary>
    public bool bCorruptionReady = false;
    private float fCorruptTimer = 0f;

    /// <summary>
    /// While set, UpdateInner only keeps legacy animation on and returns, and LateUpdate releases
    /// the look.
    /// </summary>
    public bool isTalking = false;

    // Legacy animation state and look-at settings
    private bool bLegacyAnimEnabled = true;
    /// <summary>
    /// Horizontal range for head tracking; past it LateUpdate treats the player as out of range and
    /// fades the look out.
    /// </summary>
    public float fHeadLookDist = 35f;

    // Yaw gate: full weight within fLookYawLimit, fading out over fLookYawFalloff beyond it.
    public float fLookYawLimit = 90f;
    /// <summary>
    /// With the defaults, full weight holds up to 90 degrees and fades linearly to zero at 145
    /// degrees.
    /// </summary>
    public float fLookYawFalloff = 55f;
    public float fLookDistFade = 8f; // ease-out this many units before fHeadLookDist

    // Share of the yaw carried by the spine, clamped to fSpineYawMax.
    public float fSpineShare = 0.5f;
    /// <summary>
    /// Upper bound in degrees on the spine's share of the yaw, applied before the weight.
    /// </summary>
    public float fSpineYawMax = 35f;

    // Vertical look limit
    public float fHeadPitchLimit = 30f;

    // Look target height above the player's origin.
    public float fHeadLookTargetY = 1.2f;

    // How quickly the head/spine rotations ease to their target. Higher = snappier.
    public float fHeadTurnSpeed = 8f;
    /// <summary>
    /// Lower bound on the per-frame rate at which the rest offset follows the animation, once
    /// 1/iRestSamples becomes smaller.
    /// </summary>
    public float fRestFollowSpeed = 1.5f;
    // Number of rest samples before the look reaches full weight.
    public int iRestWarmupFrames = 20;

    public bool bAddGravity = true;
    /// <summary>
    /// Serves both as the downward acceleration and as the largest fall speed.
    /// </summary>
    private float fGravity = 10f;
    /// <summary>
    /// Units per second, set from move packets or Goto; it also sets the lag distance that triggers
    /// the halfway jump.
    /// </summary>
    private float fMoveSpeed = 6f;
    /// <summary>
    /// Percent chance, from 0 to 100, that a due bark check goes on.
    /// </summary>
    public int iBarkerChance = 10;
    /// <summary>
    /// Seconds between bark checks; Start also uses it as the range for the first random delay.
    /// </summary>
    public float fBarketPeriod = 15f;
    /// <summary>
    /// Compared against the squared player distance, so the default 10 allows barks within about
    /// 3.16 units.
    /// </summary>
    public float fBarketDistance = 10f;
    /// <summary>
    /// Handlers indexed by FuncType; Max gives the size, so each enum value before Max has a slot.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
    /// <summary>
    /// Collision radius used by the wall push-out; doubled, it also sets the indicator and effect
    /// scale.
    /// </summary>
    public float fRadius = 0.5f;
    /// <summary>
    /// Height used as the ground-ray origin above the feet and for icon and occlusion probe
    /// heights.
    /// </summary>
    public float fHeight = 2f;


    //
	// Messages
	//
    private void Awake()
    {
        // Inverts a layer bit set, so the ground and wall raycasts hit every layer except those
        // bits.
        hitMask = ~18176;

        // Each slot binds a FuncType value to its handler; ReceiveEvent relies on this table being
        // filled before the first event.
        arrayCallFunc[(int)FuncType.Move] = new ManagerFunc(ReceiveMove);
        arrayCallFunc[(int)FuncType.Damage] = new ManagerFunc(Damage);
        arrayCallFunc[(int)FuncType.AttackResult] = new ManagerFunc(ReceiveAttackResult);
        arrayCallFunc[(int)FuncType.Attack] = new ManagerFunc(ReceiveAttack);
        arrayCallFunc[(int)FuncType.WarHeadHit] = new ManagerFunc(ReceiveWarHeadHit);
        arrayCallFunc[(int)FuncType.SkillReady] = new ManagerFunc(ReceiveSkillReady);
        arrayCallFunc[(int)FuncType.CorruptionReady] = new ManagerFunc(ReceiveCorruptionSkillReady);
        arrayCallFunc[(int)FuncType.CorruptionHit] = new ManagerFunc(ReceiveCorruptionSkillHit);
        arrayCallFunc[(int)FuncType.MakeGameIcon] = new ManagerFunc(ReceiveMakeGameIcon);

        // These siblings are looked up once here; movement and attack code use them for the whole
        // lifetime of the component.
        anicontroller = this.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
        Printname = this.GetComponent(typeof(PrintName)) as PrintName;
    }

	// Event.
	public void ReceiveEvent(CnEvent myEvent)
    {
        // ElementFuncNumber must be a FuncType value below Max; the chosen handler reads its own
        // payload slots from the same event.
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
    }

    private void Start()
	{
		// fBarkerTime starts at a random point in 0..fBarketPeriod, so the first bark check
		// happens once Time.time passes fBarkerTime plus one period.
		fBarkerTime = UnityEngine.Random.RandomRange(0.0f, fBarketPeriod);	// 최초 바커 시간 결정.
	}
    
    // 모델을 입력 받아 모델의 멤버변수에 대한 설정 초기화.
    void SetModel(Transform tr)
    {
        // The look state belongs to the old rig's bones, so it is all cleared here and rebuilt by
        // LateUpdate on the next frames.
        pModel = tr;
        // Reset head tracking state for the new model.
        bLookBonesSearched = false;
        pHeadBone = null;
        pSpineBone = null;
        bHeadApplied = false;
        bSpineApplied = false;
        fHeadYaw = 0f;
        fSpineYaw = 0f;
        fLookBlend = 0f;
        bRestCaptured = false;
        iRestSamples = 0;

        // Forwards the new model to every sibling component present; missing siblings are skipped.
        DeadMotion deadMotion = this.GetComponent(typeof(DeadMotion)) as DeadMotion;
        if (deadMotion) deadMotion.SetModel(tr);
        NpcAnimation npcAnim = this.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
        if (npcAnim) npcAnim.SetModel(tr);

        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        if (npcStatus) { npcStatus.SetModel(tr); statusComp = npcStatus; }
        VisibleNpc visibleNpc = this.GetComponent(typeof(VisibleNpc)) as VisibleNpc;
        if (visibleNpc) { visibleNpc.SetModel(tr); vNpc = visibleNpc; }
        DamageMotion dm = this.GetComponent(typeof(DamageMotion)) as DamageMotion;
        if (dm) dm.SetModel(tr);
        AppearEffect appear = this.GetComponent(typeof(AppearEffect)) as AppearEffect;
        if (appear) appear.Appear();
        // Child transforms are collected later by setTransforms, so EnableTransform has no effect
        // until then.
        StartCoroutine(this.setTransforms());
    }

    IEnumerator setTransforms()
    {
        // Waits 3 seconds so children added after SetModel, such as effects parented to the model,
        // are included.
        yield return new WaitForSeconds(3.0f);
        // Includes this transform itself; EnableTransform skips it.
        this.bTransforms = this.transform.GetComponentsInChildren(typeof(Transform));
    }

    // NPC 이펙트 넘버 오버라이딩
    public void MakeGameIcon()
    {
        // Without table data there are no effect rules, so no icon is made.
        if (pTable == null)
            return;

        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        int overrideEffect;
        // A per-ID override in NpcContainer takes priority over every table rule below.
        if (npcStatus != null && NpcContainer.EffectOverride.TryGetValue(npcStatus.iID, out overrideEffect))
        {
            iParticleNum = overrideEffect;
            MakeGameIcon(iParticleNum);
            return;
        }

        // Player not defined
        if (UserContainer.GetPlayer() == null)
        {
            // Make normal, if it's not
            if (pTable.m_iNpcType != 0 && pTable.m_iNpcType != 6 && pTable.m_iEffect != 0)
            {
                // With no player, any type other than 0 and 6 that has a nonzero table effect uses
                // it; otherwise iParticleNum keeps its earlier value.
                iParticleNum = pTable.m_iEffect;
            }
            MakeGameIcon(iParticleNum);
            return;
        }

        // For type 17 the table effect is used unless the player's iRXCom matches this NPC's ID;
        // in that case the old icon object is kept and effect 811 is chosen.
        if (pTable.m_iNpcType == 17)
        {
            cnOwnAvatarStatus myChar = ((cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus)));
            Status _npcstatus = this.GetComponent(typeof(Status)) as Status;
            if (myChar.iRXCom != _npcstatus.iID)
            {
                if (pEffectGameIcon) 
                {
                    // The old icon is destroyed so GameIconCoroutine can spawn the table effect in
                    // its place.
                    UnityEngine.Object.Destroy(pEffectGameIcon);
                    pEffectGameIcon = null;
                }
                iParticleNum = pTable.m_iEffect;
            }
            else
            {
                iParticleNum = 811;
            }
        }
        else if (pTable.m_iNpcType == 13) // RingRace Normal
        {
            // Normal ring-race NPCs show their effect only while the player is not racing.
            bool racing = ((cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus))).bRingRace;
            if (!racing)
            {
                iParticleNum = pTable.m_iEffect;
            }
        }
        else if (pTable.m_iNpcType == 14) // RingRace Hard
        {
            // Hard ring-race NPCs show their effect only while the player is racing.
            bool racing = ((cnOwnAvatarStatus)UserContainer.GetPlayer().GetComponent(typeof(cnOwnAvatarStatus))).bRingRace;
            if (racing)
            {
                iParticleNum = pTable.m_iEffect;
            }
        }
        else if (pTable.m_iNpcType != 0 && pTable.m_iNpcType != 6 && pTable.m_iEffect != 0)
        {
            iParticleNum = pTable.m_iEffect;
        }
        // MakeGameIcon(int) ignores -1, so an NPC without an effect spawns nothing.
        MakeGameIcon(iParticleNum);
    }

    /// <summary>
    /// Builds a customizable humanoid: it loads a base actor, then a mesh and texture for each wear
    /// slot, fills an ActorSkinCombiner, generates and reshapes it, then attaches the result via
    /// SetModel and loads the map icon.
    /// </summary>
    public IEnumerator WearItems(HNpcTableElement hnpc)
    {
        string pPath = "";
        string pPath2 = "";
        Transform pTransform;
        AssetLoader.ResultHolder pCharResult = new AssetLoader.ResultHolder();
        AssetLoader.ResultHolder pTextureResult1 = new AssetLoader.ResultHolder();
        AssetLoader.ResultHolder pTextureResult2 = new AssetLoader.ResultHolder();
        AssetLoader.ResultHolder pResult = new AssetLoader.ResultHolder();

        this.bLoadComplete = false;

        // Polls every 0.1 s until the game frame is ready, before any asset request.
        while (!GameFrame.IsReadyForPlay())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Example: iGender 1 gives the male actor and skin, iGender 2 the female; iGender 0 falls
        // back to iType parity, where an even value gives female.
        if (hnpc.iGender > 0)
        {
            pPath = hnpc.iGender == 1 ? "Actor/m.kfm" : "Actor/w.kfm";
            pPath2 = hnpc.iGender == 1 ? "m_skin.dds" : "f_skin.dds";
        }
        else if (hnpc.iType % 2 == 0)
        {
            // Female
            pPath = "Actor/w.kfm";
            pPath2 = "f_skin.dds";
        }
        else
        {
            pPath = "Actor/m.kfm";
            pPath2 = "m_skin.dds";
        }

        // Load Skin
        pCharResult = new AssetLoader.ResultHolder();
        // pCharResult.result holds the loaded asset once the yield returns, or null when loading
        // failed.
        yield return AssetLoader.RequestLoad(pPath, typeof(GameObject), pCharResult);

        GameObject pObjectTry = pCharResult.result as GameObject;
        // A failed base load ends the coroutine with bLoadComplete set, so LateUpdate is not left
        // waiting.
        if (pObjectTry == null)
        {
            this.bLoadComplete = true;
            Debug.LogError("hnpc actor load error");
            yield break;
        }

        // Autoplay is turned off on the prefab, so NpcAnimation decides which clip runs.
        if (pObjectTry.animation != null)
        {
            pObjectTry.animation.playAutomatically = false;
        }

        // Instantiated at the NPC's pose; it is placed and parented again after all loads finish.
        GameObject pObject = Instantiate(pObjectTry, this.transform.position, this.transform.rotation) as GameObject;
        pTransform = pObject.transform;

        if (pTransform == null)
        {
            this.bLoadComplete = true;
            Debug.LogError("hnpc actor Instantiate error");
            yield break;
        }

        // The combiner must be on the actor prefab; every slot below writes into it.
        ActorSkinCombiner actorSkinCombiner = pTransform.GetComponent(typeof(ActorSkinCombiner)) as ActorSkinCombiner;

        // The sex flag comes from iType parity alone, independent of the iGender branch above.
        if (hnpc.iType % 2 == 0)
        {
            // Female
            actorSkinCombiner.female = true;
        }
        else
        {
            // Male
            actorSkinCombiner.female = false;
        }

        // Skin Texture
        actorSkinCombiner.mMainTexture = UserContainer.GetMainSpec();
        // Both spec textures come from UserContainer, the same source SetupNPC uses.
        actorSkinCombiner.mSubTexture = UserContainer.GetSubSpec();

        // Determine array size
        actorSkinCombiner.clothes = new GameObject[6];
        // Six entries per array; slots 0 to 4 are used below.
        actorSkinCombiner.primaryTextures = new Texture[6];
        actorSkinCombiner.secondaryTextures = new Texture[6];

        // Load Texture
        yield return AssetLoader.RequestLoad("texture/" + pPath2, typeof(Texture), pTextureResult1);

        // Load Wear
        // Hair
        if (hnpc.strHairMesh.Length > 0 && !hnpc.strHairMesh.Equals("null"))
        {
            // The result holders are shared between slots, so they are cleared first; a failed
            // load then leaves null instead of the previous slot's asset.
            pResult.result = null;
            pTextureResult2.result = null;
            
            yield return AssetLoader.RequestLoad("wear/" + hnpc.strHairMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strHairTexture, typeof(Texture), pTextureResult2);
            
            // Clothes slots: 0 hair, 1 face, 2 shirt, 3 pants, 4 shoes. Hair and face get no
            // secondary texture.
            actorSkinCombiner.clothes[0] = pResult.result as GameObject;
            actorSkinCombiner.primaryTextures[0] = pTextureResult2.result as Texture;
        }

        // Face
        if (hnpc.strFaceMesh.Length > 0 && !hnpc.strFaceMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strFaceMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strFaceTexture, typeof(Texture), pTextureResult2);
            
            actorSkinCombiner.clothes[1] = pResult.result as GameObject;
            actorSkinCombiner.primaryTextures[1] = pTextureResult2.result as Texture;
        }

        // Shirt
        if (hnpc.strShirtMesh.Length > 0 && !hnpc.strShirtMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strShirtMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strShirtTexture, typeof(Texture), pTextureResult2);

            actorSkinCombiner.clothes[2] = pResult.result as GameObject;
            actorSkinCombiner.primaryTextures[2] = pTextureResult2.result as Texture;
            // Shirt, pants and shoes take the base skin texture loaded earlier as their secondary
            // texture.
            actorSkinCombiner.secondaryTextures[2] = pTextureResult1.result as Texture;
        }

        // Pants
        if (hnpc.strPantsMesh.Length > 0 && !hnpc.strPantsMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strPantsMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strPantsTexture, typeof(Texture), pTextureResult2);

            actorSkinCombiner.clothes[3] = pResult.result as GameObject;
            actorSkinCombiner.primaryTextures[3] = pTextureResult2.result as Texture;
            actorSkinCombiner.secondaryTextures[3] = pTextureResult1.result as Texture;
        }

        // Shoes
        if (hnpc.strShoesMesh.Length > 0 && !hnpc.strShoesMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strShoesMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strShoesTexture, typeof(Texture), pTextureResult2);

            actorSkinCombiner.clothes[4] = pResult.result as GameObject;
            actorSkinCombiner.primaryTextures[4] = pTextureResult2.result as Texture;
            actorSkinCombiner.secondaryTextures[4] = pTextureResult1.result as Texture;
        }

        // Hat
        if (hnpc.strHatMesh.Length > 0 && !hnpc.strHatMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strHatMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strHatTextureM, typeof(Texture), pTextureResult2);

            // Attachment slots: 0 hat, 1 glasses, 2 left hand, 3 right hand, 4 back.
            actorSkinCombiner.AttachObject[0] = pResult.result as GameObject;
            actorSkinCombiner.Mains[0] = pTextureResult2.result as Texture;
            // A sub-texture name of "null" leaves Subs empty; any other value uses the base skin
            // texture rather than loading that name.
            if (!hnpc.strHatTextureS.Equals("null"))
            {
                actorSkinCombiner.Subs[0] = pTextureResult1.result as Texture;
            }
            else
            {
                actorSkinCombiner.Subs[0] = null;
            }
        }

        // Glass
        if (hnpc.strGlassMesh.Length > 0 && !hnpc.strGlassMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strGlassMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strGlassTextureM, typeof(Texture), pTextureResult2);

            actorSkinCombiner.AttachObject[1] = pResult.result as GameObject;
            actorSkinCombiner.Mains[1] = pTextureResult2.result as Texture;
            if (!hnpc.strHatTextureS.Equals("null"))
            {
                actorSkinCombiner.Subs[1] = pTextureResult1.result as Texture;
            }
            else
            {
                actorSkinCombiner.Subs[1] = null;
            }
        }

        // back
        if (hnpc.strBackMesh.Length > 0 && !hnpc.strBackMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strBackMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strBackTextureM, typeof(Texture), pTextureResult2);

            actorSkinCombiner.AttachObject[4] = pResult.result as GameObject;
            actorSkinCombiner.Mains[4] = pTextureResult2.result as Texture;
            if (!hnpc.strHatTextureS.Equals("null"))
            {
                actorSkinCombiner.Subs[4] = pTextureResult1.result as Texture;
            }
            else
            {
                actorSkinCombiner.Subs[4] = null;
            }
        }

        // right hand
        if (hnpc.strRHandWpnMesh.Length > 0 && !hnpc.strRHandWpnMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strRHandWpnMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strRHandWpnTextureM, typeof(Texture), pTextureResult2);

            actorSkinCombiner.AttachObject[3] = pResult.result as GameObject;
            actorSkinCombiner.Mains[3] = pTextureResult2.result as Texture;
            if (!hnpc.strRHandWpnTextureS.Equals("null"))
            {
                actorSkinCombiner.Subs[3] = pTextureResult1.result as Texture;
            }
            else
            {
                actorSkinCombiner.Subs[3] = null;
            }
        }

        // left hand
        if (hnpc.strLHandWpnMesh.Length > 0 && !hnpc.strLHandWpnMesh.Equals("null"))
        {
            pResult.result = null;
            pTextureResult2.result = null;

            yield return AssetLoader.RequestLoad("wear/" + hnpc.strLHandWpnMesh, typeof(GameObject), pResult);
            yield return AssetLoader.RequestLoad("texture/" + hnpc.strLHandWpnTextureM, typeof(Texture), pTextureResult2);

            actorSkinCombiner.AttachObject[2] = pResult.result as GameObject;
            actorSkinCombiner.Mains[2] = pTextureResult2.result as Texture;
            if (!hnpc.strLHandWpnTextureS.Equals("null"))
            {
                actorSkinCombiner.Subs[2] = pTextureResult1.result as Texture;
            }
            else
            {
                actorSkinCombiner.Subs[2] = null;
            }
        }

        // Body data
        if (hnpc.iSkinColor >= 0)
        {
            // Negative color indices keep the combiner's default colors.
            actorSkinCombiner.skinColor = UserContainer.GetSkinColor(hnpc.iSkinColor);
        }

        if (hnpc.iHairColor >= 0)
        {
            actorSkinCombiner.hairColor = UserContainer.GetHairColor(hnpc.iHairColor);
        }

        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // stops work on an NPC that was removed during the yields.
        if (this == null)
        {
            // container npc became null during load operation
            yield break;
        }
        else
        {
            pTransform.position = this.transform.position;
            pTransform.rotation = this.transform.rotation;
            // Parenting after the yields keeps the model at the NPC's latest position.
            pTransform.parent = this.transform;

            // Generate runs before the shape values are set; SetNewShape then applies them to the
            // generated mesh.
            actorSkinCombiner.Generate();

            // Example: iHeight 2 gives height 0.5 and iShape 1 gives shape 0.5; iHeight 0 gives
            // 1.0.
            actorSkinCombiner.height = 1.0f - hnpc.iHeight / 4.0f;
            actorSkinCombiner.shape = hnpc.iShape / 2.0f;
            actorSkinCombiner.SetNewShape();

            // Chooses fCustomScale if positive, else a positive table scale, else 1.
            float scale = this.fCustomScale > 0 ? this.fCustomScale : this.pTable != null && this.pTable.m_fScale > 0.0f ? this.pTable.m_fScale : 1.0f;

            pTransform.localScale = new Vector3(scale, scale, scale);

            // bLoadComplete is set before SetModel, so LateUpdate can start head tracking from the
            // next frame.
            this.bLoadComplete = true;
            
            this.SetModel(pTransform);

            // Find animation events for customized stands
            // Model must be spawned
            if (hnpc.iStandAnims.Length > 0)
            {
                NpcAnimation na = this.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
                if (na != null)
                {
                    // Entries map by position: "a;null;b" replaces stand1 with a and stand3 with
                    // b, and leaves stand2 unchanged.
                    string[] anims = hnpc.iStandAnims.Split(';');
                    for (int i = 0; i < anims.Length; i++)
                    {
                        if (anims[i] != "null")
                        {
                            int j = i + 1;
                            string animName = "stand" + j;
                            na.ReplaceHNpcStandClip(animName, anims[i]);
                            // Runs on the shared Cached MonoBehaviour, so StopAllCoroutines on
                            // this component does not stop it.
                            Cached.MonoBehaviour.StartCoroutine(na.SetAnimEvent(animName));
                        }
                    }
                    Logger.LogWarning("Anims has been replaced for " + pTransform.name);
                }
            }
            
            // Expects a child named "shadow"; its caster is told the model exists and is limited
            // to distance 4.
            ActorShadowCaster pShadowCaster = this.transform.Find("shadow").GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster;
            if (pShadowCaster)
            {
                pShadowCaster.RegisterModelReady();
                pShadowCaster.maxDistance = 4;
            }

            // The icon path falls back to the custom HNpc folder for icon numbers of 137 and
            // above.
            string pathToIcon = AvatarUtil.GetIconName(pIconTable);
            pPath = "Icons/" + pathToIcon + ".png";

            pResult = new AssetLoader.ResultHolder();

            if (this.pIconTable != null)
            {
                Logger.Log("this.pIconTable.m_iIconNumber: " + this.pIconTable.m_iIconNumber);
                if (this.pIconTable.m_iIconNumber >= 137)
                {
                    Logger.LogWarning("GET CUSTOM PATH!!!");
                    pPath = "FFRGui^Icons^HNpc^" + pathToIcon + ".png";
                }
            }

            // pMobIcon stays null when the icon is missing; MakeGameIcon is still called.
            yield return AssetLoader.RequestLoad(pPath, typeof(Texture), pResult);
            pMobIcon = pResult.result as Texture;
            
            // Runs after SetModel, so GameIconCoroutine finds pModel set and spawns instead of
            // only preloading.
            MakeGameIcon();
            pTextureResult1 = null;
            pTextureResult2 = null;
            pResult = null;
            pResult = null;
        }
    }

    /// <summary>
    /// Tears down the model and every spawned marker, then clears the load flags so the NPC can be
    /// loaded again.
    /// </summary>
    public void DestroyItems()
    {
        if (pModel != null)
        {
            // Stops this component's coroutines first, so an in-flight load or icon spawn cannot
            // attach to the destroyed model.
            StopAllCoroutines();
            // Children whose name contains "shadow" are kept so the shadow caster survives a model
            // change.
            foreach (Transform child in this.transform)
            {
                if (!child.name.ToLower().Contains("shadow"))
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
            // pModel is also a child, so it may already be queued for destruction by the loop; the
            // explicit call covers it either way.
            UnityEngine.Object.Destroy(pModel.gameObject);
            pModel = null;
        }

        if (pEffectGameIcon)
        {
            UnityEngine.Object.Destroy(pEffectGameIcon);
            pEffectGameIcon = null;
        }

        if (pQuestSymbol)
        {
            UnityEngine.Object.Destroy(pQuestSymbol);
            pQuestSymbol = null;
        }

        if (pSmartIdicator)
        {
            UnityEngine.Object.Destroy(pSmartIdicator);
            pSmartIdicator = null;
        }

        bLoadComplete = false;
        bEffectIcon = false;
        bLoadIndicator = false;
        bLoadQuestSymbol = false;
        // Hides the NPC; vNpc is only set once SetModel has run.
        if (vNpc != null)
            vNpc.SetVisible(false);
        Logger.Log("DestroyItems() completed for " + this.name);
    }

    /// <summary>
    /// Used for custom models: adds an "end" event to every clip and sets wrap modes so
    /// NpcAnimation learns when one-shot clips finish.
    /// </summary>
    IEnumerator SetAnimEvents()
    {
        // Make sure animations is active
        Animation npcAnim = this.transform.GetComponentInChildren(typeof(Animation)) as Animation;
        // Polls every 0.1 s until an Animation component appears under the NPC, logging an error
        // each time.
        while (npcAnim == null)
        {
            Logger.LogError("SetAnimEvents() npcAnim == null");
            yield return new WaitForSeconds(0.1f);
            npcAnim = this.transform.GetComponentInChildren(typeof(Animation)) as Animation;
        }
    
        foreach (AnimationState animState in npcAnim)
        {
            AnimationEvent ae = new AnimationEvent();
            // Example: a 2-second clip gets its "end" event at 1.9 s.
            ae.time = animState.clip.length * 0.95f;
            ae.functionName = "end";
            animState.clip.AddEvent(ae);
            // Only stand1 loops; every other clip plays once and ends on its event.
            animState.wrapMode = animState.clip.name == "stand1" ? WrapMode.Loop : WrapMode.Once;
        }

        Logger.LogWarning("SetAnimEvents " + this.transform.name + " OK");
    }

    // Fallback when the mesh could not be loaded: look up the known spawn spots of this NPC
    // type, load the grid bundle covering each spot on demand and take the mesh from it.
    IEnumerator LoadMeshFromHomeDongs(MeshNameElement meshtable, AssetLoader.ResultHolder rh)
    {
        // The result is cleared first, so the caller sees null on every exit that does not find
        // the mesh.
        rh.result = null;
        // Only the WWW loading path has grid bundles to search.
        if (!AssetLoader.UseWWW())
            yield break;

        string path = "Mob/" + meshtable.m_pstrMMeshModelString + ".kfm";
        int npcType = -1;
        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        if (npcStatus != null)
            npcType = npcStatus.iTableID;
        // The NPC type comes from the Status table ID; zero or a missing Status ends the search.
        if (npcType <= 0)
            yield break;

        List<Vector3> spots = new List<Vector3>();
        WorldDataContainer world = WorldDataContainer.ms_worldDataContainer;
        if (world != null)
        {
            List<Vector3> byType;
            // Spawn spots come from the world's per-type mob positions and from minimap NPC
            // entries of the same type.
            if (world.MobPosByType != null && world.MobPosByType.TryGetValue(npcType, out byType))
                spots.AddRange(byType);
            if (world.MiniMapNpcData != null && world.MiniMapNpcData.m_pElements != null)
                for (int i = 0; i < world.MiniMapNpcData.m_pElements.Length; i++)
                    if (world.MiniMapNpcData.m_pElements[i].m_iType == npcType)
                        spots.Add(world.MiniMapNpcData.m_pElements[i].kPos);
        }
        if (spots.Count == 0)
        {
            Logger.LogWarning("LoadMeshFromHomeDongs: no known spawn for type " + npcType + " (" + path + ")");
            yield break;
        }

        Dictionary<string, bool> tried = new Dictionary<string, bool>();
        // Looks at no more than 6 distinct bundles, however many spots there are.
        for (int i = 0; i < spots.Count && tried.Count < 6; i++)
        {
            // Example: a spot at x = 2.5 × GridSize and z = 0.4 × GridSize gives grid (2, 0) and
            // the bundle name DongResources_02_00.resourceFile.
            int wx = Mathf.FloorToInt(spots[i].x / DongLoader.GridSize);
            int wy = Mathf.FloorToInt(spots[i].z / DongLoader.GridSize);
            string bundleName = string.Format("DongResources_{0,2:00}_{1,2:00}.resourceFile", wx, wy);
            if (tried.ContainsKey(bundleName))
                continue;
            tried[bundleName] = true;

            // The bundle is downloaded only when it is not already in the loaded-bundle table;
            // then the table is read again.
            if (AssetLoader.m_LoadWWWClasses[bundleName] == null)
            {
                Logger.LogWarning("LoadMeshFromHomeDongs: downloading " + bundleName + " for " + path);
                Coroutine pullBundle = AssetLoader.LoadBundleOnDemand(bundleName);
                if (pullBundle != null)
                    yield return pullBundle;
            }
            AssetBundle bundle = AssetLoader.m_LoadWWWClasses[bundleName] as AssetBundle;
            // A bundle that failed to load or lacks the mesh path is skipped, and the next spot is
            // tried.
            if (bundle == null || !bundle.Contains(path))
                continue;
            // The first bundle that yields the asset ends the search.
            rh.result = bundle.Load(path, typeof(Transform));
            if (rh.result != null)
                yield break;
        }
    }

    // Coroutine that sets up the npc model after it's loaded from the server or from the local resource (Mob/ path)
    public IEnumerator SetupNPC(MeshNameElement meshtable, NpcTableElement npctable)
    {
        // Loads a table-mesh NPC: model, then textures, then materials and scale, then SetModel,
        // the shadow, the icon and the shader swaps. Types 100 and above stay hidden.
        AssetLoader.ResultHolder pCharResult = new AssetLoader.ResultHolder();
        this.bLoadComplete = false;
        
        // Without a mesh table nothing can be loaded; bLoadComplete is set so waiting code does
        // not stall.
        if (meshtable == null)
        {
            this.bLoadComplete = true;
            Debug.LogError("Failed to load asset Mob/ because mesh table doesn't exist");
            yield break;
        }

        while (!GameFrame.IsReadyForPlay())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // m_pIsCustom is passed through so the handler can choose between built-in and custom
        // assets.
        yield return AssetLoadHandler.RequestLoadStatic("Mob/" + meshtable.m_pstrMMeshModelString + ".kfm", typeof(Transform), pCharResult, meshtable.m_pIsCustom);

        Transform pCharTransform = pCharResult.result as Transform;

        // No asset found: try the grid bundles near the known spawn spots.
        if (pCharTransform == null && meshtable.m_pIsCustom == 0)
        {
            // Only non-custom meshes fall back to the grid bundles.
            pCharResult.result = null;
            yield return StartCoroutine(LoadMeshFromHomeDongs(meshtable, pCharResult));
            pCharTransform = pCharResult.result as Transform;
        }

        Texture pTexture2 = null;
        // Both texture overrides load only for NPC types below 100; "null" means keep the model's
        // own texture.
        if (!meshtable.m_pstrMTextureString2.Equals("null") && npctable.m_iNpcType < 100)
        {
            pCharResult.result = null;
            yield return AssetLoadHandler.RequestLoadStatic("texture/" + meshtable.m_pstrMTextureString2 + ".dds", typeof(Texture), pCharResult, meshtable.m_pIsCustom);
            pTexture2 = pCharResult.result as Texture;
        }

        Texture pTexture1 = null;
        if (!meshtable.m_pstrMTextureString.Equals("null") && npctable.m_iNpcType < 100)
        {
            pCharResult.result = null;
            yield return AssetLoadHandler.RequestLoadStatic("texture/" + meshtable.m_pstrMTextureString + ".dds", typeof(Texture), pCharResult, meshtable.m_pIsCustom);
            pTexture1 = pCharResult.result as Texture;
        }

        // The model check comes after the texture loads, so a missing model still waits for those
        // requests.
        if (pCharTransform == null)
        {
            this.bLoadComplete = true;
            Logger.LogError("Failed to load asset Mob/" + meshtable.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        if (this == null)
        {
            // container npc became null during load operation
            Logger.LogError("container npc became null during load operation" + meshtable.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // Autoplay is turned off on the prefab so the clip choice stays with NpcAnimation.
        if (pCharTransform.animation)
        {
            pCharTransform.animation.playAutomatically = false;
        }

        Transform pTransform;
        // Instantiating the Transform clones its whole GameObject; a null result ends loading with
        // bLoadComplete set.
        pTransform = Instantiate(pCharTransform, this.transform.position, this.transform.rotation) as Transform;

        if (pTransform == null)
        {
            this.bLoadComplete = true;
            Logger.LogError("Failed to Instantiate asset Mob/" + meshtable.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // Custom models get the toon material set up by the asset handler.
        if (meshtable.m_pIsCustom == 1)
        {
            Cached.AssetLoadHandler.SetToonMaterial(pTransform.gameObject, 1f, "NPC", 1f);
        }

        pTransform.position = this.transform.position;
        pTransform.rotation = this.transform.rotation;
        pTransform.parent = this.transform;

        // Unlike WearItems there is no fallback to 1, so a zero table scale gives a zero-size
        // model unless fCustomScale is set.
        float scale = this.fCustomScale > 0 ? this.fCustomScale : npctable.m_fScale;

        pTransform.localScale = new Vector3(scale, scale, scale);


        // 재질 설정
        if (npctable.m_iNpcType < 100)
        {
            // Materials are matched by name: "sub" takes texture 2, "main" takes texture 1, and
            // others only get a spec map. Type 0 uses the main spec, other types the sub spec.
            foreach (Renderer r in pTransform.GetComponentsInChildren(typeof(Renderer)))
            {
                // Reading r.material makes a per-renderer material instance in Unity, so these
                // texture changes affect only this NPC.
                if (r && ((UnityEngine.Object)r.material).name.Contains("sub") && !meshtable.m_pstrMTextureString2.Equals("null"))
                {
                    if (r && pTexture2)
                    {
                        r.material.SetTexture("_MainTex", pTexture2);
                        if (r.material.HasProperty("_SpecMap"))
                        {
                            r.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                        }
                    }
                }
                else if (r && ((UnityEngine.Object)r.material).name.Contains("main") && !meshtable.m_pstrMTextureString.Equals("null"))
                {
                    if (r && pTexture1)
                    {
                        r.material.SetTexture("_MainTex", pTexture1);
                        if (r.material.HasProperty("_SpecMap"))
                        {
                            if (npctable.m_iNpcType == 0)
                            {
                                r.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
                            }
                            else
                            {
                                r.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                            }
                        }
                    }
                }
                else if (r && r.material.HasProperty("_SpecMap"))
                {
                    if (npctable.m_iNpcType == 0)
                    {
                        r.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
                    }
                    else
                    {
                        r.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                    }
                }
            }
        }

        // SetModel runs before bLoadComplete is set.
        this.SetModel(pTransform);

        this.bLoadComplete = true;

        // Expects a child named "shadow", as in WearItems.
        ActorShadowCaster pShadowCaster = (this.transform.Find("shadow").GetComponent(typeof(ActorShadowCaster))) as ActorShadowCaster;
        if (pShadowCaster)
        {
            pShadowCaster.RegisterModelReady();
            pShadowCaster.maxDistance = 4;
        }

        // Types 100 and above are hidden along with their name plate and damage text, and get no
        // icon; UpdateInner also skips their movement.
        if (npctable.m_iNpcType >= 100)
        {
            VisibleNpc pVisibleNpc = this.GetComponent(typeof(VisibleNpc)) as VisibleNpc;
            if (pVisibleNpc)
                pVisibleNpc.SetVisible(false);

            PrintName pPrintName = this.GetComponent(typeof(PrintName)) as PrintName;
            if (pPrintName)
                pPrintName.SetVisible(false);

            DamageMotion pDamageMotion = this.GetComponent(typeof(DamageMotion)) as DamageMotion;
            if (pDamageMotion)
                pDamageMotion.SetVisible(false);
        }
        else
        {
            // The icon load is awaited before MakeGameIcon, so pMobIcon is set, or null, by the
            // time the game icon is made.
            pCharResult = new AssetLoader.ResultHolder();

            string pathToIcon = AvatarUtil.GetIconName(pIconTable);
            string path;
            path = "Icons/" + pathToIcon + ".png";
            yield return AssetLoader.RequestLoad(path, typeof(Texture), pCharResult);
            pMobIcon = pCharResult.result as Texture;

            // The fallback custom icon path applies only when the standard icon is missing and the
            // icon number is 137 or more.
            if (pMobIcon == null && this.pIconTable != null && this.pIconTable.m_iIconNumber >= 137)
            {
                // Example: icon number 140 gives "npcicon_140", and 7 would give "npcicon_07".
                path = "FFRGui^Icons^Npc^npcicon_" + pIconTable.m_iIconNumber.ToString("00") + ".png";
                AssetLoader.ResultHolder __pCharResult = new AssetLoader.ResultHolder();

                yield return AssetLoader.RequestLoad(path, typeof(Texture), __pCharResult);
                pMobIcon = __pCharResult.result as Texture;
            }

            MakeGameIcon();

            pCharResult = null;
        }

        if (meshtable.m_pIsCustom == 1)
        {
            // Custom models need their clip events added by SetAnimEvents.
            Cached.MonoBehaviour.StartCoroutine(SetAnimEvents());
            Logger.Log("Custom npc anims coroutine ran.");
        }

        List<string> effectShadersToBeReplaced = new List<string>();
        effectShadersToBeReplaced.Add("normal_blendSrcalphaInvsrcalpha");
        effectShadersToBeReplaced.Add("SkinnedToonShading_blendSrcalphaInvsrcalpha");
        effectShadersToBeReplaced.Add("ToonShading_blendSrcalphaInvsrcalpha");

        // Replace Shaders for our object
        foreach (Renderer r in pTransform.GetComponentsInChildren(typeof(Renderer)))
        {
            foreach (Material m in r.materials)
            {
                // Materials that use one of these shader names get the same-named fade shader
                // loaded from the custom path.
                if (effectShadersToBeReplaced.Contains(m.shader.name))
                {
                    m.shader = AssetLoader.LoadCustom("FFREffect/Shaders/FadeShaders/" + m.shader.name + ".shader", typeof(Shader), true, true) as Shader;
                }
            }
        }
    }

    /// <summary>
    /// Entry point for spawning a specific icon effect; negatives and 30 are ignored.
    /// </summary>
    public void MakeGameIcon(int iParticleNum)
    {
        if (iParticleNum < 0 || iParticleNum == 30)
        {
            return;
        }

        // The coroutine handles the case where the model is not ready yet.
        StartCoroutine(GameIconCoroutine(iParticleNum));
    }

    IEnumerator GameIconCoroutine(int iParticleNum)
    {
        // Marks an icon spawn in progress so SetQuestSymbol leaves the effects alone meanwhile.
        bEffectIcon = true;

        // Without a model there is nothing to attach to, so the effect is only preloaded;
        // MakeGameIcon after SetModel spawns it.
        if (this.pModel == null)
        {
            // Model not ready, just preload effect instead
            EffectController.PreloadEffect(iParticleNum);
            bEffectIcon = false;
            yield break;
        }

        // Only one icon exists at a time; a new one needs pEffectGameIcon destroyed and cleared
        // first.
        if (pEffectGameIcon)
        {
            yield break; // Icon already spawned, no need for more icons
        }

        Vector3 vOffset = new Vector3(0, 0, 0);
        // The root is chosen in order: a "GameIcon" node, then the head bone offset 0.6 on local
        // x, then the NPC root.
        Transform pRoot = AvatarUtil.FindObjectByName(this.transform, "GameIcon");
        Quaternion q = Quaternion.identity;
        if (pRoot == null)
        {
            pRoot = AvatarUtil.FindObjectByName(this.transform, "Bip01 Head");
            vOffset = new Vector3(-0.6f, 0, 0);
        }

        if (pRoot == null)
        {
            // 없으면 캐릭터 루트 아래
            pRoot = this.transform;
            q = Quaternion.Euler(90, 0, 0);
            // On the NPC root the effect is turned 90 degrees on x and raised to 90% of fHeight,
            // for example 1.8 with the default height 2.
            vOffset = new Vector3(0, fHeight * 0.9f, 0);
        }

        Vector3 pos = pRoot.position;

        // Wait until effect has been preloaded
        AssetBundleRequest pResult = EffectController.PreloadEffect(iParticleNum);

        // Waits frame by frame until the preload finishes; a null request means nothing to wait
        // for.
        if (pResult != null)
        {
            while (!pResult.isDone)
            {
                yield return 0;
            }
        }

        // Destroy effect if there is one in case StartCoroutine finished without checking if bEffectIcon is true
        UnityEngine.Object.Destroy(pEffectGameIcon);

        // Spawned at the root's world position and then parented with the local offset and
        // rotation, so it follows the bone.
        this.pEffectGameIcon = EffectController.InstantiateEffect(iParticleNum, pos, pRoot.rotation, false, null);

        // Here we check if gameobject is still valid and didn't get destroyed before effect loaded
        if (this.gameObject == null)
        {
            bEffectIcon = false;
            yield break;
        }

        if (this.pEffectGameIcon)
        {
            this.pEffectGameIcon.transform.parent = pRoot;
            this.pEffectGameIcon.transform.localRotation = q;
            this.pEffectGameIcon.transform.localPosition = vOffset;
        }
        
        bEffectIcon = false;
        pRoot = null;
        pResult = null;
    }

    /// <summary>
    /// Sets only the target yaw; UpdateInner eases the body toward it.
    /// </summary>
    public void SetAngle(float fYaw)
    {
        targetRotation = Quaternion.Euler(0.0f, fYaw, 0.0f);
    }

    /// <summary>
    /// With the target at the current position, the next update computes a zero horizontal move and
    /// plays the stand motion.
    /// </summary>
    public void ForceStop()
    {
        kTargetPosition = this.transform.position;
    }

    // 방향 설정.
    public void SetAngle(Transform tr)
    {
        // 현재 방향을 저장해 둔 뒤, 방향을 회전시킨다.
        Quaternion kQuat = this.transform.rotation;
        // LookAt is used only to compute the yaw; the original rotation is restored afterwards, so
        // the body turns gradually through UpdateInner.
        this.transform.LookAt(tr);

        // Only the yaw is kept, so a target above or below does not tilt the NPC.
        targetRotation = Quaternion.Euler(0.0f, this.transform.rotation.eulerAngles.y, 0.0f);

        // 저장해둔 방향을 돌려준다.
        this.transform.rotation = kQuat;
    }

    // 벡터3으로 셋각
    public void SetAngle(Vector3 kPos)
    {
        // 현재 방향을 저장해 둔 뒤, 방향을 회전시킨다.
        Quaternion kQuat = this.transform.rotation;
        this.transform.LookAt(kPos);
        targetRotation = Quaternion.Euler(0.0f, this.transform.rotation.eulerAngles.y, 0.0f);

        // 저장해둔 방향을 돌려준다.
        this.transform.rotation = kQuat;
    }

    // 특정 방향을 보게 만든다. (계산없이 바로 만든다.)
    public void SetForceAngle(float fYaw)
    {
        // Table mesh 476 has 180 degrees added to every forced yaw.
        if (pTable != null && pTable.m_iMesh == 476)
        {
            fYaw = fYaw + 180f;
        }

        targetRotation = Quaternion.Euler(0.0f, fYaw, 0.0f);
        kRotation = targetRotation;

        // Sets both kRotation and the transform, so UpdateInner's Slerp has nothing left to ease.
        this.transform.rotation = kRotation;
    }

    /// <summary>
    /// Turns smoothly toward a transform. LookAt snaps first, and the loop then slerps from the
    /// saved start rotation.
    /// </summary>
    public IEnumerator SetForceAngleSmooth(Transform tr)
    {
        Quaternion startRotation = transform.rotation;
        transform.LookAt(tr);

        // This local hides the field, so the field targetRotation is unchanged and UpdateInner
        // keeps easing toward its old value unless isTalking or settingOgRot is set.
        Quaternion targetRotation = Quaternion.Euler(0.0f, this.transform.rotation.eulerAngles.y, 0.0f);

        float elapsedTime = 0.0f;

        while (elapsedTime < 1.0f)
        {
            float t = CameraHelper.ApplyEase(elapsedTime, EaseType.EaseInOut);
            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
            // Advancing by 2.5 × deltaTime makes the turn last about 0.4 s.
            elapsedTime += Time.deltaTime * 2.5f;
 
            yield return null;
        }
    }

    // 트랜스폼으로 특정 방향을 보게 만든다. (계산없이 바로 만든다.)
    public void SetForceAngle(Transform tr)	// 특정 방향을 보게 만든다. (계산없이 바로 만든다.)
    {
        // The rotation is left in place and then replaced with its yaw-only version.
        this.transform.LookAt(tr);

        if (pTable != null && pTable.m_iMesh == 476)
        {
            // For mesh 476 the yaw goes through the float overload, which adds the 180-degree
            // turn.
            SetForceAngle(this.transform.rotation.eulerAngles.y);
        }
        else
        {
            targetRotation = Quaternion.Euler(0.0f, this.transform.rotation.eulerAngles.y, 0.0f);
            kRotation = targetRotation;

            this.transform.rotation = kRotation;
        }
    }


    // Move가 들어 왔을
    void ReceiveMove(CnEvent myEvent)
    {
        // Slot 1 carries the move packet; its speed and target are in server units and are
        // converted here.
        sP_FE2CL_NPC_MOVE sMove = (sP_FE2CL_NPC_MOVE)myEvent[1];
        // Speed is converted with the same distance conversion used for positions.
        fMoveSpeed = CoordUtil.Distance_SToC(sMove.iSpeed);	// 이동 속도
        if (sMove.iMoveStyle == 0)
        {
            bWalk = true;
        }
        else
        {
            bWalk = false;	// 달림
        }
        // Converts the packet's server coordinates into kTargetPosition; UpdateInner moves toward
        // it on later frames.
        CoordUtil.ServerToClient(ref sMove.iToX, ref sMove.iToY, ref sMove.iToZ, ref this.kTargetPosition);
    }

    /// <summary>
    /// Same as ReceiveMove, for callers that hold the packet directly instead of an event.
    /// </summary>
    public void Move(sP_FE2CL_NPC_MOVE move)
    {
        fMoveSpeed = CoordUtil.Distance_SToC(move.iSpeed);  // 이동 속도
        if (move.iMoveStyle == 0)
        {
            bWalk = true;
        }
        else
        {
            bWalk = false;  // 달림
        }

        CoordUtil.ServerToClient(ref move.iToX, ref move.iToY, ref move.iToZ, ref this.kTargetPosition);
    }

    void ReceiveAttack(CnEvent myEvent)
    {
        // Reads the result from slot 3 and the target kind from slot 2, then writes this transform
        // into slot 0 and the table effect into slot 1 for the sender to read.
        sAttackResult result = (sAttackResult)myEvent[3];
        int type = (int)myEvent[2];
        myEvent[0] = transform;
        myEvent[1] = Attack(result, type);

        anicontroller.AttackMotion();
    }

    /// <summary>
    /// Type 2 looks the target up among players and any other value among NPCs; the body turns only
    /// when the target is found.
    /// </summary>
    public int Attack(sAttackResult result, int type)
    {
        // 아군일 경우 uservarible  적군일경우 container를 search
        Transform pTr = null;
        if (type == 2)
            pTr = UserContainer.SearchPlayer(result.iID);
        else
            pTr = NpcContainer.SearchNpc(result.iID);

        anicontroller.AttackMotion();
        if (pTr)
        {
            Vector3 kDir = pTr.position - transform.position;
            kDir.y = 0;
            // With y set to zero the facing stays level; UpdateInner then slerps kRotation toward
            // it.
            targetRotation = Quaternion.LookRotation(kDir);// 바라볼 방향을 Look Up 벡터로 바라본다.
        }

        // Returns the table effect number, which ReceiveAttack stores in the event for the sender.
        return this.pTable.m_iEffect;
    }

    /// <summary>
    /// Like Attack, but it plays the corruption attack motion and returns nothing.
    /// </summary>
    public void DoCorruptionAttackAnimation(sAttackResult result, int type)
    {
        Transform pTr;
        if (type == 2)
            pTr = UserContainer.SearchPlayer(result.iID);
        else
            pTr = NpcContainer.SearchNpc(result.iID);

        anicontroller.CorruptAttackMotion();
        if (pTr != null)
        {
            // Sets the found target's transform height to this NPC's height before computing the
            // facing.
            Vector3 curr_vec = pTr.position;
            curr_vec.y = this.transform.position.y;
            pTr.position = curr_vec;

            Vector3 kDir = pTr.position - transform.position;
            kDir.y = 0;
            targetRotation = Quaternion.LookRotation(kDir);// 바라볼 방향을 Look Up 벡터로 바라본다.
        }
    }

    void ReceiveAttackResult(CnEvent myEvent)
    {
        // Only the HP is applied; death handling is left to Damage and ForceDead.
        sAttackResult result = (sAttackResult)myEvent[1];
        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        npcStatus.iCurHP = result.iHP;
        myEvent[0] = transform;
    }

    /// <summary>
    /// Direct version of ReceiveAttackResult that only copies the HP.
    /// </summary>
    public void AttackResult(sAttackResult result)
    {
        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        npcStatus.iCurHP = result.iHP;
    }

    // 강제 Dead
    public void ForceDead(Transform from)
    {
        // Dead motion plays only when the HP is already 0 or below.
        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        if (npcStatus.iCurHP > 0)
        {
            // 죽지 않았는데 ForceDead를 호출 하면 안된다.
            return;
        }

        DeadMotion pDeadMotion = this.GetComponent(typeof(DeadMotion)) as DeadMotion;
        if (pDeadMotion)
        {
            pDeadMotion.Dead(from);
        }

        anicontroller.DeadMotion();
    }

    // 이동 목표 지점 설정.
    public void Goto(Vector3 Target, float fSpeed)
    {
        // The NPC moves there at the given speed, subject to UpdateInner's halfway jump when it
        // lags behind.
        fMoveSpeed = fSpeed;
        kTargetPosition = Target;
    }

    // 공격 맞는 것 처리.
    public void Damage(CnEvent myEvent)
    {
        // Slot 0 is needed for the hit type; slot 2 holds the attacker transform that the death
        // branch reads.
        if (myEvent.GetCount() < 1)
        {
            Logger.LogError("myEvent.GetCount() < 1");
            return;
        }

        // Type 7 plays the mesh table's dedicated hit sound; any other type picks one of two hit
        // sounds.
        int type = (int)myEvent[0];

        // Play hit sounds
        if (pMeshTable != null)
        {
            if( type == 7 )
            {
                SoundUtil.PlaySoundAtPoint("sound/" + pMeshTable.m_pstrFTextureString2 + ".wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
            }
            else
            {
                // Picks either sound with equal odds; a "null" choice falls back to the second
                // sound, and if that is also "null" nothing plays.
                string hitSoundToPlay = (UnityEngine.Random.Range(0, 2) != 1) ? pMeshTable.m_pstrFTextureString : pMeshTable.m_pstrFMeshModelString;

                if (hitSoundToPlay.Equals("null"))
                {
                    hitSoundToPlay = pMeshTable.m_pstrFMeshModelString;
                }

                if (!hitSoundToPlay.Equals("null"))
                {
                    SoundUtil.PlaySoundAtPoint("sound/" + hitSoundToPlay + ".wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
                }
            }
        }
        
        Status npcStatus = this.GetComponent(typeof(Status)) as Status;
        // The HP is read after ReceiveAttackResult or AttackResult has stored it, so the death
        // branch depends on that call coming first.
        if (npcStatus.iCurHP <= 0)
        {
            // 사망했을 경우, Dead Motion
            Transform tr = (Transform)myEvent[2];
            DeadMotion pDeadMotion = this.GetComponent(typeof(DeadMotion)) as DeadMotion;
            if (pDeadMotion)
            {
                pDeadMotion.Dead(tr);
            }

            anicontroller.DeadMotion();
        }
        else
        {
            // Damage Motion, Animation through NpcAnimation
            Logger.LogWarning("damage motion lets go");
            anicontroller.DamageMotion();
        }
    }

    /// <summary>
    /// While true, UpdateInner stops moving and rotating the NPC, though occlusion and tiering
    /// still run.
    /// </summary>
    void SetForceUpdate(bool bFlag)
    {
        bForceUpdate = bFlag;
    }

    // 시작 방향으로 회전 시킨다.
    public void SetStartAngle()
    {
        // Makes the current rotation the resting target, so UpdateInner does not turn the NPC away
        // from it.
        kRotation = this.transform.rotation;
        targetRotation = kRotation;
    }

    // Enables or disables this NPC's animation and status components.
    void SetSiblingsFrozen(bool frozen)
    {
        // Returns early when the state is unchanged, so repeated calls each frame do not toggle
        // the components.
        if (bSiblingsFrozen == frozen) return;
        bSiblingsFrozen = frozen;
        bool on = !frozen;
        if (anicontroller != null) anicontroller.enabled = on;
        if (statusComp != null) statusComp.enabled = on;
    }

    // Toggles the model's legacy Animation component.
    void SetLegacyAnim(bool on)
    {
        // Same early-out pattern; anicontroller.Model is used instead of pModel, and a missing
        // Animation only updates the flag.
        if (bLegacyAnimEnabled == on) return;
        bLegacyAnimEnabled = on;
        if (anicontroller != null && anicontroller.Model != null && anicontroller.Model.animation != null)
            anicontroller.Model.animation.enabled = on;
    }
    void DisableLegacyAnim()
    {
        SetLegacyAnim(false);
    }

    // Throttles ground raycasts to 16-32 Hz depending on the squared distance to the player.
    private bool CanGroundCheck(float curDistance)
    {
        // The tutorial runs a ground check every frame.
        if (cntutorialscript.bTutorial) return true;
        groundCheckElapsed += Time.deltaTime;
        // 0 m -> 1 (32 Hz), 75 m -> 0 (16 Hz)
        float t = Mathf.InverseLerp(75f * 75f, 1f, curDistance);
        // Works on squared distance, so the rate is not linear in meters. Example: 37.5 units
        // gives 1406.25, t ≈ 0.75 and 28 checks per second.
        float interval = 1f / Mathf.Lerp(16f, 32f, t);
        if (groundCheckElapsed >= interval)
        {
            groundCheckElapsed = 0f;
            return true;
        }
        return false;
    }

    // Smoothly turns back to targetRotation; movement pauses while settingOgRot is set.
    public IEnumerator ResetRotation()
    {
        // While set, UpdateInner and LateUpdate hand control to this coroutine.
        settingOgRot = true;
        Quaternion startRotation = transform.rotation;

        float elapsedTime = 0.0f;

        while (elapsedTime < 1.0f)
        {
            float t = CameraHelper.ApplyEase(elapsedTime, EaseType.EaseInOut);
            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
            elapsedTime += Time.deltaTime * 2.5f;

            yield return null;
        }

        // Lands exactly on the target, since the eased loop can stop just short of 1.
        transform.rotation = targetRotation;
        settingOgRot = false;
    }

    /// <summary>
    /// Sets active on every child collected by setTransforms except the NPC root itself; before
    /// that collection it does nothing.
    /// </summary>
    void EnableTransform(bool state, bool rendererOnly = false)
    {
        if (this.bTransforms != null)
        {
            for (int i = 0; i < this.bTransforms.Length; i++)
            {
                Transform go = this.bTransforms[i] as Transform;
                if (go == this.transform)
                { //dont touch self
                    continue;
                }

                if (((Transform)this.bTransforms[i]).gameObject.active != state)
                {
                    ((Transform)this.bTransforms[i]).gameObject.active = state;
                }
            }
        }
    }

    /// <summary>
    /// Gives the NPC two consecutive blocked checks before hiding it, and spreads checks over time
    /// with a per-NPC delay and a shared per-frame budget.
    /// </summary>
    void UpdateOcclusion(bool inView, float distSqr)
    {
        if (!EnableOcclusionCull)
        {
            SetOccluded(false);
            occBlockedStreak = 0;
            return;
        }

        if (!inView)
        {
            // Off-screen NPCs keep their last occlusion state; no raycasts run for them.
            bOccWasInView = false; // next in-view frame is a fresh transition
            return;
        }

        if (!bOccWasInView)
        {
            bOccWasInView = true;
            fNextOccCheck = 0f; // check at the first in-view frame
        }

        if (Time.time < fNextOccCheck)
        {
            return;
        }

        // The first NPC to check in a new frame resets the shared counter.
        int frame = Time.frameCount;
        if (frame != occFrameStamp)
        {
            occFrameStamp = frame;
            occChecksThisFrame = 0;
        }
        if (occChecksThisFrame >= OCC_MAX_CHECKS_PER_FRAME)
        {
            // When the budget is spent, fNextOccCheck is left unchanged, so this NPC tries again
            // on the next frame.
            return; // budget spent this frame; try again on a later frame
        }
        occChecksThisFrame++;
        // The delay is set before the distance test, so near NPCs also wait 0.2 s between
        // evaluations.
        fNextOccCheck = Time.time + OCC_CHECK_INTERVAL;

        // Inside 12 units, or without a main camera, the NPC is never treated as occluded.
        if (distSqr < OCC_MIN_DIST_SQR || Cached.MainCamera == null)
        {
            SetOccluded(false);
            occBlockedStreak = 0;
            return;
        }

        if (IsOccludedNow())
        {
            occBlockedStreak++;
            // Example: with checks 0.2 s apart, the first blocked result gives a streak of 1 and
            // the second gives 2, so the NPC hides on the second check, about 0.2 s after the
            // first.
            if (occBlockedStreak >= 2)
            {
                SetOccluded(true);
            }
        }
        else
        {
            occBlockedStreak = 0;
            SetOccluded(false);
        }
    }

    // Occluded only when all three probes (feet, middle, top) are blocked.
    bool IsOccludedNow()
    {
        Vector3 camPos = Cached.MainCamera.transform.position;
        Vector3 target = this.transform.position;
        // Heights of 0.5 or less fall back to 2 for the probes.
        float height = fHeight > 0.5f ? fHeight : 2f;
        // Each probe returns early on a clear ray; with height 2 the probes aim at 0.3, 1.1 and
        // 1.9 above the feet.
        if (!OccRayBlocked(camPos, target + Vector3.up * (height * 0.15f)))
            return false;
        if (!OccRayBlocked(camPos, target + Vector3.up * (height * 0.55f)))
            return false;
        if (!OccRayBlocked(camPos, target + Vector3.up * (height * 0.95f)))
            return false;
        return true;
    }

    static bool OccRayBlocked(Vector3 from, Vector3 to)
    {
        Vector3 dir = to - from;
        float dist = dir.magnitude;
        // A target almost at the camera position counts as visible.
        if (dist <= 0.01f)
        {
            return false;
        }
        // Casts along the normalized direction for exactly the segment length, so hits behind the
        // target are ignored.
        return Physics.Raycast(from, dir / dist, dist, occMask);
    }

    void SetOccluded(bool value)
    {
        // The shared count changes only on real transitions, so it matches the number of occluded
        // instances.
        if (bOccluded == value) return;
        bOccluded = value;
        OccludedCount += value ? 1 : -1;
    }

    void OnDestroy()
    {
        // Removes this NPC from the shared count if it was occluded when destroyed.
        if (bOccluded) OccludedCount--;
    }

    void Update()
    {
        // With profiling on, the managed heap growth during UpdateInner is charged to this
        // component.
        if (!DongProfiler.Enabled) { UpdateInner(); return; }
        long gc0 = System.GC.GetTotalMemory(false);
        UpdateInner();
        DongProfiler.Charge("upd:NpcMoveController", System.GC.GetTotalMemory(false) - gc0);
    }

    void UpdateInner()
    {
        // Talking or a reset rotation keeps the animation running and skips every other step,
        // including visibility changes.
        if (isTalking || settingOgRot)
        {
            SetLegacyAnim(true);
            return;
        }

        // Squared distance to the player.
        Transform pPlayer = UserContainer.GetPlayer();
        // Squared distance is used throughout, so thresholds below are squared: 75 × 75 for the
        // far cutoff.
        float distSqr = Helpers.DistanceHelper.GetSqrMagnitude(pPlayer, this.transform);

        // Beyond 75 units (outside the tutorial) the NPC is treated as tier 3.
        int effTier;
        // The tutorial ignores the distance cutoff and uses crowdTier alone.
        if (cntutorialscript.bTutorial)
            effTier = crowdTier;
        else if (distSqr > 75f * 75f)
            effTier = 3;
        else
            effTier = crowdTier;

        if (DiagHideAllNpcs)
            effTier = 3;

        // At tier 3, SetVisible(false) is called once on entering the tier; the components stay
        // frozen and the legacy animation is turned off.
        if (effTier >= 3)
        {
            // Hide once on entry and freeze.
            if (!bRenderHidden)
            {
                vNpc.SetVisible(false);
                bRenderHidden = true;
            }
            SetSiblingsFrozen(true);
            DisableLegacyAnim();
            return;
        }
        // Cleared on leaving tier 3, so the next entry hides the NPC again.
        bRenderHidden = false;

        // A 0.8 margin goes to the camera visibility test; occlusion can then turn a true result
        // false.
        bool inView = Helpers.CameraHelper.IsVisibleToMainCamera(this.transform.position, 0.8f);
        if (DiagNoVisibilityFlips)
        {
            inView = true;
        }
        else
        {
            UpdateOcclusion(inView, distSqr);
            inView = inView && !bOccluded;
        }
        // Visibility is set every frame below tier 3, so leaving tier 3 shows the NPC again.
        vNpc.SetVisible(inView);

        // Tiers 1 and above freeze NpcAnimation and Status; tier 0 re-enables them.
        SetSiblingsFrozen(effTier >= 1);
        if (effTier >= 2)
        {
            DisableLegacyAnim();
            return;
        }

        // Called every frame so its timer keeps advancing, even when the result goes unused.
        bool runGroundCheck = CanGroundCheck(distSqr);

        // Drops the corruption-ready flag 2 seconds after ReceiveCorruptionSkillReady if no hit
        // arrived.
        if (this.bCorruptionReady && Time.time - this.fCorruptTimer > 2)
        {
            this.bCorruptionReady = false;
        }

        // Matches the IncSndCount in PlayVO once the clip ends on its own.
        if (this.bVOPlay && !this.audio.isPlaying)
        {
            this.bVOPlay = false;
            SoundUtil.DecSndCount(this.gameObject);
        }

        // Types 100 and above never move or turn here.
        if (bForceUpdate || (this.pTable != null && this.pTable.m_iNpcType >= 100))
        {
            //See SetForceUpdate
            return;
        }

        // Leg style 0 eases UpAngle back toward straight up at a rate of deltaTime; any ground
        // normal found below replaces it.
        UpAngle = pTable.m_iLegStyle == 0 ? Vector3.Lerp(UpAngle, Vector3.up, Time.deltaTime) : Vector3.up;
        Vector3 vPosition = transform.position;
        Vector3 kVector = kTargetPosition - vPosition;

        // While standing to attack, the horizontal vector is zero, so the NPC stays in place.
        if (anicontroller.bStandAttack)
        {
            kVector = vPosition - vPosition;
        }

        // Jump halfway when lagging far behind the target position
        if (!cntutorialscript.bTutorial && kVector.magnitude > fMoveSpeed * 2.0f)
        {
            // Example: at speed 6 the jump triggers beyond 12 units of lag, and a 20-unit gap
            // closes by 10 units in one frame.
            this.transform.position = this.transform.position + ((kTargetPosition - vPosition) / 2.0f);

            vPosition = this.transform.position;
            kVector = kTargetPosition - vPosition;
        }

        // The horizontal plan ignores height; the ground step below sets y.
        kVector.y = 0;

        bool bIsMoving = false;
        // Animation update rate: 75/s up close, dropping to 10/s with distance.
        moveTimer += Time.deltaTime;
        // Within 20 units (distSqr 400) the rate is 75/s. Beyond that it falls from 70/s toward
        // 10/s by distSqr 2200; at distSqr 1300 it is 40/s.
        float interval = distSqr <= 400f ? 1f / 75f
            : 1f / Mathf.Lerp(70f, 10f, Mathf.Clamp01((distSqr - 400f) / 1800f));
        // NPCs that are not visible update at 5/s.
        if (!inView)
        {
            interval = 1f / 5f;
        }

        // Between ticks the legacy Animation is turned off, and on ticks it is turned on to
        // advance, which lowers the animation cost of distant NPCs.
        if (moveTimer >= interval)
        {
            moveTimer = 0f;
            SetLegacyAnim(true);

            // Targets closer than 0.1 units count as arrived and play the stand motion.
            if (kVector.magnitude >= 0.1f)
            {
                float mag = kVector.magnitude;
                kVector.Normalize();

                // If the distance is less than the time frame used (this.deltatime), cut the speed so that they don't attempt to move further
                if (mag < fMoveSpeed * Time.deltaTime)
                {
                    // Scales the speed so this frame covers exactly the remaining distance.
                    // Example: 0.05 units left at 60 fps gives a speed of 3 instead of fMoveSpeed.
                    kVector.x = kVector.x * (mag / Time.deltaTime);
                    kVector.z = kVector.z * (mag / Time.deltaTime);
                }
                else
                {
                    kVector.x = kVector.x * fMoveSpeed;
                    kVector.z = kVector.z * fMoveSpeed;
                }

                // The move motion plays only on animation ticks, though the position below changes
                // every frame.
                anicontroller.MoveMotion(bWalk);

                bIsMoving = true;
            }
            else
            {
                if (kVector.magnitude < 0.1f)
                    kVector = Vector3.zero;

                anicontroller.StandMotion();
            }
        }
        else
        {
            // Between ticks the movement vector still applies, so the NPC keeps sliding without
            // animation.
            DisableLegacyAnim();
        }

        // Both the ground ray and the wall ray start fHeight above the feet.
        Vector3 pos = vPosition + Vector3.up * fHeight;

        int mask = hitMask;
        RaycastHit hitInfo;
        if (GameFrame.IsReadyForPlay() & runGroundCheck)
        {
            // Cast a ray downward from fHeight above the NPC.
            float groundYPos = 0.0f;

            // Searches up to 10 units below the feet; a miss sets the ground that far down, so the
            // NPC keeps falling.
            if (Physics.Raycast(pos, Vector3.down, out hitInfo, fHeight + 10, mask))
            {
                groundYPos = hitInfo.point.y;
                if (pTable.m_iLegStyle == 0)
                {
                    UpAngle = hitInfo.normal;
                }
            }
            else
            {
                groundYPos = vPosition.y - (fHeight + 10);
            }

            // When the ground is below the feet, gravity builds the fall speed; otherwise the NPC
            // snaps up to the ground this frame.
            if (groundYPos < vPosition.y)
            {
                // Beyond the terrain
                fVelocityZ = fVelocityZ - fGravity * Time.deltaTime;
                // At terminal speed the map height table is checked; if the stored height is above
                // the NPC, it is put on that height at once.
                if (fVelocityZ < -(fGravity))
                {
                    fVelocityZ = -(fGravity);
                    // The gravity can lose us our ground contact when it's too far below the ground so we have this check to correct us
                    float collisionHeight = MapAttributeTable.GetHeight(this.transform.position);
                    if (collisionHeight > this.transform.position.y)
                    {
                        vPosition.y = collisionHeight;
                        transform.position = vPosition;
                        fVelocityZ = 0;
                    }
                }
                // The fall speed becomes the vertical part of this frame's motion.
                kVector.y = fVelocityZ;

                // If it's total speed is going to take us through the terrain; this will plant us firmly onto the ground.
                if (vPosition.y + kVector.y * Time.deltaTime < groundYPos)
                {
                    // Limits the fall so the NPC lands exactly on the hit point instead of passing
                    // through it.
                    kVector.y = (groundYPos - vPosition.y) / Time.deltaTime;
                    fVelocityZ = 0;
                }
            }
            else
            {
                // Allow ascending to terrain
                kVector.y = (groundYPos - vPosition.y) / Time.deltaTime;
                // Standing on or below the surface cancels any built-up fall speed.
                fVelocityZ = 0;
            }
        }
        else
        {
            // Skipped frames keep the height unchanged; no gravity builds up between ground
            // checks.
            kVector.y = 0;
        }

        // Now resolve horizontal. Treat Y as zero since terrain traversal is handled above
        Vector3 motion = kVector * Time.deltaTime;

        // Push the motion back out of any wall hit along the horizontal direction.
        if (GameFrame.IsReadyForPlay() & runGroundCheck)
        {
            // The wall ray runs along this frame's horizontal motion, reaching the radius plus the
            // step length.
            Vector3 h = new Vector3(motion.x, 0, motion.z);
            float hmag = h.magnitude;
            Vector3 hdir = h * (1 / hmag);
            float range = fRadius + hmag;
            // On a hit, the motion gains the wall normal times the overlap, scaled by how directly
            // it faces the wall. Example: range 0.6 with a head-on hit at 0.4 pushes back 0.2.
            if (Physics.Raycast(pos, hdir, out hitInfo, range, mask))
            {
                // Place ourselves back outside the wall — subtract the distance from collision to character border
                motion += hitInfo.normal * Vector3.Dot(-hdir, hitInfo.normal) * (range - hitInfo.distance);
            }
        }

        // Finalize Motion
        this.transform.position += motion;

        // The facing updates only on animation ticks that moved.
        if (bIsMoving)
        {
            Vector3 targetLook = kVector;
            targetLook.y = 0;
            targetLook.Normalize();

            // LookRotation takes the surface normal as forward and the move direction as up; the
            // Euler factor maps them so the body's up follows the normal and its forward follows
            // the move direction.
            targetRotation = Quaternion.LookRotation(UpAngle, targetLook) * Quaternion.Euler(90 * 3, 0, 180);
        }

        // Eases 4 × deltaTime of the remaining angle per frame; stopped NPCs still finish their
        // turns.
        kRotation = Quaternion.Slerp(kRotation, targetRotation, Time.deltaTime * 4f);
        this.transform.rotation = kRotation;


        // More than 100 units below the start height, the NPC is put back at the start height.
        if (this.transform.position.y - ServerStartPos.y < -100f)
        {
            this.transform.position = new Vector3(this.transform.position.x, ServerStartPos.y, this.transform.position.z);
        }

        // 바커.
        if (pBarkerTable == null) return;
        // A bark check happens at most once per period, and the period restarts whether or not a
        // bark follows.
        if (Time.time - fBarkerTime <= fBarketPeriod) return;
        fBarkerTime = Time.time;
        // With iBarkerChance 10, about one due check in ten goes on.
        if (UnityEngine.Random.Range(0, 100) >= iBarkerChance) return;
        // Compared against the squared distance.
        if (distSqr < fBarketDistance)
        {
            string strToBark;
            // Each of the four table strings is picked with equal odds.
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0: strToBark = pBarkerTable.m_strName; break;
                case 1: strToBark = pBarkerTable.m_strComment; break;
                case 2: strToBark = pBarkerTable.m_strComment1; break;
                default: strToBark = pBarkerTable.m_strComment2; break;
            }

            Printname.SetChatBubble(strToBark, eChatbubbleType.Barker);
        }
    }

    // Clears the look state; the rest offset is kept and iRestSamples is capped to the warmup window.
    void ResetLook()
    {
        // The smoothed angles and blend drop to zero, so the next tracking starts from the
        // animated pose.
        this.fHeadYaw = 0;
        this.fSpineYaw = 0;
        this.fHeadPitch = 0;
        this.fLookBlend = 0;
        this.bHeadApplied = false;
        this.bSpineApplied = false;

        // Capping the samples at the warmup count keeps the rest offset and does not rerun the
        // weight warmup.
        if (this.iRestSamples > this.iRestWarmupFrames)
        {
            this.iRestSamples = this.iRestWarmupFrames;
        }
    }

    void LateUpdate()
    {
        // Team 2 NPCs, NPCs without table data and unloaded NPCs get no head tracking.
        if (this.pTable == null || this.pTable.m_iTeam == 2 || !this.bLoadComplete || this.pModel == null) return;

        if (!this.bLookBonesSearched)
        {
            this.bLookBonesSearched = true;
            // The spine falls back through the Spine, Spine1 and Spine2 names; the head bone has
            // no fallback.
            this.pHeadBone = AvatarUtil.FindObjectByName(this.transform, "Bip01 Head");
            this.pSpineBone = AvatarUtil.FindObjectByName(this.transform, "Bip01 Spine");
            if (this.pSpineBone == null)
                this.pSpineBone = AvatarUtil.FindObjectByName(this.transform, "Bip01 Spine1");
            if (this.pSpineBone == null)
                this.pSpineBone = AvatarUtil.FindObjectByName(this.transform, "Bip01 Spine2");
        }

        // Rigs without the head bone name skip tracking for the whole model, since the search does
        // not repeat.
        if (this.pHeadBone == null) return; // humanoid-rigged NPCs only

        Transform player = UserContainer.GetPlayer();

        bool outOfRange = true;
        if (player != null)
        {
            float dx = player.position.x - this.transform.position.x;
            float dz = player.position.z - this.transform.position.z;
            // The range test is horizontal and uses squared values.
            outOfRange = (dx * dx + dz * dz) > (this.fHeadLookDist * this.fHeadLookDist);
        }

        // Release the bones while talking, resetting rotation, frozen, hidden or out of range.
        bool releaseBone = isTalking || settingOgRot || (crowdTier >= 2 && !isTalking) || bRenderHidden || outOfRange;

        // While releasing, the bones keep blending back until fLookBlend drops below 0.02; only
        // then is the state reset.
        if (releaseBone && this.fLookBlend < 0.02f)
        {
            this.ResetLook();
            return;
        }

        // Recapture the animated pose when the animation moved a bone since our last write.
        bool bHeadRecaptured = false;
        Quaternion headNow = this.pHeadBone.rotation;
        // If the bone moved more than 0.25 degrees from the rotation last written, the animation
        // has re-sampled it, and that pose becomes the new base.
        if (!this.bHeadApplied || Quaternion.Angle(headNow, this.headAppliedRot) > 0.25f)
        {
            this.headBaseRot = headNow;
            bHeadRecaptured = true;
        }
        if (this.pSpineBone != null)
        {
            Quaternion spineNow = this.pSpineBone.rotation;
            if (!this.bSpineApplied || Quaternion.Angle(spineNow, this.spineAppliedRot) > 0.25f)
            {
                this.spineBaseRot = spineNow;
            }
        }

        // Offsets are stored relative to the actor, so turning the body does not count as a change
        // in the animated pose.
        Quaternion actor = this.transform.rotation;
        Quaternion invActor = Quaternion.Inverse(actor);

        // Rest pose in actor-local space, followed while the animation keeps driving the head.
        if (!this.bRestCaptured)
        {
            // The first sample is taken directly and counts as sample 1.
            this.headRestOffset = invActor * this.headBaseRot;
            this.spineRestOffset = invActor * this.spineBaseRot;
            this.bRestCaptured = true;
            this.iRestSamples = 1;
        }
        else if (bHeadRecaptured)
        {
            if (this.iRestSamples < 100000)
                this.iRestSamples++;
            // Averages the early samples and later follows at a fixed rate. Example: sample 5 uses
            // k = 0.2; at 60 fps with the default speed, k stays at 0.025 from sample 40.
            float k = Mathf.Clamp01(Mathf.Max(1f / this.iRestSamples, this.fRestFollowSpeed * Time.deltaTime));
            this.headRestOffset = Quaternion.Slerp(this.headRestOffset, invActor * this.headBaseRot, k);
            if (this.pSpineBone != null)
                this.spineRestOffset = Quaternion.Slerp(this.spineRestOffset, invActor * this.spineBaseRot, k);
        }

        // Head and spine are both turned toward the player; the spine carries a share of the yaw.
        float localYawDelta = 0f, localPitch = 0f;
        float weight = 0f;
        // Releasing removes the target, so the weight becomes zero and the eased values return to
        // rest.
        Transform target = releaseBone ? null : player;

        if (target != null)
        {
            // The look target is fHeadLookTargetY above the player's origin and is measured from
            // the head bone.
            Vector3 offset = (target.position + new Vector3(0.0f, this.fHeadLookTargetY, 0.0f)) - this.pHeadBone.position;
            Vector3 flat = offset;
            flat.y = 0;
            float dist2 = flat.sqrMagnitude;

            // Both too-close and out-of-range targets leave the weight at zero.
            if (dist2 > 0.01f && dist2 <= this.fHeadLookDist * this.fHeadLookDist)
            {
                // Measured from the body forward so an NPC can keep tracking past 90 deg.
                float yawDelta = SignedYaw(this.transform.forward, flat);
                // The clamped yaw is the turn actually applied, while yawFade uses the unclamped
                // value.
                localYawDelta = Mathf.Clamp(yawDelta, -this.fLookYawLimit, this.fLookYawLimit);

                float dist = Mathf.Sqrt(dist2);
                // Example: a target 1 unit higher at 2 units away gives about 26.6 degrees, within
                // the 30-degree limit.
                localPitch = Mathf.Clamp(Mathf.Atan2(offset.y, dist) * Mathf.Rad2Deg,
                    -this.fHeadPitchLimit, this.fHeadPitchLimit);

                // With the defaults, a yaw of 117.5 degrees gives a fade of 0.5 and 145 degrees or
                // more gives 0; a zero falloff makes a hard cutoff at the limit.
                float yawFade = this.fLookYawFalloff > 0.01f
                    ? 1f - Mathf.Clamp01((Mathf.Abs(yawDelta) - this.fLookYawLimit) / this.fLookYawFalloff)
                    : (Mathf.Abs(yawDelta) <= this.fLookYawLimit ? 1f : 0f);
                // Example: range 35 with fade 8 gives full weight up to 27 units and 0.5 at 31
                // units.
                float distFade = this.fLookDistFade > 0.01f
                    ? Mathf.Clamp01((this.fHeadLookDist - dist) / this.fLookDistFade)
                    : 1f;
                weight = yawFade * distFade;

                // Scale the weight by how much of the rest sampling warmup has elapsed.
                if (this.iRestWarmupFrames > 1 && this.iRestSamples < this.iRestWarmupFrames)
                {
                    // Example: 10 samples out of a 20-sample warmup halves the weight.
                    weight *= (float)this.iRestSamples / this.iRestWarmupFrames;
                }
            }
        }

        // Computed before the weight: a yaw of 80 with share 0.5 gives 40, clamped to 35.
        float localYawSpine = Mathf.Clamp(localYawDelta * this.fSpineShare, -this.fSpineYawMax, this.fSpineYawMax);
        localYawDelta *= weight;
        localYawSpine *= weight;
        localPitch *= weight;

        // At 60 fps with speed 8, alpha is about 0.13 per frame; above 1 Lerp clamps, so low frame
        // rates snap.
        float alpha = Time.deltaTime * this.fHeadTurnSpeed;
        this.fHeadYaw = Mathf.Lerp(this.fHeadYaw, localYawDelta, alpha);
        this.fSpineYaw = Mathf.Lerp(this.fSpineYaw, localYawSpine, alpha);
        this.fHeadPitch = Mathf.Lerp(this.fHeadPitch, localPitch, alpha);
        this.fLookBlend = Mathf.Lerp(this.fLookBlend, weight, alpha);

        Quaternion yawRot = Quaternion.AngleAxis(this.fHeadYaw, Vector3.up);

        // The pitch axis is perpendicular to the yawed forward on the ground plane, so the head
        // only tips forward/back and never rolls sideways.
        Vector3 pitchFwd = (yawRot * this.transform.forward);
        pitchFwd.y = 0;
        // The pitch axis lies in the ground plane, perpendicular to the yawed forward.
        Vector3 pitchAxis = Vector3.Cross(Vector3.up, pitchFwd);

        if (this.pSpineBone != null)
        {
            // The spine is rebuilt from its actor-local rest, turned by its yaw share, then
            // blended with the animated pose by fLookBlend.
            Quaternion spineBase = actor * this.spineRestOffset;
            Quaternion spineRotSlerped = Quaternion.AngleAxis(this.fSpineYaw, Vector3.up) * spineBase;
            // The written rotation is kept, so the next LateUpdate can tell the animation changing
            // the bone apart from its own write.
            Quaternion spineFinal = Quaternion.Slerp(this.spineBaseRot, spineRotSlerped, this.fLookBlend);
            this.pSpineBone.rotation = spineFinal;
            this.spineAppliedRot = spineFinal;
            this.bSpineApplied = true;
        }

        Quaternion headBase = actor * this.headRestOffset;
        Quaternion headRot;
        // When the yawed forward is vertical, the cross product is near zero, and the pitch is
        // skipped rather than using an undefined axis.
        if (pitchAxis.sqrMagnitude > 1e-6f)
            headRot = Quaternion.AngleAxis(-this.fHeadPitch, pitchAxis) * yawRot * headBase;
        else
            headRot = yawRot * headBase;

        // A fLookBlend of 0 leaves the animated head unchanged, and 1 uses the full look rotation.
        Quaternion headRotSlerped = Quaternion.Slerp(this.headBaseRot, headRot, this.fLookBlend);
        this.pHeadBone.rotation = headRotSlerped;
        this.headAppliedRot = headRotSlerped;
        this.bHeadApplied = true;
    }

    // Signed yaw in degrees (-180..180, positive = target to the actor's right) measured on the
    // ground plane.
    static float SignedYaw(Vector3 from, Vector3 to)
    {
        from.y = 0;
        to.y = 0;
        // A zero-length vector after flattening returns 0 degrees.
        if (from.sqrMagnitude < 1e-6f || to.sqrMagnitude < 1e-6f)
            return 0;
        from.Normalize();
        to.Normalize();
        float angle = Vector3.Angle(from, to);
        Vector3 cross = Vector3.Cross(from, to);
        // The cross product's y gives the side. Example: forward (0,0,1) and target (1,0,0) give a
        // cross y of -1, so the result is -90.
        if (cross.y < 0) angle = -angle;
        return angle;
    }
    /// <summary>
    /// Setting true destroys any indicator at once and blocks SetSmartIndicator until the flag is
    /// cleared.
    /// </summary>
    public void SetSmartIndicatorDelete(bool bFlag)
    {
        bForceDeleteIndicator = bFlag;
        if (bForceDeleteIndicator)
        {
            if (pSmartIdicator)
                UnityEngine.Object.DestroyImmediate(pSmartIdicator);
        }
    }

    // Make smart indicator visible to player
    public void SetSmartIndicator(bool bFlag)
    {
        // A forced delete takes priority over show and hide requests.
        if (bForceDeleteIndicator) return;
        
        if (bFlag)
        {
            // Shows only if none exists and none is loading. The indicator's scale is the NPC's
            // diameter, for example 1 with the default radius 0.5.
            if (pSmartIdicator == null && !bLoadIndicator)
            {
                Vector3 pos = transform.position;
                StartCoroutine(LoadSmartIndicator(668, pos, transform.rotation, fRadius * 2.0f, this.transform));
            }
        }
        else
        {
            if (pSmartIdicator != null && !bLoadIndicator)
            {
                Logger.Log("Delete smart indicator");
                UnityEngine.Object.DestroyImmediate(pSmartIdicator);
            }
        }
    }
    
    // Has fallout if we dont check if its ready yet
    public void SetQuestSymbol(int iSymbol)
    {
        // Ignored before a model exists or while a symbol is loading.
        if (this.pModel == null || bLoadQuestSymbol)
        {
            return;
        }

        // Clearing the symbol restores the normal game icon.
        if (iSymbol == 0 && pQuestSymbol != null)
        {
            iQuestSymbol = 0;
            UnityEngine.Object.DestroyImmediate(pQuestSymbol);
            MakeGameIcon(); // Make normal icon.
            return;
        }

        // Don't change npc particles if bEffectIcon is true
        if (bEffectIcon == false)
        {
            // Quest symbol requested, is it the same symbol?
            if (iQuestSymbol != iSymbol || this.pQuestSymbol == null)
            {
                // A symbol is spawned only when it differs from the current one or the current one
                // is gone.
                if (iSymbol != 0)
                {
                    // Delete normal icon
                    if (pEffectGameIcon != null)
                    {
                        UnityEngine.Object.DestroyImmediate(pEffectGameIcon);
                    }

                    // Delete old quest icon if different
                    if (pQuestSymbol != null)
                    {
                        UnityEngine.Object.DestroyImmediate(pQuestSymbol);
                    }

                    iQuestSymbol = iSymbol;
                    Vector3 vOffset = new Vector3(0, 0, 0);

                    // The root is chosen by the same rules as GameIconCoroutine, so the quest
                    // symbol sits where the icon would.
                    Transform pRoot = AvatarUtil.FindObjectByName(this.transform, "GameIcon");
                    Quaternion q = Quaternion.identity;
                    if (pRoot == null)
                    {
                        pRoot = AvatarUtil.FindObjectByName(this.transform, "Bip01 Head");
                        vOffset = new Vector3(-0.6f, 0, 0);
                    }

                    if (pRoot == null)
                    {
                        pRoot = this.transform;
                        q = Quaternion.Euler(90, 0, 0);
                        vOffset = new Vector3(0, fHeight * 0.9f, 0);
                    }

                    Vector3 pos = pRoot.position;
                    // iQuestSymbol is set before loading, so a second identical request while
                    // loading is caught by bLoadQuestSymbol.
                    StartCoroutine(LoadQuestSymbol(iQuestSymbol, pos, pRoot.rotation, pRoot, vOffset, q));

                }
            }
        }
    }

    /// <summary>
    /// Preloads, spawns and scales a particle effect, then optionally parents it; the effect object
    /// is not kept.
    /// </summary>
    IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot)
    {
        AssetBundleRequest pResult = EffectController.PreloadEffect(iNum);

        if (pResult != null)
        {
            while (!pResult.isDone)
            {
                yield return 0;
            }
        }

        // The spawned effect must carry an EffectEmitterController, since its scale is set through
        // it.
        GameObject pEffect = EffectController.InstantiateEffectPriority(iNum, pos, qR, 1, false);

        if (pEffect)
        {
            ((EffectEmitterController)pEffect.GetComponent(typeof(EffectEmitterController))).SetParticleScale(scale);
 
            if (pRoot)
            {
                pEffect.transform.parent = pRoot;
            }
        }
    }

    /// <summary>
    /// Same as LoadEffect, but stores the result in pSmartIdicator and raises bLoadIndicator while
    /// it runs.
    /// </summary>
    IEnumerator LoadSmartIndicator(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot)
    {
        bLoadIndicator = true;

        AssetBundleRequest pResult = EffectController.PreloadEffect(iNum);

        if (pResult != null)
        {
            while (!pResult.isDone)
            {
                yield return 0;
            }
        }
        
        pSmartIdicator = EffectController.InstantiateEffectPriority(iNum, pos, qR, 1, false);

        if (pSmartIdicator)
        {
            ((EffectEmitterController)pSmartIdicator.GetComponent(typeof(EffectEmitterController))).SetParticleScale(scale);
            if (pRoot)
            {
                pSmartIdicator.transform.parent = pRoot;
            }
        }

        Logger.Log("LoadSmartIndicator");
        bLoadIndicator = false;
    }

    /// <summary>
    /// Spawns the quest symbol and places it under the root with the local offset; bLoadQuestSymbol
    /// blocks SetQuestSymbol until it finishes.
    /// </summary>
    IEnumerator LoadQuestSymbol(int iNum, Vector3 pos, Quaternion qR, Transform pRoot, Vector3 localPos, Quaternion localR)
    {
        bLoadQuestSymbol = true;

        AssetBundleRequest pResult = EffectController.PreloadEffect(iNum);

        if (pResult != null)
        {
            while (!pResult.isDone)
            {
                yield return 0;
            }
        }

        // Uses priority 0, while the other effect loaders pass 1.
        pQuestSymbol = EffectController.InstantiateEffectPriority(iNum, pos, qR, 0, false);

        if (pQuestSymbol && pRoot)
        {
            pQuestSymbol.transform.parent = pRoot;
            pQuestSymbol.transform.localRotation = localR;
            pQuestSymbol.transform.localPosition = localPos;
        }


        Logger.Log("LoadQuestSymbol");
        bLoadQuestSymbol = false; 
    }

    /// <summary>
    /// Like LoadEffect, but it also sets a local rotation after parenting, so the effect is
    /// oriented relative to the root.
    /// </summary>
    IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot, Quaternion q)
    {
        AssetBundleRequest pResult = EffectController.PreloadEffect(iNum);

        if (pResult != null)
        {
            while (!pResult.isDone)
            {
                yield return 0;
            }
        }
        
        GameObject pEffect = EffectController.InstantiateEffectPriority(iNum, pos, qR, 1, false);

        if (pEffect)
        {
            ((EffectEmitterController)pEffect.GetComponent(typeof(EffectEmitterController))).SetParticleScale(scale);
            if (pRoot)
            {
                pEffect.transform.parent = pRoot;
            }
            // The local rotation is set even without a parent, where it acts as a world rotation.
            pEffect.transform.localRotation = q;
        }
    }

    /// <summary>
    /// Loads and plays a voice clip on this object's AudioSource, keeping the shared sound count
    /// balanced with UpdateInner.
    /// </summary>
    public IEnumerator PlayVO(string name)
    {
        Debug.Log("PlayVO " + name);

        AssetLoader.ResultHolder pResult = new AssetLoader.ResultHolder();

        yield return AssetLoader.RequestLoad(name, typeof(AudioClip), pResult);

        AudioClip pClip = pResult.result as AudioClip;

        if (pClip == null)
        {
            yield break;
        }

        if (this.gameObject == null)
        {
            yield break;	// npc 가 아직 리더링 완료가 되지 않았을 경우;
        }

        // A clip already playing is stopped and its count released before the new one starts.
        if (this.audio.isPlaying)
        {
            bVOPlay = false;
            this.audio.Stop();
            SoundUtil.DecSndCount(this.gameObject);
        }

        this.audio.playOnAwake = false;
        this.audio.clip = pClip;
        // A low rolloff keeps the voice audible over long distances.
        this.audio.rolloffFactor = 0.1f;
        this.audio.volume = cnOption.soundOption.GetVOVolume();
        bVOPlay = true;
        this.audio.Play();
        // Matched by the DecSndCount in UpdateInner or in the next PlayVO call.
        SoundUtil.IncSndCount(this.gameObject);
    }

    /// <summary>
    /// Slot 1 is the warhead index, slot 2 the bullet data, and slots 3 and up the hit targets.
    /// </summary>
    void ReceiveWarHeadHit(CnEvent myEvent)
    {
        int i = (int)myEvent[1];
        cnWarHeadContainer pContainer = this.GetComponent(typeof(cnWarHeadContainer)) as cnWarHeadContainer;

        sPCBullet pBullet = (sPCBullet)myEvent[2];
        Logger.LogWarning("ReceiveWarHeadHit: iID: " + pBullet.iID + " bCharged: " + pBullet.bCharged + " eAT: " + pBullet.eAT);

        int m_iTargetEffect;
        // Attack type 2 reads its effect from the skill table; any other type reads the item
        // table.
        if (pBullet.eAT == 2)
        {
            m_iTargetEffect = ((SkillElement)TableContainer.GetTableData(TableData.ITABLE_TYPE.SKILLTABLE, 0, pBullet.iID)).m_iTargetEffect;
        }
        else
        {
            m_iTargetEffect = ((ItemElement)TableContainer.GetTableData(TableData.ITABLE_TYPE.ITEMTABLE, 0, pBullet.iID)).m_iEffect1;
        }

        BulletElement iBullet = BulletContainer.GetTableData(m_iTargetEffect);

        // destroy warhead
        if (pContainer.pWarHead[i] != null)
        {
            // The success effect spawns at the warhead's pose before the warhead is destroyed.
            Transform bt = pContainer.pWarHead[i].transform;
            if (iBullet != null)
            {
                StartCoroutine(this.LoadEffect(iBullet.m_iSuccScript, bt.position, bt.rotation,
                     iBullet.m_fSuccModelScale, this.transform));
            }
            UnityEngine.Object.Destroy(pContainer.pWarHead[i]);
        }

        // Without bullet data no targets get damage or effects.
        if (iBullet == null)
            return;

        // Null targets are skipped; each remaining target gets a Damage message and a half-scale
        // effect one unit above it.
        for (int j = 3; j < myEvent.GetCount(); j++)
        {
            Transform pTarget = (Transform)myEvent[j];
            if (pTarget == null)
                continue;

            CnEvent _myevt = new CnEvent();

            // These writes fill _myevt, which is sent to the target.
            _myevt[0] = 0; // Hp
            _myevt[1] = 0; // UID
            _myevt[2] = this.transform; // Attacker

            // The target's Damage reads slot 0 as the hit type and slot 2 as the attacker, so this
            // NPC counts as the killer for dead motion.
            pTarget.SendMessage("Damage", _myevt);
            StartCoroutine(LoadEffect(iBullet.m_iSuccScript, pTarget.position + Vector3.up, pTarget.rotation, iBullet.m_fSuccModelScale * 0.5f, pTarget));
        }
    }

    /// <summary>
    /// Handles a skill wind-up: it faces the target, starts the mega-attack marker or ready motion,
    /// and shows the skill line.
    /// </summary>
    public void ReceiveSkillReady(CnEvent myEvent)
    {
        sP_FE2CL_NPC_SKILL_READY pSkillReady = (sP_FE2CL_NPC_SKILL_READY)myEvent[1];
        int iSkillID = pSkillReady.iSkillID;

        SkillElement iSkill = (SkillElement)TableContainer.GetTableData(TableData.ITABLE_TYPE.SKILLTABLE, 0, iSkillID);
        Vector3 pos = new Vector3(0, 0, 0);
        CoordUtil.ServerToClient(ref pSkillReady.iValue1, ref pSkillReady.iValue2, ref pSkillReady.iValue3, ref pos);

        // Effect target kinds 2 and 5 do not turn the NPC.
        if (iSkill.m_iEffectTarget != 2 && iSkill.m_iEffectTarget != 5)
        {
            Vector3 vDiff = pos - this.transform.position;
            if (vDiff.magnitude > 0)
            {
                vDiff.Normalize();
                // Example: a target straight along +x gives atan2 = π/2, so the yaw is 270 + 180 =
                // 450, which Euler treats as 90.
                float yaw = ((Mathf.Atan2(vDiff.x, vDiff.z) + Mathf.PI) * 180.0f / Mathf.PI) + 180.0f;

                SetAngle(yaw);
            }
        }

        if (this.pTable.m_iMegaType == iSkillID && iSkill.m_iSkillType != 23)
        {
            Logger.LogWarning("Mega Attack Object START");

            GameObject io = new GameObject("Mega Attack Object");
            MegaAttackMark ikillMark = io.AddComponent("MegaAttackMark") as MegaAttackMark;
            ikillMark.kTargetPos = pos;
            // Example: an effect area of 500 gives a marker scale of about 18.38.
            ikillMark.scale = iSkill.m_iEffectArea * 0.02f * 1.414f * 1.3f;
            ikillMark.fMaxTimer = 3.0f;

            SoundUtil.PlaySoundAtPoint("sound/MegaAttackSpell.wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
            // The bullet is made with this transform as both source and target.
            AvatarUtil.MakeBullet(transform, transform,
                iSkill.m_iEffect,
                0);
            this.anicontroller.MegaReadyMotion();

            Logger.LogWarning("Mega Attack Object spawned Scale "
	            + ikillMark.scale + " pos: " + ikillMark.gameObject.transform.position + " kTargetPos: " + ikillMark.kTargetPos);
        }
        else
        {
            this.anicontroller.SkillReadyMotion();
            Logger.LogWarning("mega attack else girdi?");
        }

        // The skill line comes from FindNpcSkillString; an ID that matches none of the table's
        // skills uses string 0.
        StringTableElement pSkillString = (StringTableElement)TableContainer.GetTableData(TableData.ITABLE_TYPE.STRINGTABLE, 1, FindNpcSkillString(iSkillID));
        PrintName pName = this.GetComponent(typeof(PrintName)) as PrintName;
        pName.SetChatBubble(pSkillString.m_strComment1, eChatbubbleType.Barker);
    }

    /// <summary>
    /// Matches the skill ID against the table's four skill slots in order and plays the first
    /// match's animation; the mega attack also plays a sound and an effect at the hit point.
    /// </summary>
    public void SkillHit(sP_FE2CL_NPC_SKILL_HIT hit)
    {
        if (this.pTable != null && this.anicontroller != null)
        {
            if (this.pTable.m_iMegaType == hit.iSkillID)
            {
                this.anicontroller.Skill(this.pTable.m_iMegaAni);

                Vector3 pos = new Vector3(0, 0, 0);
                CoordUtil.ServerToClient(ref hit.iValue1, ref hit.iValue2, ref hit.iValue3,
                    ref pos);

                SoundUtil.PlaySoundAtPoint("sound/MegaAttackMissile.wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
                // Effect 766 spawns at the hit position without a parent.
                StartCoroutine(LoadEffect(766, pos, Quaternion.identity, 0.6f, null));
            }
            else if (this.pTable.m_iActiveSkill1 == hit.iSkillID)
            {
                this.anicontroller.Skill(this.pTable.m_iActiveSkill1Ani);
            }
            else if (this.pTable.m_iActiveSkill2 == hit.iSkillID)
            {
                this.anicontroller.Skill(this.pTable.m_iActiveSkill2Ani);
            }
            else if (this.pTable.m_iSupportSkill == hit.iSkillID)
            {
                this.anicontroller.Skill(this.pTable.m_iSupportSkillAni);
            }
        }
    }

    /// <summary>
    /// Returns 0 when no skill slot matches or the table is missing.
    /// </summary>
    private int FindNpcSkillString(int iSkillID)
    {
        int st = 0;

        if (this.pTable != null)
        {
            if (this.pTable.m_iMegaType == iSkillID)
            {
                st = this.pTable.m_iMegaString;
            }
            else if (this.pTable.m_iActiveSkill1 == iSkillID)
            {
                st = this.pTable.m_iActiveSkill1String;
            }
            else if (this.pTable.m_iActiveSkill2 == iSkillID)
            {
                st = this.pTable.m_iActiveSkill2String;
            }
            else if (this.pTable.m_iSupportSkill == iSkillID)
            {
                st = this.pTable.m_iSupportSkillString;
            }
        }

        return st;
    }

    /// <summary>
    /// Starts the corruption wind-up: it marks the ready time, faces the target, plays the ready
    /// motion, and spawns the style's effect and sound.
    /// </summary>
    public void ReceiveCorruptionSkillReady(CnEvent myEvent)
    {
        bCorruptionReady = true;
        fCorruptTimer = Time.time;
        Logger.Log("Corruption skill ready!! " + Time.time);

        sP_FE2CL_NPC_SKILL_CORRUPTION_READY pSkillReady = (sP_FE2CL_NPC_SKILL_CORRUPTION_READY)myEvent[1];
        Vector3 pos = new Vector3(0, 0, 0);
        CoordUtil.ServerToClient(ref pSkillReady.iValue1, ref pSkillReady.iValue2, ref pSkillReady.iValue3, ref pos);

        Vector3 vDiff = pos - this.transform.position;
        vDiff.y = 0;
        // Sets kRotation directly, so UpdateInner starts easing from this facing toward
        // targetRotation.
        kRotation = Quaternion.LookRotation(vDiff);

        if (this.anicontroller)
        {
            this.anicontroller.CorrupReadyMotion();
        }

        // A "center" node gets a 90-degree local x rotation; without it the effect goes on the NPC
        // root unrotated.
        Transform tr = AvatarUtil.FindObjectByName(transform, "center");
        Quaternion q = Quaternion.identity;
        if (tr == null)
            tr = transform;
        else q = Quaternion.Euler(90, 0, 0);

        // Example: style 1 spawns effect 531.
        StartCoroutine(LoadEffect(iNpcCorruptionSkillReadyEffect1 + pSkillReady.iStyle, tr.position, tr.rotation, fRadius * 2.0f, tr, q));

        if (pSkillReady.iStyle == 0)
        {
            SoundUtil.PlaySoundAtPoint("sound/CorruptionAtypeCasting.wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
        }
        else if (pSkillReady.iStyle == 1)
        {
            SoundUtil.PlaySoundAtPoint("sound/CorruptionBtypeCasting.wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
        }
        else if (pSkillReady.iStyle == 2)
        {
            SoundUtil.PlaySoundAtPoint("sound/CorruptionCtypeCasting.wav", this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
        }

        if (this.pTable != null)
        {
            // Boss
            if (this.pTable.m_iSound == 2)
            {
                // Table sound value 2 adds the second ready effect.
                StartCoroutine(LoadEffect(iNpcCorruptionSkillReadyEffect2, tr.position, tr.rotation, fRadius * 2.0f, tr, q));
            }

            // The corruption line goes into a bark-style chat bubble.
            StringTableElement corrSkillString = (StringTableElement)TableContainer.GetTableData(TableData.ITABLE_TYPE.STRINGTABLE, 1, this.pTable.m_iCorruptionString);
            PrintName pName = this.GetComponent(typeof(PrintName)) as PrintName;
            pName.SetChatBubble(corrSkillString.m_strComment1, eChatbubbleType.Barker);
        }
    }

    /// <summary>
    /// Clears the ready flag and faces the hit point before the corruption attack motion.
    /// </summary>
    public void ReceiveCorruptionSkillHit(CnEvent myEvent)
    {
        bCorruptionReady = false;
        Logger.Log("Corruption skill hit!! " + Time.time);

        sP_FE2CL_NPC_SKILL_CORRUPTION_HIT pSkillHit = (sP_FE2CL_NPC_SKILL_CORRUPTION_HIT)myEvent[1];
        Vector3 pos = new Vector3(0, 0, 0);
        CoordUtil.ServerToClient(ref pSkillHit.iValue1, ref pSkillHit.iValue2, ref pSkillHit.iValue3, ref pos);

        Vector3 vDiff = pos - this.transform.position;
        vDiff.y = 0;
        // Like the ready handler, it changes kRotation only.
        kRotation = Quaternion.LookRotation(vDiff);

        NpcAnimation anim_controller = this.GetComponent(typeof(NpcAnimation)) as NpcAnimation;
        if (anim_controller)
        {
            anim_controller.CorruptAttackMotion();
        }
    }

    /// <summary>
    /// The animation and sound play only when not "none"; the effect always spawns at "center" or
    /// at the root.
    /// </summary>
    public void DoEffectOnSelf(int iEffect, string sSFX, string sAnimation)
    {
        if (sAnimation != "none" && this.anicontroller)
        {
            this.anicontroller.PlayCustomAnimation(sAnimation);
        }

        Transform tr = AvatarUtil.FindObjectByName(transform, "center");
        Quaternion q = Quaternion.identity;

        if (tr == null)
            tr = transform;
        else q = Quaternion.Euler(90, 0, 0);

        StartCoroutine(LoadEffect(iEffect, tr.position, tr.rotation, fRadius * 2.0f, tr, q));
        if (sSFX != "none")
        {
            SoundUtil.PlaySoundAtPoint(sSFX, this.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
        }
    }

    /// <summary>
    /// Lets a server event rerun the icon selection.
    /// </summary>
    private void ReceiveMakeGameIcon(CnEvent eve)
    {
        MakeGameIcon();
    }

    /// <summary>
    /// The order sets the delegate table indices, and ElementFuncNumber values must follow it; Max
    /// only sizes the array.
    /// </summary>
    public enum FuncType
    {
        Move,
        Damage,
        Attack,
        AttackResult,
        WarHeadHit,
        SkillReady,
        CorruptionReady,
        CorruptionHit,
        MakeGameIcon,
        Max,
    }

    /// <summary>
    /// Signature shared by every event handler in the dispatch table.
    /// </summary>
    public delegate void ManagerFunc(CnEvent myEvent);
}
