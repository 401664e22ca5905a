/*
 * Keeps track of one current companion object (the nano) for the GameObject it sits on. It passes
 * stamina, emote, skill, style and combat-result calls to that companion's movement, animation and
 * Status components. AddNano is the entry point. ID -1 dismisses the current companion with a
 * voice line and an effect, ID 0 withdraws it, and any other ID replaces it with a fresh copy of
 * m_pNanoPrefab. Only AddNano fills the three cached component references, and its -1 and 0
 * branches clear them, so the other methods check them before use. Effects and voice clips load in
 * coroutines that wait for their asset requests before creating anything.
 */
using System;
using UnityEngine;
using System.Collections;



public class NanoContainer : MonoBehaviour
{
    /// <summary>
    /// Cloned by AddNano for every ID other than -1 and 0.
    /// </summary>
    public Transform m_pNanoPrefab;

    /// <summary>
    /// The active companion instance. The -1 branch of AddNano nulls it, but the 0 branch leaves it
    /// set while clearing the cached components, so callers here test both.
    /// </summary>
    public Transform m_pCurNano;
    /// <summary>
    /// Looked up from m_pCurNano right after it is instantiated, and nulled together by both the -1
    /// and 0 branches of AddNano.
    /// </summary>
    private NanoMoveController pCurNanoMove;
    private NanoAnimation pCurNanoAnimation;
    private Status pCurNanoStatus;

    /// <summary>
    /// Every AddNano call resets this to 0, and only the spawn path refills it from Info.
    /// SetPassiveSkill compares tune skill IDs against it.
    /// </summary>
    public int m_iNanoSkill;
    public int m_iNanoID;
    /// <summary>
    /// Mirrors the companion Status iCurHP whenever SetCurrentStamina succeeds.
    /// </summary>
    public int m_iStamina;

    /// <summary>
    /// Set by SetPassiveSkill to the name of the tune whose skill matches m_iNanoSkill. AddNano
    /// does not clear it.
    /// </summary>
    public string SkillName;


    private string CustomSoundPath;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Writes both the companion HP and the mirror. With no companion Status cached it does
    /// nothing, and m_iStamina keeps its old value.
    /// </summary>
    public void SetCurrentStamina(int iStamina)
    {
        if (pCurNanoStatus)
        {
            pCurNanoStatus.iCurHP = iStamina;
            m_iStamina = iStamina;
        }
    }

    /// <summary>
    /// Same as the overload above, but a stamina update carrying another nano's iID is dropped.
    /// </summary>
    public void SetCurrentStamina(int iID, int iStamina)
    {
        if (pCurNanoStatus && pCurNanoStatus.iID == iID)
        {
            pCurNanoStatus.iCurHP = iStamina;
            m_iStamina = iStamina;
        }
    }

    /// <summary>
    /// Returns -1 when no companion Status is cached, for example after a dismiss or withdraw.
    /// </summary>
    public int GetStyle()
    {
        if (pCurNanoStatus)
        {
            return pCurNanoStatus.iStyle;
        }

        return -1;
    }

    public void SkillAnimation()
    {
        if (pCurNanoAnimation)
            pCurNanoAnimation.Skill();
    }

    /// <summary>
    /// Priority that AddNano passes to SetParent and MapLoadComplet passes to RePos. It is separate
    /// from the priority argument of LoadEffectPriority.
    /// </summary>
    public int iPriority;

