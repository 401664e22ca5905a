/*
 * Places a nano beside its user, keeps it drifting there, and builds its model from table data.
 * SetType looks up the nano's table rows through a CnEvent, fills a Status component if one
 * exists, and starts SetupModel. SetupModel loads the model and two textures, dresses the
 * renderers and sends SetModel to the animation component. SetParent must run before Update does
 * anything, because it sets the user and the starting orbit angle. Update reads the animation mode
 * from the NanoAnimation component and either freezes the drift or follows a random pattern from
 * SetNewPattern, which may be re-rolled every ten seconds.
 */
using UnityEngine;
using System.Collections;

public class EventNanoController : MonoBehaviour {
    /// <summary>
    /// Bit flags from three groups, one of each set by SetNewPattern: orbit direction around the
    /// user (1, 2, 4), height pulse (8, 16, 32) and turning in place (64, 128, 256); Update tests
    /// them with masks.
    /// </summary>
    private enum Pattern
    {
        NR = 1,
        CWR = 2,
        CCWR = 4,
        NP = 8,
        SP = 16,
        CP = 32,
        NT = 64,
        CWT = 128,
        CCWT = 256
    }
    public NanoElement m_pTable = null;
    public StringTableElement m_pStringData = null;
    public MeshNameElement m_pMeshData = null;
    public IconElement m_pIconData = null;
    private NanoAnimation nanoani;

    public Transform m_pUser = null;

    /// <summary>
    /// Time the current pattern started; Update measures the ten-second re-roll interval from it.
    /// </summary>
    private float fPatternTime;
    private int iPattern;
    private float fRotateSpeed;
    private float fTurnSpeed;
    private float fPulseHeight;
    private float fPulsHz;
    /// <summary>
    /// Yaw in degrees of the nano's orbit around the user, seeded from the user's yaw in SetParent.
    /// </summary>
    private float fCurRotAngle;


    public void Call() {
        EffectController.InstantiateEffect(m_pTable.m_iStyle + 527, transform.position, transform.rotation, false, null);
    }

    public void SetType(sNanoInfo Info)
    {
        int itype = Info.iNanoID;    //Icon,Mesh,string Index
        
        CnEvent NanoEvent = new CnEvent(1, 0);
        // Slot 0 carries 9 in and is read back as the nano table after the event is sent.
        NanoEvent[0] = 9;
        CnEvent.SendEvent(NanoEvent);
        NanoTableScript NNTable = (NanoTableScript)NanoEvent[0];
        //=> 나노 Table 스크립트 받아옴.
        m_pTable = (NanoElement)NNTable.GetAt(0,itype);
        m_pStringData = (StringTableElement)NNTable.GetAt(1,m_pTable.m_iNanoName);
        m_pMeshData = (MeshNameElement)NNTable.GetAt(2,m_pTable.m_iMesh);
        m_pIconData = (IconElement)NNTable.GetAt(3,m_pTable.m_iIcon1);

        // Status is optional; when present, current HP comes from the info's stamina and max HP
        // from the table row.
        Status state = gameObject.GetComponent(typeof(Status)) as Status;
        if( state != null ) {
            state.iType = 4;
            state.iStyle = m_pTable.m_iStyle;
            state.iTableID = Info.iNanoID;
            state.iID = Info.iNanoID;
            state.iCurHP = Info.iNanoStamina;
            state.iMaxHP = m_pTable.m_iNanoBattery1;
        }

		//RETRIVE MODEL
        StartCoroutine( SetupModel() );
    }


