/*
 * Declares the tutorial's UI, event, lock and scene enums, and plays the opening cinematic as an
 * explicit iterator whose MoveNext advances one step per call. Each step reads state and acts on
 * the owning cntutorialscript: it spawns, poses, moves and deletes NPCs by instance number, and it
 * sets camera target and start fields, fade and subtitle alphas, voices and sounds. It then stores
 * a WaitForSeconds in current and the next state, and returns true so a coroutine runner waits
 * that long before calling again. Counted effects such as fades, typing and flybys use a pair of
 * states: the first entry sets count, and each re-entry increments it until a limit is reached.
 * The final step restores the HUD, the sound player and bEventScene, then returns false.
 */
#define UNITY_ASSERTIONS
using UnityEngine;
using System.Collections;
using System;

public partial class cntutorialscript : MonoBehaviour
{
    public enum eControlUI
    {
        None = 0,
        NanoCom,
        NanoComMenu,
        MenuChat,
        Inventory,
        NanoManager,
        NPC_Info,
        NanoWheel,
        Mob_Info,
        WorldMap,
        NpcInteraction,
        MissionAccept,
        MissionReward,
        MissionJournal,
        /// <summary>
        /// Max follows the last real member, so its value is 14, the count of members from None
        /// through MissionJournal.
        /// </summary>
        Max,
    }

    public enum eCheckEvent
    {
        CameraAngle = 0,
        MoveEvent,
        TurnEvent,
        JumpEvent,
        UseSkill,
        DeadNpc,
        DamageNpc,
        DamageUser,
        EquipWpn,
        ChangeWpn,
        FreeChat,
        NnanoEquip,
        NanoUnequip,
        NanoActive,
        NanoEquipcount,
        NanoCharge,
        VendorStart,
        VendorBuy,
        UseJumpPad,
        UseLauncher,
        UseZipLine,
        UseMoveplatform,
        UseSlide,
        QuestEnd,
        EquipHat,
        ItemChange,
        OpenInventory,
        BuffShiny,
        TaskStart,
        ActiveNanoID,
        OpenNanoManager,
        EquipWpn2,
        NpcWarp,
        NpcIconClose,
        /// <summary>
        /// Max is 34, one past NpcIconClose at 33.
        /// </summary>
        Max,
    }

    public enum eLock
    {
        Front = 0,
        Back,
        Side,
        Turn,
        Jump,
        Attack,
        NanoPower,
        WpnChange,
        Menu,
        Inventory,
        Option,
        Journal,
        Social,
        WorldMap,
        EMail,
        Quit,
        ModeChange,
        Mouse,
        NanoActive,
        /// <summary>
        /// Max is 19, one past NanoActive at 18.
        /// </summary>
        Max,
    }

    public enum eSceneNumber
    {
        /// <summary>
        /// Implicit numbering gives BasicMoveEvent 1 through NanoPower_Event_B 11.
        /// </summary>
        None = 0,
        BasicMoveEvent,
        BasicCombatEvent_A,
        BasicCombatEvent_B,
        BasicCombatEvent_C,
        Infection_Event_A,
        Infection_Event_B,
        Infection_Event_C,
        Infection_Event_D,
        NanoPower_Event_A,
        NanoPower_Event_A2,
        NanoPower_Event_B,
    }

    private enum eAnidirection
    {
        None = 0,
        Left,
        Right,
        Up,
        Down,
    }

    private enum eFlagType
    {
        None = 0,
        StepNum,
        ChapterNum,
    }

    private delegate void ScriptFunc();

