/*
 * Plays a nano model's legacy Animation clips and chains them through a small state machine keyed
 * on iCurMode. SetModel installs the model, loops every clip and hooks the model's
 * AnimationEventHandler so clip-end events come back into EndAnimation. Public verbs such as Win,
 * Call, Discharge or SetEmote set iCurMode and strCurName and cross-fade to their clip;
 * EndAnimation then picks what follows: idle again, a chained passive skill, or Discharge into
 * Withdraw and destruction of the object. Below a fifth of max HP, idle becomes the discharge clip
 * and dance emotes are refused. Effects go through the NanoMoveController found in Start.
 */
using UnityEngine;

public class NanoAnimation : MonoBehaviour
{

    /// <summary>
    /// Numeric values follow declaration order (None 0, Stand 1, Call 2, Discharge 3 … Skill1 11,
    /// Skill2 12, Skill3 13, SkillSpecial 15). They are stored as plain ints in iCurMode, iSkillAni
    /// and iPassiveSkill, so reordering members changes what those ints mean.
    /// </summary>
    public enum eAniMode
    {
        None,

        Stand,
        Call,
        Discharge,
        Casting,
        Happy,
        Sad,
        Win,
        Lose,
        Tie,
        Withdraw,
        Skill1,
        Skill2,
        Skill3,
        Emote,
        SkillSpecial,
    }

    /// <summary>
    /// Table 0 from TableContainer, loaded in SetModel; SetEmote reads sequence names from its
    /// m_pNanoData by index.
    /// </summary>
    private AnimationTableScript aniscript;

    public Transform pModel;
    /// <summary>
    /// Name of the clip last requested; EndAnimation ignores end events from any clip whose name
    /// does not match it.
    /// </summary>
    public string strCurName;

    /// <summary>
    /// Current eAniMode as an int; EndAnimation switches on it, and IsStand can answer true only
    /// while it is 1 (Stand).
    /// </summary>
    public int iCurMode = 0;
    /// <summary>
    /// Skill to chain after the Call clip ends; EndAnimation reads it and resets it to 0, so it
    /// applies to one Call only.
    /// </summary>
    public int iPassiveSkill = 0;
    /// <summary>
    /// Effect id passed to LoadEffectPriority when the nano withdraws, either from Withdraw or
    /// after the discharge clip ends.
    /// </summary>
    public int iHideEffect = 10;
    /// <summary>
    /// Selects the clip for Skill(); only the eAniMode values of Skill1, Skill2 and Skill3 (11 to
    /// 13) play anything.
    /// </summary>
    public int iSkillAni = 0;
    /// <summary>
    /// Fetched in Start; while it is null, every effect request in this class is skipped.
    /// </summary>
    private NanoMoveController move;
    /// <summary>
    /// Raised by SetStandMotion when idle switches into discharge from another clip; while set,
    /// IsStand answers false.
    /// </summary>
    private bool bForcesound = false;
    /// <summary>
    /// Set by Skill when no model is present; cleared by Skill once it runs with a model, or by
    /// PlayPendingSkill.
    /// </summary>
    private bool bPendingSkill = false;


    /// <summary>
    /// Replaces any previous model, destroying its GameObject, then wires the new model's
    /// AnimationEventHandler to this component. The delegates are reassigned on every call, but
    /// isCustomNano is written only when the handler had to be added. Exceptions inside the try,
    /// including the table lookup, are logged, not rethrown, so aniscript keeps its earlier value
    /// if GetTable fails.
    /// </summary>
    public void SetModel(Transform tr, bool isCustomNano)
    {
        if (this.pModel != null)
        {
            Object.Destroy(this.pModel.gameObject);
        }

        this.pModel = tr;
        AnimationEventHandler aniEvent =
            this.pModel.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
        if (aniEvent == null)
        {
            this.pModel.gameObject.AddComponent(typeof(AnimationEventHandler));
            aniEvent =
                this.pModel.gameObject.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
            aniEvent.isCustomNano = isCustomNano;
        }

        aniEvent.pEndAnimation = new AnimationEventHandler.delEndAnimation(this.EndAnimation);
        aniEvent.pIsStand = new AnimationEventHandler.CheckCurrentAnimation(this.IsStand);
        aniEvent.pIsNano = new AnimationEventHandler.CheckCurrentAnimation(this.IsNano);
        try
        {
            // Looping every clip means no clip stops on its own; CancelMotionLoop switches one to
            // Once when it should finish.
            foreach (AnimationState state in this.pModel.animation)
            {
                state.wrapMode = WrapMode.Loop;
            }

            this.aniscript = (AnimationTableScript)TableContainer.GetTable(0);

            if (aniEvent != null)
            {
                aniEvent.pPlayCharacterEffectPriority =
                    new AnimationEventHandler.delPlayCharacterEffectPriority(this.ReceivePlayCharacterEffectPriority);
            }
        }
        catch (System.Exception e)
        {
            Logger.LogError("SetModel ERR: " + e);
        }
    }