    /// <summary>
    /// A null request means there is nothing to wait for. Otherwise the coroutine yields one frame
    /// at a time until the bundle request finishes, then instantiates the effect and attaches it to
    /// stickTo when one is given.
    /// </summary>
    public IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR, Transform stickTo = null)
    {
        AssetBundleRequest request = EffectController.PreloadEffect(iNum);
        if (request != null)
        {
            while (!request.isDone)
                yield return 0;
        }
        GameObject obj = EffectController.InstantiateEffect(iNum, pos, qR, stickTo != null, stickTo);
        if (obj != null && stickTo != null)
        {
            obj.transform.parent = stickTo;
        }
    }

    /// <summary>
    /// Same flow as LoadEffect but uses the priority overload. AddNano uses it with priority 2 when
    /// the owner has no cnOwnAvatarStatus.
    /// </summary>
    public IEnumerator LoadEffectPriority(int iNum, Vector3 pos, Quaternion qR, int iPriority, Transform stickTo = null)
    {
        AssetBundleRequest request = EffectController.PreloadEffect(iNum);
        if (request != null)
        {
            while (!request.isDone)
                yield return 0;
        }
        GameObject obj = EffectController.InstantiateEffectPriority(iNum, pos, qR, iPriority, stickTo != null, stickTo);
        if (obj != null && stickTo != null)
        {
            obj.transform.parent = stickTo;
        }
    }

    /// <summary>
    /// Plays a companion voice clip. If the model's current voice source is still playing, it first
    /// waits out the remainder: a 3.0 s clip at time 1.2 s waits 1.8 s. It then loads the clip and
    /// plays it on a new audio object at the owner's position.
    /// </summary>
    private IEnumerator VOLoad(string name)
    {
        // StartCoroutine runs this body synchronously up to the first yield, so this line reads
        // pCurNanoAnimation before AddNano's -1 branch nulls it.
        AnimationEventHandler pAni = pCurNanoAnimation.pModel.gameObject.GetComponent(typeof(AnimationEventHandler)) as AnimationEventHandler;
        if ( pAni && pAni.currentVO && pAni.currentVO.audio.isPlaying)
        {
            yield return new WaitForSeconds(pAni.currentVO.audio.clip.length - pAni.currentVO.audio.time);
        }
        AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
        // The coroutine resumes once the load request finishes. A null holder.result means no
        // sound is played.
        yield return AssetLoader.RequestLoad(name, typeof(AudioClip), holder);

        // Exceptions while building the audio object are logged and not rethrown, so the coroutine
        // still ends normally.
        try
        {
            if (holder.result != null)
            {
                GameObject obj = new GameObject("VOSound " + name);
                obj.AddComponent(typeof(AudioSource));
                obj.tag = "VoiceSound";
                obj.audio.playOnAwake = false;
                obj.audio.loop = false;

                obj.AddComponent(typeof(SoundShotManager));

                obj.transform.position = transform.position;
                obj.audio.volume = cnOption.soundOption.GetVOVolume();
                // A low rolloff factor keeps the voice audible far from the owner.
                obj.audio.rolloffFactor = 0.1f;
                obj.audio.clip = (AudioClip)holder.result;

                obj.audio.Play();

                SoundShotManager shotSnd = obj.GetComponent(typeof(SoundShotManager)) as SoundShotManager;
                if (shotSnd)
                {
                    shotSnd.bPlay = true;
                }

                SoundUtil.IncSndCount(obj);
            }       
        }
        catch (Exception e)
        {
            Logger.LogError("VOLoad ERR: " + e);
        }
    }


    /// <summary>
    /// The owner's style is reset to -1 and skill and stamina to 0 on every call. Only the spawn
    /// path at the end restores them from Info and the new companion table.
    /// </summary>
    public void AddNano(sNanoInfo Info)
    {
        Status pStatus = GetComponent(typeof(Status)) as Status;
        pStatus.iStyle = -1;
        m_iNanoSkill = 0;
        m_iNanoID = Info.iNanoID;
        m_iStamina = 0;

        // -1 dismisses the companion. Without a current companion there is nothing to do.
        if (Info.iNanoID == -1)
        {
            if (m_pCurNano == null)
            {
                return;
            }
            // Dismiss Voice

            if (pCurNanoMove && pCurNanoMove.m_pStringData != null && SoundUtil.IsPlayable(transform.position))
            {
                // Range(0, 3) on ints gives 0 to 2, so this is 1 to 3 and picks one of three
                // dismiss clips; 2 yields "_NanDismiss02".
                int OKnumber = ((UnityEngine.Random.Range(0, 3) + 1));
                CnEvent myEvent = new CnEvent(1, 2);
                myEvent[0] = pCurNanoMove.m_pTable.m_iNanoName;
                myEvent[1] = null;
                // Slot 0 is read back after SendEvent and used as text to build the sound path.
                CnEvent.SendEvent(myEvent);

                // Only the part before the first underscore is used, lowercased: "Abc_X" gives
                // "abc".
                string[] arrName = myEvent[0].ToString().Split('_');
                string OKsound = arrName[0].ToLower();
                 
                // Companions numbered above 39 use the caret-separated path with the lowercase
                // name. Others use the wav path with the full name, for example
                // "sound/Name_NanDismiss03.wav".
                string soundpath = pCurNanoMove.m_pTable.m_iNanoNumber > 39 ? string.Format(@"FFRSound^Nano^nano_{0}^{1}_NanDismiss0{2}.ogg", OKsound, OKsound, OKnumber) : string.Format("sound/{0}_NanDismiss0{1}.wav", myEvent[0], OKnumber);

                StartCoroutine(VOLoad(soundpath));
            }

            if (m_pCurNano != null)
            {
                // The owner's own avatar gets the plain effect; other owners get the priority-2
                // version.
                if ((GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus) != null)
                {
                    StartCoroutine(LoadEffect(10, m_pCurNano.position, m_pCurNano.rotation, m_pCurNano));
                }
                else
                {
                    StartCoroutine(LoadEffectPriority(10, m_pCurNano.position, m_pCurNano.rotation, 2, m_pCurNano));
                }
                NanoMoveController myNano = m_pCurNano.gameObject.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
                // Companions without a NanoMoveController are sent "Hide" instead of being
                // dismissed.
                if (myNano != null)
                {
                    myNano.Dismiss(0.4f, 0.0f);
                }
                else
                {
                    m_pCurNano.gameObject.SendMessage("Hide");
                }
                // The reference is dropped at once; any dismissal continues on the object itself.
                m_pCurNano = null;
            }

            pCurNanoStatus = null;
            pCurNanoAnimation = null;
            pCurNanoMove = null;
            return;
        }
        else if (Info.iNanoID == 0)
        {
            // 0 withdraws the companion. m_pCurNano stays assigned, but the cached components are
            // cleared.
            if (m_pCurNano != null)
            {
                m_pCurNano.gameObject.SendMessage("Withdraw");
            }
            pCurNanoStatus = null;
            pCurNanoAnimation = null;
            pCurNanoMove = null;
            return;
        }

        // An existing companion is dismissed with other timings, or destroyed outright if it has
        // no NanoMoveController, before the new one is created.
        if (m_pCurNano != null)
        {
            NanoMoveController myNano = m_pCurNano.gameObject.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
            if (myNano != null)
            {
                myNano.Dismiss(0.3f, 0.5f);
            }
            else
            {
                UnityEngine.Object.Destroy(m_pCurNano.gameObject);
            }
        }

        m_iNanoSkill = Info.iNanoSkillID;
        m_iStamina = Info.iNanoStamina;

        // The new companion spawns at the owner's position and rotation.
        m_pCurNano = UnityEngine.Object.Instantiate(m_pNanoPrefab, transform.position, transform.rotation) as Transform;
        pCurNanoMove = m_pCurNano.gameObject.GetComponent(typeof(NanoMoveController)) as NanoMoveController;
        pCurNanoAnimation = m_pCurNano.gameObject.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
        pCurNanoStatus = m_pCurNano.gameObject.GetComponent(typeof(Status)) as Status;

        // SetType runs before SetParent and Call, and m_pTable is read only after all three.
        pCurNanoMove.SetType(Info);
        pCurNanoMove.SetParent(transform, iPriority);
        pCurNanoMove.Call();
        if (pStatus)
        {
            // Copies the companion's style onto the owner's Status, undoing the -1 reset made
            // above.
            pStatus.iStyle = pCurNanoMove.m_pTable.m_iStyle;
        }
    }

    public void SetEmote(int iAni)
    {
        if (m_pCurNano && pCurNanoAnimation)
        {
            pCurNanoAnimation.SetEmote(iAni);
        }
    }

    /// <summary>
    /// Walks the companion's three tune slots. For a slot whose tune skill equals m_iNanoSkill, it
    /// stores the tune name and selects skill animation 11 + slot: slot 0 gives 11 and slot 2 gives
    /// 13.
    /// </summary>
    public void SetPassiveSkill(bool bPassive)
    {
        if (pCurNanoMove == null)
            return;

        NanoTableScript NanoT = TableContainer.GetTable(TableContainer.eTable_Enum.NANO) as NanoTableScript;
        SkillTableScript Skill = TableContainer.GetTable(TableContainer.eTable_Enum.SKILL) as SkillTableScript;
        for (int i = 0; i < 3; ++i)
        {
            int iSkillAni = 11 + i;

            int iTuneNum = pCurNanoMove.m_pTable.m_iTune[i];
            // Tune numbers of 0 or below are skipped as empty slots.
            if (iTuneNum > 0 && iTuneNum <= NanoT.m_pNanoTuneStringData.Length)
            {
                NanoTuneElement ele = NanoT.m_pNanoTuneData[iTuneNum];
                SkillElement skill = Skill.m_pSkillData[ele.m_iSkillID];
                if (ele.m_iSkillID == m_iNanoSkill)
                {
                    SkillName = NanoT.m_pNanoTuneStringData[ele.m_iTuneName].m_strName;

                    // In passive mode a skill with target type 2 only sets the animations when it
                    // has no target effect and no area. Otherwise iSkillAni keeps its previous
                    // value.
                    if (bPassive && skill.m_iTargetType == 2)
                    {
                        // 패시브는 공격스킬이 아닌 경우
                        if (skill.m_iTargetEffect == 0 && skill.m_iEffectArea == 0)
                        { 
                            pCurNanoAnimation.iPassiveSkill = iSkillAni;
                            pCurNanoAnimation.iSkillAni = iSkillAni;
                        }
                    }
                    else
                    {
                        pCurNanoAnimation.iSkillAni = iSkillAni;
                    }
                }
            }
        }
    }

    public NanoElement GetNanoTable()
    {
        if (m_pCurNano && pCurNanoMove)
        {
            return pCurNanoMove.m_pTable;
        }
        return null;
    }

    /// <summary>
    /// 1 plays the tie reaction, 2 the win and 3 the loss, each with its sound. Any other value
    /// does nothing.
    /// </summary>
    public void RPSDamage(int iType)
    {
        if (m_pCurNano == null)
            return;
        if (pCurNanoAnimation == null)
            return;

        switch (iType)
        {
            case 1:
                pCurNanoAnimation.Tie();
                SoundUtil.PlaySoundAtPoint("sound/TieEffect.wav", transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
                break;
            case 2:
                pCurNanoAnimation.Win();
                SoundUtil.PlaySoundAtPoint("sound/WinEffect.wav", transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
                break;
            case 3:
                pCurNanoAnimation.Lose();
                SoundUtil.PlaySoundAtPoint("sound/LoseEffect.wav", transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
                break;
        }
    }

    /// <summary>
    /// Re-places the companion with the owner's iPriority after a map finishes loading.
    /// </summary>
    public void MapLoadComplet()
    {
        if (pCurNanoMove != null)
        {
            pCurNanoMove.RePos(iPriority);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void ForceUpdate()
    {
        if (pCurNanoMove != null)
        {
            pCurNanoMove.ForceUpdate();
        }
    }

}
