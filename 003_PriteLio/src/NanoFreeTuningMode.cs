/*
 * Runs a scripted scene that presents a newly gained companion and lets the player pick a tune for
 * it. ReceiveEvent indexes arrayCallFunc by the event's function number, in FuncType order.
 * InitMode finds a dead NPC, or falls back to the player, builds a parked preview object and picks
 * the start phase. Update then advances iNanoCreatePhase through timed steps, using fStartTimer as
 * each step's start time: effect, bullets, appearance, camera move and finally the tuning UI.
 * ReceiveNanoFreeTune sends the tune request. ReceivePacket plays the chosen skill on success and
 * moves to phase 6, and phase 7 asks the nano system whether to leave, calling EndMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.InteropServices;
using CustomXDT.Tables;
using UnityEngine;

public class NanoFreeTuningMode : MonoBehaviour
{
    /// <summary>
    /// The order here must match the literal indices Awake uses to fill arrayCallFunc.
    /// </summary>
    public enum FuncType
    {
        InitMode,
        ReceivePacket,
        ReceiveEvent,
        ReceiveNanoFreeTune,
        ReceiveNanoSkillShow,
        EndMode,

        Max,
    };

    public delegate void ManagerFunc(CnEvent myevent);
    /// <summary>
    /// Sized by Max, so only indices 0 to 5 hold handlers.
    /// </summary>
    private ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
    private NpcContainer pNpcCon;
    /// <summary>
    /// When true, the scene starts at phase 0 and shows the full sequence; when false, it jumps to
    /// phase 4 and the result screen. EndMode resets it to false.
    /// </summary>
    public bool bKilledFusion;
    public PriteLioNanoFreeTuning ui;

    /// <summary>
    /// Current step of the scene, from 0 to 7. Update checks each step in order, so one frame can
    /// pass through more than one step.
    /// </summary>
    public int iNanoCreatePhase;
    /// <summary>
    /// Reset on most phase changes. Phase 3 to 4 is an exception, so phase 4's wait counts from the
    /// start of phase 3.
    /// </summary>
    private float fStartTimer;
    private Transform myuser;

    private Quaternion rot;
    public GameObject pNewNano;

    /// <summary>
    /// Centre of the scene: a dead NPC's position when bFound is true, otherwise the player's.
    /// </summary>
    private Vector3 sFound;
    private bool bFound;
    /// <summary>
    /// False while effect 705 preloads; phase 0 waits for it.
    /// </summary>
    private bool bLoaded = true;

    /// <summary>
    /// The success packet event, later handed to EndMode from phase 7.
    /// </summary>
    private CnEvent saveevent;

    private int iNano;
    /// <summary>
    /// Cursor lock state saved in phase 4 and restored by EndMode.
    /// </summary>
    bool bCursor;

    void Awake()
    {
        // Indices follow FuncType: 0 InitMode, 1 ReceivePacket, 2 ReceiveEvent, 3
        // ReceiveNanoFreeTune, 4 ReceiveNanoSkillShow, 5 EndMode.
        arrayCallFunc[2] = ReceiveEvent;
        arrayCallFunc[1] = ReceivePacket;
        arrayCallFunc[0] = InitMode;

        arrayCallFunc[3] = ReceiveNanoFreeTune;
        arrayCallFunc[4] = ReceiveNanoSkillShow;
        arrayCallFunc[5] = EndMode;
    }

    void ReceiveNanoSkillShow(CnEvent ev)
    {
        int iValue = (int)ev[0];

        if (null != pNewNano)
        {
            NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
        }
    }
    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The cursor is unlocked on every frame this component updates.
        Screen.lockCursor = false;

        // Phase 0: 몹이 죽는 애니중
        if (iNanoCreatePhase == 0 && Time.time - fStartTimer > 0.5f && bLoaded)
        {
            SoundUtil.Playsound("Nano_Creation");
            Vector3 dir = sFound;
            // Without a dead NPC, the effect goes 2 units ahead along rot. A player at (0,0,0)
            // facing +z gives (0,0,2).
            if (!bFound)
            {
                Vector3 vDir = rot * Vector3.forward;
                dir = dir + vDir * 2;
            }
            EffectController.InstantiateEffect(705, dir, rot, false, null);
            
            cnPlayerCamera pc = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;

            // Resets the camera to pitch 0 and the player's yaw, at distance 5.
            pc.RotationX = 0;
            pc.RotationY = myuser.rotation.eulerAngles.y;
            pc.Distance = 5;

            iNanoCreatePhase = 1;
            fStartTimer = Time.time;
        }

        // Phase 1: 나노 생성 준비
        if (iNanoCreatePhase == 1 && Time.time - fStartTimer > 1.2f)
        {
            BulletContainer pBC = (GlobalManager.GetManager(8).GetComponent(typeof(BulletContainer)) as BulletContainer);
            Vector3 dir = sFound;
            // Bullets spawn 3 units ahead when no NPC was found, and 3 units up in either case.
            // The example player gives (0,3,3).
            if (!bFound)
            {
                Vector3 vDir = rot * Vector3.forward;
                dir = dir + vDir * 3;
            }
            dir.y = dir.y + 3;
            bool result;
            BulletGenData data = new BulletGenData();
            data.iBulletType = 76;
            data.m_iPriority = 0;
            result = pBC.AddBullet(data.iBulletType, myuser, null, dir, 0, 0, -1, false, 0, 0, true, 0);

            data = new BulletGenData();
            data.iBulletType = 77;
            data.m_iPriority = 0;
            result = pBC.AddBullet(data.iBulletType, myuser, null, dir, 0, 0, -1, false, 0, 0, true, 0);
            
            iNanoCreatePhase = 2;
            fStartTimer = Time.time;
        }

        // Phase 2: 나노 생성
        if (iNanoCreatePhase == 2 && Time.time - fStartTimer > 0.8f)
        {
            // 나노를 생성한다.
            NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;


            Vector3 dir = sFound;
            if (!bFound)
            {
                Vector3 vDir = rot * Vector3.forward;
                dir = dir + vDir * 3;
            }
            dir.y = dir.y + 3;

            // The preview leaves its parking spot at z -3000 for the same point as the bullets,
            // turned 180° from the player's facing.
            pNewNano.transform.position = dir;
            pNewNano.transform.rotation = myuser.rotation * Quaternion.Euler(0, 180, 0);

            ani.Call();
            iNanoCreatePhase = 3;
            fStartTimer = Time.time;
        }

        // Phase 3: 카메라 워크
        if (iNanoCreatePhase == 3)
        {
            float delTime = Time.time - fStartTimer;
            cnPlayerCamera pc = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
            pc.RotationX -= 0.7f;
            if (pc.Distance > 0.5f)
            {
                pc.Distance = pc.Distance - (delTime / 2);
            }

            if (Time.time - fStartTimer > 0.3f)
            {
                iNanoCreatePhase = 4;
            }
        }
        // Phase 4: 카메라 Target을 바꾼다.
        if (iNanoCreatePhase == 4 && Time.time - fStartTimer > 2.0f)
        {
            SetCameraAngle();
            NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
            ani.SetStandMotion();

            ui.bShow = true;

            bCursor = Screen.lockCursor;
            Screen.lockCursor = false;
            iNanoCreatePhase = 5;
            fStartTimer = Time.time;

            // The first-use check here is made only for companion ID 2.
            if (iNano == 2)
            {
                cnFirstUseSysManager.CheckCondition(23);
            }
        }

        if (iNanoCreatePhase == 5 && Time.time - fStartTimer > 3.0f)
        {
            NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
            // Range(0, 2) on ints returns 0 or 1. Every 3 s there is a chance of Happy playing; 0
            // plays nothing.
            int iType = UnityEngine.Random.Range(0, 2);
            switch (iType)
            {
                case 1:
                    ani.Happy();
                    break;
                case 2:
                    ani.Sad();
                    break;
            }
            fStartTimer = Time.time;
        }
        // Entered from ReceivePacket on a successful tune. Waits the length of the skill clip,
        // then hides the preview.
        if (iNanoCreatePhase == 6)
		{
            NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
			if (Time.time - fStartTimer > ani.pModel.animation[ani.strCurName].length)
			{
				fStartTimer = Time.time;
				iNanoCreatePhase = 7;
				ani.Hide();
			}
		}

        if (iNanoCreatePhase == 7 && Time.time - fStartTimer > 1.0f)
        {
            ui.bGUIEnabled = true;
            ui.bShow = false;
			CnEvent myEvent = new CnEvent((int)NANO_RELATED.NANO_OPERATE, 28);
            CnEvent.SendEvent(myEvent);
            // A non-zero iReturn keeps the scene in phase 7. The timer isn't reset, so the query
            // repeats every frame.
            if (myEvent.iReturn == 0)
            {
                EndMode(saveevent);
            }
        }
    }
    
    /// <summary>
    /// Turns the preview toward the player and hands the camera a sub-target: the preview
    /// transform, the player rotation and two numbers.
    /// </summary>
    private void SetCameraAngle()
    {
        pNewNano.transform.rotation = myuser.rotation * Quaternion.Euler(0, 180, 0);

        CnEvent myEvent = new CnEvent();

        myEvent[0] = pNewNano.transform;
        myEvent[1] = myuser.rotation;
        myEvent[2] = 2f;
        myEvent[3] = 0.6f;

        cnPlayerCamera pc = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;

        pc.SetSubTarget(myEvent);

        myEvent = new CnEvent((int)UI_RELATED.UI_OPERATE, 15);

        myEvent[0] = eFadeType.In;
    }

    /// <summary>
    /// Handles the three tune results: success plays the skill animation, and all three send the
    /// same sound event.
    /// </summary>
    public void ReceivePacket(CnEvent myevent)
    {
        csSocketData socket = (csSocketData)myevent[0];

        if (socket == null)
        {
            return;
        }

        uint type = socket.GetPacketType();
        switch (type)
        {
            case (uint)PACKETID.ITEM_CL_NANO_TUNE_SUCC:
                {
                    NanoAnimation ani = pNewNano.GetComponent(typeof(NanoAnimation)) as NanoAnimation;
                    // A slot outside 0 to 2 plays no skill but still enters phase 6.
                    switch (ui.iSendSkill)
                    {
                        case 0:
                            ani.Skill1(); 
                            break;
                        case 1:
                            ani.Skill2(); 
                            break;
                        case 2:
                            ani.Skill3(); 
                            break;
                    }
                    saveevent = myevent;
                    iNanoCreatePhase = 6;
                    fStartTimer = Time.time;
                    CnEvent trEvent = new CnEvent((int)MAIN_SYSTEM.SND_EFFECT, 4, 29);
                    trEvent[0] = 5;
                    CnEvent.SendEvent(trEvent);
                    break;
                }
            case (uint)PACKETID.ITEM_CL_NANO_TUNE_FAIL:
            case (uint)PACKETID.ITEM_CL_NANO_TUNE_DROP:
                {
                    CnEvent trEvent = new CnEvent((int)MAIN_SYSTEM.SND_EFFECT, 4, 29);
                    trEvent[0] = 5;
                    CnEvent.SendEvent(trEvent);
                }
                break;
        }
    }

    /// <summary>
    /// ElementFuncNumber must be from 0 to 5, or the lookup goes out of range.
    /// </summary>
    public void ReceiveEvent(CnEvent myevent)
    {        
        arrayCallFunc[myevent.ElementFuncNumber](myevent);
       
    }

    /// <summary>
    /// Keeps bLoaded false until effect 705 has loaded, holding phase 0 back.
    /// </summary>
    private IEnumerator LoadEffect()
    {
        bLoaded = false;
        AssetBundleRequest request = EffectController.PreloadEffect(705);
        if (request != null)
        {
            while (!request.isDone)
                yield return 0;
        }
        bLoaded = true;
    }

    /// <summary>
    /// Slot 0 of the event carries the companion ID. If the table has no data for it, the method
    /// returns before setting the phase or timer.
    /// </summary>
    public void InitMode(CnEvent myEvent)
    {

        StartCoroutine(LoadEffect());

        CnEvent getMember = new CnEvent((int)PLAYER.STATUS, 10);

        CnEvent.SendEvent(getMember);

        myuser = (Transform)getMember[0];

        GameObject pOBJ = GlobalManager.GetManager(4);
        pNpcCon = pOBJ.GetComponent(typeof(NpcContainer)) as NpcContainer;

        ui = this.GetComponent(typeof(PriteLioNanoFreeTuning)) as PriteLioNanoFreeTuning;
       
        iNano = (int)myEvent[0];

        CustomData.NanoData nanoData = NanoTable.GetNanoData(iNano);

        if (nanoData == null)
        {
            Logger.LogError("nanoData == null " + iNano);
            return;
        }

        Logger.LogWarning("Achieve nano: " + nanoData.m_pNanoData.m_iNanoNumber);
        

        if (iNano == 3)
        { // 초곰달
            cnFirstUseSysManager.CheckCondition(52);
        }
        else if (iNano == 4)
        { // 이브
            cnFirstUseSysManager.CheckCondition(39);
        }
        else if (iNano == 5)
        { // 린
            cnFirstUseSysManager.CheckCondition(53);
        }
        else if (iNano == 8)
        { // 타비
            cnFirstUseSysManager.CheckCondition(51);
        }
        else if (iNano == 9)
        { // 니두
            cnFirstUseSysManager.CheckCondition(49);
        }
        else if (iNano == 11)
        { // 랜석
            cnFirstUseSysManager.CheckCondition(50);
        }

        Logger.LogWarning("Initmode STEP 1!");

        ui.SetNanoInfo(iNano);

        bFound = false;

        // Takes the first NPC whose HP is 0 or below and turns the player toward it.
        foreach (DictionaryEntry myItem in pNpcCon.member)
        {
            Transform mytr = (Transform)myItem.Value;

            Status status = (mytr.GetComponent(typeof(Status)) as Status);
            if (status.iCurHP <= 0)
            {
                bFound = true;

                sFound = mytr.position;
                rot = mytr.rotation;
                myuser.SendMessage("SetAngleKey", sFound);
                break;
            }
        }

        // With no dead NPC, the scene centres on the player.
        if (!bFound)
        {
            sFound = myuser.position;
            rot = myuser.rotation;
        }

        sNanoInfo Info = default(sNanoInfo);

        Info.iNanoID = iNano;

        // Any preview left from an earlier run is destroyed before a fresh one is built.
        if (pNewNano != null)
        {
            UnityEngine.Object.Destroy(pNewNano);
        }

        pNewNano = null;

        pNewNano = new GameObject("newNano");
        pNewNano.AddComponent(typeof(NanoAnimation));
        pNewNano.AddComponent(typeof(NanoMoveControllerClone));
        pNewNano.AddComponent(typeof(NanoMoveController));
        pNewNano.GetComponent(typeof(NanoAnimation));
        (pNewNano.GetComponent(typeof(NanoMoveControllerClone)) as NanoMoveControllerClone).SetType(Info);
        (pNewNano.GetComponent(typeof(NanoMoveController)) as NanoMoveController).m_iPriority = 0;

        // Parked far away until phase 2 moves it into view.
        pNewNano.transform.position = new Vector3(0, 0, -3000);

        cnPlayerCamera pc = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;

        Vector3 pos = sFound;
        // The camera looks one unit above the scene centre.
        pos.y++;
        pc.transform.LookAt(pos);
        if (bKilledFusion) // 펌뷰 몹이 죽는것부터 볼수있다.
        {
            iNanoCreatePhase = 0;

        }
        else // 결과창만 볼수있다
        {
            iNanoCreatePhase = 4;
        }
        fStartTimer = Time.time;

        cnUpsell.bUpsellUpdate = false;

        Logger.LogWarning("Initmode COMPLETED!");
    }

    /// <summary>
    /// ev[0] is the UI slot index whose tune is requested. The GUI stays disabled until phase 7
    /// turns it back on.
    /// </summary>
    public void ReceiveNanoFreeTune(CnEvent ev)
    {
        SoundUtil.Playsound("Add_Attribute");
        ui.bGUIEnabled = false;
        int iSlot = (int)ev[0];
        sP_CL2FE_REQ_NANO_TUNE info;
        info = default(sP_CL2FE_REQ_NANO_TUNE);
        // The companion and tune IDs are narrowed to short to fit the request struct.
        info.iNanoID = (short)ui.curNanoInfo.iID;
        info.iTuneID = (short)ui.curNanoInfo.arrTuneInfo[iSlot].iTuneNum;

        CnEvent myNetEvent = new CnEvent((int)FUNC_TYPE.NET,2);
        csSocketData mySocket = new csSocketData();
        // The packet is sized from the struct's marshalled size before the struct is written at
        // offset 0.
        mySocket.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_TUNE)), (uint)PACKETID.ITEM_CL_NANO_TUNE);
        mySocket.SetStruct(info, 0);
        
		myNetEvent[0] = mySocket;

        CnEvent.SendEvent(myNetEvent);
    }

    /// <summary>
    /// Releases the camera sub-target, restores the saved cursor lock, destroys the preview, sends
    /// the mode event and clears bKilledFusion for the next run.
    /// </summary>
    public void EndMode(CnEvent ev)
    {
        cnPlayerCamera pc = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
        pc.EndSubTarget();

        Screen.lockCursor = bCursor;

        if (pNewNano != null)
        {
            UnityEngine.Object.Destroy(pNewNano);
        }
        CnEvent newEvent = new CnEvent((int)MAIN_SYSTEM.MODE, 1);
        CnEvent.SendEvent(newEvent);

        bKilledFusion = false;
    }
}
