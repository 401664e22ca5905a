/*
 * Drives the second tutorial chapter of a Unity client, along with the helpers its scripted steps
 * use. Chapter_02 is a step machine keyed on pFlag[1]. Each call runs at most one branch, which
 * sets up voice, pictures, input locks and a target marker for the next step once the player has
 * met the current step's condition. Screen pictures live in TextureList, input flags in
 * bInputLock, and progress in pFlag and pEventFlag, all shared with the rest of the class. The
 * combat cutscene coroutine switches the camera between the custom controllers defined here by
 * assigning PlayerCamera.pCustomControll, and hands control back by clearing it.
 */
using System;
using System.Collections;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Color = UnityEngine.Color;

public partial class cntutorialscript : MonoBehaviour
{
    // Tutorial Image
    private TutDisplay ShowMenuPic(int x, int y, string str)
    {
        // Positions the picture at (x, y) inside a 1020 by 638 frame centred on the screen; on a
        // 1280 by 720 screen the offsets are (1280-1020)/2 = 130 and (720-638)/2 = 41. If the
        // texture fails to load, nothing is added to TextureList, but the object is still
        // returned.
        TutDisplay disObj = new TutDisplay();
        disObj.b3DPos = false;
        disObj.dir = eAnidirection.None;
        disObj.ShowTexture = (Texture)AssetLoader.Load("TutorialAssets/" + str + ".png", typeof(Texture), true, false, true);
        if (disObj.ShowTexture != null)
        {
            disObj.TexRect = new Rect(x, y, disObj.ShowTexture.width, disObj.ShowTexture.height);
            disObj.TexRect.x += (Screen.width - 1020) / 2;
            disObj.TexRect.y += (Screen.height - 638) / 2;
            TextureList.Add(disObj);
        }
        return disObj;
    }
    /// <summary>
    /// Centres the picture on point (510, 250) of the same centred 1020 by 638 frame, using integer
    /// division; a 200 by 100 texture on a 1280 by 720 screen lands at x = 130 + 510 - 100 = 540
    /// and y = 41 + 250 - 50 = 241.
    /// </summary>
    private TutDisplay ShowMenuPic(string str)
    {
        TutDisplay disObj = new TutDisplay();
        disObj.b3DPos = false;
        disObj.dir = eAnidirection.None;
        disObj.ShowTexture = (Texture)AssetLoader.Load("TutorialAssets/" + str + ".png", typeof(Texture), true, false, true);
        if (disObj.ShowTexture != null)
        {
            disObj.TexRect = new Rect(0, 0, disObj.ShowTexture.width, disObj.ShowTexture.height);
            disObj.TexRect.x = (Screen.width - 1020) / 2 + 510 - disObj.ShowTexture.width / 2;
            disObj.TexRect.y = (Screen.height - 638) / 2 + 250 - disObj.ShowTexture.height / 2;
            TextureList.Add(disObj);
        }
        return disObj;
    }

    private void HidePic()
    {
        // Drops every picture added so far, which InitStep and InitChapter rely on so that each
        // step starts with no leftover pictures.
        TextureList.Clear();
    }

    // Player Action
    private void EquipNano(int id, int skill, int slot)
    {
        Status pstatus = myuser.GetComponent(typeof(Status)) as Status;

        // 나노 생성
        sP_FE2CL_REP_PC_NANO_CREATE_SUCC sPacket = new sP_FE2CL_REP_PC_NANO_CREATE_SUCC();
        // Builds the nano-creation reply locally with the given id and skill, stamina 100 and
        // level 1, then passes it on as a Popup event rather than sending it as a network packet.
        sPacket.iQuestItemSlotNum = -1;
        sPacket.Nano.iID = (short)id;
        sPacket.Nano.iSkillID = (short)skill;
        sPacket.Nano.iStamina = 100;
        sPacket.iPC_Level = (short)1;
        CnEvent createevent = new CnEvent(CnEvent.EventType.Popup, 9, 20);
        createevent[0] = sPacket;
        CnEvent.SendEvent(createevent);

        // 나노를 장착한다
        sP_FE2CL_REP_NANO_EQUIP_SUCC sPacket1 = new sP_FE2CL_REP_NANO_EQUIP_SUCC();
        sPacket1.iNanoID = (short)id;
        sPacket1.iNanoSlotNum = (short)slot;
        // bNanoDeactive is only decided when a current nano exists: 1 when the active slot is the
        // slot being equipped, otherwise 0; with no current nano the field keeps the packet's
        // default value.
        if ((myuser.GetComponent(typeof(NanoContainer)) as NanoContainer).m_pCurNano)
        {
            if ((myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).iCurActiveNanoSlot == sPacket1.iNanoSlotNum)
            {
                sPacket1.bNanoDeactive = 1;
            }
            else
            {
                sPacket1.bNanoDeactive = 0;
            }
        }
        // The equip event goes out second, after the creation event for the same id.
        CnEvent equipevent = new CnEvent(CnEvent.EventType.Popup, 9, 3);
        equipevent[0] = sPacket1;
        CnEvent.SendEvent(equipevent);
    }

