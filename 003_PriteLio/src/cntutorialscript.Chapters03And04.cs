/*
 * Scripted tutorial content for chapters 3 and 4 of a partial MonoBehaviour. Chapter_03 and
 * Chapter_04 check state each time they are called: they branch on pFlag[1], show prompts, and
 * start cinematic coroutines by name. The coroutines script NPCs, voice lines and effects, and
 * write camera fields (kNewStartPosition, kNewTargetPosition, kCTargetRotation) that the assigned
 * PlayerCamera.pCustomControll callback reads. Each cinematic sets bEventScene and pushes a hidden
 * HUD at its start, then pops the HUD, clears the custom camera and resets bEventScene at its end,
 * so these pairs must stay balanced when steps are edited.
 */
using UnityEngine;
using System.Collections.Generic;



public partial class  cntutorialscript : MonoBehaviour
{
/// <summary>
/// Cutscene started from Chapter_03 at step 5. It runs as one timed sequence, and its two
/// Push_HideHUD calls are each matched by a Pop_ShowHUD (at 112 and 215). Sound is detached from
/// the player at the start and reattached to myuser at the end.
/// </summary>
System.Collections.IEnumerator BasicCombatEvent_B()
{
	SoundUtil.SetPlayer (null);
	Push_HideHUD();
	VoiceOff();
	bEventScene = true;
	// The avatar is forced to stand both here and at the end, so no movement state carries into or
	// out of the scene.
	userani.AvatarStandForce();
	Transform tr = GetNpc( 1004 );
	PlayerCamera.pCustomControll = EventCameraControll;
	kCTargetPosition = tr.position + Vector3.up;
	kCTargetRotation = Quaternion.Euler(10.0f, 90.0f, 0.0f);
	fCameraDist = 5.0f;
	bForawrd = true;
	CinematicScreenFalg = true;
	// Fade-in over ten steps: fScreenAlpha goes 0, 0.111, …, 1.0, with 0.1 s between steps, so
	// about one second in total.
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}
	
	Transform tr2 = GetNpc( 101 );
	Transform tr3 = GetNpc( 100 );
	
	AnimationNpc( "kick", 101 );

	yield return new WaitForSeconds(0.8f);
	
	AnimationNpc( "death", 1004 );
	
	yield return new WaitForSeconds(0.5f);
	
	AnimationNpc( "stand1", 100 );
	AnimationNpc( "ready", 101 );
	
	yield return new WaitForSeconds(1.0f);
	
	VoiceOut( "Ben_Tut03" , TextManager.GetSceneText( 2, 18 ), 3.0f );
	AnimationNpc( "wipe", 101 );
	
	// The player is placed at a fixed spot so the following NPC moves and warps line up with it.
	myuser.transform.position = new Vector3( 566, -101, 665 );
	myuser.SendMessage( "TutorialSceneAngle", 50f );
	yield return new WaitForSeconds(1.5f);
	
	AnimationNpc( "stand2", 101 );
	yield return new WaitForSeconds(1.0f);
	
	// Both NPCs run to points about one unit from the player's new position.
	MoveNpc( new Vector3( 567, -101, 664 ), 600, 101 );	
	MoveNpc( new Vector3( 565, -101, 666 ), 600, 100 );
	
	AnimationNpc( "run", 101 );
	AnimationNpc( "run", 100 );
	
	// The effect is spawned at tr's position before "Dead" is sent, while the transform is still
	// valid. NPC 1004 itself is only removed later, at 105.
	AddEffect( tr.position, 372, 2.0f );
	tr.SendMessage( "Dead", tr );
	yield return new WaitForSeconds(0.5f);
	
	
	// Two bullets, types 76 and 77, fly from the dying NPC to the player; both use priority 0 and
	// m_bOniFlag set.
	BulletContainer bcont = (BulletContainer)GlobalManager.GetManager( 8 ).GetComponent( typeof( BulletContainer ) );
	BulletGenData gdt = new BulletGenData();
	gdt.iBulletType = 76;
	gdt.pSrcObject = tr;
	gdt.pDstObject = myuser.transform;
	gdt.m_bOniFlag = true;
	gdt.m_iPriority = 0;
	bcont.AddBullet( gdt );
	
