/*
 * Runs an aim-and-charge launcher mode for the player's own avatar. An init event is dispatched
 * through ReceiveEvent to ReceiveLuncherInit, which gets the player transform and its components,
 * reads angle and power limits from the EpLauncherTrigger passed in the event, moves the main
 * camera to the trigger, hands camera control to CameraUpdate and hides the trigger and avatar
 * renderers. FixedUpdate turns look input into a yaw and pitch offset clamped by MaxRotate. Update
 * charges power while the skill key is held and fires the avatar through StartLauncher on release;
 * dropping to zero HP or a confirmed Esc restores renderers and the camera instead.
 */
using UnityEngine;

class cnLauncher:MonoBehaviour
{
    /// <summary>
    /// Init has the value 0, which matches the only handler slot filled in arrayCallFunc.
    /// </summary>
    public enum FuncType
    {
        Init=0,
        Max,
        w,
    }
    /// <summary>
    /// Signature shared by the event handlers stored in arrayCallFunc.
    /// </summary>
    public delegate void ManagerFunc(CnEvent myEvent);
    Status baseStatus;
    cnAvatarStatus status;
    cnOwnAvatarStatus ownstatus;
    cnAvatarAnimation ani;
    cnAvatarThirdPersonMove thirdmove;
    Transform tOwn;
    EpLauncherTrigger trigger;
    PriteLioLauncher guiLauncher;

    public Vector3 CurRotate;
    /// <summary>
    /// StartRotate ends up as the trigger's world Euler angles plus its initRotate, with y brought
    /// into 0 to 360.
    /// </summary>
    public Vector3 StartRotate,MaxRotate;//x,y只表示最大值,z is no use   
    Vector3 OldPosition;

    /// <summary>
    /// While charging, fCurPower moves between the trigger's minPower and maxPower; bPower marks
    /// that charging has started and bUpDown says whether power is currently rising.
    /// </summary>
    float fCurPower;
    bool bPower,bUpDown;

    cnPlayerCamera cam;

	public float fRotateSpeed=0.5f;
    PrintName username;
    public int iAddPos=10;
    /// <summary>
    /// Only one slot exists, so any ElementFuncNumber other than 0 throws IndexOutOfRangeException
    /// in ReceiveEvent.
    /// </summary>
    ManagerFunc[] arrayCallFunc = new ManagerFunc[1];
    public void Awake()
    {
        arrayCallFunc[0] = new ManagerFunc(ReceiveLuncherInit);
    }
    void Start()
    {   
    }
	