    /// <summary>
    /// Handed to AnimationEventHandler as pIsStand. Returns true only in Stand mode with
    /// bForcesound clear, and then with odds of 19 in 20: Random.Range(0, 20) yields 0 to 19, and
    /// only a roll of 1 gives false.
    /// </summary>
    private bool IsStand()
    {
        if (this.iCurMode == 1)
        {
            if (this.bForcesound)
            {
                return false;
            }

            if (Random.Range(0, 20) != 1)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsNano()
    {
        return true;
    }

    /// <summary>
    /// Looks up the sibling NanoMoveController once; effects requested before Start runs are
    /// skipped.
    /// </summary>
    void Start()
    {
        this.move = this.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
    }

    /// <summary>
    /// Cross-fades to any clip by name (default fade 0.15 s) without touching iCurMode, so when
    /// that clip ends, EndAnimation still acts on the previous mode.
    /// </summary>
    public void SetMotion(string _motionName, float _fadeTime = 0.15f)
    {
        if (this.pModel == null)
        {
            return;
        }

        this.strCurName = _motionName;
        this.pModel.animation.CrossFade(this.strCurName, _fadeTime);
    }

    /// <summary>
    /// Lets a looping clip finish: with its wrap mode set to Once, it stops at its next end. Does
    /// nothing without a model, when the clip does not exist, or when it is not playing.
    /// </summary>
    public void CancelMotionLoop(string _motionName)
    {
        if (this.pModel == null)
        {
            return;
        }

        if (this.pModel.animation[_motionName] == null)
        {
            return;
        }

        if (!this.pModel.animation.IsPlaying(_motionName))
        {
            return;
        }

        if (this.pModel.animation[_motionName].wrapMode != WrapMode.Once)
        {
            this.pModel.animation[_motionName].wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// Enters idle. Below 20% HP the discharge clip plays instead, yet iCurMode stays Stand, so its
    /// end event loops back here; otherwise stand1 to stand3 is drawn at random.
    /// </summary>
    public void SetStandMotion()
    {
        if (this.pModel == null)
        {
            Logger.LogError("SetStandMotion() - this.pModel == null" + this.gameObject.name);
            return;
        }

        this.iCurMode = (int)eAniMode.Stand;
        this.bForcesound = false;
        Status stat = this.GetComponent(typeof(Status)) as Status;
        // The float cast avoids integer division: 15 of 100 HP gives 0.15 and selects discharge,
        // while 50 of 100 gives 0.5 and keeps idle.
        if (stat != null && stat.iCurHP / (float)stat.iMaxHP < 0.2f)
        {
            // bForcesound was cleared above and is raised only on the transition into discharge;
            // repeating discharge while already in it leaves it false.
            if (this.strCurName != "discharge")
            {
                this.bForcesound = true;
            }

            this.strCurName = "discharge";
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so this draws stand1, stand2 or
            // stand3.
            string newAni = "stand" + Random.Range(1, 4).ToString();
            if (newAni == "stand3" && this.strCurName == newAni)
            {
                this.strCurName = newAni;
            }
            else
            {
                this.strCurName = newAni;
            }

            // Falls back to stand1 when the model has no clip under the drawn name.
            if (this.pModel && this.pModel.animation[this.strCurName] == null)
            {
                this.strCurName = "stand1";
            }
        }

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }


    /// <summary>
    /// Plays discharge in Discharge mode; when it ends, EndAnimation starts the hide effect and
    /// moves on to withdraw.
    /// </summary>
    public void Discharge()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Discharge;

        this.strCurName = "discharge";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    /// <summary>
    /// The hide effect starts before the model check, so it plays even without a model; the end of
    /// the withdraw clip then destroys the object in EndAnimation.
    /// </summary>
    public void Withdraw()
    {
        if (this.move)
            move.StartCoroutine(move.LoadEffectPriority(this.iHideEffect, transform.position, transform.rotation, 1, transform, move.m_iPriority, true));
        if (this.pModel == null)
        {
            return;
        }

        this.iCurMode = (int)eAniMode.Withdraw;

        this.strCurName = "withdraw";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    /// <summary>
    /// Destroys the nano at once, with no clip or effect, unlike Withdraw.
    /// </summary>
    public void Hide()
    {
        Object.Destroy(this.gameObject);
    }

    public void Tie()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Tie;

        this.strCurName = "tie";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    public void Win()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Win;

        this.strCurName = "win";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    public void Lose()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Lose;

        this.strCurName = "lose";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    /// <summary>
    /// Dispatches on iSkillAni to Skill1, Skill2 or Skill3; any other value plays nothing.
    /// </summary>
    public void Skill()
    {
        if (this.pModel == null)
        {
            // Model is still loading. Remember the request so it can be
            // played once the model is set instead of being silently dropped.
            this.bPendingSkill = true;
            return;
        }
        this.bPendingSkill = false;
        switch (this.iSkillAni)
        {
            case (int)eAniMode.Skill1:
                this.Skill1();
                break;
            case (int)eAniMode.Skill2:
                this.Skill2();
                break;
            case (int)eAniMode.Skill3:
                this.Skill3();
                break;
        }
    }

    // Plays a skill that was requested while the model was still missing (see Skill()).
    public void PlayPendingSkill()
    {
        // The flag is cleared before Skill is called; if the model is still missing, Skill sets it
        // again, so the request stays pending.
        if (this.bPendingSkill)
        {
            this.bPendingSkill = false;
            this.Skill();
        }
    }

    /// <summary>
    /// Skill1 to Skill3 share one shape: set the mode, cross-fade the named clip over 0.1 s and log
    /// it. Their end falls to EndAnimation's default, which returns to idle.
    /// </summary>
    public void Skill1()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Skill1;

        this.strCurName = "skill1";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + this.strCurName);
    }

    public void Skill2()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Skill2;

        this.strCurName = "skill2";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + this.strCurName);
    }

    public void Skill3()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Skill3;

        this.strCurName = "skill3";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + this.strCurName);
    }

    /// <summary>
    /// Plays the emote whose sequence name is row iAni of the animation table, with a slower 0.3 s
    /// fade. Dance emotes are refused below 20% HP.
    /// </summary>
    public void SetEmote(int iAni)
    {
        if (this.pModel == null)
        {
            return;
        }

        Status stat = this.GetComponent(typeof(Status)) as Status;
        string strN = this.aniscript.m_pNanoData[(int)iAni].m_szSequenceName;
        if (strN != null)
        {
            // IsInterned returns the pooled instance, or null for a name never interned. The dance
            // literals are interned, so a matching name survives and any other name simply fails
            // the test.
            strN = string.IsInterned(strN);
            if (strN == "dance1" || strN == "dance2" || strN == "dance3" || strN == "dance4" || strN == "dance5")
            {
                if (stat != null && stat.iCurHP / (float)stat.iMaxHP < 0.2f)
                {
                    return;
                }
            }
        }

        this.iCurMode = (int)eAniMode.Emote;

        this.strCurName = this.aniscript.m_pNanoData[(int)iAni].m_szSequenceName;


        this.pModel.animation.CrossFade(this.strCurName, 0.3f);
    }

    public void Sad()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Sad;

        this.strCurName = "sad";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    public void Happy()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Happy;

        this.strCurName = "happy";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    public void Call()
    {
        if (this.pModel == null)
        {
            return;
        }
        this.iCurMode = (int)eAniMode.Call;

        this.strCurName = "call";

        this.pModel.animation.CrossFade(this.strCurName, 0.1f);
    }

    void Update()
    {
    }

    /// <summary>
    /// Called through the model's AnimationEventHandler when a clip ends. Only the first
    /// space-separated word of the state's name is compared, so a state named "win 2" counts as
    /// "win"; ends of any other clip are ignored.
    /// </summary>
    public void EndAnimation(AnimationEvent aniEvent)
    {
        if (!aniEvent.animationState.name.Split(new char[] { ' ' })[0].Equals(this.strCurName))
        {
            return;
        }

        // Decides what follows the finished clip by mode. Modes without a case (None, Win, Lose,
        // Tie, Happy, Skill1 to Skill3) return to idle through the default.
        switch (this.iCurMode)
        {
            case (int)eAniMode.Stand:
                {
                    this.SetStandMotion();
                }
                break;
            case (int)eAniMode.Call:
                {
                    // process passive
                    if (this.iPassiveSkill == (int)eAniMode.Skill1)
                    {
                        this.Skill1();
                    }
                    else if (this.iPassiveSkill == (int)eAniMode.Skill2)
                    {
                        this.Skill2();
                    }
                    else if (this.iPassiveSkill == (int)eAniMode.Skill3)
                    {
                        this.Skill3();
                    }
                    else
                    {
                        this.SetStandMotion();
                    }

                    // Reset after one use, so a later Call ends in idle unless a new passive skill
                    // is set.
                    this.iPassiveSkill = 0;
                }
                break;
            case (int)eAniMode.Discharge:
                {
                    if (this.move)
                        move.StartCoroutine(move.LoadEffectPriority(this.iHideEffect, transform.position, transform.rotation, 1, transform, move.m_iPriority, true));

                    // Switching the mode to Withdraw means the withdraw clip's own end destroys
                    // the object on the next pass.
                    this.iCurMode = (int)eAniMode.Withdraw;

                    this.strCurName = "withdraw";

                    this.pModel.animation.CrossFade(this.strCurName);
                }
                break;
            case (int)eAniMode.Casting:
                {
                    // Casting and Sad replay their clip with CrossFade's default fade, so they
                    // repeat until another verb changes the mode.
                    this.pModel.animation.CrossFade(this.strCurName);
                }
                break;
            case (int)eAniMode.Withdraw:
                {
                    Object.Destroy(this.gameObject);
                }
                break;
            case (int)eAniMode.Sad:
                {
                    this.pModel.animation.CrossFade(this.strCurName);
                }
                break;
            case (int)eAniMode.Emote:
                {

                    string str = this.strCurName;
                    if (str != null)
                    {
                        str = string.IsInterned(str);
                        // Dance emotes restart with Play, not a cross-fade, and keep repeating;
                        // other emotes hand back to idle.
                        if (str == "dance1" || str == "dance2" || str == "dance3" || str == "dance4" || str == "dance5")
                        {
                            this.pModel.animation.Play(this.strCurName);
                        }
                        else
                        {
                            this.SetStandMotion();
                        }
                    }
                    else
                    {
                        this.SetStandMotion();
                    }
                    // This HP check runs after either branch, so a dance below 20% HP is sent to
                    // SetStandMotion, which at that HP picks discharge.
                    Status stat = this.GetComponent(typeof(Status)) as Status;
                    if (stat != null && stat.iCurHP / (float)stat.iMaxHP < 0.2f)
                    {
                        this.SetStandMotion();
                    }
                }
                break;
            case (int)eAniMode.SkillSpecial:
                {
                    // Returns to idle first, then posts a CnEvent of type sAction carrying
                    // DESTSHOW and NANO_ISREADY.
                    this.SetStandMotion();
                    CnEvent.SendEvent(new CnEvent(CnNetwork.MessageType.sAction, (int)CnAction.ActionState.DESTSHOW, (int)CnAction.ActionEvent.NANO_ISREADY));
                }
                break;
            default:
                {
                    this.SetStandMotion();
                }
                break;

        }
    }
    /// <summary>
    /// Handed to the handler as pPlayCharacterEffectPriority; loads effect id at pRoot's position
    /// and rotation with the move controller's priority, and is skipped while move is null.
    /// </summary>
    public void ReceivePlayCharacterEffectPriority(int id, Transform pRoot, Quaternion q)
    {
        if (move)
            move.StartCoroutine(move.LoadEffectPriority(id, pRoot.position, pRoot.rotation, 1, pRoot, move.m_iPriority, true));
    }

    /// <summary>
    /// Unlike Skill, takes 1 to 3 directly. iCurMode becomes SkillSpecial before the switch, so any
    /// other value changes the mode without playing a clip; when a skill clip ends, EndAnimation
    /// returns to idle and posts NANO_ISREADY.
    /// </summary>
    public void SkillSpecial(int iSkill)
    {
        if (this.pModel == null)
        {
            return;
        }
        Logger.Log("SkillSpecial " + iSkill);
        this.iCurMode = (int)eAniMode.SkillSpecial;
        switch (iSkill)
        {
            case 1:

                this.strCurName = "skill1";
                this.pModel.animation.CrossFade(this.strCurName, 0.1f);
                Logger.Log("Nano SkillMotion : " + this.strCurName);
                break;
            case 2:

                this.strCurName = "skill2";
                this.pModel.animation.CrossFade(this.strCurName, 0.1f);
                Logger.Log("Nano SkillMotion : " + this.strCurName);
                break;
            case 3:

                this.strCurName = "skill3";
                this.pModel.animation.CrossFade(this.strCurName, 0.1f);
                Logger.Log("Nano SkillMotion : " + this.strCurName);
                break;
        }
    }
}