	BulletGenData gdt2 = new BulletGenData();
	gdt2.iBulletType = 77;
	gdt2.pSrcObject = tr;
	gdt2.pDstObject = myuser.transform;
	gdt2.m_bOniFlag = true;
	gdt2.m_iPriority = 0;
	bcont.AddBullet( gdt2 );
	
	yield return new WaitForSeconds(0.5f);
	
	// The NPCs warp to one unit ahead of the player, offset ±0.5 on x and z, so they end up
	// flanking the player.
	WarpNpc( new Vector3( 566.5f, -101, 664.5f ) + myuser.transform.forward * 1, 101 );
	WarpNpc( new Vector3( 565.5f, -101, 665.5f ) + myuser.transform.forward * 1, 100 );
	
	AnimationNpc( "stand1", 101 );
	AnimationNpc( "stand1", 100 );
	
	tr3.SendMessage( "SetAngle", myuser.transform );
	tr2.SendMessage( "SetAngle", myuser.transform );
	PlayerCamera.pCustomControll = FromToCamera;
	bForawrd = true;
	
	
	// Sets up the FromToCamera move. The start point is 4 units behind the target along the
	// rotation's forward vector (pitch 10°, yaw 45°), looking at the player's head height.
	TempPosition = PlayerCamera.transform.position;
	kNewTargetPosition = myuser.transform.position + Vector3.up;
	kCTargetRotation = Quaternion.Euler(10.0f, 45f + 0.0f, 0.0f);
	kNewStartPosition = kNewTargetPosition - ( kCTargetRotation * Vector3.forward * 4.0f );
	
	yield return new WaitForSeconds(2.0f);
	
	ClearEffect();
	DeleteNpc( 1004 );
	VoiceOut( "Ben_Tut04" , TextManager.GetSceneText( 2, 19 ), 7.0f );
	AnimationNpc( "talk", 101 );
	tr2.SendMessage( "SetAngle", myuser.transform );
	
