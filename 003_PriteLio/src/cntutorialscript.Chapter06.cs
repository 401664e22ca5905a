/*
 * Chapter_06 advances the chapter's tutorial as a step machine held in pFlag[1]. Each call tests
 * the current step against a trigger: a distance to an NPC, an interaction with an NPC, an event
 * flag, or pFlag[6] passing 25 after TimerOn(6). When a trigger matches, InitStep moves to the
 * next step and the branch shows voice lines, subtitles and a cursor arrow. The steps run from the
 * first talk with Buttercup, through two warps into the lair, to exiting and InitChapter(5). The
 * NanoPower coroutines are cutscenes: each hides the HUD, sets bEventScene, steers the camera
 * through FromToCamera by moving kNewStartPosition and kNewTargetPosition, fades fScreenAlpha,
 * then restores the same state in reverse.
 */
using System;
using System.Collections;
using UnityEngine;


public partial class cntutorialscript : MonoBehaviour
{
	
	/// <summary>
	/// The checks form five else-if chains, split at 110, 150, 197 and 212. A branch that returns
	/// advances at most one step per call. The branches at 108, 148, 195, 203 and 244 do not
	/// return, so the next chain can also act in the same call.
	/// </summary>
	private void Chapter_06()
	{
		// Entering step 1 zeroes iFusionMatter and stops the TalkBCup_1 coroutine so its prompts
		// stop once the player is near NPC 1007.
		if (this.pFlag[1] == 0 && this.CheckNpcDistance(1007, 10f))
		{
			(this.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).iFusionMatter = 0;
			base.StopCoroutine("TalkBCup_1");
			this.InitStep(1);
			this.SubText(TextManager.GetStr("Talk to Buttercup."));
			// The cursor sits 259 pixels left of the right edge; at 1280 wide it lands at x 1021.
			int num = Screen.width - 180 - 79;
			this.ShowCursorPic(num, 200, "tut_right", cntutorialscript.eAnidirection.Right);
			return;
		}
		else if (this.pFlag[1] == 1 && this.IsInteractNpc(1007))
		{
			this.LockUI();
			this.VoiceOut("Computress_Tut44", TextManager.GetSceneText(2, 75), 5f);
			this.InitStep(2);
			this.SubText2(TextManager.GetStr("Select \"A Fusion Matter\" from mission menu."));
			// Integer math gives x = 3/4 width - 246 and y = height/2 + 91 - 35 - 30 - 67 =
			// height/2 - 41; at 1280x720 that is (714, 319).
			int num2 = Screen.width * 3 / 4 - 166 - 80;
			int num3 = Screen.height / 2 - 67;
			int num4 = num3;
			int num5 = 91;
			int num6 = num4 + num5;
			int num7 = 35;
			int num8 = num6 - num7;
			int num9 = 30;
			int y = num8 - num9;
			this.ShowCursorPic(num2, y, "tut_right", cntutorialscript.eAnidirection.Right);
			return;
		}
		else if (this.pFlag[1] == 2 && this.CheckEvent(28, 1))
		{
			this.UnlockUI();
			this.VoiceOut("Btrcup_Tut07", TextManager.GetSceneText(2, 76), 10f);
			this.InitStep(101);
			this.Delay(6.3f);
			return;
		}
		else if (this.pFlag[1] == 101 || (this.pFlag[1] == 102 && this.pFlag[6] > 25))
		{
			this.VoiceOut("Computress_Tut45", TextManager.GetSceneText(2, 77), 5f);
			this.InitStep(102);
			// x = 3/4 width - 20 + 166 and y = height/2 + 24; at 1280x720 the arrow points left
			// from (1106, 384).
			int num10 = Screen.width * 3 / 4 + 166;
			int num11 = 20;
			int num12 = num10 - num11;
			int num13 = Screen.height / 2 - 67;
			int num14 = num13;
			int num15 = 91;
			int num16 = num14 + num15;
			int num17 = 50;
			int y2 = num16 - num17;
			this.ShowCursorPic(num12, y2, "tut_Left", cntutorialscript.eAnidirection.Left);
			this.SubText2(TextManager.GetStr("Click the \"Close\" button."));
			this.TimerOn(6);
			return;
		}
		else if (this.pFlag[1] == 102 && !this.IsInteractNpc(1007))
		{
			this.InitStep(3);
			this.AddNpc(596f, 784f, -82f, 2694, 1009);
			this.AngleNpc(291, 1009);
			this.CurSceneNumber = cntutorialscript.eSceneNumber.Infection_Event_A;
			base.StartCoroutine("Infection_Event_A");
			return;
		}
		else if (this.pFlag[1] == 3)
		{
			this.VoiceOut("Computress_Tut46", TextManager.GetSceneText(2, 78), 10f);
			this.InitStep(4);
			int num18 = Screen.width - 180 - 79;
			this.ShowCursorPic(num18, 200, "tut_right", cntutorialscript.eAnidirection.Right);
			return;
		}
		else if ((this.pFlag[1] == 4 && this.CheckNpcDistance(1009, 20f)) || (this.pFlag[1] == 5 && this.pFlag[6] > 25))
		{
			this.VoiceOut("Computress_Tut47", TextManager.GetSceneText(2, 79), 5f);
			this.InitStep(5);
			this.SubText(TextManager.GetStr("Select the Dexbot attendant to use the warp gate."));
			this.GetNpc(1009);
			this.TimerOn(6);
			return;
		}
		else if ((this.pFlag[1] == 5 || this.pFlag[1] == 4) && this.IsInteractNpc(1009) || (this.pFlag[1] == 6 && this.pFlag[6] > 25))
		{
			this.InitStep(6);
			this.VoiceOff();
			// The cursor goes to x = 3/4 width - 201, y = height/2 - 37, the same spot used at 135
			// and 234.
			int num19 = Screen.width * 3 / 4 - 121 - 80;
			int num20 = Screen.height / 2 - 57;
			int num21 = num20 + 50;
			int num22 = 30;
			int y3 = num21 - num22;
			this.ShowCursorPic(num19, y3, "tut_right", cntutorialscript.eAnidirection.Right);
			this.TimerOn(6);
			this.SubText2(TextManager.GetStr("Click the \"Warp\" button to enter Fusion Buttercup's lair.") + " ");
			return;
		}
		else if (this.pFlag[1] == 6 && this.CheckEvent(33, 1))
		{
			// Event 33 only hides the cursor; control falls into the next chain, where event 32
			// may finish the warp.
			this.HidePic();
		}
		if (this.pFlag[1] == 6 && this.CheckEvent(32, 1))
		{
			// Three NPCs are placed near the portal and NPC 1005 is removed before Talk_Selnorix_1
			// starts.
			this.InitStep(8);
			this.AddNpc(595f, 745f, -92f, 2376, 1010);
			this.AddNpc(564.5f, 724f, -91f, 2377, 1011);
			this.AddNpc(564.31f, 724.16f, -91f, 2695, 1012);
			this.DeleteNpc(1005);
			base.StartCoroutine("Talk_Selnorix_1");
			return;
		}
		else if (this.pFlag[1] == 8 && this.CheckNpcDistance(1012, 15f) || (this.pFlag[1] == 200 && this.pFlag[6] > 25))
		{
			base.StopCoroutine("Talk_Selnorix_1");
			this.VoiceOut("Computress_Tut50", TextManager.GetSceneText(2, 81), 10f);
			this.InitStep(200);
			this.SubText(TextManager.GetStr("Select the tentacles to use the Fusion Portal."));
			this.GetNpc(1012);
			this.TimerOn(6);
			return;
		}
		else if ((this.pFlag[1] == 200 && this.IsInteractNpc(1012)) || (this.pFlag[1] == 201 && this.pFlag[6] > 25))
		{
			this.VoiceOut("Computress_Tut51", TextManager.GetSceneText(2, 82), 5f);
			this.InitStep(201);
			this.SubText2(TextManager.GetStr("Click the \"Warp\" button to enter Fusion Buttercup's lair."));
			int num25 = Screen.width * 3 / 4 - 121 - 80;
			int num26 = Screen.height / 2;
			int num27 = num26 - 57;
			int num28 = 50;
			int num29 = num27 + num28;
			int num30 = 30;
			int y4 = num29 - num30;
			this.ShowCursorPic(num25, y4, "tut_right", cntutorialscript.eAnidirection.Right);
			this.TimerOn(6);
			return;
		}
		else if (this.pFlag[1] == 201 && this.CheckEvent(33, 1))
		{
			this.HidePic();
		}
		if (this.pFlag[1] == 201 && this.CheckEvent(32, 1))
		{
			this.PlayAmbient("ButtercupLair_wAmbient_Loop");
			cnOwnAvatarStatus myOwnAvatarStatus = this.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
			myOwnAvatarStatus.bInsMap = true;
			myOwnAvatarStatus.iEp_ID = 0;
			this.InitStep(9);
			this.AddNpc(587f, 984f, -133f, 2378, 3001);
			this.AddNpc(587f, 984f, -133f, 2673, 3000);
			this.AngleNpc(262, 3000);
			base.StartCoroutine("Talk_Selnorix_2");
			// The waypoint repeats NPC 3000's AddNpc numbers with the second and third swapped
			// into Vector3 (x, y, z) order.
			Vector3 p = new Vector3(587f, -133f, 984f);
			this.SetWayPoint(p, true);
			return;
		}
		else if (this.pFlag[1] == 9 && this.IsInteractNpc(3000))
		{
			base.StopCoroutine("Talk_Selnorix_2");
			this.LockUI();
			this.VoiceOut("Computress_Tut53", TextManager.GetSceneText(2, 83), 3f);
			// Step 109 locks the UI again until event 28, mirroring steps 2 and 101.
			this.InitStep(109);
			this.SubText2(TextManager.GetStr("Select \"A Fusion Matter\" from mission menu."));
			int num31 = Screen.width * 3 / 4 - 166 - 80;
			int num32 = Screen.height / 2 - 67;
			int num33 = num32;
			int num34 = 91;
			int num35 = num33 + num34;
			int num36 = 35;
			int num37 = num35 - num36;
			int num38 = 30;
			int y5 = num37 - num38;
			this.ShowCursorPic(num31, y5, "tut_right", cntutorialscript.eAnidirection.Right);
			return;
		}
		else if (this.pFlag[1] == 109 && this.CheckEvent(28, 1))
		{
			this.UnlockUI();
			this.ExitUI();
			this.InitStep(210);
			base.StartCoroutine("Infection_Event_B");
			this.CurSceneNumber = cntutorialscript.eSceneNumber.Infection_Event_B;
			return;
		}
		else if (this.pFlag[1] == 210)
		{
			this.InitStep(10);
		}
		if (this.pFlag[1] == 10 && this.CheckNpcDistance(4000, 20f))
		{
			this.InitStep(11);
			this.TimerOn(6);
			return;
		}
		else if (this.pFlag[1] == 11 && this.pFlag[6] > 1)
		{
			if (this.CheckNpcDistance(4000, 10f))
			{
				this.AnimationNpc("idle", 4000);
				this.AttackNpc(4000);
			}
			this.TimerOn(6);
		}
		// Any step of 10 or more accepts event 5, so the fight can end during step 10 or step 11.
		if (this.pFlag[1] >= 10 && this.CheckEvent(5, 1))
		{
			this.EndTask(2254);
			this.InitStep(13);
			this.AnimationNpc("stand1", 3000);
			base.StartCoroutine("Infection_Event_C");
			this.CurSceneNumber = cntutorialscript.eSceneNumber.Infection_Event_C;
			return;
		}
		else if (this.pFlag[1] == 13)
		{
			(this.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).iFusionMatter = 0;
			this.InitStep(15);
			base.StartCoroutine("Talk_Selnorix_3");
			return;
		}
		else if (this.pFlag[1] == 15 && this.IsInteractNpc(4001))
		{
			base.StopCoroutine("Talk_Selnorix_3");
			this.VoiceOff();
			this.InitStep(16);
			this.SubText2(TextManager.GetStr("Click the \"Warp\" button to exit the lair."));
			int num39 = Screen.width * 3 / 4 - 121 - 80;
			int num40 = Screen.height / 2 - 57;
			int num41 = num40 + 50;
			int num42 = 30;
			int y6 = num41 - num42;
			this.ShowCursorPic(num39, y6, "tut_right", cntutorialscript.eAnidirection.Right);
			return;
		}
		else if (this.pFlag[1] == 16 && this.CheckEvent(33, 1))
		{
			this.HidePic();
		}
		// Leaving the lair resets the step to 0, hands over to InitChapter(5) and destroys the
		// rumble loop if NanoPower_Event_A left one.
		if (this.pFlag[1] == 16 && this.CheckEvent(32, 1))
		{
			(this.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus).bInsMap = false;
			this.InitStep(0);
			this.InitChapter(5);
			if (this.LoopSnd_1)
			{
				UnityEngine.Object.Destroy(this.LoopSnd_1);
			}
		}
	}
	
