/*
 * Spawns a nano companion model beside a user transform and keeps it hovering there. SetType reads
 * the nano's table rows, fills the Status component and starts SetupModel. SetupModel loads the
 * mesh and textures, instantiates the model under this object, hands it to NanoAnimation, Status
 * and a shadow caster, then fades it in. ForceUpdate eases the object toward a point 0.7 units out
 * and 1.12 units up from the user, shaped by a random motion pattern that SetNewPattern rolls on
 * Start and re-rolls over time. Dismiss fades the model out, releases its effects to the world and
 * destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class NanoMoveController : MonoBehaviour
{
    /// <summary>
    /// Rows looked up by SetType. m_pTable must be set before Call or SetupModel runs, because both
    /// read it.
    /// </summary>
    public NanoElement m_pTable;
    public StringTableElement m_pStringData;
    public MeshNameElement m_pMeshData;
    public IconElement m_pIconData;

    /// <summary>
    /// Cached in Awake. ForceUpdate reads its iCurMode without a null check, so a NanoAnimation
    /// must sit on the same object.
    /// </summary>
    private NanoAnimation nanoani;
    /// <summary>
    /// The transform that ForceUpdate follows. While it is null ForceUpdate does nothing, and
    /// FadeOutAndDestroy relies on this to stop the following.
    /// </summary>
    public Transform m_pUser;

    /// <summary>
    /// Time.time at the last pattern roll or timer reset. ForceUpdate compares it with the clock to
    /// re-roll every 10 seconds, and also uses it as the phase of the height pulse.
    /// </summary>
    private float fPatternTime;
    private int iPattern;
    private float fRotateSpeed;
    private float fTurnSpeed;
    private float fPulseHeight;
    private float fPulsHz;
    /// <summary>
    /// Orbit angle in degrees around the user's y axis. RePos and SetParent reset it to the user's
    /// yaw, and the CWR or CCWR patterns advance it each frame.
    /// </summary>
    private float fCurRotAngle;

    /// <summary>
    /// Copied in by SetParent. The value 2 turns the nano to face opposite the user, and the value
    /// is also passed on as the effect priority in Call.
    /// </summary>
    public int m_iPriority;
    /// <summary>
    /// Set once by Dismiss. It blocks a second dismissal and makes FadeInNano stop, so the two
    /// fades do not fight.
    /// </summary>
    public bool m_bDismissing;

    /// <summary>
    /// Bit flags in three groups: rotation about the user (NR, CWR, CCWR), height pulse (NP, SP,
    /// CP) and turning in place (NT, CWT, CCWT). SetNewPattern picks one flag from each group and
    /// ORs them into iPattern.
    /// </summary>
    private enum Pattern
    {
        NR = 0x01,
        CWR = 0x02,
        CCWR = 0x04,
        NP = 0x08,
        SP = 0x10,
        CP = 0x20,
        NT = 0x40,
        CWT = 0x80,
        CCWT = 0x100,
    };

    // Load the effect with the given number
    public IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot)
    {
        // A null request skips the wait and the effect is instantiated at once.
        AssetBundleRequest prefetch = EffectController.PreloadEffect(iNum);
        if (prefetch != null)
        {
            while (!prefetch.isDone)
            {
                yield return 0;
            }
        }

        GameObject pEffect = EffectController.InstantiateEffect(iNum, pos, qR, false, null);
        if (pEffect)
        {
            EffectEmitterController pEmitter = pEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
            pEmitter.SetParticleScale(scale);

            if (pRoot)
            {
                // Parenting makes the effect move with pRoot and be destroyed with it unless it is
                // detached first, as FadeOutAndDestroy does.
                pEffect.transform.parent = pRoot;
            }
        }
    }

    /// <summary>
    /// Follows the same flow as LoadEffect, but InstantiateEffectPriority also takes the priority,
    /// the stickTransform flag and pRoot. pRoot is still set as parent afterwards.
    /// </summary>
    public IEnumerator LoadEffectPriority(int iNum, Vector3 pos, Quaternion qR, float scale, Transform pRoot, int iPriority, bool stickTransform)
    {
        AssetBundleRequest prefetch = EffectController.PreloadEffect(iNum);
        if (prefetch != null)
        {
            while (!prefetch.isDone)
            {
                yield return 0;
            }
        }

        GameObject pEffect = EffectController.InstantiateEffectPriority(iNum, pos, qR, iPriority, stickTransform, pRoot);
        if (pEffect)
        {
            EffectEmitterController pEmitter = pEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
            pEmitter.SetParticleScale(scale);

            if (pRoot)
            {
                pEffect.transform.parent = pRoot;
            }
        }
    }

    public void Call()
    {
         // The effect id is 527 plus the style from the table row, so style 3 gives effect 530. It
         // spawns 0.35 units above the nano and is parented to it.
         Vector3 epos = transform.position + new Vector3(0f, 0.35f, 0f);
        StartCoroutine(LoadEffectPriority(527 + m_pTable.m_iStyle, epos, transform.rotation, 1f, transform, m_iPriority, true));
    }

    public void SetType(sNanoInfo Info)
    {
        int iId = Info.iNanoID;

        // Table 9 is read as a NanoTableScript. Sub-table 0 holds the nano row, and that row's
        // name, mesh and icon indices then select rows in sub-tables 1, 2 and 3.
        NanoTableScript pTable = ((NanoTableScript)TableContainer.GetTable(9));
        m_pTable = (NanoElement)pTable.GetAt(0, iId);
        m_pStringData = (StringTableElement)pTable.GetAt(1, m_pTable.m_iNanoName);
        m_pMeshData = (MeshNameElement)pTable.GetAt(2, m_pTable.m_iMesh);
        m_pIconData = (IconElement)pTable.GetAt(3, m_pTable.m_iIcon1);

        Status pStatus = ((Status)gameObject.GetComponent(typeof(Status)));
        if (pStatus != null)
        {
            // Type 4 is written for nano objects. Current HP comes from the live stamina in Info,
            // while max HP comes from the table row.
            pStatus.iType = 4;
            pStatus.iStyle = m_pTable.m_iStyle;
            pStatus.iTableID = Info.iNanoID;
            pStatus.iID = Info.iNanoID;
            pStatus.iCurHP = Info.iNanoStamina;
            pStatus.iMaxHP = m_pTable.m_iNanoBattery1;
        }

        // The model loads asynchronously, so the object exists without a visible model until
        // SetupModel finishes.
        StartCoroutine(SetupModel());
    }


 
    private IEnumerator SetupModel()
    {
        // Polls once per frame until asset bundles are available, since every load below goes
        // through AssetLoader.
        while (!AssetLoader.IsReadyFor(AssetLoader.Mode.AssetBundles))
        {
            yield return 0;
        }

        // Nano numbers above 39 take the custom path: .fbx and .png files under
        // FFRShared/Nanos/<mesh name>, resolved by CustomResourceHandler. Numbers of 39 and below
        // load .kfm and .dds assets by name.
        bool isCustomNano       = (m_pTable.m_iNanoNumber > 39);
        GameObject cachedNanoModel = null;

        var modelResultHolder   = new AssetLoader.ResultHolder();
        var texture2ResultHold  = new AssetLoader.ResultHolder();
        var textureResultHolder = new AssetLoader.ResultHolder();

        if(isCustomNano)
        {
            string customPath   = "FFRShared/Nanos/" + m_pMeshData.m_pstrMMeshModelString;
            string nanoModelPath    = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMMeshModelString + ".fbx");
            string texturePathA     = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMTextureString + ".png");
            string texturePathB     = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMTextureString2 + ".png");

            // See if the nano is cached
            if(Cached.customNanoTracker.LoadedNanos.ContainsKey(m_pTable.m_iNanoNumber))
            {
                cachedNanoModel = Cached.customNanoTracker.LoadedNanos[m_pTable.m_iNanoNumber];
            } else
            {
                // The loaded prefab is registered by nano number, so later nanos with the same
                // number reuse it instead of loading it again. A failed load registers nothing, so
                // the next setup tries again.
                yield return AssetLoader.RequestLoad(nanoModelPath, typeof(GameObject), modelResultHolder);
                if(modelResultHolder.result != null)
                {
                    cachedNanoModel = modelResultHolder.result as GameObject;
                    Cached.customNanoTracker.RegisterNano(m_pTable.m_iNanoNumber, cachedNanoModel);
                }
            }

            // A texture name equal to the literal string "null" means no texture. Its holder then
            // keeps a null result, and ApplyNanoMaterial receives null for that texture.
            if(!m_pMeshData.m_pstrMTextureString2.Equals("null"))
            {
                yield return AssetLoader.RequestLoad(texturePathB, typeof(Texture), texture2ResultHold);
            }

            if(!m_pMeshData.m_pstrMTextureString.Equals("null"))
            {
                yield return AssetLoader.RequestLoad(texturePathA, typeof(Texture), textureResultHolder);
            }
        } else
        {
            yield return AssetLoader.RequestLoad("nano/" + m_pMeshData.m_pstrMMeshModelString + ".kfm", typeof(Transform), modelResultHolder);

            if(!m_pMeshData.m_pstrMTextureString2.Equals("null"))
            {
                yield return AssetLoader.RequestLoad("texture/" + m_pMeshData.m_pstrMTextureString2 + ".dds", typeof(Texture), texture2ResultHold);
            }

            if(!m_pMeshData.m_pstrMTextureString.Equals("null"))
            {
                yield return AssetLoader.RequestLoad("texture/" + m_pMeshData.m_pstrMTextureString + ".dds", typeof(Texture), textureResultHolder);
            }
        }

        GameObject holderObj    = null;
        Transform holderTransform;

        if(isCustomNano)
        {
            holderObj   = cachedNanoModel;
            holderTransform = holderObj != null ? holderObj.transform : null;
        } else
        {
            holderTransform = modelResultHolder.result as Transform;
        }

        // Catches both a failed .kfm load and a custom model that was neither cached nor loaded.
        if(holderTransform == null)
        {
            Logger.LogError("Failed to load asset Mob/" + m_pMeshData.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // catches the nano being destroyed while the loads were yielding.
        if (this == null)
        {
            Logger.Log("container npc became null during load operation" + m_pMeshData.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // Auto play is turned off on the source asset before it is cloned, so the instance does
        // not start its default clip and NanoAnimation decides what plays.
        Animation ani       = isCustomNano ? holderObj.GetComponent(typeof(Animation)) as Animation : holderTransform.animation;
        if(ani)
        {
            ani.playAutomatically = false;
        }

        Transform temp      = null;
        GameObject tempObj  = null;
        
        if(isCustomNano)
        {
            // The cached prefab is cloned rather than used directly, so the shared tracker entry
            // stays untouched. Both paths place the clone at this object's position and rotation.
            tempObj = UnityEngine.Object.Instantiate(holderObj) as GameObject;
            tempObj.transform.position = transform.position;
            tempObj.transform.rotation = transform.rotation;
            temp = tempObj.transform;
        } else
        {
            temp = (Transform)UnityEngine.Object.Instantiate(holderTransform, transform.position, transform.rotation);
        }        
        // Parenting the model makes it follow the movement that ForceUpdate applies to this
        // object.
        temp.parent         = transform;

        var rends = isCustomNano ? tempObj.GetComponentsInChildren(typeof(Renderer)) : temp.GetComponentsInChildren(typeof(Renderer));

        ElementHandler.ApplyNanoMaterial(rends, (textureResultHolder.result as Texture), (texture2ResultHold.result as Texture), isCustomNano);

        NanoAnimation pAni = (NanoAnimation)GetComponent(typeof(NanoAnimation));
        if (pAni)
        {
            // Order matters here: the animation component needs the model before Call and
            // PlayPendingSkill can play anything on it.
            pAni.SetModel(temp, isCustomNano);
            pAni.Call();
            pAni.PlayPendingSkill();
        }

        Status pStatus = (Status)GetComponent(typeof(Status));
        if (pStatus)
        {
            pStatus.SetModel(temp);
        }

        // Reuses an existing child named shadow, or creates one with an ActorShadowCaster at scale
        // 1. In both cases the caster is then fetched by that name.
        if (transform.Find("shadow"))
        {
            shadow = (ActorShadowCaster)transform.Find("shadow").GetComponent(typeof(ActorShadowCaster));
        }
        else//if shadow child object missing'
        {
            GameObject go = new GameObject("shadow");
            go.transform.parent = transform;
            ActorShadowCaster shad = (ActorShadowCaster)go.AddComponent(typeof(ActorShadowCaster));
            shad.scale = 1.0f;
            shadow = (ActorShadowCaster)transform.Find("shadow").GetComponent(typeof(ActorShadowCaster));
        }
        if (shadow)
        {
            shadow.RegisterModelReady();

            // With auto update off, the shadow is refreshed only from ForceUpdate through
            // OnUpdateNano.
            shadow.bAutoUpdate = false;
            shadow.maxDistance = 1.0f;
        }

        // FadeInNano sets the model's alpha to 0 on its first pass and ramps it up over 0.4
        // seconds.
        StartCoroutine(FadeInNano(temp, 0.4f));
    }




    /// <summary>
    /// Raises the alpha of _Color and _OutlineColor on each material from 0 to 1 over the duration.
    /// Alpha is written before the end check, so the last pass writes exactly 1. For example, a
    /// duration of 0.4 with 0.1 s frames writes 0, 0.25, 0.5, 0.75 and 1. A duration of 0 or less
    /// writes 1 once and ends.
    /// </summary>
    private IEnumerator FadeInNano(Transform model, float duration)
    {
        if (model == null)
            yield break;

        // Renderers are gathered once, so any added to the model later are not faded.
        var pRends = model.GetComponentsInChildren(typeof(Renderer));
        float fElapsed = 0;

        for (; ; )
        {
            // Bail if dismissed or model gone
            if (model == null || m_bDismissing) yield break;

            
            float fAlpha = duration <= 0f ? 1f : Mathf.Clamp01(fElapsed / duration);

            for (int i = 0; i < pRends.Length; i++)
            {
                Renderer rd = pRends[i] as Renderer;
                // Renderers whose names start with PS[ or ES[ are skipped and keep their own
                // alpha.
                if (rd == null || rd.name.StartsWith("PS[") || rd.name.StartsWith("ES[")) continue;
                // Reading Renderer.material gives this renderer its own material instance, so the
                // alpha change does not spread to other objects sharing the material.
                Material mat = rd.material;
                if (mat == null) continue;

                if (mat.HasProperty("_Color"))
                {
                    Color c = mat.GetColor("_Color");
                    c.a = fAlpha;
                    mat.SetColor("_Color", c);
                }
                if (mat.HasProperty("_OutlineColor"))
                {
                    Color c = mat.GetColor("_OutlineColor");
                    c.a = fAlpha;
                    mat.SetColor("_OutlineColor", c);
                }
            }

            if (fElapsed >= duration)
            {
                yield break;
            }
            yield return null;
            fElapsed += Time.deltaTime;
        }
    }

    /// <summary>
    /// Fade out the nano and all its active effects over duration, then destroy itself.
    /// Effects are re-parented to the world so they do not get destroyed with it.
    /// </summary>
    public void Dismiss(float duration, float sink = 0f)
    {
        if (m_bDismissing) return;
        m_bDismissing = true;

        StartCoroutine(FadeOutAndDestroy(duration, sink));
    }

    private IEnumerator FadeOutAndDestroy(float duration, float sink)
    {
        // Cut the link to user so we stop following it, but keep our transform.
        m_pUser = null;
        // Unparenting keeps the world position, so the nano stays where it was while it fades and
        // sinks.
        transform.parent = null;

        Vector3 startPos = transform.position;
        Vector3 startScale = transform.localScale;
        // Collected across this whole object, so child effects with renderers are faded too unless
        // their names carry the skipped prefixes.
        var rends = GetComponentsInChildren(typeof(Renderer));
        float elapsed = 0f;

        for (; ; )
        {
            // t runs from 0 to 1 and alpha from 1 to 0. A duration of 0 or less jumps straight to
            // t = 1 and leaves the loop after one pass.
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            float alpha = 1f - t;

            // With sink above 0, the object drops by t*sink and shrinks to 70% of its start scale
            // at t = 1. For example, sink 0.5 at t = 0.5 lowers it by 0.25 and scales it to 0.85.
            if (sink > 0f)
            {
                transform.position = startPos + Vector3.down * (t * sink);
                transform.localScale = startScale * (1f - t * 0.3f);
            }

            for (int i = 0; i < rends.Length; i++)
            {
                Renderer rd = rends[i] as Renderer;
                if (rd == null || rd.name.StartsWith("PS[") || rd.name.StartsWith("ES[")) continue;
                Material mat = rd.material;
                if (mat == null) continue;

                if (mat.HasProperty("_Color"))
                {
                    Color c = mat.GetColor("_Color");
                    c.a = alpha;
                    mat.SetColor("_Color", c);
                }
                if (mat.HasProperty("_OutlineColor"))
                {
                    Color c = mat.GetColor("_OutlineColor");
                    c.a = alpha;
                    mat.SetColor("_OutlineColor", c);
                }
            }

            if (elapsed >= duration)
            {
                break;
            }
            yield return null;
            elapsed += Time.deltaTime;
        }

        // Detach any effects and let them finish on their own.
        var pEffects = GetComponentsInChildren(typeof(EffectEmitterController));
        for (int i = 0; i < pEffects.Length; i++)
        {
            EffectEmitterController pEffect = pEffects[i] as EffectEmitterController;
            if (pEffect != null)
            {
                pEffect.transform.parent = null;
            }
        }

        // The effects were released above, so only the model and its remaining children are
        // destroyed here.
        Destroy(gameObject);
    }

    /// <summary>
    /// Gives a material with black emission a dim grey emission of 0.25 per channel. Any emission
    /// that is not black is left as it is.
    /// </summary>
    private void SetMatterial(Renderer rd)
    {
        // Only give if there is no Emission
        Color srcEmissve = rd.material.GetColor("_Emission");
        if(srcEmissve.r == 0 && srcEmissve.g == 0 && srcEmissve.b == 0)
        {
            rd.material.SetColor("_Emission", new Color(0.25f, 0.25f, 0.25f, 0f));
        }
    }


    /// <summary>
    /// Snaps the nano to its rest spot: 0.7 units along the user's yaw-rotated x axis and 1.12 up,
    /// facing the same way as the user. For example, a user at the origin with yaw 90 puts it at
    /// (0, 1.12, -0.7). It also resets the orbit angle to the user's yaw, so any rotation pattern
    /// restarts from there.
    /// </summary>
    public void RePos(int iPriority)
    {
        fCurRotAngle = m_pUser.rotation.eulerAngles.y;
        Matrix4x4 mat = Matrix4x4.identity;
        mat.SetTRS(Vector3.zero, Quaternion.Euler(0.0f, fCurRotAngle, 0.0f), Vector3.one);
        Vector3 pos = new Vector3(0.7f, 0.0f, 0.0f);
        Vector3 mypos = mat.MultiplyPoint3x4(pos);
        mypos = mypos + m_pUser.position;
        mypos.y += 1.12f;
        transform.position = mypos;
        transform.rotation = m_pUser.rotation;
        // For priority 2 the yaw is turned 180 degrees so the nano faces opposite the user. Other
        // priorities keep the rotation copied from the user.
        transform.localRotation = (iPriority == 2) ? Quaternion.Euler(0.0f, m_pUser.rotation.eulerAngles.y + 180.0f, 0.0f) : transform.localRotation; 
    }

    /// <summary>
    /// Sets the followed transform and places the nano as RePos does, but does not make tr the
    /// Unity parent. Call it before ForceUpdate, which does nothing while m_pUser is null.
    /// </summary>
    public void SetParent(Transform tr, int iPriority)
    {
        m_pUser = tr;

        fCurRotAngle = m_pUser.rotation.eulerAngles.y;
        Matrix4x4 mat = Matrix4x4.identity;
        mat.SetTRS(Vector3.zero, Quaternion.Euler(0.0f, fCurRotAngle, 0.0f), Vector3.one);
        Vector3 pos = new Vector3(0.7f, 0.0f, 0.0f);
        Vector3 mypos = mat.MultiplyPoint3x4(pos);
        mypos = mypos + m_pUser.position;
        mypos.y += 1.12f;
        transform.position = mypos;
        transform.rotation = m_pUser.rotation;
        transform.localRotation = (iPriority == 2) ? Quaternion.Euler(0.0f, m_pUser.rotation.eulerAngles.y + 180.0f, 0.0f) : transform.localRotation; 
       
        m_iPriority = iPriority;
    }

    void Awake()
    {
        nanoani = (NanoAnimation)GetComponent(typeof(NanoAnimation));
    }

    void Start()
    {
        SetNewPattern();
    }


    /// <summary>
    /// Rolls one flag per group: CWR and CCWR each 1 in 10, else NR; SP, CP and NP each 1 in 3;
    /// CCWT and CWT each 1 in 10, else NT. Speeds are random radians per second converted with
    /// 180/3.14, giving about 57 to 115 degrees per second for orbiting and 29 to 115 for turning.
    /// </summary>
    void SetNewPattern()
    {
        fPatternTime = Time.time;

        int nPrm = (int)Pattern.NR;
        int ra = UnityEngine.Random.Range(0, 10);
        if (ra == 0)
        {
            nPrm = (int)Pattern.CWR;
        }
        else if (ra == 1)
        {
            nPrm = (int)Pattern.CCWR;
        }

        int np = (int)Pattern.NP;
        ra = UnityEngine.Random.Range(0, 3);
        if (ra == 0)
        {
            np = (int)Pattern.SP;
        }
        else if (ra == 1)
        {
            np = (int)Pattern.CP;
        }

        int nt = (int)Pattern.NT;
        ra = UnityEngine.Random.Range(0, 10);
        if (ra == 0)
        {
            nt = (int)Pattern.CCWT;
        }
        else if (ra == 1)
        {
            nt = (int)Pattern.CWT;
        }

        iPattern = nPrm | np | nt;

        fRotateSpeed = UnityEngine.Random.Range(1f, 2f) * 180f / 3.14f;
        fTurnSpeed = UnityEngine.Random.Range(0.5f, 2f) * 180f / 3.14f;
        fPulseHeight = UnityEngine.Random.Range(0.1f, 0.3f);
        fPulsHz = UnityEngine.Random.Range(0.5f, 1.5f);
    }

    // Update without delay - called by NanoController to avoid lag
    public void ForceUpdate()
    {
        if (m_pUser == null) return;

        bool bSkillPlaying = false;
        float fMoveDeltaTime = Time.deltaTime;

        // Modes 2, 3, 4, 11, 12 and 13 count as a skill playing. During them the pattern timer is
        // not checked and the pattern motion is frozen below.
        if (nanoani.iCurMode == 11 || nanoani.iCurMode == 12 || nanoani.iCurMode == 13 ||
          nanoani.iCurMode == 2 || nanoani.iCurMode == 3 || nanoani.iCurMode == 4)
        {
            bSkillPlaying = true;
        }
        else
        {
            // Every 10 seconds there is a 1 in 3 chance of a new pattern; otherwise only the timer
            // restarts.
            if (Time.time - fPatternTime > 10f)
            {
                if (UnityEngine.Random.Range(0, 3) == 0)
                    SetNewPattern();
                else
                    fPatternTime = Time.time;
            }
        }


        if (bSkillPlaying)
        {
            if (nanoani.iCurMode == 11 || nanoani.iCurMode == 12 || nanoani.iCurMode == 13)
            {
                transform.rotation = m_pUser.rotation;
                transform.localRotation = (m_iPriority == 2) ? Quaternion.Euler(0.0f, m_pUser.rotation.eulerAngles.y + 180.0f, 0.0f) : transform.localRotation;
            }
            // A zero step stops orbiting and turning, but the target below is still built from the
            // user's position, so the nano keeps following.
            fMoveDeltaTime = 0f;
        }

        // Turning spins the nano about its own y axis and does not change where it sits.
        if ((iPattern & (int)Pattern.CWT) == (int)Pattern.CWT)
        {
            transform.Rotate(0, fMoveDeltaTime * fTurnSpeed, 0);
        }
        else if ((iPattern & (int)Pattern.CCWT) == (int)Pattern.CCWT)
        {
            transform.Rotate(0, -fMoveDeltaTime * fTurnSpeed, 0);
        }

        if ((iPattern & (int)Pattern.CWR) == (int)Pattern.CWR)
        {
            fCurRotAngle += fMoveDeltaTime * fRotateSpeed;
        }
        else if ((iPattern & (int)Pattern.CCWR) == (int)Pattern.CCWR)
        {
            fCurRotAngle -= fMoveDeltaTime * fRotateSpeed;
        }

        // The offset (0.7, 0, 0) is rotated by the orbit angle. Because the translation is zero,
        // MultiplyVector gives the same point as MultiplyPoint3x4 in RePos.
        Matrix4x4 mat = Matrix4x4.identity;
        mat.SetTRS(Vector3.zero, Quaternion.Euler(0.0f, fCurRotAngle, 0.0f), Vector3.one);
        Vector3 pos = new Vector3(0.7f, 0.0f, 0.0f);
        Vector3 mypos = mat.MultiplyVector(pos);
        mypos = mypos + m_pUser.position;

        float height = 1.12f;
        // The pulse adds sin or cos of fPulsHz*fPatternTime*3.14, times fPulseHeight, so the
        // height stays within 1.12 ± 0.3. Its phase uses fPatternTime, which changes only when the
        // pattern timer resets.
        if ((iPattern & (int)Pattern.SP) == (int)Pattern.SP)
        {
            height = height + Mathf.Sin(fPulsHz * fPatternTime * 3.14f) * fPulseHeight;
        }
        else if ((iPattern & (int)Pattern.CP) == (int)Pattern.CP)
        {
            height = height + Mathf.Cos(fPulsHz * fPatternTime * 3.14f) * fPulseHeight;
        }

        mypos.y = mypos.y + height;

        Vector3 old = transform.position;
        // Moves a fraction of 3*deltaTime toward the target each frame. At 60 frames per second
        // that is 5% per frame, which smooths both the orbit and the user's motion.
        transform.position = (1f - Time.deltaTime * 3f) * old + Time.deltaTime * 3f * mypos;

        if (shadow)
            shadow.OnUpdateNano();
    }

    private ActorShadowCaster shadow;
}