	// The voice line lasts 7 s, and the scene waits 6.1 s before the talk animation ends.
	yield return new WaitForSeconds(6.1f);
	AnimationNpc( "stand1", 101 );
	Pop_ShowHUD();
	
	
	// Fade-out is the mirror of the fade-in: alpha goes 1.0 down to 0 over about one second.
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = 1 - i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}
	CinematicScreenFalg = false;
	ShowCursorPic( Screen.width - 120 , 50 , "tut_right" , eAnidirection.Right );	
	VoiceOut( "Computress_Tut16" , TextManager.GetSceneText( 2, 20 ), 14.0f );
	
	// Waits 13.2 s of the 14 s voice line before hiding the cursor picture and fading back into
	// the cinematic.
	yield return new WaitForSeconds(13.2f);
	

	HidePic();
	Push_HideHUD();
	CinematicScreenFalg = true;
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}
	VoiceOut( "Computress_Tut17" , TextManager.GetSceneText( 2, 21 ), 3.0f );
	
	yield return new WaitForSeconds(2.5f);

	PlayBGM( "Cyberus_Sting" , false );
	VoiceOut( "Ben_Tut05", TextManager.GetSceneText( 2, 22 ), 2.0f );
	
	AngleNpc( -10, 100 );
	AngleNpc( -10, 101 );
	
	myuser.SendMessage( "TutorialSceneAngle", 170f );
	
	AnimationNpc( "ready", 100 );
	AnimationNpc( "ready", 101 );
	
	yield return new WaitForSeconds(0.5f);
	// A second monster, NPC 1005, is spawned. Its yaw of 197° (180+17) turns it roughly back
	// toward the player.
	AddNpc( 567, 658, -97 , 2675 , 1005 );
	AnimationNpc( "stand2", 1005 );
	AngleNpc( 180+17, 1005 );
	kNewTargetPosition = new Vector3( 567, -100 , 658 );
	
	yield return new WaitForSeconds(0.5f);
	// The camera target is the landing point. The start is 5 units back along yaw 210°.
	kCTargetRotation = Quaternion.Euler(0, 180 + 30 , 0);
	kNewStartPosition = kNewTargetPosition - ( kCTargetRotation * Vector3.forward * 5 );
		
	yield return new WaitForSeconds(0.5f);
	SFXOut( new Vector3( 567, -102, 658 ), "Cyberus_Landing" );
	
	TempPosition = PlayerCamera.transform.position;
	kNewStartPosition = TempPosition;
	kNewTargetPosition = kCTargetPosition;
	
	Vector3 kTempNewStartPosition = kNewStartPosition;
	Vector3 kTempNewTargetPosition = kNewTargetPosition;
	// bForawrd is cleared only for the shake and set back to true at 179.
	bForawrd = false;
	// Each of the 100 passes jitters the start and target by at most 0.1 on x and y and 0.2 on z
	// (z sums two terms). Each wait lasts at least one frame, so the shake's length depends on
	// frame rate: about 1.7 s at 60 fps.
	for ( int i=0; i<100; ++i )
	{
		kNewStartPosition = kTempNewStartPosition + 0.1f*new Vector3( Mathf.Sin(Time.time * 18.0f),Mathf.Cos(Time.time * 9.0f),Mathf.Sin(Time.time * 9.0f)+Mathf.Cos(Time.time * 6.0f));
		kNewTargetPosition = kTempNewTargetPosition + 0.1f*new Vector3(Mathf.Sin(Time.time * 20.0f),Mathf.Cos(Time.time * 6.0f),Mathf.Sin(Time.time * 6.0f)+Mathf.Cos(Time.time * 12.0f));
		yield return new WaitForSeconds(0.01f);
	}
	kNewTargetPosition = myuser.transform.position + Vector3.up;
	kCTargetRotation = Quaternion.Euler(10.0f, 180.0f, 0.0f);
	kNewStartPosition = kNewTargetPosition - ( kCTargetRotation * Vector3.forward * 6.0f );
	bForawrd = true;
	AnimationNpc( "idle", 1005 );
	
	VoiceOut( "Ben_Tut06", TextManager.GetSceneText( 2, 23 ), 3.0f );
	
	yield return new WaitForSeconds(1f);

	MoveNpc( new Vector3( 569.3f, -100, 659.1f), 600, 101 );	
	MoveNpc( new Vector3( 564.4f, -101, 662.3f), 600, 100 );
	
	AnimationNpc( "run", 101 );
	AnimationNpc( "run", 100 );
	
	yield return new WaitForSeconds(1.0f);
	// ForceStop ends each NPC's MoveNpc run early, so the melee animations play where the NPC has
	// got to after the wait.
	tr3.SendMessage( "ForceStop" );
	AnimationNpc( "melee1", 100 );
	AngleNpc( -10, 100 );
	
	yield return new WaitForSeconds(0.5f);
	tr2.SendMessage( "ForceStop" );
	AngleNpc( 60, 101 );
	AnimationNpc( "melee1event", 101 );
	
	yield return new WaitForSeconds(1.0f);
	AngleNpc( 60, 101 );
	
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = 1 - i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}
	
	PlayerCamera.pCustomControll = null;
	PlayerCamera.LookAtPosition( kNewTargetPosition );
	
	CinematicScreenFalg = false;
	Pop_ShowHUD();
	SoundUtil.SetPlayer (myuser.transform);
	bEventScene = false;
	userani.AvatarStandForce();
}