    IEnumerator SetupModel()
    {
        AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
        // Each load is yielded on before the next is requested, so the three requests run one
        // after another.
        yield return AssetLoader.RequestLoad("nano/" + m_pMeshData.m_pstrMMeshModelString + ".kfm", typeof(Transform), resultHolder);
        AssetLoader.ResultHolder resultholder2 = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad("texture/" + m_pMeshData.m_pstrMTextureString2 + ".dds", typeof(Texture), resultholder2);
        AssetLoader.ResultHolder resultholder3 = new AssetLoader.ResultHolder();
        yield return AssetLoader.RequestLoad("texture/" + m_pMeshData.m_pstrMTextureString + ".dds", typeof(Texture), resultholder3);
        Transform pModelPrefab = resultHolder.result as Transform;
        // Only the model is required; a missing texture just leaves the matching materials
        // untouched below.
        if (pModelPrefab == null)
        {
            Logger.LogError("Failed to load asset Mob/"+m_pMeshData.m_pstrMMeshModelString+".kfm");
            yield break;
        }
        if (pModelPrefab.animation)
        {
            // Turned off on the loaded prefab so instances do not start a clip on their own; clip
            // choice is left to SetModel's receiver.
            pModelPrefab.animation.playAutomatically = false;
        }
        // A destroyed MonoBehaviour compares equal to null in Unity, so this stops when the nano
        // was destroyed while the loads were pending.
        if (this == null)
        {
            Logger.Log("container npc became null during load operation" +m_pMeshData.m_pstrMMeshModelString+".kfm" );
            yield break;
        }
        Transform tr = (Transform)GameObject.Instantiate( pModelPrefab, transform.position, transform.rotation );
        // Parenting makes the model follow the drift that Update applies to this transform.
        tr.parent = transform;
        
        Component[] pRenderer = tr.GetComponentsInChildren(typeof(Renderer));
        for (int i = 0, iMax = pRenderer.Length; i < iMax; ++i ) {
            Renderer rd = (Renderer)pRenderer[i];
            // Materials whose name contains sub get the second texture and the sub specular map,
            // unless the mesh row names that texture null; reading rd.material gives the renderer
            // its own material copy, so the prefab's shared material is not changed.
            if (rd && rd.material.name.Contains("sub") && !m_pMeshData.m_pstrMTextureString2.Equals("null") &&  rd && resultholder2.result != null) {
				rd.material.SetTexture ("_MainTex", resultholder2.result as Texture);
                rd.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                SetMatterial(rd);
			}
            // Materials with main in the name get the first texture and the main specular map; a
            // name containing both gets both passes, the main one last.
            if (rd && rd.material.name.Contains("main") && rd && resultholder3.result != null) {
                rd.material.SetTexture("_MainTex", resultholder3.result as Texture);
                rd.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
                SetMatterial(rd);
            }
        }

        // SendMessage reaches any component on this GameObject with a SetModel method, private
        // ones included, handing the new model over.
        SendMessage("SetModel", tr);
        yield break;
    }

    void SetMatterial(Renderer rd)
    {
        // Only a fully black emission (alpha ignored) is raised to a 0.25 grey, so materials that
        // already glow keep their colour.
        if (rd.material.GetColor("_Emission").r == 0 && rd.material.GetColor("_Emission").g == 0 && rd.material.GetColor("_Emission").b == 0)
        {
            rd.material.SetColor("_Emission", new Color(0.25f, 0.25f, 0.25f, 0f));
        }
    }

    public void SetParent(Transform tr)
    {
        m_pUser = tr;
        // The orbit starts at the user's current yaw, so the first position sits on the user's
        // rotated right side.
        fCurRotAngle = m_pUser.rotation.eulerAngles.y;

        Matrix4x4 rotmat = Matrix4x4.identity;
        rotmat.SetTRS(Vector3.zero, Quaternion.Euler(0.0f, fCurRotAngle, 0.0f), Vector3.one);

        // For example, a user at the origin facing yaw 90 puts the nano at (0, 1.12, -0.7): 0.7
        // along the rotated x axis plus 1.12 up.
        Vector3 vpos = new Vector3(0.7f, 0.0f, 0.0f);
        vpos = rotmat.MultiplyPoint3x4(vpos);
        vpos += m_pUser.position;
        vpos.y += 1.12f;
        transform.position = vpos;
        transform.rotation = m_pUser.rotation;
    }

    void Awake () {
        nanoani = GetComponent(typeof(NanoAnimation)) as NanoAnimation;
    }

    // Use this for initialization
    void Start () {
        SetNewPattern();
    }

