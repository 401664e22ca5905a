/*
 * Draws the tutorial's on-screen layer each frame and supplies the helper commands its steps call
 * to drive it. The commands change shared state: the TextureList and StringList entries, the
 * subtitle and voice-over strings, the fade and letterbox values, timers and flags. OnGUI then
 * reads that state to draw pictures, text, letterbox bars, a panning strip and subtitles. Other
 * helpers test progress (position, distance, NPC state, event flags), spawn, move and animate NPCs
 * through CnEvent messages, play tutorial sounds, and save and restore HUD visibility. Several
 * commands swap y and z or scale by 100 when moving between scene and NPC-message coordinates.
 */
using UnityEngine;
using System;

public partial class cntutorialscript : MonoBehaviour
{
	public void OnGUI()
	{
		// Nothing is drawn while the tutorial is inactive. Every draw group below sits between an
		// ApplyUIScale call and a ResetUIScale call, so each group gets its own anchor.
		if (bTutorial == false)
			return;
		GUI.depth = 5;
		GUI.skin = pTextSkin;
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomLeft);
		foreach (TutDisplay t in TextureList)
		{
			if (t.b3DPos)
			{
				// World-anchored pictures are re-placed every frame. A point behind the camera (z
				// < 0) is skipped for that frame. The screen y is flipped because screen points
				// count from the bottom and GUI rects count from the top.
				Vector3 vpos = Cached.MainCamera.WorldToScreenPoint(t.vPos);
				vpos = GUIAnchorUtility.FixScaledScreenPoint(vpos);
				if (vpos.z < 0)
					continue;
				t.TexRect.x = vpos.x - t.TexRect.width / 2;
				t.TexRect.y = Screen.height - vpos.y - t.TexRect.height / 2;

				// For directional cursors, the rect is shifted half its size away from the target
				// point. An Up cursor therefore sits below the point and a Left cursor sits to its
				// right.
				if (t.dir == eAnidirection.Up)
				{
					t.TexRect.y += t.TexRect.height / 2;
				}
				else if (t.dir == eAnidirection.Down)
				{
					t.TexRect.y -= t.TexRect.height / 2;
				}
				else if (t.dir == eAnidirection.Left)
				{
					t.TexRect.x += t.TexRect.width / 2;
				}
				else if (t.dir == eAnidirection.Right)
				{
					t.TexRect.x -= t.TexRect.width / 2;
				}
			}

			if (t.dir == eAnidirection.None)
				GUI.DrawTexture(t.TexRect, t.ShowTexture, ScaleMode.ScaleToFit);
			else
			{
				// Bobbing offset, ranging from -20 to 0 with a period of 0.5 s (sin of t*4π).
				// Example: at t = 0.125 s, sin = 1 and the offset is 0. At t = 0.375 s, sin = -1
				// and the offset is -20, so an Up cursor's y rises by 20 pixels, moving it down
				// the screen.
				float offset = -10 + Mathf.Sin(Time.time * Mathf.PI * 4) * 10;
				Rect rectAni = t.TexRect;
				if (t.dir == eAnidirection.Up)
				{
					rectAni.y -= offset;
				}
				else if (t.dir == eAnidirection.Down)
				{
					rectAni.y += offset;
				}
				else if (t.dir == eAnidirection.Left)
				{
					rectAni.x -= offset;
				}
				else if (t.dir == eAnidirection.Right)
				{
					rectAni.x += offset;
				}
				GUI.DrawTexture(rectAni, t.ShowTexture, ScaleMode.ScaleToFit);
			}
		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

		// Each line spans the full screen width at TextPos.y. It is drawn twice: first in black,
		// one pixel down and right, as a shadow, then in the line's own colour. GUI.color is set
		// back to white afterwards so later draws are not tinted.
		foreach (StringDisplay s in StringList)
		{
			Rect subrect = new Rect(0, s.TextPos.y, 0, 0);
			subrect.width = Screen.width;
			subrect.height = 60;
			GUI.color = Color.black;
			GUI.Label(new Rect(subrect.x + 1, subrect.y + 1, subrect.width, subrect.height), s.strSubText, GUI.skin.GetStyle("BigFont16"));
			GUI.color = s.subColor;
			GUI.Label(subrect, s.strSubText, GUI.skin.GetStyle("BigFont16"));
			GUI.color = Color.white;


		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);

		// Letterbox bars: black strips at the top and bottom, each Screen.height * 0.15673982
		// tall, drawn with alpha fScreenAlpha.
		if (CinematicScreenFalg)
		{
			Color col = Color.white;
			col.a = fScreenAlpha;
			GUI.color = col;

			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopCenter);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height * 0.15673982f), pBlackTex);

			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomCenter);
			GUI.DrawTexture(new Rect(0, Screen.height - Screen.height * 0.15673982f, Screen.width, Screen.height * 0.15673982f), pBlackTex);
		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);

		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		if (bPanScene)
		{
			// Eight square tiles, each Screen.height wide, scroll left over 23 seconds. At that
			// point the right edge of the last tile meets the screen's right edge. Example: at
			// 1280x720 the strip is 5760 wide, so LeftPos runs from 0 to 4480. Missing tiles are
			// skipped, but their space is still kept.
			float Elapsed = Time.time - fPanStartTime;
			float ElapsedRate = Elapsed / 23.0f;
			float devheight = Screen.height;
			float texwidth = Screen.height;
			float LeftPos = texwidth * 8 - Screen.width;
			LeftPos *= ElapsedRate;
			for (int i = 0; i < 8; i++)
			{
				if (PanTexture[i])
				{
					GUI.DrawTexture(new Rect(0 - LeftPos + i * texwidth, 0, texwidth, devheight), PanTexture[i]);
				}
			}
		}
		// The full-screen fade is drawn only once DongLoader reports it is ready for play.
		if (bFadeIn && DongLoader.IsReadyForPlay())
		{
			Color col = Color.white;
			col.a = fFadeAlpha;
			GUI.color = col;

			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pBlackTex);
		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);

		//subtitle
		if (SubTitle != null && SubTitle.Length > 0)
		{
			// The subtitle sits 100 pixels above the bottom letterbox bar. Near full alpha (> 0.9)
			// it is drawn with a one-pixel shadow in a 200x100 rect. Below that it is drawn faded,
			// without a shadow, in a screen-sized rect.
			float fHeight = Screen.height - Screen.height * 0.15673982f - 100;

			if (fSubTitleAlpha > 0.9f)
			{
				//shaddow
				GUI.color = Color.black;
				GUI.Label(new Rect(51, fHeight + 1, 200, 100), SubTitle, GUI.skin.GetStyle("LeftBigFont16"));

				GUI.color = Color.white;
				GUI.Label(new Rect(50, fHeight, 200, 100), SubTitle, GUI.skin.GetStyle("LeftBigFont16"));
			}
			else 
			{
				Color col = Color.white;
				col.a = fSubTitleAlpha;
				GUI.color = col;
				GUI.Label(new Rect(50, fHeight, Screen.width, Screen.height), SubTitle, GUI.skin.GetStyle("LeftBigFont16"));
			}

		}

		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomCenter);
		// The voice-over box appears in one of two cases. In an event scene, the letterbox must be
		// up and nearly opaque. Outside event scenes, the local setting must not be KOREA. Both
		// cases use the same layout: inset 250 pixels from each side and as tall as one letterbox
		// bar, with the speaker name above the dialog.
		if (VOSubTitle != null && VOSubTitle.Length > 0 && bEventScene && CurSceneNumber != eSceneNumber.None && CinematicScreenFalg && fScreenAlpha > 0.9f)
		{
			//subtitle
			GUI.color = Color.white;

			float fHeight = Screen.height * 0.15673982f;
			float fOffset = 250.0f;

			GUILayout.BeginArea(new Rect(fOffset, Screen.height - fHeight, Screen.width - fOffset * 2, fHeight)); // (Screen.height * 0.15673982f) is subtitle box size
			GUILayout.Label(VOName, GUI.skin.GetStyle("centerbox"));
			GUILayout.Label(VODialog, GUI.skin.GetStyle("smallfont2"));
			GUILayout.EndArea();
		}
		else if (VOSubTitle != null && VOSubTitle.Length > 0 && bEventScene == false && localized.local != eLocal.KOREA)
		{
			//subtitle
			GUI.color = Color.white;

			float fHeight = Screen.height * 0.15673982f;
			float fOffset = 250.0f;

			GUILayout.BeginArea(new Rect(fOffset, Screen.height - fHeight, Screen.width - fOffset * 2, fHeight)); // (Screen.height * 0.15673982f) is subtitle box size
			GUILayout.Label(VOName, GUI.skin.GetStyle("centerbox"));
			GUILayout.Label(VODialog, GUI.skin.GetStyle("smallfont2"));
			GUILayout.EndArea();
		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);


		//scene title
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopCenter);
		// The skip hint appears only during an event scene that has a scene number and shows the
		// letterbox.
		if (bEventScene && CurSceneNumber != eSceneNumber.None && CinematicScreenFalg)
		{
			GUI.Label(new Rect(0, 0, Screen.width, 30), TextManager.GetStr("Press SPACE BAR to skip."), GUI.skin.GetStyle("smallfont"));
		}
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
	}

	void ClearVar()
	{
		// Zeroes every event flag. It also records the player's current position and rotation, and
		// CheckDistance later measures from that position.
		for (int j = 0; j < (int)eTUTOLIAL_MAX_EVENTFLAG.MAXEVENTFLAG; j++)
			pEventFlag[j] = 0;
		kPosition = myuser.transform.position;
		kRotation = myuser.transform.rotation;
	}

	void ClearFlag()
	{
		for (int j = 0; j < (int)eTUTOLIAL_MAX_FLAG.MAXFLAG; j++)
			pFlag[j] = 0;
	}
	/// <summary>
	/// True only when the player is strictly inside the radius. Distance is full 3D.
	/// </summary>
	bool CheckPosition(Vector3 kPos, float radius)
	{
		Vector3 diff = kPos - myuser.transform.position;
		bool b = false;
		if (radius > diff.magnitude)
			b = true;
		return b;
	}

	/// <summary>
	/// True if the NPC has lost any HP or the player is strictly within the radius. Either
	/// condition is enough. False when no NPC with that ID is found.
	/// </summary>
	bool CheckNpcDistance(int iID, float radius)
	{
		Transform NpcObj;
		NpcObj = NpcContainer.SearchNpc(iID);
		Status pNpcStatus;
		bool b = false;
		if (NpcObj)
		{
			pNpcStatus = (Status)NpcObj.GetComponent(typeof (Status)); //hp check

			if (pNpcStatus.iCurHP < pNpcStatus.iMaxHP)
			{
				b = true;
			}

			Vector3 kDistance = NpcObj.position - myuser.transform.position;
			if (radius > kDistance.magnitude)
			{
				b = true;
			}
		}
		return b;

	}

	/// <summary>
	/// Horizontal distance from the position recorded by ClearVar, with height ignored. Example: a
	/// move of (3, 5, 4) counts as 5, so CheckDistance(4) is true.
	/// </summary>
	bool CheckDistance(float fDistance)
	{
		Vector3 diff = myuser.transform.position - kPosition;
		diff.y = 0;
		return diff.magnitude > fDistance;

	}

	bool CheckEvent(int iEvent, int iValue)
	{

		bool b = false;
		NanoContainer nanoCont;
		switch (iEvent)
		{
			// The count of occupied nano slots must equal iValue exactly. Having more slots filled
			// than iValue gives false.
			case (int)eTUTORIALEVENT.eEvent_GotItem:
				cnOwnAvatarStatus pOwnAvatarStatus = (cnOwnAvatarStatus)myuser.GetComponent(typeof (cnOwnAvatarStatus));
				int count = 0;
				for (uint i = 0; i < (uint)eQuickSlotInfo.eQuickSlot_Num; i++)
				{
					if (pOwnAvatarStatus.iNanoSlot[i] > 0)
						count++;
				}
				if (iValue == count)
					b = true;
				break;

			case (int)eTUTORIALEVENT.eEvent_GotComputer:
				nanoCont = (NanoContainer)myuser.GetComponent(typeof (NanoContainer));
				// Passes only when a nano is currently set and its ID equals iValue.
				if (nanoCont.m_pCurNano != null && nanoCont.m_iNanoID == iValue)
					b = true;
				break;

			// eEvent_Null always gives false.
			case (int)eTUTORIALEVENT.eEvent_Null:
				break;

			// Any other event value is used directly as an index into pEventFlag and compared with
			// iValue. AttackNpc sets one such flag.
			default:
				if (iValue == pEventFlag[iEvent])
					b = true;
				break;
		}
		return b;



	}



	void ShowUI(int iUInum)
	{
		// Unlisted values do nothing. Value 2 is sent as a message, so any component on this
		// object with a ShowNanoMenu method handles it.
		switch (iUInum)
		{
			case 1:
				pGUINanocom.enabled = true;
				break;
			case 2:
				SendMessage("ShowNanoMenu", true);
				break;
			case 3:
				pGUIChat.enabled = true;
				break;
			case 7:
				pNanoWheel.bRender = true;
				break;
		}
	}

	void HideUI(int iUInum)
	{
		switch (iUInum)
		{
			case 1:
				pGUINanocom.enabled = false;
				break;
			case 2:
				SendMessage("ShowNanoMenu", false);
				break;
			case 3:
				pGUIChat.enabled = false;
				break;
			// Both 4 and 5 close the window through ExitUI. ShowUI has no matching cases for them.
			case 4:
			case 5:
				ExitUI();
				break;
			case 7:
				pNanoWheel.bRender = false;
				break;
		}
	}

	/// <summary>
	/// Saves the current enabled state of six HUD components, then disables them all. Pop_ShowHUD
	/// restores the saved states, so the two calls must be paired. A second Push before a Pop would
	/// overwrite the saved states with false.
	/// </summary>
	void Push_HideHUD()
	{
		bCharInfo = pCharInfo.enabled;
		bMobInfo = pMobInfo.enabled;
		bNanoWheel = pNanoWheel.enabled;
		bNanoCom = pGUINanocom.enabled;
		bChat = pGUIChat.enabled;
		bNanoInfo = pNanoInfo.enabled;
		pCharInfo.enabled = false;
		pMobInfo.enabled = false;
		pNanoWheel.enabled = false;
		pGUINanocom.enabled = false;
		pGUIChat.enabled = false;
		pNanoInfo.enabled = false;
	}

	void Pop_ShowHUD()
	{
		pCharInfo.enabled = bCharInfo;
		pMobInfo.enabled = bMobInfo;
		pNanoWheel.enabled = bNanoWheel;
		pGUINanocom.enabled = bNanoCom;
		pGUIChat.enabled = bChat;
		pNanoInfo.enabled = bNanoInfo;
	}


	void SFXOut(Vector3 kPos, string str)
	{
		// Paths are built as "tut sound/<name>.wav". One-shot effects use the SFX volume, and this
		// one plays at the given world point.
		SoundUtil.PlaySoundAtPoint("tut sound/" + str + ".wav", kPos, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
	}

	void UISFXOut(string str)
	{
		SoundUtil.PlayUISoundAtPoint("tut sound/" + str + ".wav", Cached.MainCamera.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
	}

	/// <summary>
	/// Creates a new object one unit in front of the camera and plays a looping sound on it. No
	/// reference is kept here, so the caller owns the returned object.
	/// </summary>
	GameObject LoopSound(string str)
	{
		GameObject loopObj = new GameObject();

		loopObj.transform.position = Cached.MainCamera.transform.position + Cached.MainCamera.transform.forward;

		SoundUtil.PlaySoundAtPoint(loopObj.transform, "tut sound/" + str + ".wav", loopObj.transform.position, "SFXSound", true, cnOption.soundOption.GetSFXVolume());


		return loopObj;
	}

	void VoiceOut(string str)
	{
		// Any voice line that is still playing is stopped first, so only one voice line plays at a
		// time through pSoundObject.
		VoiceOff();

		pSoundObject.transform.position = Cached.MainCamera.transform.position + Cached.MainCamera.transform.forward;

		SoundUtil.PlaySoundAtPoint(pSoundObject.transform, "tut sound/" + str + ".wav", pSoundObject.transform.position, "VoiceSound", false, cnOption.soundOption.GetVOVolume());
	}

	void VoiceOut(string str, string chat, float max)
	{
		VoiceOff();
		pSoundObject.transform.position = Cached.MainCamera.transform.position + Cached.MainCamera.transform.forward;

		SoundUtil.PlayUIsound(pSoundObject.transform, "tut sound/" + str + ".wav", cnOption.soundOption.GetVOVolume());
		// The line is also posted to chat. The chat string must contain ':'. VOName gets the text
		// before the first colon plus ':', and VODialog gets the text between the first and second
		// colons. The start time and maximum duration are stored in fields.
		PriteLioChat.AddEventString((int)ChatManager.Chat_Event.Nano, chat);
		VOSubTitle = chat;
		string[] split = VOSubTitle.Split(new char[] { ':' });
		VOName = split[0] + ":";
		VODialog = split[1];
		VOSubTitleStartTime = Time.time;
		SubTitleMaxTime = max;
	}

	/// <summary>
	/// Same subtitle split as VoiceOut, but no sound is played and no timing is recorded.
	/// </summary>
	void VOSubtitleOut(string chat)
	{
		PriteLioChat.AddEventString((int)ChatManager.Chat_Event.Nano, chat);
		VOSubTitle = chat;
		string[] split = VOSubTitle.Split(new char[] { ':' });
		VOName = split[0] + ":";
		VODialog = split[1];
	}

	void VOSubtitleOff()
	{
		VOSubTitle = "";
		VOName = "";
		VODialog = "";
	}

	/// <summary>
	/// Stops and clears the clip and lowers the sound count only if something is playing. It always
	/// empties VOSubTitle, which hides the voice-over box in OnGUI because the check there needs a
	/// non-empty string. VOName and VODialog keep their values.
	/// </summary>
	void VoiceOff()
	{
		if (pSoundObject.audio.isPlaying)
		{
			pSoundObject.audio.Stop();
			pSoundObject.audio.clip = null;
			SoundUtil.DecSndCount(pSoundObject);
		}

		VOSubTitle = "";
	}

	StringDisplay SubText(string str)
	{
		// Default placement: a quarter of the way down the screen, in white.
		return SubText(0, Screen.height / 4, 255, 255, 255, str);
	}
	StringDisplay SubText2(string str)
	{
		return SubText(0, 0, 255, 255, 255, str);
	}

	/// <summary>
	/// The text is also sent to chat and the log. The entry is returned so the caller can change it
	/// later. It stays on screen until ClearSubText removes all entries.
	/// </summary>
	StringDisplay SubText(int x, int y, int r, int g, int b, string str)
	{
		pGUIChat.AddChatString(1, str);
		Logger.Log("sub text : " + str);

		StringDisplay NewStr = new StringDisplay();
		NewStr.strSubText = str;
		NewStr.TextPos = new Vector2(x, y);
		NewStr.subColor = new Color(r / 255.0f, g / 255.0f, b / 255.0f);
		StringList.Add(NewStr);
		return NewStr;
	}

	void ClearSubText()
	{
		StringList.Clear();
	}

	/// <summary>
	/// Starts the clock that SetNpcAnimation measures against, and stores the flag index for later
	/// use.
	/// </summary>
	void TimerOn(int iFlag)
	{
		bTimer = true;
		fStartTime = Time.time;
		iTimerFlag = iFlag;
	}

	void TimerOff()
	{
		bTimer = false;
	}

	/// <summary>
	/// Both delays store an absolute end time rather than a duration. KeyDelay also sets bCancleKey
	/// and accepts whole seconds only.
	/// </summary>
	void Delay(float iTime)
	{
		bDelay = true;
		fDelayTimer = Time.time + iTime;
		bCancleKey = false;
	}
	void KeyDelay(int iTime)
	{
		bDelay = true;
		fDelayTimer = Time.time + iTime;
		bCancleKey = true;
	}

	/*********NPC**********/
	Transform AddNpc(float x, float y, float z, int itype, int iID)
	{
		// After SendEvent, E[0] holds the NPC's table entry, which supplies its starting HP.
		// Positions are converted to integers scaled by 100, with truncation: 1.239 becomes 123.
		CnEvent E = new CnEvent(1, 1);
		E[0] = 10; E[1] = 0; E[2] = itype;
		CnEvent.SendEvent(E);
		NpcTableElement table = (NpcTableElement)E[0];

		sNPCAppearanceData data;
		data = new sNPCAppearanceData();

		data.iNPCType = itype;
		data.iNPC_ID = iID;
		data.iX = (int)(x * 100);
		data.iY = (int)(y * 100);
		data.iZ = (int)(z * 100);
		data.iHP = table.m_iHP;
		data.iConditionBitFlag = 0;

		NpcContainer.AddNpc(data);
		// The transform is looked up again by ID after being added, so a duplicate or failed add
		// returns whatever SearchNpc finds.
		return NpcContainer.SearchNpc(iID);
	}

	Transform GetNpc(int iID)
	{
		return NpcContainer.SearchNpc(iID);
	}



	void MoveNpc(Vector3 kTo, int iSpeed, int iID)
	{
		sP_FE2CL_NPC_MOVE pErro;
		pErro = new sP_FE2CL_NPC_MOVE();

		pErro.iSpeed = iSpeed;
		pErro.iNPC_ID = iID;

		// Speeds above 400 use move style 1, and lower speeds use style 0. Example: 500 gives 1,
		// and 400 gives 0.
		CoordUtil.ClientToServer(ref pErro.iToX, ref pErro.iToY, ref pErro.iToZ, ref kTo);

		if (iSpeed > 400)
			pErro.iMoveStyle = 1;
		else
			pErro.iMoveStyle = 0;
		CnEvent E = new CnEvent(4, 10, 0);
		E[0] = iID; E[1] = pErro;
		CnEvent.SendEvent(E);
	}

	void StopNpc(int iID)
	{

		// The SearchNpc result is used directly, so the ID must belong to an existing NPC.
		NpcMoveController pScript = NpcContainer.SearchNpc(iID).GetComponent(typeof 
(NpcMoveController)) as NpcMoveController;

		if (pScript != null)
			pScript.ForceStop();
	}

	void AngleNpc(int iAngle, int iID)
	{
		Logger.Log(" AngleNpc iAngle, " + iAngle.ToString() + " iID " + iID.ToString());
		CnEvent E = new CnEvent(4, 2);
		E[0] = iID;
		CnEvent.SendEvent(E);
		// After SendEvent, E[0] holds the NPC's Transform. The requested angle is turned by 180
		// degrees before it is applied.
		NpcMoveController pScript = ((Transform)E[0]).GetComponent(typeof 
(NpcMoveController)) as NpcMoveController;
		pScript.SetAngle(iAngle + 180);
	}

	void AnimationNpc(string name, int iID)
	{
		CnEvent E = new CnEvent(4, 2);
		E[0] = iID;
		CnEvent.SendEvent(E);
		Transform obj = (Transform)E[0];
		if (obj)
		{
			NpcAnimation pScript = obj.GetComponent(typeof (NpcAnimation)) as NpcAnimation;

			// "idle" and "death" map to dedicated motions. Any other name is played as a named
			// animation. AnimationNpcOnce differs only in that last case.
			if (name == "idle")
			{
				pScript.ForceStandMotion();
			}
			else if (name == "death")
			{
				pScript.DeadMotion();
			}
			else
				pScript.ForceAnimation(name);
		}

	}

	void AnimationNpcOnce(string name, int iID)
	{
		CnEvent E = new CnEvent(4, 2);
		E[0] = iID;
		CnEvent.SendEvent(E);
		Transform obj = (Transform)E[0];
		if (obj)
		{
			NpcAnimation pScript = obj.GetComponent(typeof (NpcAnimation)) as NpcAnimation;
			if (name == "idle")
			{
				pScript.ForceStandMotion();
			}
			else if (name == "death")
			{
				pScript.DeadMotion();
			}
			else
				pScript.ForceAnimationOnce(name);
		}

	}

	void AttackNpc(int iID)
	{
		CnEvent E = new CnEvent(4, 2);
		E[0] = iID;
		CnEvent.SendEvent(E);

		Transform obj;
		obj = (Transform)E[0];

		// Returns early when the NPC is missing, has no Status, or has no HP left. An attack
		// happens only when the player is within the table's attack range, scaled by 0.01.
		// Example: a range of 300 gives 3 units.
		if (obj == null)
			return;

		Status pNpcStatus;
		pNpcStatus = (Status)obj.GetComponent(typeof (Status)); //hp check
		if (pNpcStatus == null || pNpcStatus.iCurHP <= 0)
			return;

		NpcMoveController pController = obj.GetComponent(typeof (NpcMoveController)) as NpcMoveController;

		Vector3 kDistance = myuser.transform.position - obj.position;
		NpcAnimation npcAni = obj.GetComponent(typeof (NpcAnimation)) as NpcAnimation;
		npcAni.MakeUperLayer();

		if (pController.pTable.m_iAtkRange * 0.01f >= kDistance.magnitude)
		{
			sP_FE2CL_NPC_ATTACK_PCs Errr;
			Errr = new sP_FE2CL_NPC_ATTACK_PCs();
			Errr.iNPC_ID = iID;
			Errr.iPCCnt = 1;

			Status myStatus;
			myStatus = (Status)myuser.GetComponent(typeof (Status));

			sAttackResult pResultData;
			pResultData = new sAttackResult();
			pResultData.iID = myStatus.iID;
			pResultData.iDamage = iMobAttack;
			pResultData.iHitFlag = (int)HITResult.HIT_NORMAL;
			// The player's HP never drops below 100 from these attacks. Example: 150 HP and an
			// attack of 80 give 100. With 500 HP the result is 420.
			pResultData.iHP = Mathf.Max(100, myStatus.iCurHP - iMobAttack);

			CnEvent AttackE = new CnEvent(4, 10, 2);
			AttackE[0] = Errr.iNPC_ID; AttackE[1] = Errr; AttackE[2] = 2; AttackE[3] = pResultData;
			CnEvent.SendEvent(AttackE);
			// After SendEvent, the event holds the NPC transform in slot 0 and the bullet type in
			// slot 1. These values feed the bullet that shows the hit.
			obj = (Transform)AttackE[0];
			int iBulletType = (int)AttackE[1];


			BulletGenData pGenData = new BulletGenData();
			pGenData.iBulletType = iBulletType;
			pGenData.pSrcObject = obj;
			pGenData.pDstObject = myuser.transform;
			pGenData.m_bDamageNumber = true;
			pGenData.m_iDamageEvent = 0;
			pGenData.m_iPriority = 0;

			if ((pResultData.iHitFlag & (int)HITResult.HIT_TYPE_MASK) == (int)HITResult.HIT_BAD)
				pGenData.m_iDamageType = (int)BulletDamageData.BULLET_DAMAGE_FALG.BULLET_DAMAGE_HARD;
			else
				pGenData.m_iDamageType = (int)BulletDamageData.BULLET_DAMAGE_FALG.BULLET_DAMAGE_EASY;

			pGenData.m_iDamageValue = pResultData.iDamage;
			CnEvent BulletE = new CnEvent(8, 2);
			BulletE[0] = pGenData;
			CnEvent.SendEvent(BulletE);

			CnEvent StatusE = new CnEvent(5, 9, 11);
			StatusE[0] = pResultData;
			CnEvent.SendEvent(StatusE);


			// Marks that an attack landed, so a CheckEvent on this event value can test for it.
			pEventFlag[(int)eTUTORIALEVENT.eEvent_MttackProcess] = 1;
		}
	}

	void DeleteNpc(int iID)
	{
		CnEvent E = new CnEvent(4, 0);
		E[0] = iID;
		CnEvent.SendEvent(E);
	}

	void AddEffect(int x, int y, int z, int type)
	{
		// The y and z arguments are swapped to make the scene position, so z becomes height.
		// Effects are tracked so that ClearEffect can remove them.
		Vector3 kPos = new Vector3(x, z, y);
		GameObject pObj = EffectController.InstantiateEffect(type, kPos, Quaternion.identity, false, null);
		if (pObj)
			arrEffect.Add(pObj);
	}

	void AddEffect(Vector3 kPos, int type, float fScale)
	{
		GameObject pObj = EffectController.InstantiateEffect(type, kPos, Quaternion.identity, false, null);
		if (pObj)
		{
			EffectEmitterController pEmitter = pObj.GetComponent(typeof 
(EffectEmitterController)) as EffectEmitterController;
			pEmitter.SetParticleScale(fScale);

			arrEffect.Add(pObj);
		}
	}

	void ClearEffect()
	{

		// Entries already destroyed are skipped. The list is then emptied, even if it already held
		// nulls.
		foreach (GameObject pObj in arrEffect)
		{
			if (pObj != null)
				DestroyImmediate(pObj);
		}
		arrEffect.Clear();
	}

	void EquipItem(int type, int id, int slot)
	{
		sItemBase kItemBase;
		kItemBase = new sItemBase();
		// The values are cast to short, so anything outside the short range wraps. The option is
		// always 0.
		kItemBase.iType = (short)type;
		kItemBase.iID = (short)id;
		kItemBase.iOpt = (short)0;
		CnEvent E = new CnEvent(5, 9, 14);
		E[0] = slot;
		E[1] = kItemBase;
		CnEvent.SendEvent(E);
	}

	void WarpNpc(int x, int y, int z, int id)
	{
		// The NPC is placed at once, using swapped y and z for the scene position. A move order to
		// the same spot follows, with coordinates scaled by 100 in argument order.
		Vector3 kPos = new Vector3(x, z, y);

		CnEvent E = new CnEvent(4, 2);
		E[0] = id;
		CnEvent.SendEvent(E);
		Transform obj = (Transform)E[0];
		obj.position = kPos;


		sP_FE2CL_NPC_MOVE pErro;
		pErro = new sP_FE2CL_NPC_MOVE();
		pErro.iNPC_ID = id;
		pErro.iSpeed = 400;
		pErro.iToX = x * 100;
		pErro.iToY = y * 100;
		pErro.iToZ = z * 100;
		pErro.iMoveStyle = 1;

		E = new CnEvent(4, 10, 0);
		E[0] = id; E[1] = pErro;
		CnEvent.SendEvent(E);
	}

	void WarpNpc(Vector3 kPos, int id)
	{
		Transform obj = NpcContainer.SearchNpc(id);
		obj.position = kPos;

		sP_FE2CL_NPC_MOVE pErro;
		pErro = new sP_FE2CL_NPC_MOVE();
		pErro.iNPC_ID = id;
		pErro.iSpeed = 400;
		// This is the reverse mapping from scene coordinates, rounded down. Example: (1.5, 2,
		// -0.25) gives iToX 150, iToY -25, iToZ 200.
		pErro.iToX = Mathf.FloorToInt(kPos.x * 100);
		pErro.iToY = Mathf.FloorToInt(kPos.z * 100);
		pErro.iToZ = Mathf.FloorToInt(kPos.y * 100);
		pErro.iMoveStyle = 1;

		CnEvent E = new CnEvent(4, 10, 0);
		E[0] = id; E[1] = pErro;
		CnEvent.SendEvent(E);
	}


	void SetNpcAnimation(int id, string str, float fTime, int iFlag, int iNum)
	{
		// Fires once per step. It runs only while the timer is on, once more than fTime seconds
		// have passed since TimerOn, and while pFlag[iFlag] equals iNum. Raising the flag to iNum
		// + 1 stops a repeat and enables the call for the next step.
		if ((Time.time - fStartTime) > fTime && bTimer == true && pFlag[iFlag] == iNum)
		{
			pFlag[iFlag] = iNum + 1;
			Component obj = NpcContainer.SearchNpc(id);
			obj.SendMessage("SetEventAni", str);
		}
	}
	void SetTargetCamera(int iFlag, int id, int dist)
	{
		// A nonzero flag installs the custom camera function and aims it at the NPC's front,
		// tilted 10 degrees. Zero removes the custom function.
		if (iFlag != 0)
		{
			//set camera move func
			PlayerCamera.pCustomControll = new cnPlayerCamera.CameraMovefunc(CameraCustumControll);

			CnEvent E = new CnEvent(4, 2);
			E[0] = id;
			CnEvent.SendEvent(E);
			CameraTarget = (Transform)E[0];


			kCTargetRotation = CameraTarget.rotation * Quaternion.Euler(10, 180, 0);
			fCameraDist = dist;
		}
		else
		{
			PlayerCamera.pCustomControll = null;
		}

	}
	void SetTargetPositionCamera(int iFlag, Vector3 vTargetPos, float fAngle, float fDist)
	{
		if (iFlag != 0)
		{
			//set camera move func
			PlayerCamera.pCustomControll = new cnPlayerCamera.CameraMovefunc(CameraCustumControll);
			// A null target means the fixed position is used. Its y and z are swapped, as in the
			// other scene conversions.
			CameraTarget = null;
			kCTargetPosition.x = vTargetPos.x;
			kCTargetPosition.y = vTargetPos.z;
			kCTargetPosition.z = vTargetPos.y;

			kCTargetRotation = Quaternion.Euler(10, fAngle, 0);
			fCameraDist = fDist;
		}
		else
		{
			PlayerCamera.pCustomControll = null;
		}

	}

	void SetWayPoint(Vector3 kPos, bool bBool)
	{
		CnEvent data = new CnEvent();
		data[0] = bBool;
		data[1] = kPos;
		SendMessage("ReceiveMinimapWayPoint", data);
	}
	void ExitUI()
	{
		CnEvent E = new CnEvent((int)Cn.CnEventType.Widow, 1);
		CnEvent.SendEvent(E);
	}

	void LockUI()
	{
		// Indices 16 and 8 are set together, and UnlockUI clears the same pair.
		bInputLock[16] = true; // character
		bInputLock[8] = true; //keytray
	}

	void UnlockUI()
	{
		bInputLock[16] = false; // character
		bInputLock[8] = false; //keytray
	}

	TutDisplay ShowPic(int x, int y, string str)
	{
		TutDisplay display = new TutDisplay();
		display.dir = eAnidirection.None;
		display.b3DPos = false;
		// Textures load from "TutorialAssets/<name>.png". If loading fails, the entry is still
		// returned but is never added to TextureList, so it is not drawn. The rect takes the
		// texture's own size.
		display.ShowTexture = (Texture)AssetLoader.Load("TutorialAssets/" + str + ".png", typeof(Texture), true, false, true);

		if (display.ShowTexture != null)
		{
			display.TexRect = new Rect(x, y, display.ShowTexture.width, display.ShowTexture.height);
			TextureList.Add(display);
		}

		return display;
	}

	TutDisplay ShowCursorPic(int x, int y, string str, eAnidirection dir)
	{
		TutDisplay display = new TutDisplay();
		display.b3DPos = false;
		display.dir = dir;
		display.ShowTexture = (Texture)AssetLoader.Load("TutorialAssets/" + str + ".png", typeof(Texture), true, false, true);

		if (display.ShowTexture != null)
		{
			display.TexRect = new Rect(x, y, display.ShowTexture.width, display.ShowTexture.height);
			TextureList.Add(display);
		}

		return display;
	}

	TutDisplay ShowCursorPic(Vector3 kPos, string str, eAnidirection dir)
	{
		TutDisplay display = new TutDisplay();
		display.b3DPos = true;
		display.dir = dir;
		display.vPos = kPos;
		display.ShowTexture = (Texture)AssetLoader.Load("TutorialAssets/" + str + ".png", typeof(Texture), true, false, true);

		if (display.ShowTexture != null)
		{
			// The rect position is left at zero because OnGUI recomputes it every frame from vPos.
			display.TexRect = new Rect(0, 0, display.ShowTexture.width, display.ShowTexture.height);
			TextureList.Add(display);
		}

		return display;
	}
}