/// <summary>
/// Closing cutscene for chapter 3, started at step 8. It loads eight pan textures for the pan
/// scene, TutorialPan_01 to TutorialPan_08, and releases them at the end. It finishes by calling
/// InitStep(0) and InitChapter(2).
/// </summary>
System.Collections.IEnumerator BasicCombatEvent_C()
{
	for( int i = 0; i < 8; ++i )
	{
		PanTexture[i] = (Texture)AssetLoader.Load("TutorialAssets/TutorialPan_0" + ( i + 1 ) + ".png", typeof( Texture ) , true , false , true );
	}
	
	Push_HideHUD();
	VoiceOff();
	bEventScene = true;
	userani.AvatarStandForce();
	Transform tr = GetNpc( 1005 );
	Transform tr2 = GetNpc( 101 );
	Transform tr3 = GetNpc( 100 );
	PlayerCamera.pCustomControll = FromToCamera;
	// Target point is midway between the monster and NPC 101, lifted one unit. The start is 3
	// units behind it, facing yaw 180°.
	kCTargetPosition = (tr.position + tr2.position)*0.5f + Vector3.up;
	kCTargetRotation = Quaternion.Euler(0.0f, 0.0f + 180, 0.0f);
	fCameraDist = 5.0f;
	bForawrd = true;
	TempPosition = PlayerCamera.transform.position;
	kNewTargetPosition = (tr.position + tr2.position)*0.5f + Vector3.up;
	kNewStartPosition = kNewTargetPosition - ( kCTargetRotation * Vector3.forward * 3.0f );
	
	Vector3 temppos = new Vector3( 566, -101, 665 );
	MoveNpc( temppos, 300, 100 );
	AnimationNpc( "run", 100 );

	CinematicScreenFalg = true;
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}
	// The player is moved to temppos only once the screen is fully faded in.
	myuser.transform.position = temppos;
	AnimationNpc( "cheer", 101 );
	VoiceOut( "Ben_Tut08", TextManager.GetSceneText( 2, 24 ), 2.0f );
	// Unlike in BasicCombatEvent_B, TutorialSceneAngle gets a position here: one unit along −z
	// from temppos.
	myuser.SendMessage( "TutorialSceneAngle", temppos + new Vector3( 0 , 0 , -1 ) );
	
	yield return new WaitForSeconds(2.0f);
	MoveNpc( temppos, 300, 101 );
	AnimationNpc( "run", 101 );

	yield return new WaitForSeconds(1.0f);
	
	// The y offset of −1 drops the warp points one unit below temppos, and the ±0.5 offsets place
	// the NPCs on opposite sides in front of the player.
	WarpNpc( temppos + new Vector3( 0.5f, -1 , -0.5f ) + myuser.transform.forward * 1, 101 );
	WarpNpc( temppos + new Vector3( -0.5f, -1 , 0.5f ) + myuser.transform.forward * 1, 100 );
	
	tr2.SendMessage( "SetAngle", myuser.transform );
	tr3.SendMessage( "SetAngle", myuser.transform );
	
	AnimationNpc( "stand1", 100 );
	AnimationNpc( "stand1", 101 );
	
	yield return new WaitForSeconds(1.0f);
	PlayerCamera.pCustomControll = FromToCamera;
	// The camera is rebuilt from the player's current yaw only, ignoring pitch and roll, and sits
	// 3 units behind the head. TempPosition is set to the same start point.
	kCTargetRotation = Quaternion.Euler( 0 , myuser.transform.rotation.eulerAngles.y , 0 );
	kNewTargetPosition = myuser.transform.position +Vector3.up;
	kCTargetPosition = kNewTargetPosition;
	kNewStartPosition = kNewTargetPosition - ( kCTargetRotation * Vector3.forward * 3.0f );
	
	TempPosition = kNewStartPosition;
	DeleteNpc( 1005 );
	VoiceOut( "NumFive_TutIKnowYou", TextManager.GetSceneText( 2, 25 ), 10.0f );
	AnimationNpc( "talk", 100 );
	
	yield return new WaitForSeconds(3.0f);
	AnimationNpc( "event1", 100 );
	
	yield return new WaitForSeconds(3.0f);
	AnimationNpc( "talk", 100 );
	
	yield return new WaitForSeconds(3.5f);
	AnimationNpc( "point", 100 );
	VoiceOut( "NumFive_TutFuseExpl", TextManager.GetSceneText( 2, 26 ), 12.0f );
	yield return new WaitForSeconds(1.0f);
	PlayBGM ("PlanetFusion_Sting" , false );
	Vector3 relacepos = myuser.transform.position;
	// The target moves to (0.3, 0.7, 1)·15 from the player, a point about 18.6 units away, so the
	// camera swings up and away during the fusion explanation.
	kNewTargetPosition = relacepos + new Vector3( 0.3f , 0.7f , 1 ) * 15.0f;
	
	yield return new WaitForSeconds(2.0f);
	bPanScene = true;
	fPanStartTime = Time.time;
	yield return new WaitForSeconds(8.0f);
	kNewTargetPosition = myuser.transform.position + Vector3.up;
	AnimationNpc( "stand1", 100 );
	AnimationNpc( "stand1", 101 );
	VoiceOut( "Ben_Tut09", TextManager.GetSceneText( 2, 27 ), 13.0f );
	
	yield return new WaitForSeconds(13.5f);
	bPanScene = false;
	AnimationNpc( "event2", 100 );
	AnimationNpc( "talk", 101 );
	VoiceOut( "Ben_Tut10", TextManager.GetSceneText( 2, 28 ), 4.0f );
	yield return new WaitForSeconds(4.0f);
	// New run target: forward·10 − right·40 from temppos. Since forward and right are
	// perpendicular unit axes, this point is about 41 units away, off to the player's left.
	temppos = temppos + ( myuser.transform.forward * 0.5f + myuser.transform.right * -2) * 20.0f;
	MoveNpc( temppos, 500, 100 );	
	MoveNpc( temppos, 500, 101 );	
	AnimationNpc( "run", 100 );
	AnimationNpc( "run", 101 );
	
	
	yield return new WaitForSeconds(1.0f);
	for( int i = 0; i < 10; ++i )
	{
		fScreenAlpha = 1 - i / 9.0f;
		yield return new WaitForSeconds(0.1f);
	}

	DeleteNpc( 100 );
	DeleteNpc( 101 );
	PlayerCamera.pCustomControll = null;
	CinematicScreenFalg = false;
	Pop_ShowHUD();
	
	// The step is reset before the chapter number is set, and the textures are dropped only after
	// the scene state is restored.
	InitStep( 0 );
	InitChapter( 2 );
	bEventScene = false;
	userani.AvatarStandForce();
	for( int i = 0; i < 8; ++i )
	{
		PanTexture[i] = null;
	}
}

