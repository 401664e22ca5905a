/*
 * Drives a legacy Unity Animation component on a separate model transform for one NPC, tracking a
 * base ("low") animation mode and an overlay ("high") mode as integer eAniMode values. SetModel
 * wires everything up: it reads the NPC's table row for special stand clips, hands EndAnimation
 * and IsStand to the model's AnimationEventHandler, sets layers and wrap modes from clip names,
 * applies walk and run speeds and starts a stand or resumes an emote. The public motion methods
 * cross-fade a clip and record the new mode, and most of them refuse to act once the mode is
 * Death. EndAnimation picks the next clip from the current mode when a clip ends, and
 * SetAnimEvent/SetAnimEvents add the "end" events at 95% of clip length. Update acts as a watchdog
 * that forces stand1 when no end event arrives for 5 seconds, and temporary animations run through
 * a coroutine guarded by PlayingCustomLoop.
 */
using System.Linq;
using Helpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcAnimation : MonoBehaviour
{
    /// <summary>
    /// Values are stored as plain ints in iCurrentLowMode and iCurrentHighMode, so None is 0;
    /// ForceStandMotion relies on that when it assigns 0 directly.
    /// </summary>
    private enum eAniMode
    {
        None,
        Stand,
        Ready,
        Run,
        Melee,
        AttackReady,
        Range,
        Dodge,
        Death,
        Wound,
        CorrupAttack,
        Corrup_Ready,
        Mega_Ready,
        Skill_Ready,
        Skill0,
        Skill1,
        Skill2,
        Skill3,
        ///临时动画（动作表情）
        Emote,
        Max
    }

    // 当前是否有临时动画在播放（且是无限循环）
    public bool PlayingCustomLoop = false;

    /// <summary>
    /// Set by EndAnimation and cleared by Update at the end of each 5-second window; if it is still
    /// false when a window closes, Update forces stand1.
    /// </summary>
    private bool hasReachedEndEvent = false;
    /// <summary>
    /// Seconds elapsed in the current watchdog window; it only advances on frames where the model
    /// and its Animation exist.
    /// </summary>
    private float endEventCheckTimer = 0f;
    /// <summary>
    /// Every clip lookup and playback call targets this transform's Animation component; most
    /// methods return early or do nothing while it is null.
    /// </summary>
    public Transform Model = null;
    /// <summary>
    /// Default cross-fade length for the ready, skill and corrupt motions; the stand clips use 0.3
    /// and the temporary-animation path uses its own value.
    /// </summary>
    float fadeTime = 0.2f;

    /// <summary>
    /// Base-body mode. Death is sticky for ForceAnimation, MoveMotion, the ready motions and
    /// others, but methods that assign the mode directly (ForceStandMotion, AttackReady,
    /// SetEventAni, the temporary-animation path) can leave it.
    /// </summary>
    int iCurrentLowMode = 0;
    /// <summary>
    /// Overlay mode, set to Wound or Melee when an additive clip is played and reset to None when
    /// that clip's end event reaches EndAnimation.
    /// </summary>
    int iCurrentHighMode = 0;
    bool bUpperAnimation = false;
    /// <summary>
    /// True while a "ready" pose is held; StandMotion does nothing while it is set, and every
    /// PlayCrossFade clears it, so callers set it only after cross-fading.
    /// </summary>
    bool bReady = false;
    /// <summary>
    /// Last movement choice from MoveMotion; StandMotion uses it so that an NPC stopping from a run
    /// (false) drops into the ready pose instead of a stand clip.
    /// </summary>
    bool bOldWalk = true;
    /// <summary>
    /// Name of the current base clip; EndAnimation compares the ended clip against it, and the
    /// stand selectors use it to avoid repeating the same clip.
    /// </summary>
    string CurLowAniName = null;
    string CurHighAniName = null;
    bool bHNpc = false;
    /// <summary>
    /// Mesh id taken from the NPC table row; 0 means SetHNpcStandMotion falls back to the generic
    /// stand1–stand4 clips.
    /// </summary>
    int iHNpcStand = 0;
    MeshNameElement HNpcStandTable = null;
    /// <summary>
    /// State of the clip most recently started through PlayCrossFade; StandMotion and
    /// SetStandMotion check its name for run, walk or death. Clips started with PlayAnimation do
    /// not update it.
    /// </summary>
    AnimationState mainAniState = null;
    NpcMoveController movecontrol = null;

    /// <summary>
    /// Records the target state before fading so later checks see the requested clip. It clears
    /// bReady even when there is no model.
    /// </summary>
    void PlayCrossFade(string aniName)
    {
        if (Model)
        {
            mainAniState = Model.animation[aniName];
            Model.animation.CrossFade(aniName);
        }
        bReady = false;
    }
    void PlayCrossFade(string aniName, float fadeTime)
    {
        if (Model)
        {
            mainAniState = Model.animation[aniName];
            Model.animation.CrossFade(aniName, fadeTime);
        }
        bReady = false;
    }
    /// <summary>
    /// Thin wrapper over Animation.CrossFadeQueued that only acts when a model is set.
    /// </summary>
    void CrossFadeQueued(string AniName, float fadeLength, QueueMode mode)
    {
        if (Model)
        {
            Model.animation.CrossFadeQueued(AniName, fadeLength, mode);
        }
    }
    /// <summary>
    /// Starts a clip at once without fading. It leaves mainAniState and bReady untouched, which is
    /// why the overlay clips (wound, melee) use it and the base-mode tracking is not disturbed.
    /// </summary>
    void PlayAnimation(string aniName)
    {
        if (Model)
        {
            Model.animation.Play(aniName);
        }
    }
    /// <summary>
    /// Freezes the current base clip by setting its speed to 0, looked up through CurLowAniName.
    /// </summary>
    void Pause()
    {
        if (Model)
        {
            Model.animation[CurLowAniName].speed = 0.0f;
        }
    }
    /// <summary>
    /// Classifies every clip by substring in its name, and the first match wins. For example,
    /// "melee1" becomes additive Once on layer 102, while "upper_melee" only gets layer 100 and
    /// keeps its wrap mode. Wound sits on layer 104 above melee on 102, so a hit overrides an
    /// attack swing. Names matching nothing loop.
    /// </summary>
    public void MakeUperLayer()
    {
        if (Model == null)
        {
            return;
        }

        foreach (AnimationState state in Model.animation)
        {
            if (state.name.IndexOf("upper", 0) >= 0)
            {
                state.layer = 100;
            }
            else if (state.name.IndexOf("event") >= 0)
            {
                state.wrapMode = WrapMode.Loop;
            }
            else if (state.name.IndexOf("melee", 0) >= 0)
            {
                state.blendMode = AnimationBlendMode.Additive;
                state.layer = 102;
                state.weight = 1.0f;
                state.wrapMode = WrapMode.Once;
            }
            else if (state.name.IndexOf("wound", 0) >= 0)
            {
                state.blendMode = AnimationBlendMode.Additive;
                state.layer = 104;
                state.weight = 1.0f;
                state.wrapMode = WrapMode.Once;
            }
            else if (state.name.IndexOf("death", 0) >= 0)
            {
                state.wrapMode = WrapMode.Once;
            }
            else if (state.name.IndexOf("height", 0) >= 0 || state.name.IndexOf("shape", 0) >= 0)
            {
                state.wrapMode = WrapMode.Once;
            }
            else if (state.name.IndexOf("in_make_out", 0) >= 0)
            {
                state.wrapMode = WrapMode.Once;
            }
            else
            {
                state.wrapMode = WrapMode.Loop;
            }
        }
    }
    /// <summary>
    /// tr must not be null because its gameObject is read right away. Call this before the motion
    /// methods, since it sets the layers, speeds and event callbacks they depend on.
    /// </summary>
    public void SetModel(Transform tr)
    {
        Model = tr;

        GameObject go = tr.gameObject;

        Status status = GetComponent(typeof(Status)) as Status;
        if (status)
        {
            // Looks up the NPC row by the Status component's iTableID; a nonzero m_iHNpc marks the
            // NPC as using the HNpc stand table, whose row is fetched by m_iMesh.
            NpcTableScript table = (NpcTableScript)TableContainer.GetTable(10);
            NpcTableElement ele = (NpcTableElement)table.GetAt(0, status.iTableID);
            if (ele.m_iHNpc != 0)       // hnpc
                bHNpc = true;

            if (bHNpc)
            {
                iHNpcStand = ele.m_iMesh;
                if (iHNpcStand > 0)
                    HNpcStandTable = (MeshNameElement)table.GetAt(2, iHNpcStand);

                if (HNpcStandTable == null)
                {
                    Logger.Log("hnpc " + iHNpcStand.ToString() + " " + ele.m_iHNpc.ToString());
                }
                else
                {
                    Logger.Log("hnpc not null " + iHNpcStand.ToString() + " " + ele.m_iHNpc.ToString());
                }
            }
        }

        // Reuses an existing handler on the model or adds one; in both branches the handler gets
        // EndAnimation as its end callback and IsStand as its stand query.
        AnimationEventHandler handler = go.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
        if (handler != null)
        {
            handler.pEndAnimation = EndAnimation;
            handler.pIsStand = IsStand;
        }
        else
        {
            handler = go.AddComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
            handler.pEndAnimation = EndAnimation;
            handler.pIsStand = IsStand;
        }

        // Layers and wrap modes must be set before the first clip plays below, so that melee and
        // wound are additive and stand clips loop.
        MakeUperLayer();

        movecontrol = GetComponent(typeof(NpcMoveController)) as NpcMoveController;

        // Only states named exactly "walk" and "run" get their speed from the move controller's
        // table; other clips keep their own speed.
        if (movecontrol)
        {
            foreach (AnimationState state in Model.animation)
            {
                if (state.name == "walk")
                {
                    state.speed = movecontrol.pTable.m_fWalkAnimationSpeed;
                }
                else if (state.name == "run")
                {
                    state.speed = movecontrol.pTable.m_fRunAnimationSpeed;
                }
            }
        }

        // When the model is swapped during an emote, the same clip is replayed on the new model as
        // a blended layer-1 animation. The death test here reads this component's own name.
        if (iCurrentLowMode == (int)eAniMode.Emote)
        {
            Model.animation[CurLowAniName].blendMode = AnimationBlendMode.Blend;
            Model.animation[CurLowAniName].layer = 1;
            if (name.IndexOf("death", 0) >= 0)
            {
                Model.animation[CurLowAniName].wrapMode = WrapMode.Once;
            }
            else
            {
                Model.animation[CurLowAniName].wrapMode = WrapMode.Loop;
            }
            PlayAnimation(CurLowAniName);
        }
        else
        {
            StandMotion();
        }
    }
    /// <summary>
    /// Plays a named clip as an emote on layer 1, looping unless the clip name contains "death".
    /// Calls made after death are ignored. Because the mode becomes Emote, StandMotion and
    /// MoveMotion leave the clip alone until something resets the mode.
    /// </summary>
    public void ForceAnimation(string name)
    {
        if (iCurrentLowMode == (int)eAniMode.Death)
        {
            return;
        }
        iCurrentLowMode = (int)eAniMode.Emote;
        CurLowAniName = name;
        if (Model)
        {
            Model.animation[name].blendMode = AnimationBlendMode.Blend;
            Model.animation[name].layer = 1;
            if (name.IndexOf("death", 0) >= 0)
            {
                Model.animation[name].wrapMode = WrapMode.Once;
            }
            else
            {
                Model.animation[name].wrapMode = WrapMode.Loop;
            }
        }
        PlayCrossFade(CurLowAniName);
    }
    /// <summary>
    /// Same as ForceAnimation but with Once wrap. While the mode is still Emote, an end event
    /// reaching EndAnimation plays the clip again there.
    /// </summary>
    public void ForceAnimationOnce(string name)
    {
        if (iCurrentLowMode == (int)eAniMode.Death)
        {
            return;
        }
        iCurrentLowMode = (int)eAniMode.Emote;
        CurLowAniName = name;
        if (Model)
        {
            Model.animation[name].blendMode = AnimationBlendMode.Blend;
            Model.animation[name].layer = 1;
            if (name.IndexOf("death", 0) >= 0)
            {
                Model.animation[name].wrapMode = WrapMode.Once;
            }
            else
            {
                Model.animation[name].wrapMode = WrapMode.Once;
            }
        }
        PlayCrossFade(CurLowAniName);
    }
    bool bMuteFlag = false;
    /// <summary>
    /// While the flag is set, IsStand reports true regardless of the NPC's real state.
    /// </summary>
    void SetMute(bool bFlag)
    {
        bMuteFlag = bFlag;
    }
    /// <summary>
    /// Example: an NPC in Stand with no overlay, outside a tutorial event, 12 units from the audio
    /// listener returns true, while the same NPC at 8 units returns false.
    /// </summary>
    bool IsStand()
    {
        if (bMuteFlag == false)
        {
            if (cntutorialscript.IsEvent() == false)
            {
                if (iCurrentHighMode == 0 || iCurrentLowMode == iCurrentHighMode)
                {
                    if (iCurrentLowMode == (int)eAniMode.Stand &&
                       Vector3.Distance(SoundUtil.GListenerPosition(), transform.position) > 10f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return true;
    }



    /// <summary>
    /// Uses "readyspell" when the model has it; otherwise it falls back to the plain "ready" pose,
    /// which also sets bReady after the cross-fade so StandMotion won't interrupt it.
    /// </summary>
    public void SkillReadyMotion()
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            if (Model == null)
            {
                return;
            }
            if (Model.animation["readyspell"] != null)
            {
                CurLowAniName = "readyspell";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)eAniMode.Skill_Ready;
            }
            else
            {
                CurLowAniName = "ready";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)eAniMode.Ready;
                bReady = true;
            }
        }
    }
    /// <summary>
    /// Maps index 0 to skill0, 1 to skill1, 2 to skill2 and 3 to skill3; any other index, or a dead
    /// NPC, changes nothing. The individual motion methods below do not check for death themselves.
    /// </summary>
    public void Skill(int iAni)
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            switch (iAni)
            {
                case 0:
                    MegaAttackMotion();
                    break;
                case 1:
                    Skill1Motion();
                    break;
                case 2:
                    Skill2Motion();
                    break;
                case 3:
                    SupportSkillMotion();
                    break;
            }
        }
    }
    /// <summary>
    /// When this clip's end event reaches EndAnimation, the Skill1 mode falls to the default branch
    /// there and a random stand is chosen; the same goes for skill0, skill2 and skill3.
    /// </summary>
    public void Skill1Motion()
    {
        CurLowAniName = "skill1";
        PlayCrossFade(CurLowAniName, fadeTime);
        iCurrentLowMode = (int)eAniMode.Skill1;
    }
    public void Skill2Motion()
    {
        CurLowAniName = "skill2";
        PlayCrossFade(CurLowAniName, fadeTime);
        iCurrentLowMode = (int)eAniMode.Skill2;
    }
    public void MegaAttackMotion()
    {
        CurLowAniName = "skill0";
        PlayCrossFade(CurLowAniName, fadeTime);
        iCurrentLowMode = (int)eAniMode.Skill0;
    }
    public void SupportSkillMotion()
    {
        CurLowAniName = "skill3";
        PlayCrossFade(CurLowAniName, fadeTime);
        iCurrentLowMode = (int)eAniMode.Skill3;
    }
    /// <summary>
    /// Has no death check. bReady is set after PlayCrossFade because PlayCrossFade clears it.
    /// EndAnimation calls this again whenever the ready clip ends in AttackReady mode, which keeps
    /// the pose repeating.
    /// </summary>
    public void AttackReady()
    {
        bStandAttack = false;
        CurLowAniName = "ready";
        PlayCrossFade(CurLowAniName, fadeTime);
        iCurrentLowMode = (int)eAniMode.AttackReady;
        bReady = true;
    }
    /// <summary>
    /// Same fallback pattern as SkillReadyMotion, but with the "megatak_readyspell" clip.
    /// </summary>
    public void MegaReadyMotion()
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            if (Model == null)
            {
                return;
            }
            if (Model.animation["megatak_readyspell"] != null)
            {
                CurLowAniName = "megatak_readyspell";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)eAniMode.Mega_Ready;
            }
            else
            {
                CurLowAniName = "ready";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)eAniMode.Ready;
                bReady = true;
            }
        }
    }
    /// <summary>
    /// Same fallback pattern as SkillReadyMotion, but with the "corruptak_readyspell" clip.
    /// </summary>
    public void CorrupReadyMotion()
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            if (Model == null)
            {
                return;
            }
            if (Model.animation["corruptak_readyspell"] != null)
            {
                CurLowAniName = "corruptak_readyspell";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)(int)eAniMode.Corrup_Ready;
            }
            else
            {
                CurLowAniName = "ready";
                PlayCrossFade(CurLowAniName, fadeTime);
                iCurrentLowMode = (int)eAniMode.Ready;
                bReady = true;
            }
        }
    }
    /// <summary>
    /// Plays any named clip but records the Corrup_Ready mode, so EndAnimation replays it each time
    /// its end event arrives instead of returning to a stand.
    /// </summary>
    public void PlayCustomAnimation(string sAnimation)
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            if (Model == null)
            {
                return;
            }
            CurLowAniName = sAnimation;
            PlayCrossFade(CurLowAniName, fadeTime);
            iCurrentLowMode = (int)(int)eAniMode.Corrup_Ready;
        }
    }
    /// <summary>
    /// The CorrupAttack mode falls to EndAnimation's default branch, so after the clip ends a
    /// random stand is picked.
    /// </summary>
    public void CorruptAttackMotion()
    {
        if (iCurrentLowMode != (int)eAniMode.Death)
        {
            CurLowAniName = "corruptak";
            PlayCrossFade(CurLowAniName, fadeTime);
            iCurrentLowMode = (int)eAniMode.CorrupAttack;
        }
    }
    /// <summary>
    /// Movement is only started from Stand, Ready, AttackReady or None. Skills, emotes and death
    /// are never interrupted by walking.
    /// </summary>
    public void MoveMotion(bool bWalk)
    {
        if (Model == null)
            return;

        if (iCurrentLowMode == (int)eAniMode.Stand ||
           iCurrentLowMode == (int)eAniMode.Ready ||
           iCurrentLowMode == (int)eAniMode.AttackReady ||
           iCurrentLowMode == (int)eAniMode.None)
        {
            if (iCurrentLowMode != (int)eAniMode.Death)
            {
                if (iCurrentLowMode != (int)eAniMode.Emote)
                {
                    // A squared distance of 5625 is 75 units. Example: a player 80 units away
                    // gives 6400, so nothing changes and the current mode is kept.
                    if (DistanceHelper.GetSqrMagnitude(UserContainer.GetPlayer(), transform) > 5625)
                    {
                        return;
                    }
                    if (bWalk)
                        CurLowAniName = "walk";
                    else
                        CurLowAniName = "run";

                    bOldWalk = bWalk;

                    if (Model != null)
                    {
                        if (Model.animation[CurLowAniName] != null)
                        {
                            PlayCrossFade(CurLowAniName);
                        }
                        // The mode becomes Run even when the walk or run clip is missing, so
                        // StandMotion will still treat a later stop as leaving movement.
                        iCurrentLowMode = (int)eAniMode.Run;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resetting the mode to None (0) satisfies StandMotion's None test, so a stand is chosen
    /// whatever clip was last cross-faded. It also lifts Death, though a held ready pose (bReady)
    /// still blocks it.
    /// </summary>
    public void ForceStandMotion()
    {
        iCurrentLowMode = 0;
        StandMotion();
    }
    /// <summary>
    /// Only acts when coming out of movement (the last cross-faded clip was run or walk), when no
    /// clip was tracked yet, or when the mode is None; emotes and death are left alone.
    /// </summary>
    public void StandMotion()
    {
        if (Model && bReady == false)
        {
            if (mainAniState == null ||
                mainAniState.name.IndexOf("run") >= 0 ||
                mainAniState.name.IndexOf("walk") >= 0 ||
                iCurrentLowMode == (int)eAniMode.None)
            {
                if (iCurrentLowMode != (int)eAniMode.Death &&
                    iCurrentLowMode != (int)eAniMode.Emote)
                {
                    if (bOldWalk == false)
                    {
                        AttackReady();
                    }
                    else
                    {
                        SetStandMotion();
                        iCurrentLowMode = (int)eAniMode.Stand;
                    }
                }
            }
        }
    }


    //
    // Replace animation using standslotname to newclip by newAnimName
    //
    public void ReplaceHNpcStandClip(string standSlotName, string newAnimName)
    {
        // The slot name keeps its clip-lookup role, so later Play or CrossFade calls on
        // standSlotName pick up the new clip.
        if (Model == null)
        {
            Logger.LogError("[HNPC] ReplaceHNpcStandClip failed: Model is null.");
            return;
        }
        
        if (string.IsNullOrEmpty(standSlotName) || string.IsNullOrEmpty(newAnimName))
        {
            Logger.LogError("[HNPC] Invalid arguments — standSlotName or newAnimName is empty.");
            return;
        }
        
        var anim = Model.animation;
        if (anim == null)
        {
            Logger.LogError("[HNPC] Animation component missing on model.");
            return;
        }
        
        // Construct newAniClipPath
        string newAniClipPath = $"FFRAvatar/Animations/{newAnimName}.fbx";
        
        // The clip is expected to be registered under newAnimName by this loader; the check below
        // is the only sign of whether it succeeded.
        AvatarAnimationChanger.ApplyRigAnimations(Model.gameObject, newAnimName, newAnimName, newAniClipPath);
    
        if (anim[newAnimName] == null)
        {
            Logger.LogError($"[HNPC] Failed to load '{newAnimName}' into animation set.");
            return;
        }
        
        if (anim[standSlotName] != null)
        {
            Logger.LogWarning($"[HNPC] Replacing '{standSlotName}' clip with '{newAnimName}'");
            anim.RemoveClip(standSlotName);
        }
        
        // The clip is re-added under the slot name; the state added under newAnimName by the
        // loader stays in place as well.
        AnimationClip newClip = anim[newAnimName].clip;
        anim.AddClip(newClip, standSlotName);

        Logger.Log($"[HNPC] Stand animation slot '{standSlotName}' now uses clip '{newAnimName}'");
    }

    /// <summary>
    /// Returns false when the NPC has no HNpc stand data, which tells SetStandMotion to use the
    /// generic stand clips. Otherwise it returns true even if no clip ended up playing.
    /// </summary>
    bool SetHNpcStandMotion(int iRandom)
    {
        if (iHNpcStand == 0)
            return false;
        if (HNpcStandTable == null)
            return false;
        // iRandom is 0–99: values 0–33 take the first string, 34–66 the second and 67–99 the
        // third. The second and third fall back to the first if they match the clip already
        // playing, so the same idle is not repeated.
        if (iRandom < 34)
            name = HNpcStandTable.m_pstrMMeshModelString;
        else if (iRandom < 67)
        {
            name = HNpcStandTable.m_pstrMTextureString;
            if (name.Equals(CurLowAniName))
                name = HNpcStandTable.m_pstrMMeshModelString;
        }
        else
        {
            name = HNpcStandTable.m_pstrMTextureString2;
            if (name.Equals(CurLowAniName))
                name = HNpcStandTable.m_pstrMMeshModelString;
        }
        CurLowAniName = name;
        // A name missing from the model falls back to stand1; if stand1 is missing too, no clip is
        // played.
        if (Model.animation[CurLowAniName] == null)
        {
            CurLowAniName = "stand1";
        }

        if (Model.animation != null)
        {
            if (Model.animation[CurLowAniName])
                PlayCrossFade(CurLowAniName, 0.3f);
        }
        return true;
    }

    void SetStandMotion()
    {
        if (Model)
        {
            // Skipped while dead, or while the last cross-faded clip was a death clip.
            if (iCurrentLowMode != (int)eAniMode.Death &&
                (mainAniState == null ||
                mainAniState.name.IndexOf("death") < 0))
            {
                // Generic weights for 0–99 are: 0–39 stand1 (40%), 40–69 stand2 (30%), 70–89
                // stand3 (20%), 90–99 stand4 (10%). Picking stand2–4 again while it is already
                // playing yields stand1 instead.
                int iRandom = UnityEngine.Random.Range(0, 100);
                if (!SetHNpcStandMotion(iRandom))
                {
                    string standName;
                    if (iRandom < 40)
                    {
                        standName = "stand1";
                    }
                    else if (iRandom < 70)
                    {
                        standName = "stand2";
                        if (standName.Equals(CurLowAniName))
                        {
                            standName = "stand1";
                        }
                    }
                    else if (iRandom < 90)
                    {
                        standName = "stand3";
                        if (standName.Equals(CurLowAniName))
                        {
                            standName = "stand1";
                        }
                    }
                    else
                    {
                        standName = "stand4";
                        if (standName.Equals(CurLowAniName))
                        {
                            standName = "stand1";
                        }
                    }
                    CurLowAniName = standName;
                    if (Model.animation[CurLowAniName] == null)
                    {
                        CurLowAniName = "stand1";
                    }
                    // For NPCs whose team is not 1, and only when stand4 really exists (the
                    // fallback above already ran), an effect is placed on the ground ahead.
                    // Example with fRadius 0.5 and fHeight 2: the ray starts 1.5 units forward and
                    // 4 up, and is cast 14 units down.
                    if (movecontrol && movecontrol.pTable != null)
                        if (movecontrol.pTable.m_iTeam != 1)
                            if (CurLowAniName == "stand4")
                            {
                                Vector3 pos = transform.position + transform.forward * (movecontrol.fRadius * 3) + Vector3.up * movecontrol.fHeight * 2;
                                // The mask keeps every layer except 8, 9, 10 and 14, so those
                                // layers never supply the ground point.
                                int masking = ~(1 << 8) & ~(1 << 9) & ~(1 << 10) & ~(1 << 14);

                                RaycastHit hit;
                                if (Physics.Raycast(pos, Vector3.down, out hit, movecontrol.fHeight * 2 + 10, masking))
                                {
                                    pos.y = hit.point.y;
                                    AvatarUtil.MakeBullet(transform, pos, 154, 2, 1);
                                }
                            }
                    if (Model.animation != null)
                    {
                        if (Model.animation[CurLowAniName])
                            PlayCrossFade(CurLowAniName, 0.3f);
                    }
                }
                // Runs for both the HNpc and the generic branch, so the mode is Stand even if no
                // clip could be played.
                iCurrentLowMode = (int)eAniMode.Stand;
            }
        }
    }
    /// <summary>
    /// Set by AttackMotion, cleared by AttackReady and by the melee branch of EndAnimation.
    /// </summary>
    public bool bStandAttack = false;
    /// <summary>
    /// Plays "wound" as an overlay with PlayAnimation, so the base clip and mode keep running
    /// beneath it. The Wound overlay mode is recorded even if the clip is missing.
    /// </summary>
    public void DamageMotion()
    {
        if (Model && iCurrentLowMode != (int)eAniMode.Death)
        {
            if (DistanceHelper.GetSqrMagnitude(UserContainer.GetPlayer(), transform) > 5625)
            {
                return;
            }
            iCurrentHighMode = (int)eAniMode.Wound;
            if (Model.animation["wound"] != null)
            {
                CurHighAniName = "wound";
                PlayAnimation(CurHighAniName);
            }
        }
    }
    /// <summary>
    /// Beyond 75 units the NPC is marked dead, but the death clip is not played.
    /// </summary>
    public void DeadMotion()
    {
        if (Model && iCurrentLowMode != (int)eAniMode.Death)
        {
            // Mode and clip name are set before the distance check, which is why distant NPCs are
            // still marked dead and blocked from further motions.
            iCurrentLowMode = (int)eAniMode.Death;
            CurLowAniName = "death";
            if (DistanceHelper.GetSqrMagnitude(UserContainer.GetPlayer(), transform) > 5625)
            {
                return;
            }
            PlayCrossFade("death");

            // The wound overlay uses PlayAnimation, so mainAniState still points at the death
            // clip, which SetStandMotion checks before choosing a stand.
            iCurrentHighMode = (int)eAniMode.Wound;
            if (Model.animation["wound"] != null)
            {
                CurHighAniName = "wound";
                PlayAnimation(CurHighAniName);
            }
        }
    }
    public void AttackMotion()
    {
        if (Model && iCurrentLowMode != (int)eAniMode.Death)
        {
            if (DistanceHelper.GetSqrMagnitude(UserContainer.GetPlayer(), transform) > 5625)
            {
                return;
            }
            // The integer Random.Range excludes its upper bound, so this yields 1 or 2; "melee2"
            // falls back to "melee1" when the model lacks it.
            int iRandom = UnityEngine.Random.Range(1, 3);
            Logger.Log("AttackMotion");
            CurHighAniName = "melee" + iRandom.ToString();
            if (Model.animation[CurHighAniName] == null)
            {
                CurHighAniName = "melee1";
            }
            // Melee is an additive overlay on layer 102, set by MakeUperLayer. When its end event
            // reaches EndAnimation, the CurHighAniName match there sends the NPC into AttackReady.
            PlayAnimation(CurHighAniName);
            iCurrentHighMode = (int)eAniMode.Melee;
            if (bStandAttack == false)
            {
                bStandAttack = true;
            }
        }
    }
    void Start()
    {
    }
    /// <summary>
    /// Has no death check. The Emote mode makes EndAnimation replay the clip when it ends and keeps
    /// StandMotion and MoveMotion away from it.
    /// </summary>
    public void SetEventAni(string name)
    {
        iCurrentLowMode = (int)eAniMode.Emote;
        CurLowAniName = name;
        PlayCrossFade(name, 0.2f);
    }
    /// <summary>
    /// Recording Stand instead of Emote lets EndAnimation's default branch pick a random stand once
    /// this clip ends.
    /// </summary>
    public void SetEventAni2(string name)
    {
        iCurrentLowMode = (int)eAniMode.Stand;
        CurLowAniName = name;
        PlayCrossFade(name, 0.2f);
    }
    void EndAnimation(AnimationEvent aniEvent)
    {
        // Marks activity for the Update watchdog on every end event, whether or not the clip
        // matches the tracked names.
        hasReachedEndEvent = true;
        // Only the first space-separated token of the state name is compared; for example, a state
        // named "melee1 x" matches a CurHighAniName of "melee1".
        string[] anim_names = aniEvent.animationState.name.Split(' ');
        if (anim_names[0].Equals(CurLowAniName))
        {
            // Death stops the chain, the ready modes repeat through AttackReady, and Run, the
            // ready-spell modes and Emote replay the same clip immediately. Every other mode
            // (Stand, Ready, skills, CorrupAttack) picks a new random stand.
            switch (iCurrentLowMode)
            {
                case (int)eAniMode.Death:
                    break;
                case (int)eAniMode.Melee:
                    bStandAttack = false;
                    if (iCurrentLowMode != (int)eAniMode.Death)
                        AttackReady();
                    break;
                case (int)eAniMode.AttackReady:
                    AttackReady();
                    break;
                case (int)eAniMode.Run:
                case (int)eAniMode.Corrup_Ready:
                case (int)eAniMode.Mega_Ready:
                case (int)eAniMode.Skill_Ready:
                case (int)eAniMode.Emote:
                    if (iCurrentLowMode != (int)eAniMode.Death)
                    {
                        if (!CurLowAniName.Equals("death"))
                        {
                            PlayAnimation(CurLowAniName);
                        }
                    }
                    break;
                default:
                    SetStandMotion();
                    break;
            }
        }
        // An overlay clip that ends clears the overlay mode and drops the NPC into the ready pose.
        // Both this block and the one above can run for a single event when the two names match.
        if (anim_names[0].Equals(CurHighAniName))
        {
            if (iCurrentLowMode != (int)eAniMode.Death)
            {
                bUpperAnimation = false;
                CurHighAniName = "";
                iCurrentHighMode = (int)eAniMode.None;
                AttackReady();
                bReady = true;
            }
        }
    }


    public IEnumerator SetAnimEvent(string animName)
    {
        // Polls every 0.1 seconds until an Animation exists on this object or a child; the
        // coroutine never finishes if none appears.
        Animation npcAnim = transform.GetComponentInChildren(typeof(Animation)) as Animation;
        while(npcAnim == null)
        {
            Logger.LogError("SetAnimEvents() npcAnim == null");
            yield return new WaitForSeconds(0.1f);
            npcAnim = transform.GetComponentInChildren(typeof(Animation)) as Animation;
        }
        foreach(AnimationState state in npcAnim)
        {
            if(state.clip.name == animName)
            {
                AnimationEvent evt = new AnimationEvent();
                // The event sits at 95% of the clip length, so it fires shortly before a Once clip
                // stops. AddEvent appends, so repeating the call for a clip adds a second event.
                evt.time = state.clip.length * 0.95f;
                evt.functionName = "end";
                state.clip.AddEvent(evt);
                
                // Only stand1 is set to loop; every other matching clip is switched to Once, which
                // overrides what MakeUperLayer set.
                state.wrapMode = state.clip.name == "stand1" ? WrapMode.Loop : WrapMode.Once;
                Logger.LogWarning("SetAnimEvent clip: " + state.clip.name + " for: " + transform.name + " OK");
            }
        }
    }

    /// <summary>
    /// A null list adds the event to every clip. Unlike SetAnimEvent, wrap modes are left unchanged
    /// here.
    /// </summary>
    public IEnumerator SetAnimEvents(List<string> animNames = null)
    {
        Animation npcAnim = transform.GetComponentInChildren(typeof(Animation)) as Animation;
        while(npcAnim == null)
        {
            Logger.LogError("SetAnimEvents() npcAnim == null");
            yield return new WaitForSeconds(0.1f);
            npcAnim = transform.GetComponentInChildren(typeof(Animation)) as Animation;
        }

        foreach(AnimationState state in npcAnim)
        {
            if (animNames == null || animNames.Contains(state.clip.name))
            {
                AnimationEvent evt = new AnimationEvent();
                evt.time = state.clip.length * 0.95f;
                evt.functionName = "end";
                state.clip.AddEvent(evt);

                Logger.LogWarning("SetAnimEvent clip: " + state.clip.name + " for: " + transform.name + " OK");
            }
        }

        Logger.LogWarning("SetAnimEvents " + transform.name + " OK");
    }

    /// <summary>
    /// Watchdog: in any 5-second window with no end event, if stand1 exists it is forced with an
    /// immediate Play. This also overrides emotes, but not death or a looping temporary animation.
    /// </summary>
    void Update()
    {
        if (Model == null || Model.animation == null)
            return;

        // Example: an end event at 3 seconds stops the forced stand1 at 5 seconds, and the 5–10
        // second window then needs an end event of its own.
        endEventCheckTimer += Time.deltaTime;

        if (endEventCheckTimer >= 5f)
        {
            endEventCheckTimer = 0f;

            if (!hasReachedEndEvent && Model.animation["stand1"] != null &&
                iCurrentLowMode != (int)eAniMode.Death && !PlayingCustomLoop)
            {
                Model.animation.Play("stand1"); // Force stand1 as a fallback
                CurLowAniName = "stand1";
                iCurrentLowMode = (int)eAniMode.Stand;
            }

            hasReachedEndEvent = false; // reset for next cycle
        }
    }


    /// <summary>
    /// 播放临时指定动画
    /// </summary>
    public void PlayTemporaryAnimation(string animName, float fadeTime = 0.25f, bool loop = false)
    {
        // Loads a clip the model lacks before playing it, then hands off to the coroutine below.
        if (Model == null)
        {
            Logger.LogError($"[NPC] PlayTemporaryAnimation failed: Model is null on {name}");
            return;
        }

        var anim = Model.animation;
        if (anim == null)
        {
            Logger.LogError($"[NPC] Animation component missing on {name}");
            return;
        }

        // 确保动画存在
        if (anim[animName] == null)
        {
            // Add the missing animation
            Logger.LogWarning($"[NPC] Animation '{animName}' not found on {name}, attempting to load...");
            
            // Construct the animation clip path
            string newAniClipPath = $"FFRAvatar/Animations/{animName}.fbx";
            
            // Try to apply the animation
            AvatarAnimationChanger.ApplyRigAnimations(Model.gameObject, animName, animName, newAniClipPath);
            
            // Check if it was successfully added
            if (anim[animName] == null)
            {
                Logger.LogError($"[NPC] Failed to load animation '{animName}' for {name}");
                return;
            }
            else
            {
                Logger.Log($"[NPC] Successfully added missing animation '{animName}' for {name}");
            }
        }

        // Stops every coroutine started on this component, so an earlier temporary animation's
        // pending return to idle is dropped before the new one starts.
        StopAllCoroutines();
        StartCoroutine(_PlayTempAnimationRoutine(animName, fadeTime, loop));
    }


    /// <summary>
    /// A one-shot waits one clip length at normal speed, then, unless dead, returns to stand1 if present,
    /// otherwise to the clip that was playing before. A loop returns early and stays until
    /// StopCustomLoopAnimation or another state change.
    /// </summary>
    private IEnumerator _PlayTempAnimationRoutine(string animName, float fadeTime, bool loop)
    {
        // Captured before the overwrite below, so a one-shot can fall back to it when the model
        // has no stand1.
        string prevAnim = CurLowAniName;

        CurLowAniName = animName;
        iCurrentLowMode = (int)eAniMode.Emote;
        // A true flag shields the clip from the Update watchdog; it is cleared by
        // StopCustomLoopAnimation or when a one-shot returns to idle.
        PlayingCustomLoop = loop;

        var state = Model.animation[animName];
        // This overrides the wrap mode that MakeUperLayer or SetAnimEvent chose for the clip.
        state.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;

        PlayCrossFade(animName, fadeTime);

        if (loop)
        {
            Logger.Log($"[NPC] Playing looping animation '{animName}' indefinitely.");
            yield break; // stop here, animation continues until StopCustomLoopAnimation() or another state change
        }

        // For one-time animation
        yield return new WaitForSeconds(state.length);

        // The model may have been cleared during the wait. Apart from Death, any state entered
        // meanwhile, such as a run, is replaced by this return to idle.
        if (Model != null && Model.animation != null && iCurrentLowMode != (int)eAniMode.Death)
        {
            string shouldReturn = (Model.animation["stand1"] != null) ? "stand1" : prevAnim;
            CurLowAniName = shouldReturn;
            iCurrentLowMode = (int)eAniMode.Stand;
            PlayingCustomLoop = false;
            PlayCrossFade(shouldReturn, 0.25f);
        }

        Logger.Log($"[NPC] Temporary animation '{animName}' finished, returned to idle.");
    }
    
    /// <summary>
    /// 手动取消循环动画并恢复 idle
    /// </summary>
    public void StopCustomLoopAnimation(float fadeTime = 0.25f)
    {
        // Does nothing for one-shots. The flag is cleared even when stand1 is missing, in which
        // case the looping clip keeps playing but the watchdog may then replace it.
        if (!PlayingCustomLoop)
            return;

        PlayingCustomLoop = false;

        if (Model != null && Model.animation != null && Model.animation["stand1"] != null)
        {
            CurLowAniName = "stand1";
            iCurrentLowMode = (int)eAniMode.Stand;
            PlayCrossFade("stand1", fadeTime);
            Logger.Log("[NPC] Stopped looping custom animation, returned to idle.");
        }
    }

}
