/*
 * Drives a nano model's animation clips as a small state machine. A controller hands over the
 * spawned model through SetModel, which wires this component's callbacks into the model's
 * AnimationEventHandler and fetches an animation table through a CnEvent. Public methods such as
 * Call, Discharge, Win or SetEmote store the mode in iCurMode and the clip name in strCurName,
 * then cross-fade to that clip. SetModel makes every clip loop, so the next clip is chosen only
 * when the handler reports a clip's end to EndAnimation. EndAnimation reads iCurMode and then goes
 * back to a stand clip, starts a pending skill, withdraws or destroys the object.
 */
using UnityEngine;

public class EventNanoAnimation : MonoBehaviour
{
    public int iHideEffect = 10;                               //Effect from sceffect.txt which is being caused on nano hide.
    /// <summary>
    /// Returned to the model's AnimationEventHandler through IsStand; nothing else here reads it.
    /// </summary>
    public bool bVODisable = true;
    private AnimationTableScript aniscript;
    public enum eAniMode
    {
        None = 0,
        Stand = 1,      //In animation state of Call, play Stand1 as default.
        Call = 2,       //When current Animation mode is Call, play stand1 after call end.
        Discharge = 3,
        Casting = 4,    //Nano Production Animation
        Happy = 5,      //It's not using for now.
        Sad = 6,        //It's not using for now.
        Win = 7,
        Lose = 8,
        Tie = 9,
        Withdraw = 10,
        Skill1 = 11,
        Skill2 = 12,
        Skill3 = 13,
        Emote = 14,
    };

    private Transform pModel = null;
    private string strCurName;
    /// <summary>
    /// Holds an eAniMode value as an int; EndAnimation switches on it to pick the follow-up clip.
    /// </summary>
    public int iCurMode = 0;
    /// <summary>
    /// Skill mode (11 to 13) to play once the current Call clip ends; EndAnimation clears it to 0
    /// after that one use, and any other value falls through to a stand clip.
    /// </summary>
    public int iPassiveSkill = 0;
    /// <summary>
    /// Skill mode that Skill() dispatches on; only 11, 12 and 13 play anything.
    /// </summary>
    public int iSkillAni = 0;
    //********************************************************
    //NanoController Call This
    private void SetModel(Transform tr) {
        // The previous model is destroyed before the new one is taken, so a second call replaces
        // models rather than stacking them.
        if (pModel != null) {
            GameObject.Destroy(pModel.gameObject);
        }

        pModel = tr;
        AnimationEventHandler AniHandler = pModel.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
        // The handler is added if the model lacks one; the three delegates below are how it calls
        // back into this component.
        if (AniHandler == null) {
            pModel.gameObject.AddComponent<AnimationEventHandler>();
            AniHandler = pModel.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
        }
        AniHandler.pEndAnimation = EndAnimation;
        AniHandler.pIsStand = IsStand;
        AniHandler.pIsNano = IsNano;
        
        Logger.Log("Nano SetModel (eventnanoanimation)");
        // Every clip loops, so a clip never stops on its own; the end callback into EndAnimation
        // is what moves on to the next clip.
        foreach ( AnimationState state in pModel.animation )
        {
            state.wrapMode = WrapMode.Loop;
        }
        
        // A one-slot event is sent with 0 in its slot, and the same slot is read back as the
        // animation table that SetEmote(int) looks clip names up in.
        CnEvent NanoAniEvent = new CnEvent(1,0);
        NanoAniEvent[0] = 0;
        CnEvent.SendEvent(NanoAniEvent);
        aniscript = (AnimationTableScript)NanoAniEvent[0];
    }
	
	bool IsStand() {
		return bVODisable;
	}
    
    bool IsNano()
    {
        return true;
    }
    // Use this for initialization
    void Start() {
    }

    public void SetStandMotion() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Stand;
        // Random.Range with ints excludes the upper bound, so this picks stand1, stand2 or stand3.
        string tempStandMotion = "stand" + Random.Range(1, 4).ToString();
        strCurName = tempStandMotion;
        // If the model has no clip under the picked name, stand1 is used; e.g. a model with only
        // stand1 and stand2 that rolls 3 falls back to stand1.
        if (pModel && pModel.animation[strCurName] == null)
        {
            strCurName = "stand1";
        }