	/// <summary>
	/// The scene opens faded to black with the avatar forced to stand. It frames NPC 5100, shakes
	/// the camera during the explosions, then returns to the player.
	/// </summary>
	private IEnumerator NanoPower_Event_A()
	{
		this.PlayBGM("SCAMPER_Sting", false);
		this.Push_HideHUD();
		this.VoiceOff();
		SoundUtil.SetPlayer(null);
		cntutorialscript.bEventScene = true;
		this.bFadeIn = true;
		this.fFadeAlpha = 1f;
		this.userani.AvatarStandForce();
		this.AddNpc(973f, 702f, -76f, 2968, 2);
		this.AngleNpc(88, 2);
		Transform npc = this.GetNpc(5100);
		this.AngleNpc(270, 5100);
		this.AnimationNpc("worry", 5100);
		this.GetNpc(5101);
		this.AnimationNpc("open", 5101);
		this.AngleNpc(104, 5101);
		this.LoopSnd_1 = this.LoopSound("RumbleQuake_LOOP");
		this.kCTargetPosition = this.myuser.transform.position + Vector3.up;
		this.PlayerCamera.pCustomControll = new cnPlayerCamera.CameraMovefunc(this.FromToCamera);
		this.kNewTargetPosition = npc.position + Vector3.up;
		// Euler(0,180,0) turns forward into (0,0,-1), so the camera starts at npc + up + (0,0,5).
		this.kNewStartPosition = npc.position + Vector3.up - Quaternion.Euler(0f, 180f, 0f) * Vector3.forward * 5f;
		this.TempPosition = this.PlayerCamera.transform.position;
		this.bForawrd = true;
		this.myuser.SendMessage("TutorialSceneAngle", npc.position);
		yield return new WaitForSeconds(0.5f);
		this.CinematicScreenFalg = true;
		// Ten steps of i/9 run both alphas exactly from 0 to 1, or 1 to 0, over about one second.
		for (int i = 0; i < 10; i++)
		{
			this.fFadeAlpha = 1f - (float)i / 9f;
			this.fScreenAlpha = (float)i / 9f;
			yield return new WaitForSeconds(0.1f);
		}
		this.bFadeIn = false;
		yield return new WaitForSeconds(1.5f);
		this.kNewStartPosition = new Vector3(907f, 18f, 690f);
		this.kNewTargetPosition = new Vector3(1024f, -50f, 720f);
		yield return new WaitForSeconds(1f);
		this.AngleNpc(270, 5100);
		this.AnimationNpc("fall", 2);
		this.UISFXOut("Explosion_01");
		this.TempPosition = this.PlayerCamera.transform.position;
		this.kNewStartPosition = this.TempPosition;
		this.kNewTargetPosition = this.kCTargetPosition;
		// The shake is applied to these fixed copies, so offsets do not build up from frame to
		// frame.
		Vector3 TempStartPosition = this.kNewStartPosition;
		Vector3 TempTargetPosition = this.kNewTargetPosition;
		this.bForawrd = false;
		// Each of the 150 waits lasts at least a frame, so the shake's length depends on frame
		// rate; at 60 fps it lasts about 2.5 seconds. An explosion sounds every 30 iterations.
		for (int i = 0; i < 150; i++)
		{
			Vector3 startBase = TempStartPosition;
			Vector3 startShake = new Vector3(Mathf.Sin(Time.time * 18f), Mathf.Cos(Time.time * 9f), Mathf.Sin(Time.time * 9f) + Mathf.Cos(Time.time * 6f));
			this.kNewStartPosition = startBase + 0.2f * startShake;
			Vector3 targetBase = TempTargetPosition;
			Vector3 targetShake = new Vector3(Mathf.Sin(Time.time * 20f), Mathf.Cos(Time.time * 6f), Mathf.Sin(Time.time * 6f) + Mathf.Cos(Time.time * 12f));
			this.kNewTargetPosition = targetBase + 0.2f * targetShake;
			if (i == 30)
			{
				this.UISFXOut("Explosion_02");
			}
			if (i == 60)
			{
				this.UISFXOut("Explosion_03");
			}
			if (i == 90)
			{
				this.UISFXOut("Explosion_04");
			}
			if (i == 120)
			{
				this.UISFXOut("Explosion_01");
			}
			yield return new WaitForSeconds(0.01f);
		}
		this.UISFXOut("Explosion_04");
		this.bForawrd = true;
		this.UISFXOut("Explosion_03");
		this.kNewTargetPosition = npc.position + Vector3.up;
		this.kNewStartPosition = this.kNewTargetPosition - Quaternion.Euler(0f, 180f, 0f) * Vector3.forward * 5f + Vector3.up * 8f;
		yield return new WaitForSeconds(2f);
		this.kNewStartPosition = this.kNewTargetPosition - Quaternion.Euler(0f, 180f, 0f) * Vector3.forward * 5f;
		yield return new WaitForSeconds(1f);
		this.AngleNpc(180, 5100);
		this.AnimationNpc("worry", 5100);
		this.VoiceOut("NumTwo_tut05", TextManager.GetSceneText(2, 84), 4f);
		yield return new WaitForSeconds(1f);
		this.AnimationNpc("call", 5100);
		yield return new WaitForSeconds(3f);
		this.AnimationNpc("worry", 5100);
		this.kNewTargetPosition = this.myuser.transform.position + Vector3.up;
		this.kNewStartPosition = this.kNewTargetPosition - Quaternion.Euler(0f, 180f, 0f) * Vector3.forward * 4f;
		yield return new WaitForSeconds(1f);
		// The rumble loop stops before the fade-out so it does not outlast the scene.
		if (this.LoopSnd_1)
		{
			UnityEngine.Object.Destroy(this.LoopSnd_1);
		}
		for (int i = 0; i < 10; i++)
		{
			this.fScreenAlpha = 1f - (float)i / 9f;
			yield return new WaitForSeconds(0.1f);
		}
		this.DeleteNpc(2);
		// Camera control, cinematic bars, HUD, sound listener and bEventScene are restored in the
		// reverse of their setup.
		this.PlayerCamera.pCustomControll = null;
		this.PlayerCamera.LookAtPosition(new Vector3(907f, 10f, 699f));
		this.CinematicScreenFalg = false;
		this.Pop_ShowHUD();
		SoundUtil.SetPlayer(this.myuser.transform);
		cntutorialscript.bEventScene = false;
		this.userani.AvatarStandForce();
		yield break;
	}
	