    private void TuneNano(int id, int skill)
    {
        cnOwnAvatarStatus avatar = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
        // Writes straight into the avatar's nano bank using id as the index, so id must be a valid
        // index into aNanoBank or the access throws.
        avatar.aNanoBank[id].iSkillID = (short)skill;
        avatar.aNanoBank[id].iStamina = 200;
    }
    private void LockInput(int uinum, bool flag)
    {
        // Stores one flag per input slot; the chapter steps pass false as each new control is
        // introduced and true to withdraw one, as when step 8 sets slot 0 back to true while
        // releasing slot 1.
        bInputLock[uinum] = flag;
    }
    private void AllLockInput()
    {
        // Sets slots 0 through 18, so bInputLock needs at least 19 entries.
        for (int i = 0; i < 19; ++i)
            bInputLock[i] = true;
    }

    private bool CheckNpcScreenCenter(int iNpcID)
    {
        bool result = false;
        // The GetNpc event carries the id in slot 0 and comes back with the NPC's Transform in
        // that same slot, which is why slot 0 is read again right after SendEvent.
        CnEvent uievent = new CnEvent(CnEvent.EventType.GetNpc, 2);
        uievent[0] = iNpcID;
        CnEvent.SendEvent(uievent);
        Vector3 vec = ((Transform)uievent[0]).position;
        // The world point is projected to scaled screen space, and ScreenRect is then shifted so
        // it sits centred on screen; a 300-wide rect at x 0 on a 1280-wide screen covers x 490 to
        // 790.
        Vector3 vec2 = GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(vec));
        Rect check = ScreenRect;
        check.x += (Screen.width - ScreenRect.width) / 2;
        check.y += (Screen.height - ScreenRect.height) / 2;
        // A positive z means the point lies in front of the camera; without that test a point
        // behind the camera could still project inside the rect.
        if (check.Contains(vec2) && vec2.z > 0)
            result = true;
        return result;
    }
    private bool CheckPositionScreenCenter(Vector3 kPt)
    {
        bool result = false;
        // Same test as CheckNpcScreenCenter but on a world point; Chapter_02 uses it to tell when
        // the player has turned the view onto the marker at kViewTarget.
        Vector3 vec2 = GUIAnchorUtility.FixScaledScreenPoint(Cached.MainCamera.WorldToScreenPoint(kPt));
        Rect check = ScreenRect;
        check.x += (Screen.width - ScreenRect.width) / 2;
        check.y += (Screen.height - ScreenRect.height) / 2;
        if (check.Contains(vec2) && vec2.z > 0)
            result = true;
        return result;
    }
    private void EmoteAnimation(string str)
    {
        // Plays an emote by sending the AvatarEmote message with the given name to the player
        // object.
        myuser.SendMessage("AvatarEmote", str);
    }

    private bool CheckUI(int UInum)
    {
        // nano list
        // 1. 리스트
        bool result = false;
        // Any UI number without a case returns false. Several cases read the current UI mode
        // through a GetCurrentUIMode event, which returns the mode as an int in slot 0.
        switch (UInum)
        {
            case 2:
                if (pGUINanocom != null && pGUINanocom.enabled && pGUINanocom.bViewMenu)
                    result = true;
                break;
            // option
            case 4:
                CnEvent sevent = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(sevent);
                if ((int)sevent[0] == 6)
                    result = true;
                break;
            // simple info
            case 6:
                // Passes only when the info panel is enabled and shows an NPC whose table team is
                // 1.
                if (pMobInfo.enabled && pMobInfo.InfoAvatar != null)
                {
                    NpcMoveController normobscr = pMobInfo.InfoAvatar.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if (normobscr && normobscr.pTable.m_iTeam == 1)
                        result = true;
                }
                break;
            // nano info
            case 8:
                if (pMobInfo.enabled && pMobInfo.InfoAvatar != null)
                {
                    NpcMoveController normobscr = pMobInfo.InfoAvatar.GetComponent(typeof(NpcMoveController)) as NpcMoveController;
                    if (normobscr)
                    {
                        PrintName printscr = pMobInfo.InfoAvatar.GetComponent(typeof(PrintName)) as PrintName;
                        // The reverse of case 6: the shown NPC must not be on team 1 and must have
                        // a combat icon index of 0 or more.
                        if (normobscr.pTable.m_iTeam != 1 && printscr.iRenderCombatIcon >= 0)
                            result = true;
                    }
                }
                break;
            // shop menu
            case 9:
                CnEvent cevent = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(cevent);
                if ((int)cevent[0] == 15)
                    result = true;
                break;
            // NPC Interaction
            case 10:
                CnEvent uievent = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(uievent);
                if ((int)uievent[0] == 10)
                    result = true;
                break;
            // Mission List
            case 11:
                CnEvent uievent11 = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(uievent11);
                // Cases 11 to 13 all need UI mode 7 and are told apart by the journal mode: allow,
                // reward, or anything else.
                if ((int)uievent11[0] == 7 && journal != null && journal.CurrentMode == eJournalMode.eJM_Allow)
                    result = true;
                break;
            // Mission Complete
            case 12:
                CnEvent uievent12 = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(uievent12);
                if ((int)uievent12[0] == 7 && journal != null && journal.CurrentMode == eJournalMode.eJM_Reward)
                    result = true;
                break;
            // Mission Detail
            case 13:
                CnEvent uievent13 = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
                CnEvent.SendEvent(uievent13);
                if ((int)uievent13[0] == 7 && journal != null && journal.CurrentMode != eJournalMode.eJM_Allow && journal.CurrentMode != eJournalMode.eJM_Reward)
                    result = true;
                break;
        }
        return result;
    }

    private bool IsInteractNpc(int id)
    {
        // True only while the UI is in mode 10 and the first NpcIconMode found has a target whose
        // Status id equals id; every other path returns false.
        CnEvent uievent = new CnEvent(CnEvent.EventType.GetCurrentUIMode, 2);
        CnEvent.SendEvent(uievent);
        if ((int)uievent[0] == 10)
        {
            NpcIconMode icon = UnityEngine.Object.FindObjectOfType(typeof(NpcIconMode)) as NpcIconMode;
            if (icon && icon.pTarget)
            {
                Status iconstatus = icon.pTarget.GetComponent(typeof(Status)) as Status;
                if (iconstatus && iconstatus.iID == id)
                    return true;
            }
        }
        return false;
    }

    private void StartTask(int iTaskNum)
    {
        sP_FE2CL_REP_PC_TASK_START_SUCC sPacket = new sP_FE2CL_REP_PC_TASK_START_SUCC();
        sPacket.iTaskNum = iTaskNum;

        // The size passed along is the marshalled size of the packet struct; pEventFlag[28] then
        // records that a task start was sent, as EndTask does with pEventFlag[23].
        SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TASK_START_SUCC)), (int)PACKET_ID.P_FE2CL_REP_PC_TASK_START_SUCC, sPacket);
        pEventFlag[28] = 1;
    }
    private void EndTask(int iTaskNum)
    {
        sP_FE2CL_REP_PC_TASK_END_SUCC sPacket = new sP_FE2CL_REP_PC_TASK_END_SUCC();
        sPacket.iTaskNum = iTaskNum;

        SendPacket(System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_FE2CL_REP_PC_TASK_END_SUCC)), (int)PACKET_ID.P_FE2CL_REP_PC_TASK_END_SUCC, sPacket);
        pEventFlag[23] = 1;
    }

    // Custom Camera
    private void CameraCustumControll()
    {
        // Places the camera on an orbit around the target by subtracting the rotation's forward
        // direction, scaled by fCameraDist, from the target point. With identity rotation,
        // distance 12 and a target at (0, 1, 0), the camera sits at (0, 1, -12) and looks at the
        // target.
        if (CameraTarget != null)
        {
            kCTargetPosition = CameraTarget.position;
            // Aims one unit above the followed transform; when CameraTarget is null, the last
            // kCTargetPosition is kept.
            kCTargetPosition.y += 1.0f;
        }
        Vector3 kNewPos = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;

        PlayerCamera.transform.position = kNewPos;
        PlayerCamera.transform.LookAt(kCTargetPosition);
    }
    private void EventCameraControll()
    {
        // With bForawrd set, the camera eases toward its orbit position by a deltaTime fraction
        // per frame; at 60 frames a second it closes about one sixtieth of the remaining gap each
        // frame.
        if (bForawrd)
        {
            TempPosition = kCTargetPosition;
            Vector3 kNewPos = kCTargetPosition - kCTargetRotation * Vector3.forward * fCameraDist;

            PlayerCamera.transform.position = (1.0f - Time.deltaTime) * PlayerCamera.transform.position + (Time.deltaTime) * kNewPos;
            PlayerCamera.transform.LookAt(kCTargetPosition);
        }
        else
        {
            // Otherwise the look-at point is eased instead: TempPosition drifts toward
            // kCTargetPosition while the camera stays rigidly at the orbit offset from it.
            TempPosition = (1.0f - Time.deltaTime) * TempPosition + (kCTargetPosition) * Time.deltaTime;

            Vector3 kNewPos = TempPosition - kCTargetRotation * Vector3.forward * fCameraDist;

            PlayerCamera.transform.position = kNewPos;
            PlayerCamera.transform.LookAt(TempPosition);
        }
    }
    private void FromToCamera()
    {
        if (bForawrd)
        {
            // The blend factor is capped at 1 so a long frame lands on the goal rather than past
            // it; with fDelta 2 and a 0.02 s frame, both camera and look-at point cover 4 percent
            // of their remaining distance.
            float fmove = Mathf.Min(1.0f, Time.deltaTime * fDelta);
            TempPosition = (1.0f - fmove) * TempPosition + (fmove) * kNewStartPosition;
            kCTargetPosition = (1.0f - fmove) * kCTargetPosition + (fmove) * kNewTargetPosition;
            PlayerCamera.transform.position = TempPosition;
            PlayerCamera.transform.LookAt(kCTargetPosition);
        }
        else
        {
            // Without bForawrd the camera jumps straight to the goal pose.
            PlayerCamera.transform.position = kNewStartPosition;
            PlayerCamera.transform.LookAt(kNewTargetPosition);
        }
    }

    void InitStep(int iStep)
    {
        // Keeps tutStep and pFlag[1] equal, then clears the variables, subtitles and pictures left
        // from the previous step.
        tutStep = iStep;
        pFlag[1] = iStep;
        ClearVar();
        ClearSubText();
        HidePic();
    }
    void InitChapter(int iChapter)
    {
        // Switches the running script to arrayFunc[iChapter]; pFlag[1] is not reset here, so
        // callers reset the step first, as the last branch of Chapter_02 does with InitStep(0).
        pFlag[2] = iChapter;
        scriptmain = arrayFunc[iChapter];

        ClearVar();
        ClearSubText();
        HidePic();
        TimerOff();
    }

    IEnumerator BasicArrowKey()
    {
        // Started by name at step 7 so that step 8 can stop it by name; if it is stopped before
        // the six-second wait ends, the second voice line and picture never appear.
        VoiceOut("Computress_Tut07", TextManager.GetSceneText(2, 5), 7.0f);
        ShowPic(80, Screen.height - 200 - 130, "tut_move");
        SubText(TextManager.GetStr("Press and hold the \"W\" key to move forward."));
        yield return new WaitForSeconds(6.0f);
        VoiceOut("Computress_Tut08", TextManager.GetSceneText(2, 6), 5.0f);
        ShowPic(80, Screen.height - 200 - 130, "tut_move_w");
    }

    private void Chapter_02()
    {
        // Refreshes the cached main camera on every call, since the screen-centre checks project
        // through Cached.MainCamera.
        Cached.MainCamera = Camera.main;

        // Reports the tutorial state to the global status updater.
        GlobalManager.Instance().DiscordStatusUpdater.OnTutorial();

        // Steps 0 and 1 return after their setup; from step 2 on, each branch tests the current
        // step's goal and, once it is met, moves pFlag[1] one step ahead.
        if (pFlag[1] == 0)
        {
            InitStep(1);
            StartCoroutine("BasicMoveEvent");
            CurSceneNumber = eSceneNumber.BasicMoveEvent;
            return;
        }
        else if (pFlag[1] == 1)
        {
            EffectController.PreloadEffect(750);
            InitStep(2);
            VoiceOut("Computress_Tut02", TextManager.GetSceneText(2, 7), 2.0f);
            if (Dome)
            {
                Dome.position = new Vector3(550.0f, -110.0f, 650.0f);
                Dome.localScale = new Vector3(1.0f, 2.0f, 1.0f);
            }
            Delay(1.5f);
            return;
        }
        else if (pFlag[1] < 3 || (pFlag[1] == 3 && pFlag[6] > 25))
        {
            // Entered from step 2, or again at step 3 when pFlag[6] exceeds 25, which replays this
            // setup; later branches use the same replay pattern of pFlag[6] > 25 with pFlag[1]
            // already at the new step. The step is set directly here, so tutStep is not updated
            // and ClearVar is not run.
            pFlag[1] = 3;

            ClearSubText();
            HidePic();
            // A 300-wide, full-height check rect means only the horizontal turn counts toward
            // finding this marker.
            ScreenRect.width = 300;
            ScreenRect.height = Screen.height;
            VoiceOut("Computress_Tut03", TextManager.GetSceneText(2, 8), 3.0f);
            LockInput(17, false);
            kViewTarget = StartPos;
            kViewTarget.y += 1.0f;
            kViewTarget.z -= 8.0f;

            ShowPic(80, Screen.height - 150 - 200, "tut_mouse");
            ShowCursorPic(186, Screen.height - 70 - 35 - 200, "tut_right", eAnidirection.Right);
            SubText(TextManager.GetStr("Move your mouse to the right and find the marker."));

            ClearEffect();
            AddEffect(kViewTarget + Vector3.up, 750, 2.0f);
            TimerOn(6);
        }
        else if ((CheckPositionScreenCenter(kViewTarget) && pFlag[1] == 3) || (pFlag[6] > 25 && pFlag[1] == 4))
        {
            // Reached once the marker 8 units behind the start point is inside the centre rect;
            // the next marker is placed 8 units along x.
            VoiceOut("Computress_Tut04", TextManager.GetSceneText(2, 9), 3.0f);
            ScreenRect.height = Screen.height;
            InitStep(4);
            SubText(TextManager.GetStr("Move your mouse to the left and find the marker."));
            kViewTarget = StartPos;
            kViewTarget.y += 1.0f;
            kViewTarget.x += 8.0f;
            ShowPic(80, Screen.height - 150 - 200, "tut_mouse");
            ShowCursorPic(0, Screen.height - 70 - 35 - 200, "tut_left", eAnidirection.Left);
            ClearEffect();
            AddEffect(kViewTarget + Vector3.up, 750, 2.0f);
            TimerOn(6);
        }
        else if ((CheckPositionScreenCenter(kViewTarget) && pFlag[1] == 4) || (pFlag[6] > 25 && pFlag[1] == 5))
        {
            VoiceOut("Computress_Tut05", TextManager.GetSceneText(2, 10), 3.0f);
            // A 150-high rect half the screen wide makes the vertical view angle matter for the
            // marker raised 5 units.
            ScreenRect.height = 150;
            ScreenRect.width = Screen.width / 2;
            InitStep(5);
            SubText(TextManager.GetStr("Push your mouse forward and find the marker."));
            kViewTarget = StartPos;
            kViewTarget.y += 5.0f;
            kViewTarget.x += 7.0f;
            ShowPic(80, Screen.height - 150 - 200, "tut_mouse");
            ShowCursorPic(107, Screen.height - 150 - 200 - 70, "tut_up", eAnidirection.Up);
            ClearEffect();
            AddEffect(kViewTarget, 750, 2.0f);
            TimerOn(6);
        }
        else if ((CheckPositionScreenCenter(kViewTarget) && pFlag[1] == 5) || (pFlag[6] > 25 && pFlag[1] == 6))
        {
            VoiceOut("Computress_Tut06", TextManager.GetSceneText(2, 11), 3.0f);
            InitStep(6);
            // The rect shrinks to 50 pixels high for the downward look at a marker at start
            // height.
            ScreenRect.height = 50;
            ScreenRect.width = Screen.width / 2;
            SubText(TextManager.GetStr("Pull your mouse back and find the marker."));
            kViewTarget = StartPos;
            kViewTarget.x += 4.0f;
            ShowPic(80, Screen.height - 150 - 200, "tut_mouse");
            ShowCursorPic(107, Screen.height - 200, "tut_down", eAnidirection.Down);
            ClearEffect();
            AddEffect(kViewTarget + Vector3.up, 750, 2.0f);
            TimerOn(6);
        }
        else if ((CheckPositionScreenCenter(kViewTarget) && pFlag[1] == 6) || (pFlag[6] > 25 && pFlag[1] == 7))
        {
            // Turns the camera onto a marker 9 units along x; the next branch waits until the
            // player is within 3 units of it according to CheckPosition.
            InitStep(7);
            StartCoroutine("BasicArrowKey");
            LockInput(0, false);
            kViewTarget = StartPos;
            kViewTarget.y += 1.0f;
            kViewTarget.x += 9.0f;

            ClearEffect();
            AddEffect(kViewTarget, 750, 2.0f);
            PlayerCamera.LookAtPosition(kViewTarget);
            TimerOn(6);
        }
        else if ((CheckPosition(kViewTarget, 3.0f) && pFlag[1] == 7) || (pFlag[6] > 25 && pFlag[1] == 8))
        {
            // Stops the arrow-key coroutine so its delayed voice line cannot play over step 8.
            StopCoroutine("BasicArrowKey");
            VoiceOut("Computress_Tut09", TextManager.GetSceneText(2, 12), 3.0f);
            InitStep(8);
            LockInput(0, true);
            LockInput(1, false);
            SubText(TextManager.GetStr("Press the \"S\" key to move backwards."));
            ShowPic(80, Screen.height - 200 - 130, "tut_move_s");
            ClearEffect();
            TimerOn(6);
        }
        else if ((CheckDistance(5.0f) && pFlag[1] == 8) || (pFlag[6] > 25 && pFlag[1] == 9))
        {
            VoiceOut("Computress_Tut10", TextManager.GetSceneText(2, 13), 5.0f);
            InitStep(9);
            LockInput(3, false);
            // Slot 0 is released again and slot 1 locked, so step 9 swaps back from slot 1 to slot
            // 0 and also releases slot 3.
            LockInput(0, false);
            LockInput(1, true);
            SubText(TextManager.GetStr("Press and hold the \"W\" key to move forward while steering with the mouse."));
            ShowPic(80, Screen.height - 200 - 130, "tut_move_w");
            ClearEffect();
            TimerOn(6);
        }
        else if ((CheckDistance(5.0f) && Quaternion.Angle(kRotation, myuser.transform.rotation) > 40.0f && pFlag[1] == 9) ||
                 (pFlag[6] > 25 && pFlag[1] == 10))
        {
            // Step 9 also needs the avatar turned more than 40 degrees away from kRotation, so
            // walking straight does not finish it.
            VoiceOut("Computress_Tut11", TextManager.GetSceneText(2, 14), 5.0f);
            InitStep(10);
            ClearEffect();
            LockInput(2, false);
            LockInput(1, false);
            kViewTarget = new Vector3(555.82f, -105.0f, 654.2f);
            AddEffect(kViewTarget + Vector3.up, 750, 2.0f);
            SubText(TextManager.GetStr("Move to the marker near the ledge."));
            TimerOn(6);
        }
        else if ((CheckPosition(kViewTarget, 3.0f) && pFlag[1] == 10) || (pFlag[6] > 25 && pFlag[1] == 11))
        {
            VoiceOut("Computress_Tut12", TextManager.GetSceneText(2, 15), 10.0f);
            InitStep(11);
            LockInput(4, false);
            ShowPic(0, Screen.height - 200 - 90, "tut_jump");
            SubText(TextManager.GetStr("Jump onto the ledge by pressing the Space Bar."));
            ClearEffect();
            kViewTarget = new Vector3(566.0f, -99f, 665.0f);
            AddEffect(kViewTarget, 750, 2.0f);
            PlayerCamera.LookAtPosition(kViewTarget);
            TimerOn(6);
        }
        else if (CheckPosition(kViewTarget, 3.0f) && pFlag[1] == 11 && pEventFlag[3] == 1 && !((cnAvatarThirdPersonMove)myuser.GetComponent(typeof(cnAvatarThirdPersonMove))).JumpFlag)
        {
            // The chapter ends once the player is within 3 units of the ledge marker,
            // pEventFlag[3] is 1 and the avatar's JumpFlag is clear; InitStep(0) resets the step
            // before InitChapter(1) hands the script to arrayFunc[1].
            InitStep(0);
            InitChapter(1);
            ClearEffect();
        }
    }

    private IEnumerator BasicCombatEvent_A()
    {
        // The HUD, player sound setting, bEventScene and camera controller changed in these first
        // lines are restored only in the last lines, so stopping the coroutine partway leaves them
        // changed.
        PlayBGM("FusionSpawns_Sting", false);
        EffectController.PreloadEffect(742);
        Push_HideHUD();
        VoiceOff();
        SoundUtil.SetPlayer(null);
        bEventScene = true;
        userani.AvatarStandForce();

        PlayerCamera.pCustomControll = EventCameraControll;

        // EventCameraControll orbits this point at distance 12, pitch 10 and yaw 60 degrees; with
        // bForawrd set, the camera eases in instead of jumping.
        kCTargetPosition = new Vector3(573.0f, -100.0f, 677.0f);
        kCTargetRotation = Quaternion.Euler(10, 60.0f, 0);
        fCameraDist = 12.0f;
        bForawrd = true;


        // Spawns four NPCs with ids 1001 to 1004 and sends each toward its own point; NPCs 100 and
        // 101, which are turned and animated below, are not spawned by this coroutine.
        AddNpc(573.0f, 677.0f, -101.0f, 2674, 1001);
        AddNpc(573.0f, 676.0f, -101.0f, 2674, 1002);
        AddNpc(574.0f, 677.0f, -101.0f, 2674, 1003);
        Transform trans = AddNpc(574.0f, 677.0f, -101.0f, 2897, 1004);


        Vector3 vec2 = new Vector3(569.0f, -101.0f, 675.0f);
        MoveNpc(vec2, 300, 1001);
        Vector3 vec3 = new Vector3(570.0f, -101.0f, 672.0f);
        MoveNpc(vec3, 300, 1002);
        Vector3 vec4 = new Vector3(571.0f, -101.0f, 672.0f);
        MoveNpc(vec4, 300, 1003);
        Vector3 vec5 = new Vector3(564.0f, -101.0f, 680.0f);
        MoveNpc(vec5, 300, 1004);

        AngleNpc(230, 100);
        AngleNpc(230, 101);
        Transform gen2 = GetNpc(101);
        // NPC 101 receives the Transform of NPC 1004 through SetAngle.
        gen2.SendMessage("SetAngle", trans);

        CinematicScreenFalg = true;
        // Fades fScreenAlpha from 0 to 1 in ten steps 0.1 s apart; dividing by 9 makes the last
        // step reach exactly 1.0.
        for (int i = 0; i < 10; ++i)
        {
            fScreenAlpha = i / 9.0f;
            yield return new WaitForSeconds(0.1f);
        }

        VoiceOut("Ben_Tut02", TextManager.GetSceneText(2, 16), 5.0f);
        yield return new WaitForSeconds(1.0f);

        myuser.transform.position = new Vector3(566.0f, -100.0f, 665.0f);
        myuser.SendMessage("TutorialSceneAngle", 50f);

        yield return new WaitForSeconds(1.0f);
        AnimationNpc("point", 101);
        AnimationNpc("ready", 100);

        // From here FromToCamera moves the camera from where it stands to a point 5 units from the
        // player at pitch 10 and yaw 30 degrees, looking one unit above the player.
        PlayerCamera.pCustomControll = FromToCamera;

        TempPosition = PlayerCamera.transform.position;
        kNewTargetPosition = myuser.transform.position + Vector3.up;
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(10, 30, 0) * Vector3.forward * 5.0f;
        bForawrd = true;

        yield return new WaitForSeconds(3.0f);
        AnimationNpc("ready", 101);
        Transform gen = GetNpc(100);
        gen.SendMessage("SetAngle", myuser.transform);
        AngleNpc(20, 1001);
        AngleNpc(20, 1002);
        AngleNpc(20, 1003);
        AngleNpc(20, 1004);

        // Waits a frame at a time until the preload request for effect 742 is done, before the
        // effect is instantiated; a null request skips the wait.
        UnityEngine.AssetBundleRequest loadbundle = EffectController.PreloadEffect(742);
        if (loadbundle != null)
        {
            while (!loadbundle.isDone)
                yield return 0;
        }

        AnimationNpc("pass", 100);
        Transform hand = AvatarUtil.FindObjectByName(gen, "Bip01 L Hand");
        GameObject obj = null;
        // Only with the us locale is the particle parented to the hand bone found by name on NPC
        // 100, and it is destroyed right after the item is equipped. Other locales get an item
        // chosen by avatar class, and classes other than 2, 3 and 4 get none.
        if (localized.local == eLocal.us)
        {
            obj = EffectController.InstantiateParticle(742, hand.position, Quaternion.Euler(90, 0, 0));
            obj.transform.parent = hand;
            obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }

        VoiceOut("NumFive_TutHoldthem_Rev", TextManager.GetSceneText(2, 17), 2.0f);
        myuser.SendMessage("TutorialSceneAngle", gen.position);

        yield return new WaitForSeconds(1.3f);


        if (localized.local == eLocal.us)
        {
            EquipItem(0, 328, 0);
            UnityEngine.GameObject.DestroyImmediate(obj);
        }
        else
        {
            cnAvatarStatus mystatus = myuser.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            if (mystatus.iClass == 2) EquipItem(0, 43, 0);
            if (mystatus.iClass == 3) EquipItem(0, 328, 0);
            if (mystatus.iClass == 4) EquipItem(0, 197, 0);
        }

        yield return new WaitForSeconds(0.7f);

        AngleNpc(230, 100);
        myuser.SendMessage("TutorialSceneAngle", 40f);

        AngleNpc(250, 101);
        Vector3 vec = new Vector3(565.6f, -101.0f, 679.8f);
        MoveNpc(vec, 600, 101);
        Vector3 vec0 = new Vector3(563.8f, -101.0f, 674.9f);
        MoveNpc(vec0, 600, 100);
        AnimationNpc("run", 101);
        AnimationNpc("run", 100);

        yield return new WaitForSeconds(1.5f);
        // FromToCamera reads kNewTargetPosition every frame, so changing it here pans the view
        // toward the melee spot while the two NPCs run.
        kNewTargetPosition = new Vector3(567.3f, -98.5f, 676.9f);
        yield return new WaitForSeconds(0.5f);
        gen.SendMessage("ForceStop");
        AnimationNpc("melee1", 100);
        AngleNpc(180, 100);

        yield return new WaitForSeconds(1.0f);
        gen2.SendMessage("ForceStop");
        AnimationNpc("melee1event", 101);
        AngleNpc(90, 101);

        // Fades fScreenAlpha back from 1 to 0 in ten 0.1 s steps before control returns.
        for (int i = 0; i < 10; ++i)
        {
            fScreenAlpha = 1.0f - i / 9.0f;
            yield return new WaitForSeconds(0.1f);
        }
        // Clearing the custom controller hands the camera back, and it is then aimed at the melee
        // spot.
        PlayerCamera.pCustomControll = null;


        PlayerCamera.LookAtPosition(new Vector3(567.0f, -98.0f, 678.0f));
        CinematicScreenFalg = false;
        userani.AvatarStandForce();

        Pop_ShowHUD();
        SoundUtil.SetPlayer(myuser.transform);
        bEventScene = false;
    }
}
