/*
 * Runs one tutorial chapter as a step machine and plays its scripted cutscenes. On each call,
 * Chapter_05 reads the current step from pFlag[1] and checks a chain of conditions. A matching
 * branch plays a voice line, a subtitle or an on-screen arrow, locks or unlocks inputs and UI, and
 * moves the step with InitStep. The next branch then waits on NPC distance, NPC interaction, UI
 * state or a game event. The Infection_Event coroutines share the class's camera keys
 * (kNewStartPosition, kNewTargetPosition, kCTargetPosition, TempPosition, bForawrd), the fade
 * value fScreenAlpha and bEventScene. Each hands the camera to FromToCamera, fades in, moves the
 * keys over timed waits, then fades out and gives back HUD and camera.
 */
using System.Collections;
using UnityEngine;

public partial class cntutorialscript : MonoBehaviour
{
    /// <summary>
    /// Each call runs at most one branch from each of two separate if/else-if chains. The first
    /// chain ends with the step-4 attack check, and the second chain is tested whatever the first
    /// did. Steps advance 0, 1, 3, 100, 101, 102, 4, 5 to 14, then 16, 17, 18, 19. A branch that
    /// also accepts "step N and pFlag[6] &gt; 25" replays the prompt for step N when pFlag[6]
    /// passes 25 without progress.
    /// </summary>
    private void Chapter_05()
    {
        // Precedence groups this as (step 0 and within 5 of NPC 1005) or (step 1 and pFlag[6] >
        // 25), so one branch both starts step 1 and replays it.
        if (pFlag[1] == 0 && CheckNpcDistance(1005, 5f) || (pFlag[6] > 25 && pFlag[1] == 1))
        {
            LockInput(5, false);
            // Only the first entry pushes an input filter; a replay at step 1 skips the push, so
            // it stays paired with the single PopInputFilter when step 102 moves to 4.
            if (pFlag[1] == 0)
            {
                PushInputFilter();
            }
            LockInput(0, true);
            LockInput(1, true);
            LockInput(2, true);
            LockInput(4, true);
            VoiceOut("Computress_Tut24", TextManager.GetSceneText(2, 45), 10f);
            InitStep(1);
            
            SubText(TextManager.GetStr("Target Numbuh Two and click the Left Mouse button to talk."));

            // The picture sits 80 pixels from the left and 350 above the bottom edge; on a
            // 768-pixel-high screen that is y = 418.
            ShowPic(80, Screen.height - 150 - 200, "tut_lmouse");
            TimerOn(6);
        }
        else if (pFlag[1] == 1 && IsInteractNpc(1005))
        {
            LockUI();
            ClearEffect();
            InitStep(3);
            // The coroutine is started by name so the StopCoroutine("TalkNumTwo_1") at step 3 can
            // end it, because Unity's string StopCoroutine only reaches coroutines started through
            // the string overload. No branch sets step 2, so the chain goes from 1 straight to 3.
            StartCoroutine("TalkNumTwo_1");
        }
        else if (pFlag[1] == 3 && CheckUI(11))
        {
            StopCoroutine("TalkNumTwo_1");
            SetWayPoint(Vector3.zero, false);
            VoiceOut("NumTwo_Tut02", TextManager.GetSceneText(2, 46), 3f);
            // Step 100 has no extra condition, so the next branch matches as soon as the chain
            // sees pFlag[1] equal to 100.
            InitStep(100);
            LockUI();
            Delay(9f);
        }
        else if (pFlag[1] == 100 || (pFlag[1] == 101 && pFlag[6] > 25))
        {
            VoiceOut("Computress_Tut27", TextManager.GetSceneText(2, 47), 10f);
            InitStep(101);
            // These are offsets inside a 1036 by 654 area centred on the screen. At 1280 by 800
            // that area starts at (122, 73), so the arrow lands at (542, 563). Integer division
            // drops the half pixel when the margin is odd.
            int num = (Screen.width - 1036) / 2 + 300 + 120;
            int num2 = (Screen.height - 654) / 2 + 570 - 80;
            ShowCursorPic(num, num2, "tut_down", eAnidirection.Down);
            TimerOn(6);
        }
        else if ((pFlag[1] == 101 && CheckEvent(28, 1)) || (pFlag[1] == 102 && pFlag[6] > 25))
        {
            Logger.Log("Computress_Tut28");
            UnlockUI();
            bInputLock[17] = false;
            VoiceOut("Computress_Tut28", TextManager.GetSceneText(2, 48), 5f);
            InitStep(102);
            // Multiplying before dividing keeps the three-quarter point exact. At 1280 by 800 this
            // gives (1106, 374), the same spot the close-button arrow uses at step 18.
            int num3 = Screen.width * 3 / 4 + 166 - 20;
            int num4 = Screen.height / 2 - 67 + 91 - 50;
            ShowCursorPic(num3, num4, "tut_Left", eAnidirection.Left);
            SubText2(TextManager.GetStr("Click the \"Close\" button."));
            TimerOn(6);
            Logger.Log("PopInputFilter ");
        }
        else if (pFlag[1] == 102 && !IsInteractNpc(1005) || (pFlag[1] == 4 && pFlag[6] > 25))
        {
            Debug.Log("Computress_Tut29");
            VoiceOut("Computress_Tut29", TextManager.GetSceneText(2, 49), 10f);
            InitStep(4);
            // Screen.width - 259 keeps the arrow a fixed distance from the right edge, for example
            // x = 1021 at width 1280.
            ShowCursorPic(Screen.width - 180 -79, 200, "tut_right", eAnidirection.Right);
            PopInputFilter();
            UnlockUI();
            // NPCs 2000 and 1100 spawn at the same point, and 1100 is then turned to 90. The
            // step-4 branch below calls AttackNpc(1100) whenever CheckNpcDistance(2000, 30f)
            // holds.
            AddNpc(697f, 794f, -82f, 2374, 2000);
            AddNpc(697f, 794f, -82f, 2676, 1100);
            AngleNpc(90, 1100);
            TimerOn(6);
        }
        else if (pFlag[1] == 4 && pFlag[6] > 1)
        {
            if (CheckNpcDistance(2000, 30f))
            {
                AttackNpc(1100);
            }
            TimerOn(6);
        }
        // This second chain is tested in the same call as the first. Step 4 advances here on game
        // event 28, even in a call where the attack branch above has just run.
        if (pFlag[1] == 4 && CheckEvent(28, 1))
        {
            VoiceOut("NumTwo_Tut03", TextManager.GetSceneText(2, 50), 3f);
            InitStep(5);
            Delay(3.5f);
        }
        else if (pFlag[1] == 5 || (pFlag[6] > 25 && pFlag[1] == 7))
        {
            VoiceOut("Computress_Tut30", TextManager.GetSceneText(2, 51), 10f);
            // Filter push and full lock happen only on the first pass, not on the step-7 replay,
            // so the push stays paired with the pop at step 11.
            if (pFlag[1] == 5)
            {
                PushInputFilter();
                AllLockInput();
            }
            InitStep(6);
            SubText(TextManager.GetStr("Press \"Enter\" key to access the main menu. Then select \"Journal\"."));
            
            // After AllLockInput, only input slots 8 and 11 are reopened for this step.
            LockInput(8, false);
            LockInput(11, false);
            TimerOn(6);
        }
        else if (pFlag[1] == 6 && CheckUI(2))
        {
            // NPC 1100 from step 4 is removed here. The replay path through step 6 reaches this
            // delete again.
            DeleteNpc(1100);
            InitStep(7);

            SubText(TextManager.GetStr("Press \"Enter\" key to access the main menu. Then select \"Journal\"."));
            ShowCursorPic(Screen.width - 180 -79, 190, "tut_right", eAnidirection.Right);
        }
        else if (pFlag[1] == 7 && CheckUI(13))
        {
            // Steps 7 to 11 each recheck CheckUI(13), so if that UI is closed, the walkthrough
            // waits until it is open again. Each step points the arrow at a spot in the centred
            // 1036 by 654 area and calls Delay.
            LockUI();
            VoiceOut("Computress_Tut31", TextManager.GetSceneText(2, 52), 5f);
            InitStep(8);
            // At 1280 by 800 this is (862, 353).
            int num5 = (Screen.width - 1036) / 2 + 740;
            int num6 = (Screen.height - 654) / 2 + 280;
            ShowCursorPic(num5, num6, "tut_up", eAnidirection.Up);
            Delay(4f);
        }
        else if (pFlag[1] == 8 && CheckUI(13))
        {
            VoiceOut("Computress_Tut32", TextManager.GetSceneText(2, 53), 5f);
            InitStep(9);
            int num7 = (Screen.width - 1036) / 2 + 300;
            int num8 = (Screen.height - 654) / 2 + 120 - 20;
            ShowCursorPic(num7, num8, "tut_left", eAnidirection.Left);
            Delay(2.5f);
        }
        else if (pFlag[1] == 9 && CheckUI(13))
        {
            VoiceOut("Computress_Tut33", TextManager.GetSceneText(2, 54), 5f);
            InitStep(10);
            int num9 = (Screen.width - 1036) / 2 + 545;
            int num10 = (Screen.height - 654) / 2 + 200;
            ShowCursorPic(num9, num10, "tut_left", eAnidirection.Left);
            Delay(2.5f);
        }
        else if (pFlag[1] == 10 && CheckUI(13))
        {
            VoiceOut("Computress_Tut34", TextManager.GetSceneText(2, 55), 5f);
            InitStep(11);
            // At 1280 by 800 this is (417, 453).
            int num11 = (Screen.width - 1036) / 2 + 545 - 250;
            int num12 = (Screen.height - 654) / 2 + 420 - 40;
            ShowCursorPic(num11, num12, "tut_left", eAnidirection.Left);
            Delay(4.2f);
        }
        else if ((pFlag[1] == 11 && CheckUI(13)) || (pFlag[6] > 12 && pFlag[1] == 12))
        {
            PopInputFilter();
            LockInput(8, false);
            LockInput(11, false);
            UnlockUI();
            VoiceOut("Computress_Tut35", TextManager.GetSceneText(2, 56), 10f);
            InitStep(12);
            // 1036 - 90 - 50 puts the arrow 140 pixels inside the right edge of the centred area,
            // at its top row: (1018, 73) at 1280 by 800.
            int num13 = (Screen.width - 1036) / 2 + 1036 - 90 - 50;
            int num14 = (Screen.height - 654) / 2;
            ShowCursorPic(num13, num14, "tut_right", eAnidirection.Right);
            TimerOn(6);
        }
        else if ((pFlag[1] == 12 && !CheckUI(13)) || (pFlag[6] > 25 && pFlag[1] == 13))
        {
            VoiceOut("Computress_Tut36", TextManager.GetSceneText(2, 57), 10f);
            InitStep(13);
            ShowCursorPic(Screen.width - 180 -79, 200, "tut_right", eAnidirection.Right);
            TimerOn(6);
        }
        else if ((pFlag[1] == 13 && CheckNpcDistance(1005, 15f)) || (pFlag[6] > 25 && pFlag[1] == 14))
        {
            VoiceOut("Computress_Tut37", TextManager.GetSceneText(2, 58), 5f);
            InitStep(14);
            TimerOn(6);
        }
        else if (pFlag[1] == 14 && IsInteractNpc(1005))
        {
            LockUI();
            // The step jumps from 14 to 16. TalkNumTwo_2 is started by name, like TalkNumTwo_1, so
            // step 16's StopCoroutine can end it.
            InitStep(16);
            StartCoroutine("TalkNumTwo_2");
        }
        else if (pFlag[1] == 16 && CheckUI(12))
        {
            StopCoroutine("TalkNumTwo_2");
            LockUI();
            VoiceOut("Computress_Tut39", TextManager.GetSceneText(2, 59), 10f);
            InitStep(17);
            // This is step 101's arrow spot moved 20 pixels left: x = 522 instead of 542 at width
            // 1280.
            int num15 = (Screen.width - 1036) / 2 + 300 + 120 - 35 + 15;
            int num16 = (Screen.height - 654) / 2 + 570 - 80;
            ShowCursorPic(num15, num16, "tut_down", eAnidirection.Down);
        }
        else if ((pFlag[1] == 17 && CheckEvent(23, 1)) || (pFlag[1] == 18 && pFlag[6] > 25))
        {
            UnlockUI();
            VoiceOut("Computress_Tut40", TextManager.GetSceneText(2, 60), 5f);
            InitStep(18);
            int num17 = Screen.width * 3 / 4 + 166 - 20;
            int num18 = Screen.height / 2 - 67 + 91 - 50;
            ShowCursorPic(num17, num18, "tut_Left", eAnidirection.Left);
            SubText2(TextManager.GetStr("Click the \"Close\" button."));
            TimerOn(6);
        }
        else if (pFlag[1] == 18 && !IsInteractNpc(1005))
        {
            InitStep(19);
            AddNpc(624f, 772f, -82f, 2672, 1007);
            AngleNpc(275, 1007);
            AddNpc(596f, 784f, -82f, 2375, 1008);
            cnOwnAvatarStatus cnOwnAvatarStatus2 = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
            cnOwnAvatarStatus2.iFusionMatter = 220;
            cnOwnAvatarStatus2.iFatigureLevel = 1;
            StartTask(2250);
            InitStep(0);
            InitChapter(4);
            StartCoroutine("TalkBCup_1");
        }
    }