/// <summary>
/// Each call runs only the first branch whose pFlag[1] test holds. The else block covers steps of 6
/// and up, and there the attack reminder can run together with one of the step 6 or 7 checks.
/// </summary>
void Chapter_03()
{
	if( pFlag[1] == 0 )
	{
		InitStep(1);
		// Starting the coroutine by string name means it can be stopped by the same name.
		StartCoroutine( "BasicCombatEvent_A" );
		CurSceneNumber = eSceneNumber.BasicCombatEvent_A;
	}
	else if( pFlag[1] == 1 || ( pFlag[1] == 2 && pFlag[6] > 10 ) )
	{
		LockInput( 5 , false );
		LockInput( 17, false );
		VoiceOut( "Computress_Tut13" , TextManager.GetSceneText( 2, 29 ), 10.0f );
		InitStep(2);
		ShowPic( 80 , Screen.height - 150 - 200 , "tut_mouse" );
		SubText(TextManager.GetStr("Use your mouse to target a monster.") );	
		TimerOn(6);		
	}
	else if( pFlag[1] == 2 && CheckUI( 8 ) )
	{
		VoiceOut( "Computress_Tut14" , TextManager.GetSceneText( 2, 30 ), 10.0f );
		InitStep(3);
		SubText(TextManager.GetStr("Click the Left Mouse button to attack. Hold the button down for continuous fire.") );
		ShowPic( 80 , Screen.height - 150 - 200 , "tut_lmouse" );		
	}
	else if( pFlag[1] == 3 && !CheckEvent( 6 , 0 ) )
	{
		VoiceOut( "Computress_Tut15" , TextManager.GetSceneText( 2, 32 ), 10.0f );
		InitStep(4);
		ShowCursorPic( Screen.width / 2 - 35 , 40 , "tut_up" , eAnidirection.Up );
		SubText(TextManager.GetStr("Click the Left Mouse button to attack. Hold the button down for continuous fire.") );
	}
	else if( pFlag[1] == 4 && CheckEvent( 5 , 3 ) )
	{
		DeleteNpc( 1001 );
		DeleteNpc( 1002 );
		DeleteNpc( 1003 );
		InitStep(5);
		StartCoroutine( "BasicCombatEvent_B" );
		CurSceneNumber = eSceneNumber.BasicCombatEvent_B;
	}
	else if( pFlag[1] == 5 )
	{
		InitStep(6);
		SubText(TextManager.GetStr("Defeat the monster.") );
		TimerOn(6);
	}
	else
	{
		if( pFlag[1] >= 6 && pFlag[6] > 1 )
		{
			AttackNpc( 1005 );
			TimerOn(6);
		}
		if( pFlag[1] == 6  && CheckEvent( 7 , 1 ) )
		{
			VoiceOut( "Computress_Tut18" , TextManager.GetSceneText( 2, 33 ), 10.0f );
			ClearSubText();
			HidePic();
			// pFlag[1] is set directly to 7 here, with no InitStep call, so step 7 keeps the
			// current timers and prompts apart from those changed below.
			pFlag[1] = 7;
			SubText(TextManager.GetStr("Defeat the monster.") );	
			ShowCursorPic( 150 , 40 , "tut_up" , eAnidirection.Up );
		}
		else if( pFlag[1] == 7 && CheckEvent( 5 , 1 ) )
		{
			InitStep(8);
			// Dome is destroyed only if it exists, before the closing cutscene starts.
			if( Dome )
			{
				Destroy( Dome );
			}
			
			StartCoroutine( "BasicCombatEvent_C" );
			CurSceneNumber = eSceneNumber.BasicCombatEvent_C;
		}
	}
}