    void SetNewPattern()
    {
        fPatternTime = Time.time;
        int md;
        int rot = (int)Pattern.NR;
        // Int ranges exclude the upper bound: 1 in 10 each for clockwise and counter-clockwise
        // orbit, otherwise no orbit.
        int iRand = Random.Range(0, 10);
        if (iRand == 0)
        {
            rot = (int)Pattern.CWR;
        }
        else if (iRand == 1)
        {
            rot = (int)Pattern.CCWR;
        }
        
        md = (int)Pattern.NP;
        // Each of the three height-pulse choices has a 1 in 3 chance.
        iRand = Random.Range(0, 3);
        if (iRand == 0)
        {
            md = (int)Pattern.SP;
        }
        else if (iRand == 1)
        {
            md = (int)Pattern.CP;
        }

        int tern = (int)Pattern.NT;
        // Turning in place, like orbiting, happens only 2 times in 10.
        iRand = Random.Range(0, 10);
        if (iRand == 0)
        {
            tern = (int)Pattern.CCWT;
        }
        else if (iRand == 1)
        {
            tern = (int)Pattern.CWT;
        }

        // One flag from each group; e.g. no orbit, sine pulse and no turn gives 1 | 16 | 64 = 81.
        iPattern = rot | md | tern;

        // The random value is scaled by about 57.3 from radians to degrees per second, so the
        // orbit runs at roughly 57 to 115 degrees a second and turning at roughly 29 to 115.
        fRotateSpeed = Random.Range(1.0f, 2.0f) * 180.0f / 3.14f;
        fTurnSpeed = Random.Range(0.5f, 2.0f) * 180.0f / 3.14f;
        fPulseHeight = Random.Range(0.1f, 0.3f);
        fPulsHz = Random.Range(0.5f, 1.5f);
    }
    // Update is called once per frame
    void Update() {
        if (m_pUser == null) return;

        bool bForceLookUser = false;

        float deltaTime = Time.deltaTime;

        // Skill, Call, Discharge and Casting modes hold the nano still and skip the pattern
        // re-roll.
        if (nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill1 ||
            nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill2 ||
            nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill3 ||
             nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Call ||
            nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Discharge ||
            nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Casting)
        {
            bForceLookUser = true;
        }
        else
        {
            // After ten seconds in other modes there is a 1 in 3 chance of a new pattern;
            // otherwise the timer restarts and the roll waits another ten seconds.
            if (Time.time - fPatternTime > 10.0f)
            {
                if (Random.Range(0, 3) == 0) SetNewPattern();
                else fPatternTime = Time.time;
            }
        }

        if (bForceLookUser)
        {
            //Not Set Pattern
            if (nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill1 ||
                nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill2 ||
                nanoani.iCurMode == (int)EventNanoAnimation.eAniMode.Skill3)
            {
                // Only skills snap the nano to face the way the user faces; Call, Discharge and
                // Casting keep the last rotation.
                transform.rotation = m_pUser.rotation;
            }
            else
            {
                //Not update transform
            }
            // With deltaTime zero, the turn and orbit steps below add nothing, so the orbit angle
            // stays put.
            deltaTime = 0.0f;
        }

        // Turning spins the nano around its own y axis, independent of the orbit angle.
        if ((iPattern & (int)Pattern.CWT) == (int)Pattern.CWT) transform.Rotate(0.0f, deltaTime * fTurnSpeed, 0.0f);
        else if ((iPattern & (int)Pattern.CCWT) == (int)Pattern.CCWT) transform.Rotate(0.0f, -deltaTime * fTurnSpeed, 0.0f);
        if ((iPattern & (int)Pattern.CWR) == (int)Pattern.CWR)        fCurRotAngle += deltaTime * fRotateSpeed;
        if ((iPattern & (int)Pattern.CCWR) == (int)Pattern.CCWR)      fCurRotAngle -= deltaTime * fRotateSpeed;

        Matrix4x4 rotmat = Matrix4x4.identity;
        rotmat.SetTRS(Vector3.zero, Quaternion.Euler(0.0f, fCurRotAngle, 0.0f), Vector3.one);
        Vector3 vMove = new Vector3(0.7f, 0.0f, 0.0f);
        // A vector is rotated rather than a point; with zero translation in the matrix, both give
        // the same result as in SetParent.
        vMove = rotmat.MultiplyVector(vMove);
        vMove += m_pUser.position;
        float height = 1.12f;
        if ((iPattern & (int)Pattern.SP) == (int)Pattern.SP) height += (Mathf.Sin(fPulsHz * fPatternTime * 3.14f) * fPulseHeight);
        if ((iPattern & (int)Pattern.CP) == (int)Pattern.CP) height += (Mathf.Cos(fPulsHz * fPatternTime * 3.14f) * fPulseHeight);
        vMove.y += height;
        Vector3 vCurPos = transform.position;

        // Eases toward the target by Time.deltaTime * 3 of the gap each frame, e.g. about 5% at 60
        // fps; the real frame time is used, not the zeroed local copy, so a frozen nano still
        // trails a moving user.
        transform.position = ((1.0f - (Time.deltaTime * 3.0f)) * vCurPos) + ((Time.deltaTime * 3.0f) * vMove);
        
        
    }
}
