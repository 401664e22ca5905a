/*
 * Builds a copy of a nano model from its table data without placing it beside a user. SetType
 * reads the nano's table rows through an event, fills the Status component and starts SetupModel.
 * SetupModel loads the mesh and textures by the same rules as NanoMoveController and instantiates
 * the model under this object. It then passes each renderer to ElementHandler.SetInterfaceNanoRd,
 * starts the stand motion or a chosen skill, and moves the model to the Nano layer. Start rolls a
 * random motion pattern into the same kind of fields the companion controller uses.
 */
using UnityEngine;
using System.Collections;

public class NanoMoveControllerClone : MonoBehaviour {

    /// <summary>
    /// Set to the instantiated model's GameObject once SetupModel finishes. It stays null until
    /// then, or if loading fails.
    /// </summary>
    public GameObject nanoModel;

    public NanoElement m_pTable;
    public StringTableElement m_pStringData;
    public MeshNameElement m_pMeshData;
    public IconElement m_pIconData;

    private NanoAnimation nanoani;
    public Transform m_pUser;

    private float fPatternTime;
    private int iPattern;
    private float fRotateSpeed;
    private float fTurnSpeed;
    private float fPulseHeight;
    private float fPulsHz;
    private float fCurRotAngle;

    /// <summary>
    /// Skill id requested right after setup. A value of 0 or less leaves only the stand motion. Set
    /// it before SetupModel reaches the animation step.
    /// </summary>
    public int iStartSkillAni;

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

    public void Call()
    {
         // Spawns effect 527 plus the style at the nano's position without a parent, so the effect
         // stays where it was spawned.
         EffectController.InstantiateEffect(527 + m_pTable.m_iStyle, transform.position, transform.rotation, false, null);
    }

    public void SetType(sNanoInfo Info)
    {
        int iId = Info.iNanoID;

        // Fetches table 9 through an event with one slot. Slot 0 goes in holding 9 and is read
        // back after SendEvent as a NanoTableScript, so the handler must replace the 9 with the
        // table.
        CnEvent GetEvent = new CnEvent(1, 0);
        GetEvent[0] = 9;

        CnEvent.SendEvent(GetEvent);
        NanoTableScript pTable = ((NanoTableScript)GetEvent[0]);
        m_pTable = (NanoElement)pTable.GetAt(0, iId);
        m_pStringData = (StringTableElement)pTable.GetAt(1, m_pTable.m_iNanoName);
        m_pMeshData = (MeshNameElement)pTable.GetAt(2, m_pTable.m_iMesh);
        m_pIconData = (IconElement)pTable.GetAt(3, m_pTable.m_iIcon1);

        Status pStatus = ((Status)gameObject.GetComponent(typeof(Status)));
        if (pStatus != null)
        {
            // Type 4 marks a nano. Current HP comes from the live stamina in Info and max HP from
            // the table row.
            pStatus.iType = 4;
            pStatus.iStyle = m_pTable.m_iStyle;
            pStatus.iTableID = Info.iNanoID;
            pStatus.iID = Info.iNanoID;
            pStatus.iCurHP = Info.iNanoStamina;
            pStatus.iMaxHP = m_pTable.m_iNanoBattery1;
        }

        // Loading is asynchronous, so nanoModel remains unset until it completes.
        StartCoroutine(SetupModel());
    }
    

 
    private IEnumerator SetupModel()
    {
        while (!AssetLoader.IsReadyFor(AssetLoader.Mode.AssetBundles))
        {
            yield return 0;
        }

        // Numbers above 39 load .fbx and .png files through CustomResourceHandler and share the
        // tracker cache keyed by nano number. Other numbers load .kfm and .dds assets, and a
        // texture name of "null" skips that texture.
        bool isCustomNano = (m_pTable.m_iNanoNumber > 39);
        GameObject cachedNanoModel = null;

        var modelResultHolder = new AssetLoader.ResultHolder();
        var texture2ResultHold = new AssetLoader.ResultHolder();
        var textureResultHolder = new AssetLoader.ResultHolder();

        if(isCustomNano)
        {
            string customPath = "FFRShared/Nanos/" + m_pMeshData.m_pstrMMeshModelString;
            string nanoModelPath    = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMMeshModelString + ".fbx");
            string texturePathA     = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMTextureString + ".png");
            string texturePathB     = CustomResourceHandler.GetResourcePath(customPath + "/" + m_pMeshData.m_pstrMTextureString2 + ".png");