    private sealed partial class BasicMoveEventIterator : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator
    {
        /// <summary>
        /// Each yield point stores its resume point in state and sets state to -1 first, so a failure
        /// mid-step leaves the sequence finished rather than re-entering a half-run step.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            // The local copy is needed because state is overwritten with -1 before the step runs;
            // paired cases compare a to tell the first entry (0, 2, 4, 11, 13, 29) from a re-entry
            // that only increments count.
            int a = state;
            cntutorialscript b = owner;
            switch (a)
            {
                case 0:
                case 1:
                    state = -1;
                    if (a == 0)
                    {
                        // Effect 767 is preloaded here because state 6 spawns four instances of
                        // it.
                        EffectController.PreloadEffect(767);
                        // The sound player is cleared for the whole scene and set back to the
                        // user's transform in the final step.
                        SoundUtil.SetPlayer(null);
                        b.Push_HideHUD();
                        // Static flag raised for the duration of the cinematic; only the last step
                        // lowers it.
                        cntutorialscript.bEventScene = true;
                        b.userani.AvatarEmote("staying");
                        b.VoiceOff();
                        // The last argument is the instance number that later AngleNpc,
                        // AnimationNpc, GetNpc, MoveNpc and DeleteNpc calls use; instance numbers
                        // 100 and 101 stay in use through the whole scene.
                        b.AddNpc(541f, 657f, -105f, 2669, 100);
                        b.AngleNpc(270, 100);
                        b.AnimationNpc("run", 100);
                        b.AddNpc(541f, 653f, -105f, 2670, 101);
                        b.AngleNpc(270, 101);
                        b.AnimationNpc("run", 101);
                        b.AddNpc(883f, 693f, -34f, 2666, 203);
                        b.AngleNpc(194, 203);
                        // npc204, npc205, npc200, npc201 and npc202 keep the returned transforms because later
                        // states move and rotate these NPCs directly.
                        npc204 = b.AddNpc(903f, 724f, 11f, 2667, 204);
                        b.AngleNpc(175, 204);
                        b.AnimationNpc("melee1", 204);
                        npc205 = b.AddNpc(903f, 723f, 11f, 2668, 205);
                        b.AngleNpc(1, 205);
                        b.AddNpc(908f, 745f, -14f, 2674, 305);
                        b.AngleNpc(127, 305);
                        b.AddNpc(884f, 694f, -34f, 2674, 314);
                        b.AngleNpc(59, 314);
                        b.AddNpc(883f, 694f, -34f, 2674, 315);
                        b.AngleNpc(347, 315);
                        b.AddNpc(883f, 709f, -34f, 2674, 316);
                        b.AngleNpc(24, 316);
                        b.AddNpc(885f, 692f, -34f, 2674, 317);
                        b.AngleNpc(86, 317);
                        b.AddNpc(905f, 727f, 11f, 2674, 321);
                        b.AngleNpc(7, 321);
                        b.AddNpc(902f, 726f, 11f, 2674, 322);
                        b.AngleNpc(324, 322);
                        b.AddNpc(904f, 726f, 11f, 2674, 323);
                        b.AngleNpc(1, 323);
                        b.AddNpc(904f, 719f, 11f, 2674, 324);
                        b.AngleNpc(191, 324);
                        b.AddNpc(906f, 719f, 11f, 2674, 325);
                        b.AngleNpc(125, 325);
                        b.AddNpc(903f, 716f, 11f, 2674, 326);
                        b.AngleNpc(180, 326);
                        npc200 = b.AddNpc(908f, 745f, -15f, 2663, 200);
                        b.AngleNpc(354, 200);
                        npc201 = b.AddNpc(912f, 742f, -15f, 2664, 201);
                        b.AngleNpc(500, 201);
                        npc202 = b.AddNpc(906f, 747f, -15f, 2665, 202);
                        // Sent to the three NPCs that state 11 later positions and rotates
                        // directly through their transforms.
                        npc202.SendMessage("SetForceUpdate", true);
                        npc200.SendMessage("SetForceUpdate", true);
                        npc201.SendMessage("SetForceUpdate", true);
                        b.AnimationNpc("run", 202);
                        // The cinematic screen stays on until state 29 clears it.
                        b.CinematicScreenFalg = true;
                        b.bFadeIn = true;
                        b.userani.AvatarEmote("staying");
                        count = 0;
                    }
                    else
                    {
                        ++count;
                    }
                    // Ten steps at 0.1 s fade in over about a second: count 0 gives fade alpha 1 and
                    // screen alpha 0, count 9 gives 0 and 1.
                    if (count < 10)
                    {
                        b.fFadeAlpha = 1f - ((float)count / 9f);
                        b.fScreenAlpha = ((float)count / 9f);
                        current = new WaitForSeconds(0.1f);
                        state = 1;
                        return true;
                    }
                    b.bFadeIn = false;
                    b.userani.AvatarEmote("standup");
                    // The avatar stands and the first voice line starts only after the ten fade
                    // steps finish.
                    b.VoiceOut("Computress_tut01", TextManager.GetSceneText(2, 1), 5f);
                    current = new WaitForSeconds(1f);
                    state = 2;
                    return true;
                case 2:
                case 3:
                    state = -1;
                    if (a == 2)
                    {
                        b.fSubTitleAlpha = 1f;
                        subtitleText = TextManager.GetStr("TECH SQUARE.%sTHE FUTURE.", new string[]
			{
				"\n"
			});
                        b.UISFXOut("TechSquareText_Typed");
                        // Typing starts at one character; the loop stops at count equal to the
                        // length, so the last character is never shown by itself before the 1 s
                        // hold.
                        count = 1;
                    }
                    else
                    {
                        ++count;
                    }
                    if (count < subtitleText.Length)
                    {
                        b.SubTitle = subtitleText.Substring(0, count);
                        current = new WaitForSeconds(0.05f);
                        state = 3;
                        return true;
                    }
                    current = new WaitForSeconds(1f);
                    state = 4;
                    return true;
                case 4:
                case 5:
                    state = -1;
                    // Subtitle fade-out runs on the same ten-step pattern: count 0 gives alpha 1,
                    // and count 9 gives alpha 0 after roughly a second.
                    if (a == 4)
                    {
                        count = 0;
                    }
                    else
                    {
                        ++count;
                    }
                    if (count < 10)
                    {
                        b.fSubTitleAlpha = 1f - ((float)count / 9f);
                        current = new WaitForSeconds(0.1f);
                        state = 5;
                        return true;
                    }
                    b.SubTitle = "";
                    b.PlayBGM("Flythru_Sting", false);
                    // Camera control is handed to FromToCamera, driven by the k* fields and
                    // TempPosition. With target (856, -40, 719), the camera is placed at
                    // TempPosition (756, -40, 719) and kNewStartPosition is (826, -40, 719).
                    b.PlayerCamera.pCustomControll = b.FromToCamera;
                    b.kCTargetPosition = new Vector3(856f, -40f, 719f);
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kNewStartPosition = b.kCTargetPosition + new Vector3(-30f, 0f, 0f);
                    b.TempPosition = b.kCTargetPosition + new Vector3(-100f, 0f, 0f);
                    b.PlayerCamera.transform.position = b.TempPosition;
                    b.bForawrd = true;
                    current = new WaitForSeconds(1f);
                    state = 6;
                    return true;
                case 6:
                    state = -1;
                    b.UISFXOut("Explosion_01");
                    // The four explosion effects use the id preloaded in the first step.
                    b.AddEffect(new Vector3(907f, 11f, 699f), 767, 1f);
                    b.AddEffect(new Vector3(904f, 10f, 722f), 767, 1f);
                    b.AddEffect(new Vector3(904f, -8f, 699f), 767, 1f);
                    b.AddEffect(new Vector3(884f, -33f, 701f), 767, 1f);
                    // The camera target rises from y -40 to -20 while the explosions play.
                    b.kNewTargetPosition = new Vector3(856f, -20f, 719f);
                    current = new WaitForSeconds(0.1f);
                    state = 7;
                    return true;
                // States 7 to 10 play the four explosion sounds 0.1, 0.3, 0.3 and 0.3 s apart,
                // then hold for 1 s.
                case 7:
                    state = -1;
                    b.UISFXOut("Explosion_01");
                    current = new WaitForSeconds(0.3f);
                    state = 8;
                    return true;
                case 8:
                    state = -1;
                    b.UISFXOut("Explosion_02");
                    current = new WaitForSeconds(0.3f);
                    state = 9;
                    return true;
                case 9:
                    state = -1;
                    b.UISFXOut("Explosion_03");
                    current = new WaitForSeconds(0.3f);
                    state = 10;
                    return true;
                case 10:
                    state = -1;
                    b.UISFXOut("Explosion_04");
                    current = new WaitForSeconds(1f);
                    state = 11;
                    return true;
                case 11:
                case 12:
                    state = -1;
                    if (a == 11)
                    {
                        b.UISFXOut("Buttercup_Flyby_Whoosh");
                        // The start and target swap back, so the next camera leg begins at the far
                        // point TempPosition.
                        b.kNewStartPosition = b.TempPosition;
                        b.kNewTargetPosition = b.kCTargetPosition;
                        // Buttercup's NPC appears 2 units in front of the camera, then shifted 1
                        // down and 2 along z.
                        npc202.position = b.PlayerCamera.transform.position + b.PlayerCamera.transform.forward * 2.0f + new Vector3(0f, -1f, 2f);
                        b.VoiceOut("Btrcup_Tut01", TextManager.GetSceneText(2, 2), 2f);
                        count = 0;
                    }
                    else
                    {
                        ++count;
                    }
                    // Each of the 50 steps subtracts (0, -0.075, 0.15), so y rises by 3.75 and z
                    // drops by 7.5 in total. Each wait lasts at least one frame, so the loop
                    // usually takes longer than 0.5 s.
                    if (count < 50)
                    {
                        npc202.position -= new Vector3(0f, -0.075f, 0.150f);
                        current = new WaitForSeconds(0.01f);
                        state = 12;
                        return true;
                    }
                    // With the flyby over, the NPCs are placed for the next shot. npc204 and
                    // npc205 stand half a unit apart on z.
                    npc204.position = new Vector3(903f, 11f, 723.5F);
                    npc205.position = new Vector3(903f, 11f, 723f);
                    b.AngleNpc(175, 204);
                    b.AngleNpc(1, 205);
                    npc202.position = new Vector3(913f, -13.5f, 735f);
                    npc202.rotation = Quaternion.Euler(0f, 0f, 0f);
                    npc200.position = new Vector3(909f, -14f, 746f);
                    npc200.rotation = Quaternion.Euler(0f, 180f, 0f);
                    npc201.position = new Vector3(911f, -14f, 741.5f);
                    npc201.rotation = Quaternion.Euler(25f, -45f, 0f);
                    b.kCTargetPosition = new Vector3(910f, -13f, 744.5f);
                    b.kCTargetRotation = Quaternion.Euler(0f, 90f, 0f);
                    b.fCameraDist = 5f;
                    // The yaw-90 rotation turns forward into (1, 0, 0), so TempPosition is the
                    // target minus 5 on x: (905, -13, 744.5).
                    b.TempPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * b.fCameraDist;
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kNewStartPosition = b.TempPosition;
                    b.AngleNpc(274, 202);
                    b.AnimationNpc("melee1", 200);
                    b.AnimationNpc("melee1", 201);
                    b.AnimationNpc("flying", 202);
                    current = new WaitForSeconds(0.5f);
                    state = 13;
                    return true;
                case 13:
                case 14:
                    state = -1;
                    if (a == 13)
                    {
                        // ClearEffect runs once, on the first entry of this loop.
                        b.ClearEffect();
                        count = 0;
                    }
                    else
                    {
                        ++count;
                    }
                    // Across 200 steps of +0.225 on z, npc202 travels 45 units. The whoosh repeats
                    // at step 50, and the -90 roll is reapplied every step.
                    if (count < 200)
                    {
                        npc202.position += new Vector3(0f, 0f, 0.22500001f);
                        if (count == 50)
                        {
                            b.UISFXOut("Buttercup_Flyby_Whoosh");
                        }
                        npc202.rotation = Quaternion.Euler(0f, 0f, -90f);
                        current = new WaitForSeconds(0.01f);
                        state = 14;
                        return true;
                    }
                    current = new WaitForSeconds(0.5f);
                    state = 15;
                    return true;
                case 15:
                    state = -1;
                    // The three flyby NPCs are removed once their pass ends.
                    b.DeleteNpc(200);
                    b.DeleteNpc(201);
                    b.DeleteNpc(202);
                    b.kCTargetPosition = new Vector3(903, 11.5f, 723.5f);
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kCTargetRotation = Quaternion.Euler(10f, 45f, 0f);
                    b.fCameraDist = 3;
                    b.TempPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * b.fCameraDist;
                    b.kNewStartPosition = b.TempPosition;
                    npc204.SendMessage("SetForceUpdate", true);
                    // Their yaws of 1 and 175 are swapped from the angles set in state 11.
                    npc204.rotation = Quaternion.Euler(0f, 1f, 0f);
                    npc205.SendMessage("SetForceUpdate", true);
                    npc205.rotation = Quaternion.Euler(0f, 175f, 0f);
                    b.AnimationNpc("melee1", 205);
                    current = new WaitForSeconds(1f);
                    state = 16;
                    return true;
                case 16:
                    state = -1;
                    b.kCTargetRotation = Quaternion.Euler(10f, 135, 0f);
                    // Only the start point moves, to the yaw-135 position 3 units from the same
                    // target; the target is unchanged.
                    b.kNewStartPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * b.fCameraDist;
                    current = new WaitForSeconds(2f);
                    state = 17;
                    return true;
                case 17:
                    state = -1;
                    b.kCTargetPosition = new Vector3(883, -32, 693f);
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kCTargetRotation = Quaternion.Euler(-10f, 194, 0);
                    b.fCameraDist = 4f;
                    // This first position uses pitch 10 while the stored rotation has pitch -10;
                    // state 18 derives the next start from the stored -10 rotation.
                    b.TempPosition = b.kCTargetPosition - Quaternion.Euler(10f, 194, 0) * Vector3.forward * b.fCameraDist;
                    b.kNewStartPosition = b.TempPosition;
                    b.AnimationNpc("melee1event", 203);
                    // npc203 is kept so state 22 can pause this NPC.
                    npc203 = b.GetNpc(203);
                    current = new WaitForSeconds(1f);
                    state = 18;
                    return true;
                case 18:
                    state = -1;
                    b.kNewStartPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * b.fCameraDist;
                    current = new WaitForSeconds(2f);
                    state = 19;
                    return true;
                case 19:
                    state = -1;
                    // The loop covers instance numbers 314 through 320; 321 to 326 are untouched.
                    for (int vb = 314; 321 > vb; vb++)
                    {
                        b.AnimationNpc("death", vb);
                    }
                    b.AnimationNpc("ready", 203);
                    current = new WaitForSeconds(1f);
                    state = 20;
                    return true;
                case 20:
                    state = -1;
                    for (int vc = 314; vc < 321; vc++)
                    {
                        Transform tr = b.GetNpc(vc);
                        // Unity's bool conversion is false for a null or destroyed transform, so
                        // the effect only spawns where an NPC exists; DeleteNpc is still called
                        // for every number.
                        if (tr)
                            b.AddEffect(tr.position, 372, 2f);
                        b.DeleteNpc(vc);
                    }
                    // npc330 is kept for the Pause message in state 22.
                    npc330 = b.AddNpc(882, 690f, -34f, 2676, 330);
                    b.AngleNpc(216, 330);
                    b.AnimationNpc("standup", 330);
                    current = new WaitForSeconds(2f);
                    state = 21;
                    return true;
                case 21:
                    state = -1;
                    b.AnimationNpc("turn", 203);
                    current = new WaitForSeconds(0.5f);
                    state = 22;
                    return true;
                case 22:
                    state = -1;
                    npc203.SendMessage("Pause");
                    npc330.SendMessage("Pause");
                    current = new WaitForSeconds(1f);
                    state = 23;
                    return true;
                case 23:
                    state = -1;
                    // Euler(10, 270, 0) turns forward into about (-0.985, -0.174, 0).
                    // kNewStartPosition therefore lands about 6.9 units along +x and 1.2 up from
                    // the target, and TempPosition about 39.4 along +x and 7 up.
                    b.kCTargetPosition = b.StartPos + Vector3.up;
                    b.kCTargetRotation = Quaternion.Euler(10f, 270f, 0);
                    b.bForawrd = true;
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kNewStartPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * 7f;
                    b.TempPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * 40f;
                    // The two NPCs are sent to StartPos plus 1 on x, one at +1 z and the other at
                    // -1 z, so they end up on either side of that line.
                    Vector3 v = b.StartPos;
                    v.z++;
                    v.x++;
                    b.MoveNpc(v, 700, 100);
                    v = b.StartPos;
                    v.z--;
                    v.x++;
                    b.MoveNpc(v, 700, 101);
                    current = new WaitForSeconds(1f);
                    state = 24;
                    return true;
                case 24:
                    state = -1;
                    // Only npc101 is stored in a field, because state 25 reads its position again.
                    Transform tr1 = b.GetNpc(100);
                    npc101 = b.GetNpc(101);
                    tr1.SendMessage("ForceStop");
                    npc101.SendMessage("ForceStop");
                    tr1.SendMessage("SetAngle", b.myuser.transform);
                    npc101.SendMessage("SetAngle", b.myuser.transform);
                    b.AnimationNpc("stand1", 101);
                    b.AnimationNpc("event1", 100);
                    b.VoiceOut("NumFive_TutFollowme_Rev", TextManager.GetSceneText(2, 3), 3f);
                    // The avatar is turned toward NPC 100 here, toward NPC 101 in state 25, and
                    // toward a point 10 units along +x in state 27.
                    b.myuser.SendMessage("TutorialSceneAngle", tr1.position);
                    b.kCTargetPosition = b.StartPos + Vector3.up;
                    b.kNewTargetPosition = b.kCTargetPosition;
                    b.kCTargetRotation = Quaternion.Euler(10f, 90f, 0f);
                    b.fCameraDist = 3;
                    b.bForawrd = true;
                    // Euler(10, 90, 0) turns forward into about (0.985, -0.174, 0), so the camera
                    // starts about 2.95 units on -x and 0.52 up from the target, looking along +x.
                    b.TempPosition = b.kCTargetPosition - b.kCTargetRotation * Vector3.forward * b.fCameraDist;
                    b.kNewStartPosition = b.TempPosition;
                    current = new WaitForSeconds(2f);
                    state = 25;
                    return true;
                case 25:
                    state = -1;
                    b.AnimationNpc("stand1", 100);
                    b.AnimationNpc("talk", 101);
                    b.VoiceOut("Ben_Tut01", TextManager.GetSceneText(2, 4), 3f);
                    b.myuser.SendMessage("TutorialSceneAngle", npc101.position);
                    current = new WaitForSeconds(1f);
                    state = 26;
                    return true;
                case 26:
                    state = -1;
                    b.AngleNpc(270, 101);
                    b.AnimationNpc("point", 101);
                    current = new WaitForSeconds(2f);
                    state = 27;
                    return true;
                case 27:
                    state = -1;
                    v = b.StartPos;
                    v.x += 10;
                    b.myuser.SendMessage("TutorialSceneAngle", v);

                    v = b.StartPos;
                    v.z++;
                    v.x += 30;
                    // Both NPCs run to StartPos plus 30 on x, keeping their one-unit offsets on
                    // either side in z.
                    b.MoveNpc(v, 500, 100);
                    b.AnimationNpc("run", 100);

                    v = b.StartPos;
                    v.z--;
                    v.x += 30;
                    b.MoveNpc(v, 500, 101);
                    b.AnimationNpc("run", 101);
                    current = new WaitForSeconds(1f);
                    state = 28;
                    return true;
                case 28:
                    state = -1;
                    b.AnimationNpc("jump", 100);
                    current = new WaitForSeconds(1f);
                    state = 29;
                    return true;
                case 29:
                case 30:
                    state = -1;
                    if (a == 29)
                    {
                        b.AnimationNpc("jump", 101);
                        b.CinematicScreenFalg = false;
                        b.bFadeIn = true;
                        // The fade alpha is set to 1 before the warps and angle changes, so these
                        // happen at full fade; the loop below then fades back in over ten 0.1 s
                        // steps.
                        b.fFadeAlpha = 1f;
                        b.WarpNpc(565, 666, -101, 100);
                        b.WarpNpc(567, 664, -101, 101);
                        b.AngleNpc(230, 100);
                        b.AngleNpc(230, 101);
                        b.AnimationNpc("ready", 100);
                        b.AnimationNpc("ready", 101);
                        count = 0;
                    }
                    else
                    {
                        ++count;
                    }
                    if (count < 10)
                    {
                        b.fFadeAlpha = 1f - ((float)count / 9f);
                        current = new WaitForSeconds(0.1f);
                        state = 30;
                        return true;
                    }
                    // Clean-up: camera control is released, and Pop_ShowHUD pairs with the
                    // Push_HideHUD of the first step.
                    b.PlayerCamera.pCustomControll = null;
                    b.Pop_ShowHUD();
                    // The upper bound 305 + 26 makes this range 304 through 330, and the next loop
                    // covers 200 through 205. Of the NPCs spawned in this scene, only 100 and 101
                    // fall outside both ranges.
                    for (int vd = 304; vd < (305 + 26); vd++)
                    {
                        b.DeleteNpc(vd);
                    }
                    for (int vdd = 200; vdd < (200 + 6); vdd++)
                    {
                        b.DeleteNpc(vdd);
                    }
                    SoundUtil.SetPlayer(b.myuser.transform);
                    cntutorialscript.bEventScene = false;
                    // State stays -1, so any later MoveNext call falls past every case and returns
                    // false.
                    break;
            }
            return false;
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                // Holds the WaitForSeconds stored by the last step; the non-generic Current
                // returns the same field.
                return current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            // Rewinding is not supported here, so replaying the scene needs a new iterator
            // instance.
            throw new NotSupportedException();
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return current;
            }
        }
    }
}