/// <summary>
/// Introduces the minimap and waypoint. bMyPointEvent and then bWayPointEvent are each set for
/// about three seconds. After that the coroutine repeats the reminder voice line and subtitle every
/// 25 s and never ends by itself; Chapter_04 stops it by name.
/// </summary>
System.Collections.IEnumerator MinimapEvent()
{
	EffectController.PreloadEffect( 668 );
	priteLioNanocom.SendMessageBox( gameObject, 2671, "I need some help with a sooper important mission! Report to me right away!" , 9  );
	VoiceOut( "NumTwo_Tut01" );
	Transform tr = AddNpc( 651, 739, -82 , 2671 , 1005 );
	yield return new WaitForSeconds(1.0f);
	// The spawn effect is placed one unit below the NPC's transform.
	AddEffect( tr.position - Vector3.up , 668 , 1.0f );
	AngleNpc( 68 , 1005 );
	AnimationNpc( "think", 1005 );
	yield return new WaitForSeconds(3.0f);
	ShowCursorPic( Screen.width - 280 , 50 , "tut_right" , eAnidirection.Right );
	VoiceOut( "Computress_Tut19", TextManager.GetSceneText( 2, 34 ), 5.0f );	
	yield return new WaitForSeconds(6.0f);
	bMyPointEvent = true;
	HidePic();
	ShowCursorPic( Screen.width - 200 , 50 , "tut_right" , eAnidirection.Right );
	VoiceOut( "Computress_Tut20", TextManager.GetSceneText( 2, 35 ), 3.0f );	
	
	yield return new WaitForSeconds(3.0f);
	bMyPointEvent = false;
	bWayPointEvent = true;
	HidePic();
	ShowCursorPic( Screen.width - 140 , 0 , "tut_right" , eAnidirection.Right );
	VoiceOut( "Computress_Tut21", TextManager.GetSceneText( 2, 36 ), 3.0f );	
	SetWayPoint( tr.position , true);
	yield return new WaitForSeconds(3.0f);	
	bWayPointEvent = false;
	while( true )
	{
		VoiceOut( "Computress_Tut22" , TextManager.GetSceneText( 2, 37 ), 10.0f );
		HidePic();
		SubText(TextManager.GetStr("Go to Numbuh Two.") );
		yield return new WaitForSeconds(25.0f);		
	}
}