            // See if the nano is cached
            if(Cached.customNanoTracker.LoadedNanos.ContainsKey(m_pTable.m_iNanoNumber))
            {
                cachedNanoModel = Cached.customNanoTracker.LoadedNanos[m_pTable.m_iNanoNumber];
            } else
            {
                yield return AssetLoader.RequestLoad(nanoModelPath, typeof(GameObject), modelResultHolder);
                if(modelResultHolder.result != null)
                {
                    cachedNanoModel = modelResultHolder.result as GameObject;
                    Cached.customNanoTracker.RegisterNano(m_pTable.m_iNanoNumber, cachedNanoModel);
                }
            }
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

        if(holderTransform == null)
        {
            Logger.LogError("Failed to load asset Mob/" + m_pMeshData.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // A destroyed component compares equal to null in Unity, so this stops setup if the object
        // went away during the loads.
        if (this == null)
        {
            Logger.Log("container npc became null during load operation" + m_pMeshData.m_pstrMMeshModelString + ".kfm");
            yield break;
        }

        // Auto play is switched off on the source before cloning, so the copy waits for
        // NanoAnimation.
        Animation ani       = isCustomNano ? holderObj.GetComponent(typeof(Animation)) as Animation : holderTransform.animation;
        if(ani)
        {
            ani.playAutomatically = false;
        }

        Transform temp      = null;
        GameObject tempObj  = null;
        
        if(isCustomNano)
        {
            tempObj = UnityEngine.Object.Instantiate(holderObj) as GameObject;
            tempObj.transform.position = transform.position;
            tempObj.transform.rotation = transform.rotation;
            temp = tempObj.transform;
        } else
        {
            temp = (Transform)UnityEngine.Object.Instantiate(holderTransform, transform.position, transform.rotation);
        }        
        temp.parent         = transform;

        var rends = isCustomNano ? tempObj.GetComponentsInChildren(typeof(Renderer)) : temp.GetComponentsInChildren(typeof(Renderer));

        // Textures are applied first; each renderer is then passed to
        // ElementHandler.SetInterfaceNanoRd.
        ElementHandler.ApplyNanoMaterial(rends, textureResultHolder.result as Texture, texture2ResultHold.result as Texture, isCustomNano);

        foreach (Renderer _rd in rends)
        {
            ElementHandler.SetInterfaceNanoRd(_rd);
        }

        NanoAnimation pAni = (NanoAnimation)GetComponent(typeof(NanoAnimation));
        if (pAni)
        {
            pAni.SetModel(temp, isCustomNano);
            // The stand motion is set first. When iStartSkillAni is above 0, that skill is
            // requested right after. Without a NanoAnimation component neither runs.
            pAni.SetStandMotion();
            if(iStartSkillAni > 0)
            {
                pAni.SkillSpecial(iStartSkillAni);
            }
        }

        nanoModel = temp.gameObject;
        // All children are moved to the Nano layer, so the model shows only in cameras whose
        // culling mask includes that layer.
        Helpers.LayerHelper.SetLayerAllChildren(nanoModel, "Nano");
    }

    /// <summary>
    /// Gives black emission a dim grey. It then replaces every material slot with a single copy of
    /// the first material that carries a black outline of width 0.008.
    /// </summary>
    private void SetMatterial(Renderer rd)
    {
        // Only give if there is no Emission
        Color srcEmissve = rd.material.GetColor("_Emission");
        if(srcEmissve.r == 0 && srcEmissve.g == 0 && srcEmissve.b == 0)
        {
            rd.material.SetColor("_Emission", new Color(0.25f, 0.25f, 0.25f, 0f));
        }

        Material uiMAt = new Material(rd.material);
        uiMAt.SetColor("_OutlineColor", Color.black);
        uiMAt.SetFloat("_Outline", 0.008f);
        rd.sharedMaterials = new Material[] { uiMAt };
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
    /// Uses the same rolls as the companion controller: CWR and CCWR 1 in 10 each; SP, CP and NP 1
    /// in 3 each; CCWT and CWT 1 in 10 each. Speeds come out at roughly 57 to 115 degrees per
    /// second for orbiting and 29 to 115 for turning.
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

    // Update is called once per frame
    void Update()
    {

    }
}