        pModel.animation.CrossFade(strCurName, 0.1f);   //Fade time params is for smothing blend
    }
    public void Discharge() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Discharge;
        strCurName = "discharge";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    public void Hide() {
        // Unlike Discharge, this spawns the hide effect and destroys the nano at once, with no
        // withdraw clip.
        EffectController.InstantiateEffect(iHideEffect, transform.position, transform.rotation, false, null);
        GameObject.Destroy(gameObject);
    }
    public void Tie() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Tie;
        strCurName = "tie";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    public void Win() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Win;
        strCurName = "win";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    public void Lose() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Lose;
        strCurName = "lose";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    //********************************
    //For Skill Animation
    public void Skill () {
        if (pModel == null) return;
        // Any iSkillAni other than Skill1, Skill2 or Skill3 leaves the current clip playing.
        if ( iSkillAni == (int)eAniMode.Skill1 )      Skill1();
        else if ( iSkillAni == (int)eAniMode.Skill2 ) Skill2();
        else if ( iSkillAni == (int)eAniMode.Skill3 ) Skill3();
    }
    public void Skill1 () {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Skill1;
        strCurName = "skill1";
        pModel.animation.CrossFade(strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + strCurName);
    }
    public void Skill2 () {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Skill2;
        strCurName = "skill2";
        pModel.animation.CrossFade(strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + strCurName);
    }
    public void Skill3 () {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Skill3;
        strCurName = "skill3";
        pModel.animation.CrossFade(strCurName, 0.1f);
        Logger.Log("Nano SkillMotion : " + strCurName);
    }
    //********************************
    //For Emote
    public void SetEmote (int iAni) {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Emote;
        // iAni indexes the table fetched in SetModel; emotes blend over 0.3 s, slower than the 0.1
        // s used for other clips.
        strCurName = aniscript.m_pNanoData[iAni].m_szSequenceName;
        pModel.animation.CrossFade(strCurName, 0.3f);
    }
    public void SetEmote (string name) {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Emote;
        strCurName = name;
        pModel.animation.CrossFade(strCurName, 0.3f);
    }
    //********************************
    //No SkillMotion
    public void Sad() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Sad;
        strCurName = "sad";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    public void Happy() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Happy;
        strCurName = "happy";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    public void Call() {
        if (pModel == null) return;
        iCurMode = (int)eAniMode.Call;
        strCurName = "call";
        pModel.animation.CrossFade(strCurName, 0.1f);
    }
    // Update is called once per frame
    void Update() {
    }

    //********************************
    //AnimationEvent Call This if Anim End.
    void EndAnimation(AnimationEvent aniEvent) {
        // The part of the state name before the first space must match the clip set last; an end
        // event from any other clip is ignored so it cannot switch the mode.
        if (!(aniEvent.animationState.name.Split(' ')[0]).Equals(strCurName)) {
            return ;
        }
        
        switch (iCurMode) {
            // Stand keeps going by re-rolling: each time a stand clip ends, a new one of stand1 to
            // stand3 is picked.
            case (int)eAniMode.Stand: {
                    SetStandMotion();
                } break;
            case (int)eAniMode.Call: {
                    // A passive skill queued before Call plays right after it, once; e.g. with
                    // iPassiveSkill 12 the Call end plays skill2 and resets iPassiveSkill to 0.
                    if ( iPassiveSkill == (int)eAniMode.Skill1 ) Skill1();
                    else if ( iPassiveSkill == (int)eAniMode.Skill2 ) Skill2();
                    else if ( iPassiveSkill == (int)eAniMode.Skill3 ) Skill3();
                    else SetStandMotion();
                    iPassiveSkill = 0;
                } break;
            case (int)eAniMode.Discharge: {
                    // Discharge runs as a chain: its end spawns the hide effect and starts
                    // withdraw, and the withdraw end below destroys the whole nano object.
                    EffectController.InstantiateEffect(iHideEffect, transform.position, transform.rotation, false, null);
                    iCurMode = (int)eAniMode.Withdraw;
                    strCurName = "withdraw";
                    pModel.animation.CrossFade(strCurName);
                } break;
            // Casting and Sad restart the same clip, so they repeat until another method changes
            // the mode.
            case (int)eAniMode.Casting:
            case (int)eAniMode.Sad:
                pModel.animation.CrossFade(strCurName);
                break;
            case (int)eAniMode.Withdraw:
                GameObject.Destroy(gameObject);
                break;
            case (int)eAniMode.Emote: //Animation for emote goodluck is singleloop for all
                // Dance emotes restart and keep repeating; any other emote returns to a stand clip
                // after one play.
                switch ( strCurName ) {
                    case "dance1":
                    case "dance2":
                    case "dance3":
                    case "dance4":
                    case "dance5":
                        pModel.animation.Play(strCurName);
                        break;
                    default:
                        SetStandMotion();
                        break;
                }
                break;
            // Win, Lose, Tie, Happy, the three skills and None all end here and go back to a stand
            // clip.
            default: //Win, Lose, Tie => In this case we don't have to use 'WrapMode.Once' or 'CrossFadeQueue':Very friendly animation file
                //The animation is played again like 'WrapMode.Once'.So when animation is end, we have to use this.function 'CrossFade()'
                //In sumary, if there is an issue of animation paging, you have to use this.function 'CrossFadeQueue'. 
                SetStandMotion();
                break;
        }
    }
}