    /// <summary>
    /// A camera fly-over around a temporary NPC 1012, lasting about 15 seconds with both fades. The
    /// sound player is detached, the HUD hidden and bEventScene set first; all are restored only
    /// after the fade-out.
    /// </summary>
    private IEnumerator Infection_Event_A()
    {
        SoundUtil.SetPlayer(null);
        Push_HideHUD();
        VoiceOff();
        bEventScene = true;
        AddNpc(564.31f, 724.16f, -91f, 2695, 1012);
        PlayerCamera.pCustomControll = FromToCamera;
        kNewTargetPosition = new Vector3(584f, -95f, 728f);
        kCTargetPosition = kNewTargetPosition;
        TempPosition = new Vector3(577f, -90f, 747f);
        kNewStartPosition = TempPosition;
        bForawrd = true;
        CinematicScreenFalg = true;
        // Fade-in over ten 0.1 s waits: j / 9 runs 0, 0.11, and so on, reaching exactly 1 at j =
        // 9.
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        PlayBGM("InfectedZone_Sting", false);
        VoiceOut("Btrcup_Tut08", TextManager.GetSceneText(2, 61), 12f);
        yield return new WaitForSeconds(2f);
        kNewTargetPosition = new Vector3(564f, -92f, 745f);
        yield return new WaitForSeconds(3f);
        kNewTargetPosition = new Vector3(557f, -90f, 746f);
        kNewStartPosition = new Vector3(572f, -80f, 747f);
        yield return new WaitForSeconds(3f);
        kNewTargetPosition = new Vector3(568f, -86f, 725f);
        kNewStartPosition = new Vector3(577f, -92f, 749f);
        yield return new WaitForSeconds(5f);
        // Mirror of the fade-in: 1 - j / 9 ends at exactly 0 on the last pass.
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = 1f - (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        PlayerCamera.pCustomControll = null;
        CinematicScreenFalg = false;
        Pop_ShowHUD();
        DeleteNpc(1012);
        SoundUtil.SetPlayer(myuser.transform);
        bEventScene = false;
    }

    /// <summary>
    /// NPC 3000 must already exist, because its Transform is used straight away. NPC 4000 is
    /// spawned here and fights a replacement NPC 3000 at the end.
    /// </summary>
    private IEnumerator Infection_Event_B()
    {
        CnEvent.SendEvent(new CnEvent(2, 15), eFadeType.In);
        EffectController.PreloadEffect(740);
        VoiceOff();
        bEventScene = true;
        userani.AvatarStandForce();
        Push_HideHUD();
        AddNpc(563f, 967f, -133f, 2678, 4000);
        AngleNpc(266, 4000);
        // The framing below is built from this fixed player position and NPC 3000's position.
        myuser.transform.position = new Vector3(588.4f, -133.5f, 983.8f);
        Transform tNPC = GetNpc(3000);
        PlayerCamera.pCustomControll = FromToCamera;
        kCTargetPosition = tNPC.position + Vector3.up;
        (tNPC.GetComponent(typeof(PrintName)) as PrintName).ClearChat();
        kNewTargetPosition = (tNPC.position + myuser.transform.position) / 2f + Vector3.up;
        // The start key sits 3 units back from the midpoint target, against a direction pitched 10
        // degrees and turned to yaw 320.
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(10f, 320f, 0f) * Vector3.forward * 3f;
        TempPosition = kNewStartPosition;
        bForawrd = true;
        myuser.SendMessage("TutorialSceneAngle", tNPC.transform.position);
        tNPC.SendMessage("SetAngle", myuser.transform);
        CinematicScreenFalg = true;
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        VoiceOut("Selnorix_Tut03", TextManager.GetSceneText(2, 62), 11f);
        AnimationNpc("event1", 3000);
        yield return new WaitForSeconds(3f);
        AnimationNpc("event2", 3000);
        yield return new WaitForSeconds(3f);
        AnimationNpc("talk", 3000);
        yield return new WaitForSeconds(5f);
        AnimationNpc("point", 3000);
        VoiceOut("Selnorix_Tut04", TextManager.GetSceneText(2, 63), 5f);
        yield return new WaitForSeconds(1.6f);
        AnimationNpc("talk", 3000);
        yield return new WaitForSeconds(3.5f);
        AnimationNpc("stand1", 3000);
        // The camera's world position is saved before the keys move; it becomes kNewStartPosition
        // again for the return shot.
        Vector3 position = PlayerCamera.transform.position;
        kNewTargetPosition = new Vector3(563f, -131f, 967f);
        // All three keys lie on one line out from (563, -131, 967) at pitch 15 and yaw 270.
        // kCTargetPosition and kNewStartPosition sit 5 units out and TempPosition 15 units out.
        kCTargetPosition = kNewTargetPosition - Quaternion.Euler(15f, 270f, 0f) * Vector3.forward * 5f;
        TempPosition = kNewTargetPosition - Quaternion.Euler(15f, 270f, 0f) * Vector3.forward * 15f;
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(15f, 270f, 0f) * Vector3.forward * 5f;
        yield return new WaitForSeconds(1f);
        AnimationNpc("talk", 3000);
        VoiceOut("Selnorix_Tut08", TextManager.GetSceneText(2, 64), 5f);
        SoundUtil.SetPlayer(null);
        tNPC.SendMessage("SetAngle", myuser.transform);
        yield return new WaitForSeconds(3f);
        UISFXOut("FusionButtercup_Stand1");
        yield return new WaitForSeconds(3f);
        kNewTargetPosition = (tNPC.position + myuser.transform.position) / 2f + Vector3.up;
        kNewStartPosition = position;
        bForawrd = false;
        yield return new WaitForSeconds(0.5f);
        SoundUtil.SetPlayer(myuser.transform);
        VoiceOut("Selnorix_Tut09", TextManager.GetSceneText(2, 65), 6f);
        yield return new WaitForSeconds(5.5f);
        Vector3 kTargetPoint = new Vector3(565f, -133f, 979f);
        MoveNpc(kTargetPoint, 300, 3000);
        AnimationNpc("run", 3000);
        yield return new WaitForSeconds(2f);
        // NPC 3000 is replaced rather than altered. A type 2902 NPC takes the same id, so the
        // AnimationNpc calls with 3000 now drive the new one, and tNPC is reassigned to it.
        DeleteNpc(3000);
        Transform pPlayerNPC = GetNpc(4000);
        tNPC = AddNpc(562f, 967f, -133f, 2902, 3000);
        tNPC.SendMessage("SetAngle", pPlayerNPC);
        AnimationNpc("melee1event", 3000);
        pPlayerNPC.SendMessage("SetAngle", tNPC);
        AnimationNpc("melee1", 4000);
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = 1f - (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        PlayerCamera.pCustomControll = null;
        CinematicScreenFalg = false;
        Pop_ShowHUD();
        bEventScene = false;
        userani.AvatarStandForce();
    }

    /// <summary>
    /// Expects NPCs 3000 and 4000 and the pNewNano object to exist. It plays death on NPC 4000,
    /// spawns bullets 76 and 77 and the creation effect there, shows and equips the nano, then
    /// shakes the camera and destroys pNewNano before the closing talk.
    /// </summary>
    private IEnumerator Infection_Event_C()
    {
        // Effects 705, 10 and 771 are each instantiated later in this scene.
        EffectController.PreloadEffect(705);
        EffectController.PreloadEffect(10);
        EffectController.PreloadEffect(771);
        VoiceOff();
        SoundUtil.SetPlayer(null);
        bEventScene = true;
        userani.AvatarStandForce();
        Push_HideHUD();
        Transform tPlayerNPC = GetNpc(4000);
        AnimationNpc("death", 4000);
        // vector, 3 units above NPC 4000, is where the bullets, the nano and the first effect 10
        // appear.
        Vector3 vector = tPlayerNPC.position;
        vector.y += 3f;
        PlayerCamera.pCustomControll = FromToCamera;
        TempPosition = PlayerCamera.transform.position;
        // Only the camera's yaw is kept. The start key is therefore placed 6 units back along a
        // level line, and the nano is later turned 180 degrees from that yaw.
        Quaternion rotate = Quaternion.Euler(0f, PlayerCamera.transform.rotation.eulerAngles.y, 0f);
        bForawrd = true;
        kCTargetPosition = myuser.transform.position + Vector3.up;
        // This first target, 2 units above NPC 4000, only serves to derive kNewStartPosition;
        // vector replaces it two lines later.
        kNewTargetPosition = tPlayerNPC.position + Vector3.up * 2f;
        kNewStartPosition = kNewTargetPosition - rotate * Vector3.forward * 6f;
        kNewTargetPosition = vector;
        CinematicScreenFalg = true;
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        // Only type and priority are set. Every other BulletGenData field is passed through as the
        // constructor left it, with the player transform as source and vector as position.
        BulletContainer pContainer = FindObjectOfType(typeof(BulletContainer)) as BulletContainer;
        BulletGenData bulletGenData = new BulletGenData();
        bulletGenData.iBulletType = 76;
        bulletGenData.m_iPriority = 0;
        pContainer.AddBullet(bulletGenData.iBulletType, myuser.transform, null, vector, bulletGenData.m_iDamageEvent, bulletGenData.m_iSrcStyle, bulletGenData.m_iTargetStyle, bulletGenData.m_bDamageNumber, bulletGenData.m_iDamageType, bulletGenData.m_iDamageValue, bulletGenData.m_bOniFlag, bulletGenData.m_iPriority);
        BulletGenData bulletGenData2 = new BulletGenData();
        bulletGenData2.iBulletType = 77;
        bulletGenData2.m_iPriority = 0;
        pContainer.AddBullet(bulletGenData2.iBulletType, myuser.transform, null, vector, bulletGenData2.m_iDamageEvent, bulletGenData2.m_iSrcStyle, bulletGenData2.m_iTargetStyle, bulletGenData2.m_bDamageNumber, bulletGenData2.m_iDamageType, bulletGenData2.m_iDamageValue, bulletGenData2.m_bOniFlag, bulletGenData2.m_iPriority);
        yield return new WaitForSeconds(0.5f);
        SoundUtil.Playsound("Nano_Creation");
        EffectController.InstantiateEffect(705, tPlayerNPC.position, rotate, false);
        yield return new WaitForSeconds(2f);
        pNewNano.transform.position = vector;
        pNewNano.transform.rotation = Quaternion.Euler(0f, PlayerCamera.transform.rotation.eulerAngles.y + 180f, 0f);
        EventNanoAnimation eventNanoAnimation = pNewNano.GetComponent(typeof(EventNanoAnimation)) as EventNanoAnimation;
        kNewTargetPosition = vector + Vector3.up * 0.25f;
        eventNanoAnimation.bVODisable = false;
        eventNanoAnimation.SetEmote("call2");
        kNewStartPosition = kNewTargetPosition + pNewNano.transform.rotation * Vector3.forward * 1.5f;
        yield return new WaitForSeconds(0.8f);
        eventNanoAnimation.Happy();
        yield return new WaitForSeconds(1.1f);
        eventNanoAnimation.SetEmote("flex");
        // AddNpc(563, 968, -133) is followed by position (563, -132.8, 968), so AddNpc's arguments
        // run x, z, then height. The next line only adjusts the height.
        Transform newNPC = AddNpc(563f, 968f, -133f, 2673, 3000);
        newNPC.position = new Vector3(563f, -132.8f, 968f);
        myuser.transform.position = new Vector3(563f, -132.9f, 969f);
        newNPC.SendMessage("SetAngle", myuser.transform);
        myuser.SendMessage("TutorialSceneAngle", newNPC.transform.position);
        yield return new WaitForSeconds(2f);
        // pNewNano is moved far from the scene instead of destroyed, so it can reappear 1.5 s
        // later at its second spot.
        pNewNano.transform.position = new Vector3(-300f, 0f, -3000f);
        EffectController.InstantiateEffect(10, vector, Quaternion.identity, false);
        EquipNano(1, 1, 0);
        DeleteNpc(4000);
        PlayerCamera.pCustomControll = FromToCamera;
        bForawrd = true;
        kNewTargetPosition = new Vector3(563f, -132f, 968.5f);
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(0f, -90f, 0f) * Vector3.forward * 2f;
        AddNpc(558f, 949f, -133f, 2696, 4001);
        AngleNpc(-132, 4001);
        yield return new WaitForSeconds(1.5f);
        // vector now holds the nano's second spot, so the effect 10 after the shake plays here and
        // not at the first spot.
        vector = new Vector3(562f, -131.8f, 968.5f);
        pNewNano.transform.position = vector;
        pNewNano.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        eventNanoAnimation = (pNewNano.GetComponent(typeof(EventNanoAnimation)) as EventNanoAnimation);
        eventNanoAnimation.bVODisable = true;
        eventNanoAnimation.Call();
        // For the Korean locale, a fixed line is shown instead of scene text 66.
        VoiceOut("Selnorix_Tut10", (localized.local == eLocal.KOREAN) ? "SELNORIX: Congratulations, you have made your first Nano. Like Fusions, Nanos are made of Fusion Matter. You have used the Fusion Matter you collected in your Fusion Matter Meter to create Nano Buttercup. Don't be discouraged by her size. She may be small, but she is powerful!" : TextManager.GetSceneText(2, 66), 17f);
        AnimationNpc("nano", 3000);
        yield return new WaitForSeconds(1f);
        eventNanoAnimation.SetEmote("hello");
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetStandMotion();
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetEmote("dance2");
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetEmote("happy");
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetEmote("dance5");
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetEmote("flex");
        yield return new WaitForSeconds(2f);
        eventNanoAnimation.SetStandMotion();
        yield return new WaitForSeconds(3.5f);
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = 1f - (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        CinematicScreenFalg = false;
        Pop_ShowHUD();
        // Between the two fades, the HUD shows for 6 s with a downward arrow 240 pixels from the
        // right edge and 180 above the bottom. HidePic removes the arrow after the next fade-in.
        ShowCursorPic(Screen.width - 240, Screen.height- 100 - 80, "tut_down", eAnidirection.Down);
        AnimationNpc("stand1", 3000);
        VoiceOut("Computress_Tut55", TextManager.GetSceneText(2, 67), 6f);
        kNewTargetPosition = new Vector3(563f, -131.8f, 968.5f);
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(0f, -90f, 0f) * Vector3.forward * 2f;
        yield return new WaitForSeconds(6f);
        kNewStartPosition = kNewTargetPosition - Quaternion.Euler(0f, 200f, 0f) * Vector3.forward * 2f;
        Push_HideHUD();
        CinematicScreenFalg = true;
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        HidePic();
        Vector3 vector2 = new Vector3(563f, -132.866f, 969f);
        EffectController.InstantiateEffect(771, vector2, Quaternion.identity, false);
        // The loop sound handle goes into the shared field LoopSnd_1, not a local.
        LoopSnd_1 = LoopSound("LairCollapse_Quake_LOOP");
        AnimationNpc("stun", 3000);
        eventNanoAnimation.SetEmote("shocked");
        TempPosition = PlayerCamera.transform.position;
        kNewStartPosition = TempPosition;
        kNewTargetPosition = kCTargetPosition;
        Vector3 value = kNewStartPosition;
        Vector3 value2 = kNewTargetPosition;
        bForawrd = false;
        // Shake: 100 waits of 0.01 s, each lasting at least one frame because WaitForSeconds
        // resumes on a frame, so about 1.7 s at 60 frames per second. The offsets are 0.2 times
        // sine mixes of Time.time, up to 0.2 on x and y and 0.4 on z; both keys return to their
        // saved values afterwards.
        for (int j = 0; j < 100; j++)
        {
            Vector3 p = value;
            Vector3 p2 = new Vector3(Mathf.Sin(Time.time * 18f), Mathf.Cos(Time.time * 9f), Mathf.Sin(Time.time * 9f) + Mathf.Cos(Time.time * 6f));
            kNewStartPosition = p + 0.2f * p2;
            Vector3 p3 = value2;
            Vector3 p4 = new Vector3(Mathf.Sin(Time.time * 20f), Mathf.Cos(Time.time * 6f), Mathf.Sin(Time.time * 6f) + Mathf.Cos(Time.time * 12f));
            kNewTargetPosition = p3 + 0.2f * p4;
            yield return new WaitForSeconds(0.01f);
        }
        kNewTargetPosition = value2;
        kNewStartPosition = value;
        bForawrd = true;
        EffectController.InstantiateEffect(10, vector, Quaternion.identity, false);
        // pNewNano is destroyed only here, after its last use in this scene.
        Object.Destroy(pNewNano);
        VoiceOut("Selnorix_Tut11", TextManager.GetSceneText(2, 68), 10f);
        AnimationNpc("talk", 3000);
        yield return new WaitForSeconds(3f);
        AnimationNpc("point", 3000);
        yield return new WaitForSeconds(2f);
        AnimationNpc("talk", 3000);
        yield return new WaitForSeconds(6.5f);
        AnimationNpc("run", 3000);
        vector2 = new Vector3(587f, -133f, 984f);
        MoveNpc(vector2, 400, 3000);
        yield return new WaitForSeconds(1f);
        for (int j = 0; j < 10; j++)
        {
            fScreenAlpha = 1f - (float)j / 9f;
            yield return new WaitForSeconds(0.1f);
        }
        // NPC 3000 is deleted while the screen is still faded, before HUD, sound player and camera
        // control are handed back.
        DeleteNpc(3000);
        CinematicScreenFalg = false;
        Pop_ShowHUD();
        bEventScene = false;
        userani.AvatarStandForce();
        SoundUtil.SetPlayer(myuser.transform);
        PlayerCamera.pCustomControll = null;
    }

    /// <summary>
    /// The Computress line follows Selnorix's after a 5 s wait, and the subtitle then names the
    /// next objective.
    /// </summary>
    private IEnumerator Talk_Selnorix_1()
    {
        VoiceOut("Selnorix_Tut01", TextManager.GetSceneText(2, 69), 5f);
        yield return new WaitForSeconds(5f);
        VoiceOut("Computress_Tut49", TextManager.GetSceneText(2, 70), 10f);
        SubText(TextManager.GetStr("Go to the Fusion Portal."));
    }

    /// <summary>
    /// Plays Selnorix's line, then sets the subtitle 5 s later.
    /// </summary>
    private IEnumerator Talk_Selnorix_2()
    {
        VoiceOut("Selnorix_Tut02", TextManager.GetSceneText(2, 71), 5f);
        yield return new WaitForSeconds(5f);
        SubText(TextManager.GetStr("Talk to Selnorix."));
    }

    /// <summary>
    /// The first subtitle is a literal passed without TextManager.GetStr. ClearSubText empties it
    /// before the second line, whose subtitle is scene text 74.
    /// </summary>
    private IEnumerator Talk_Selnorix_3()
    {
        VoiceOut("Computress_Tut56", TextManager.GetSceneText(2, 72), 3f);
        SubText("Use the warp gate to exit.");
        yield return new WaitForSeconds(3f);
        ClearSubText();
        VoiceOut("Computress_Tut57", TextManager.GetSceneText(2, 73), 5f);
        SubText(TextManager.GetSceneText(2, 74));
    }
}