/// <summary>
/// Step 5 waits for the player to come near NPC 1005. Step 6 waits for a closer approach and then
/// moves on to chapter 3.
/// </summary>
void Chapter_04()
{
	if(  pFlag[1] == 0 )
	{
		InitStep(5);
		StartCoroutine( "MinimapEvent" );		
	}
	else if( ( pFlag[1] == 5 && CheckNpcDistance( 1005 , 50.0f ) ) || ( pFlag[1] == 6 && pFlag[6] > 25 ) )
	{
		// The looping coroutine is stopped first. Both event flags are cleared because the stop
		// can land inside either three-second window and leave a flag set.
		StopCoroutine( "MinimapEvent" );
		Transform tr = GetNpc( 1005 );
		SetWayPoint( tr.position , true );
		bMyPointEvent = false;
		bWayPointEvent = false;
		VoiceOut( "Computress_Tut23", TextManager.GetSceneText( 2, 38 ), 5.0f );	
		InitStep( 6 );
		SubText(TextManager.GetStr("Go to Numbuh Two.") );
		TimerOn( 6 );
		LockInput( 5 , true );
	}
	else if( pFlag[1] == 6 && CheckNpcDistance( 1005 , 25.0f ) )
	{
		InitStep( 0 );
		InitChapter( 3 );
		LockInput( 5 , true );
		SubText(TextManager.GetStr("Go to Numbuh Two.") );
	}
}

/// <summary>
/// Points the cursor at the dialogue, then at the mission menu entry and clears the waypoint. The
/// coroutine ends after its last step.
/// </summary>
System.Collections.IEnumerator TalkNumTwo_1()
{
	VoiceOut( "Computress_Tut25", TextManager.GetSceneText( 2, 39 ), 10.0f );		
	int sx = Screen.width / 2 - 100;
	int sy = Screen.height / 4;
	ShowCursorPic( sx , sy , "tut_right" , eAnidirection.Right );
	yield return new WaitForSeconds(4.5f);
	VoiceOut( "Computress_Tut26", TextManager.GetSceneText( 2, 40 ), 10.0f );
	ClearEffect();
	SetWayPoint( Vector3.zero , false );
	SubText2(TextManager.GetStr("Select \"Transmitter Critters\" from mission menu.") );
	// Integer screen math: on a 1024×768 screen, sx = 768 − 246 = 522 and sy = 384 − 41 = 343,
	// because the offsets −67+91−35−30 sum to −41.
	sx = Screen.width * 3 / 4 - 166 - 80;
	sy = Screen.height / 2 - 67 + 91 - 35 - 30 ;
	HidePic();
	ShowCursorPic( sx , sy , "tut_right" , eAnidirection.Right );
}

/// <summary>
/// Same cursor placement as TalkNumTwo_1 but with a different voice line. It keeps the current
/// waypoint and effects.
/// </summary>
System.Collections.IEnumerator TalkNumTwo_2()
{
	VoiceOut( "Computress_Tut38", TextManager.GetSceneText( 2, 41 ), 10.0f );
	int sx = Screen.width / 2 - 100;
	int sy = Screen.height / 4;
	ShowCursorPic( sx , sy , "tut_right" , eAnidirection.Right );
	yield return new WaitForSeconds(4.5f);	
	HidePic();
	SubText2(TextManager.GetStr("Select \"Transmitter Critters\" from mission menu.") );	
	sx = Screen.width * 3 / 4 - 166 - 80;
	sy = Screen.height / 2 - 67 + 91 - 35 - 30 ;
	ShowCursorPic( sx , sy , "tut_right" , eAnidirection.Right );
}

/// <summary>
/// After about 27 s of the two voice lines, the player's iFusionMatter is set to 0 before the
/// prompt to talk to Buttercup is shown.
/// </summary>
System.Collections.IEnumerator TalkBCup_1()
{
	VoiceOut( "Btrcup_Tut03", TextManager.GetSceneText( 2, 43 ), 3.0f );
	yield return new WaitForSeconds(5.0f);
	VoiceOut( "Computress_Tut41" , TextManager.GetSceneText( 2, 44 ), 10.0f );
	ShowCursorPic( Screen.width - 280 , 50 , "tut_right" , eAnidirection.Right );	
	yield return new WaitForSeconds(22.0f);	
	( myuser.GetComponent( typeof( cnOwnAvatarStatus ) ) as cnOwnAvatarStatus ).iFusionMatter = 0 ;
	HidePic();
	ShowCursorPic( Screen.width - 180 - 79 , 200 , "tut_right" , eAnidirection.Right );	
	SubText(TextManager.GetStr("Talk to Buttercup.") );	
}
}