	/// <summary>
	/// The player is teleported in front of NPC 5000, which is newly spawned, and watches it play
	/// skill0 between a fade-in and a fade-out.
	/// </summary>
	private IEnumerator NanoPower_Event_A2()
	{
		this.PlayBGM("TechWing_sting", false);
		this.Push_HideHUD();
		this.VoiceOff();
		SoundUtil.SetPlayer(null);
		cntutorialscript.bEventScene = true;
		this.myuser.transform.position = new Vector3(907f, 11f, 713f);
		cnPlayerCamera MyPlayerCamera = Cached.MainCamera.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
		MyPlayerCamera.HideOwnTarget();
		this.kCTargetPosition = new Vector3(907f, 12f, 710f);
		this.PlayerCamera.pCustomControll = new cnPlayerCamera.CameraMovefunc(this.FromToCamera);
		this.kNewTargetPosition = this.kCTargetPosition;
		// The start sits 2.5 units along +z from the target, using the same rotation as at 280.
		this.kNewStartPosition = this.kNewTargetPosition - Quaternion.Euler(0f, 180f, 0f) * Vector3.forward * 2.5f;
		this.TempPosition = this.kNewStartPosition;
		Transform npc = this.AddNpc(907f, 710f, 17f, 2677, 5000);
		this.AngleNpc(183, 5000);
		this.bForawrd = true;
		this.CinematicScreenFalg = true;
		for (int i = 0; i < 10; i++)
		{
			this.fScreenAlpha = (float)i / 9f;
			yield return new WaitForSeconds(0.1f);
		}
		// After the fade-in, the target rises from y 12 to 14 to tilt the view up toward the NPC.
		this.kNewTargetPosition = new Vector3(907f, 14f, 710f);
		this.myuser.SendMessage("TutorialSceneAngle", npc.position);
		yield return new WaitForSeconds(2f);
		this.AnimationNpcOnce("skill0", 5000);
		yield return new WaitForSeconds(1f);
		this.AnimationNpcOnce("idle", 5000);
		for (int i = 0; i < 10; i++)
		{
			this.fScreenAlpha = 1f - (float)i / 9f;
			yield return new WaitForSeconds(0.1f);
		}
		this.PlayerCamera.pCustomControll = null;
		this.PlayerCamera.LookAtPosition(new Vector3(907f, 10f, 699f));
		this.CinematicScreenFalg = false;
		this.Pop_ShowHUD();
		SoundUtil.SetPlayer(this.myuser.transform);
		cntutorialscript.bEventScene = false;
		MyPlayerCamera.ShowOwnTarget();
		yield break;
	}
}