    public void ReceiveEvent(CnEvent myEvent)
    {
        // iReturn is set to 1 only after the handler returns without throwing.
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
        myEvent.iReturn = 1;
    }
    public void ReceivePacket(CnEvent myEvent)
    {
    }
    void CameraUpdate()
    {
        Vector3 targetPos = new Vector3(0, 0, 1);
        // Rotates the forward vector by the aim pitch and by the yaw StartRotate.y + CurRotate.y +
        // 180, then adds the camera position to get a point one unit ahead. Example: StartRotate.y
        // = 90 and CurRotate.y = 0 give a yaw of 270, so the camera looks along -X.
        targetPos = Quaternion.Euler(CurRotate.x, CurRotate.y + StartRotate.y + 180.0f, CurRotate.z) * targetPos + Camera.main.transform.position;
        Camera.main.transform.LookAt(targetPos);
    }
    public void ReceiveLuncherInit(CnEvent recEvent)
    {
        Logger.Log("ReceiveLuncherInit");
        SoundUtil.Playsound("Launcher_ClickOn");
        // Resets charge state, so each launch starts with power rising from its lowest value.
        fCurPower = 0;
        bPower = false;
        bUpDown = true;
        CurRotate = new Vector3(0, 0, 0);
        StartRotate = new Vector3(0, 0, 0);
        MaxRotate = new Vector3(0, 0, 0);
        CnEvent myEvent;
        myEvent = new CnEvent((int)CnEvent.NoticeType.PkgLibCall, (int)PkgLibraryCall.FuncName.Elf_GetOwnPlayer);
        CnEvent.SendEvent(myEvent);
        // The player transform is read from slot 0 right after SendEvent, so the handler must fill
        // that slot during the call.
        tOwn = (Transform)myEvent[0];
        // Saved so the zero-HP exit in Update can put the avatar back where it stood.
        OldPosition = tOwn.position;
        ownstatus = tOwn.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        status = tOwn.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        ani = tOwn.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
        thirdmove = tOwn.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
        baseStatus = tOwn.GetComponent(typeof(Status)) as Status;
        username = tOwn.GetComponent(typeof(PrintName)) as PrintName;
        // The name label stays hidden while aiming, and every exit path in Update enables it
        // again.
        username.enabled = false;

        guiLauncher = GetComponent(typeof(PriteLioLauncher)) as PriteLioLauncher;
        guiLauncher.SetPower(0);
        guiLauncher.Start();

        // If the event carries no trigger, only the zeroed defaults are kept and Update returns
        // early every frame.
        trigger = (EpLauncherTrigger)recEvent[0];
        if (trigger != null)
        {
            fCurPower = trigger.minPower;
            StartRotate = trigger.transform.rotation.eulerAngles;
            StartRotate += trigger.initRotate;
            MaxRotate = trigger.maxRotate;

            Logger.Log("MaxRotate  " + MaxRotate.ToString());
            Logger.Log("StartRotate  " + StartRotate.ToString());
            Logger.Log("trigger " + trigger.initRotate.ToString());

            // Brings yaw into 0 to 360; for example 450 becomes 90 and -30 becomes 330.
            while (StartRotate.y > 360)
                StartRotate.y -= 360;
            while (StartRotate.y < 0)
                StartRotate.y += 360;
            Logger.Log("StartRotate  " + StartRotate.ToString());
            
            // The aim offset starts centred on the trigger's facing.
            CurRotate.x = 0;
            CurRotate.y = 0;
            

            cam = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
            Vector3 pos = new Vector3(trigger.transform.position.x, trigger.transform.position.y, trigger.transform.position.z);
            // The camera sits fHeight above the trigger's position.
            pos.y += cam.fHeight;
            Camera.main.transform.position = pos;
            Logger.Log("start  " + pos.ToString());

            // CameraUpdate now steers the camera each frame; the fire path and both exit paths set
            // this back to null.
            cam.pCustomControll = CameraUpdate;


            
            // Hides every renderer under the trigger and the avatar; each exit path in Update
            // enables them again.
            Component[] launcher = trigger.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < launcher.Length; i++)
            {
                (launcher[i] as Renderer).enabled = false;
            }
            Component[] sRender = status.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < sRender.Length; i++)
            {
                (sRender[i] as Renderer).enabled = false;
            }
            
            


        }
    }
    public void FixedUpdate()
    {
        float x = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Look_Vertical);
        float y = ConfigurableInput.GetAxis(ConfigurableInput.Axis.Look_Horizontal);
        CurRotate.x -= x*fRotateSpeed;
        // Pitch is clamped to the range -MaxRotate.x to 0, so the aim can only tilt upward from
        // level. With fRotateSpeed 0.5 and full input, it changes by 0.5 degrees per physics step.
        CurRotate.x = Mathf.Clamp(CurRotate.x, -MaxRotate.x, 0);


        CurRotate.y += y * fRotateSpeed;
        // Yaw is clamped symmetrically; with MaxRotate.y = 45, a value of 46 becomes 45 and -46
        // becomes -45.
        if (Mathf.Abs(CurRotate.y) > MaxRotate.y)
        {
            if (CurRotate.y < 0)
            {
                CurRotate.y = -MaxRotate.y;
            }
            else
            {
                CurRotate.y = MaxRotate.y;
            }
        }
    }
	// Update is called once per frame
    public void Update()
    {
        if (username != null)
        {
            // Runs every frame, before the popup and trigger checks can return early.
            username.SetCombatIcon(-1);
        }
        if (cnSystemMessageManager.IsSysPopUp())
            return;
        if (trigger == null)
            return;
        // The nested if starts charging only on key-down while no charge is under way.
        if (bPower==false)
        if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.SkillKey) == true)
        {
            SoundUtil.Playsound("Launcher_StartPower");
            SoundUtil.Playsound("Launcher_PowerPulse");
            bPower=true;
            guiLauncher.Down();
        }
        if (bPower == true)
        {
            if (bUpDown == true)
            {
                // Power covers the whole range in one second and then reverses. Example: with
                // minPower 10 and maxPower 30, it rises by 20 per second, caps at 30 and starts
                // falling back toward 10.
                fCurPower += (trigger.maxPower - trigger.minPower) * Time.deltaTime;

                if (fCurPower > trigger.maxPower)
                {
                    fCurPower = trigger.maxPower;
                    bUpDown = false;
                    SoundUtil.Playsound("Launcher_PowerPulse");
                }
            }
            else
            {
                fCurPower -= (trigger.maxPower - trigger.minPower) * Time.deltaTime;
                if (fCurPower < trigger.minPower)
                {
                    fCurPower = trigger.minPower;
                    bUpDown = true;
                    SoundUtil.Playsound("Launcher_PowerPulse");
                }
            }
        }
        // The GUI receives power scaled to 0..1, where minPower maps to 0 and maxPower to 1.
        guiLauncher.SetPower((fCurPower - trigger.minPower) / (trigger.maxPower - trigger.minPower));
   
        // Firing needs both a key release and a charge already started in an earlier frame.
        if (bPower == true && ConfigurableInput.GetKeyUp(ConfigurableInput.Key.SkillKey) == true)
        {
            CnEvent eventSend;

            Component[] launcher = trigger.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < launcher.Length; i++)
            {
                (launcher[i] as Renderer).enabled = true;
            }
            Component[] sRender = status.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < sRender.Length; i++)
            {
                (sRender[i] as Renderer).enabled = true;
            }
            

            SoundUtil.Playsound("Launcher_StopPower");

            Vector3 pos = new Vector3(0, 0, 1);
            // Uses the same direction as CameraUpdate. target lies iAddPos units ahead of the
            // camera, and pos becomes a vector whose length is fCurPower.
            pos = Quaternion.Euler(CurRotate.x, StartRotate.y + CurRotate.y + 180.0f, CurRotate.z) * Vector3.forward;
            Vector3 target = Camera.main.transform.position + pos * iAddPos;
            
            pos *= fCurPower;

            cam.pCustomControll = null;

            // The same yaw plus 180 goes to the avatar's launch and to the camera's RotationY, so
            // both face the aim direction.
            float rotate = StartRotate.y + CurRotate.y;
            thirdmove.StartLauncher(target, pos, rotate + 180.0f, fCurPower);
            cam.RotationY = rotate + 180.0f;


            SoundUtil.Playsound("Launcher_Firing");

            

            eventSend = new CnEvent((int)CnEvent.NoticeType.WindowGui, 1);
            CnEvent.SendEvent(eventSend);

            (tOwn.GetComponent(typeof(PrintName)) as PrintName).enabled = true;

        }





        // Checked every frame after init, whether or not charging; unlike the Esc path, this one
        // also moves the avatar back to OldPosition.
        if (baseStatus.iCurHP <= 0)
        {
            Logger.Log("Launcher Out " + baseStatus.iCurHP);
            Component[] launcher = trigger.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < launcher.Length; i++)
            {
                (launcher[i] as Renderer).enabled = true;
            }
            cam.pCustomControll = null;
            Component[] sRender = status.gameObject.GetComponentsInChildren(typeof(Renderer));
            for (int i = 0; i < sRender.Length; i++)
            {
                (sRender[i] as Renderer).enabled = true;
            }
            CnEvent myEvent = new CnEvent((int)CnEvent.NoticeType.WindowGui, 1);
            CnEvent.SendEvent(myEvent);
            PrintName pPrintName = tOwn.GetComponent(typeof(PrintName)) as PrintName;

            tOwn.position = OldPosition;
            pPrintName.enabled = true;
        }

        else if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.EscKey) == true)
        {
            CnEvent eventSend;
            // The exit runs only if the handler of this WindowGui 24 event sets its iReturn to 1.
            eventSend = new CnEvent((int)CnEvent.NoticeType.WindowGui, 24);
            CnEvent.SendEvent(eventSend);
            if (eventSend.iReturn == 1)
            {
                Logger.Log("Launcher Out " + baseStatus.iCurHP);
                Component[] launcher = trigger.gameObject.GetComponentsInChildren(typeof(Renderer));
                for (int i = 0; i < launcher.Length; i++)
                {
                    (launcher[i] as Renderer).enabled = true;
                }
                cam.pCustomControll = null;
                Component[] sRender = status.gameObject.GetComponentsInChildren(typeof(Renderer));
                for (int i = 0; i < sRender.Length; i++)
                {
                    (sRender[i] as Renderer).enabled = true;
                }

                eventSend.Clear();
                eventSend = new CnEvent((int)CnEvent.NoticeType.WindowGui, 1);
                CnEvent.SendEvent(eventSend);
                (tOwn.GetComponent(typeof(PrintName)) as PrintName).enabled = true;


            }
        }
    }
}
