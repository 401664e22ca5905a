/*
 * Runs the character selection screen as a Unity component. It keeps up to four character slots
 * filled from login-server replies, builds a preview avatar for each slot, and sends the packets
 * that select, delete or create a character and choose a shard. Awake fills a delegate table, and
 * ReceiveEvent dispatches into it by ElementFuncNumber. InitMode resets the slots and resolves
 * guiSelection, which most other methods then use. When the number of stored character infos
 * reaches iMaxCharacter, the names, avatars and button states are rebuilt. Play picks the name,
 * tutorial, payzone or normal entry path; the normal path leads through select success, shard
 * select, connect and enter.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public class CnCharSelectionMode : MonoBehaviour
{
	/// <summary>
	/// The member order matches the delegate indices assigned in Awake. Max equals 5, which is the
	/// length of arrayCallFunc.
	/// </summary>
	public enum FuncType
	{
		ReceivePacket,
		InitMode,
		InitMode2,
		InitMode3,
		IncrementMaxChar,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	private void Awake()
	{
		// Each index equals the position of the matching FuncType member. ReceiveEvent uses
		// ElementFuncNumber directly as the index, so any value outside 0..4 throws
		// IndexOutOfRangeException.
		this.arrayCallFunc[0] = new CnCharSelectionMode.ManagerFunc(this.ReceivePacket);
		this.arrayCallFunc[1] = new CnCharSelectionMode.ManagerFunc(this.InitMode);
		this.arrayCallFunc[2] = new CnCharSelectionMode.ManagerFunc(this.InitMode2);
		this.arrayCallFunc[3] = new CnCharSelectionMode.ManagerFunc(this.InitMode3);
		this.arrayCallFunc[4] = new CnCharSelectionMode.ManagerFunc(this.IncrementMaxChar);
		// This multiplier is used by RotateLeft and RotateRight together with
		// Time.smoothDeltaTime. At 100 and a 0.02 s frame, the camera yaw moves by 2 per frame.
		this.fSpeed = 100f;
		// This can be null when the scene has no MusicController, so Update tests it before each
		// use.
		this.mc = (FindObjectOfType(typeof(MusicController)) as MusicController);
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// There is no bounds or null check here; the event number selects the handler as is.
		this.arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	/// <summary>
	/// Builds a text snapshot for the F9 overlay in three sections. The first gives each avatar's
	/// position, nonzero dye colors and skin dye state. The second lists every renderer under this
	/// object with its submesh and material counts. The third lists renderers under other roots
	/// that are skinned or that use dye-related materials. An exception ends the report early and
	/// appends its message, so partial text is still returned.
	/// </summary>
	private string BuildDyeDebugText()
	{
		StringBuilder sb = new StringBuilder();
		try
		{
			for (int i = 0; i < this.MAX_CHARACTER; i++)
			{
				if (!(this.arrMyAvatars[i] == null))
				{
					cnAvatarStatus avatarStatus = this.arrMyAvatars[i].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
					sb.Append("== avatar").Append(i).Append(" pos=").Append(this.arrMyAvatars[i].transform.position.ToString());
					// Empty slots and null dye arrays print no dye list. Zero entries are skipped,
					// so the colors {0, 0xFF00FF00} print " [1]=0xFF00FF00".
					if (!this.arrCharacterInfo[i].bEmpty && this.arrCharacterInfo[i].aiDyeColors != null)
					{
						sb.Append(" dye:");
						for (int j = 0; j < this.arrCharacterInfo[i].aiDyeColors.Length; j++)
						{
							if (this.arrCharacterInfo[i].aiDyeColors[j] != 0)
							{
								sb.Append(" [").Append(j).Append("]=0x").Append(this.arrCharacterInfo[i].aiDyeColors[j].ToString("X8"));
							}
						}
					}
					sb.Append("\n");
					if (avatarStatus != null && avatarStatus.actorSkin != null)
					{
						sb.Append(avatarStatus.actorSkin.DescribeDyeState());
					}
				}
			}
			// The true argument includes renderers on inactive children.
			Component[] childRenderers = base.gameObject.GetComponentsInChildren(typeof(Renderer), true);
			sb.Append("-- renderers under mode root: ").Append(childRenderers.Length).Append("\n");
			for (int k = 0; k < childRenderers.Length; k++)
			{
				Renderer renderer = childRenderers[k] as Renderer;
				if (!(renderer == null))
				{
					bool isSkinned = renderer is SkinnedMeshRenderer;
					Mesh mesh = null;
					if (isSkinned)
					{
						mesh = ((SkinnedMeshRenderer)renderer).sharedMesh;
					}
					else
					{
						MeshFilter meshFilter = renderer.GetComponent(typeof(MeshFilter)) as MeshFilter;
						if (meshFilter != null)
						{
							mesh = meshFilter.sharedMesh;
						}
					}
					// A value of -1 means no mesh or no material array. When both counts are -1
					// they are equal, so no mismatch is flagged.
					int subMeshCount = (mesh != null) ? mesh.subMeshCount : -1;
					int materialCount = (renderer.sharedMaterials != null) ? renderer.sharedMaterials.Length : -1;
					sb.Append((!isSkinned) ? "M " : "S ").Append(renderer.name).Append(" <").Append((renderer.transform.parent != null) ? renderer.transform.parent.name : "-").Append(">").Append(renderer.enabled ? "" : " OFF").Append(renderer.gameObject.active ? "" : " INACT").Append(" subs=").Append(subMeshCount).Append(" mats=").Append(materialCount);
					Material[] sharedMaterials = renderer.sharedMaterials;
					if (sharedMaterials != null)
					{
						sb.Append(" [");
						for (int l = 0; l < sharedMaterials.Length; l++)
						{
							string materialName = (sharedMaterials[l] != null && sharedMaterials[l].name != null) ? sharedMaterials[l].name : "null";
							// Material names are cut to 22 characters to keep each line short.
							if (materialName.Length > 22)
							{
								materialName = materialName.Substring(0, 22);
							}
							sb.Append(materialName).Append((l + 1 < sharedMaterials.Length) ? "|" : "");
						}
						sb.Append("]");
					}
					// The mismatch mark appears whenever the submesh count differs from the
					// material count, including when only one of the two is -1.
					if (subMeshCount != materialCount)
					{
						sb.Append("  <-- MISMATCH");
					}
					sb.Append("\n");
				}
			}
			// This scene-wide search skips renderers that share this object's root, because the
			// previous section already listed them.
			foreach (UnityEngine.Object found in FindObjectsOfType(typeof(Renderer)))
			{
				Renderer strayRenderer = found as Renderer;
				if (!(strayRenderer == null) && !(strayRenderer.transform.root == base.transform.root))
				{
					bool hasDyeMaterial = false;
					string dyeMaterialNames = "";
					Material[] strayMaterials = strayRenderer.sharedMaterials;
					if (strayMaterials != null)
					{
						for (int m = 0; m < strayMaterials.Length; m++)
						{
							if (!(strayMaterials[m] == null) && strayMaterials[m].name != null)
							{
								string name = strayMaterials[m].name;
								// A material counts as dye-related when its name contains any of
								// these fragments. The match is case sensitive.
								if (name.Contains("dyeOverlay") || name.Contains("cloak") || name.Contains("back_") || name.Contains("shirt") || name.Contains("pants") || name.Contains("shoes") || name.Contains("glass") || name.Contains("eyebandage"))
								{
									hasDyeMaterial = true;
									// The name list stops growing once it reaches 60 characters.
									// The last name appended can push it past 60.
									if (dyeMaterialNames.Length < 60)
									{
										dyeMaterialNames = dyeMaterialNames + name + "|";
									}
								}
							}
						}
					}
					SkinnedMeshRenderer skinnedMeshRenderer = strayRenderer as SkinnedMeshRenderer;
					if (!(skinnedMeshRenderer == null) || hasDyeMaterial)
					{
						int straySubMeshCount = -1;
						if (skinnedMeshRenderer != null)
						{
							straySubMeshCount = ((!(skinnedMeshRenderer.sharedMesh != null)) ? -1 : skinnedMeshRenderer.sharedMesh.subMeshCount);
						}
						// A skinned renderer with no mesh and no dye material gets only a short
						// "meshless" line.
						if (skinnedMeshRenderer != null && straySubMeshCount < 0 && !hasDyeMaterial)
						{
							sb.Append("STRAY S ").Append(strayRenderer.name).Append(" root=").Append(strayRenderer.transform.root.name).Append(" (meshless)\n");
						}
						else
						{
							sb.Append("STRAY ").Append((skinnedMeshRenderer != null) ? "S " : "M ").Append(strayRenderer.name).Append(" root=").Append(strayRenderer.transform.root.name).Append(" pos=").Append(strayRenderer.transform.position.ToString()).Append(strayRenderer.enabled ? "" : " OFF").Append(strayRenderer.gameObject.active ? "" : " INACT").Append(" subs=").Append(straySubMeshCount);
							if (dyeMaterialNames.Length > 0)
							{
								sb.Append(" [").Append(dyeMaterialNames).Append("]");
							}
							sb.Append("\n");
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			sb.Append("ERR ").Append(ex.Message);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Draws the debug text twice: first in black, one pixel down and to the right, then in white,
	/// which gives a drop shadow. A depth of -1000 puts it in front of GUI with a higher depth.
	/// </summary>
	private void OnGUI()
	{
		if (!this.bDyeDebugShow)
		{
			return;
		}
		GUI.depth = -1000;
		// The box fills the screen, less an 8-pixel margin on every side.
		Rect rect = new Rect(8f, 8f, (float)(Screen.width - 16), (float)(Screen.height - 16));
		GUI.Box(rect, "");
		GUI.color = Color.black;
		GUI.Label(new Rect(rect.x + 7f, rect.y + 5f, rect.width, rect.height), this.strDyeDebugText);
		GUI.color = Color.white;
		GUI.Label(new Rect(rect.x + 6f, rect.y + 4f, rect.width, rect.height), this.strDyeDebugText);
	}

	/// <summary>
	/// The debug text is built only at the moment the overlay is switched on. It is not refreshed
	/// while it stays visible.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.F9))
		{
			this.bDyeDebugShow = !this.bDyeDebugShow;
			if (this.bDyeDebugShow)
			{
				this.strDyeDebugText = this.BuildDyeDebugText();
			}
		}
		// Either a key press or the end of the movie stops playback, destroys the player and sends
		// the same event.
		if (this.bPlayMovie)
		{
			if (Input.anyKeyDown)
			{
				this.bPlayMovie = false;
				UnityEngine.Object.Destroy(this.Player.gameObject);
				CnEvent.SendEvent(new CnEvent(9, 7));
			}
			if (this.Player.IsDone())
			{
				this.bPlayMovie = false;
				UnityEngine.Object.Destroy(this.Player.gameObject);
				CnEvent.SendEvent(new CnEvent(9, 7));
			}
		}
		// Calls ResetMusicOff whenever the GUI music flag disagrees with the actual volume: the
		// flag is on while the volume is 0, or the flag is off while the volume is nonzero.
		if (this.guiSelection.bMusic)
		{
			if (this.mc && this.mc.GetMusicVolume() == 0f)
			{
				this.guiSelection.ResetMusicOff();
			}
		}
		else if (this.mc && this.mc.GetMusicVolume() != 0f)
		{
			this.guiSelection.ResetMusicOff();
		}
	}

	/// <summary>
	/// Reads csSocketData from myEvent[0] and switches on its packet type. Types not listed here
	/// are ignored. Every listed case except delete success and shard-select failure sets iReturn
	/// to 1.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData socketData = (csSocketData)myEvent[0];
		if (socketData != null)
		{
			uint packetType = socketData.GetPacketType();
			switch (packetType)
			{
			case 553648131u:
			{
				// Each character info reply fills one slot; SetCharacterInfo rebuilds the screen
				// once the last expected slot arrives.
				sP_LS2CL_REP_CHAR_INFO charInfo = socketData.GetStructT<sP_LS2CL_REP_CHAR_INFO>(0);
				Logger.Log(string.Concat(new object[]
				{
					"char info slot ",
					charInfo.iSlot,
					" level ",
					charInfo.iLevel,
					" x ",
					charInfo.iX,
					" y ",
					charInfo.iY,
					" z ",
					charInfo.iZ
				}));
				this.SetCharacterInfo(charInfo);
				myEvent.iReturn = 1;
				break;
			}
			case 822083784u:
			{
				sP_FE2CL_GM_REP_PC_ANNOUNCE announce = socketData.GetStructT<sP_FE2CL_GM_REP_PC_ANNOUNCE>(0);
				Logger.Log("Character select refused: " + announce.szAnnounceMsg);
				// Shows the server's message and re-enables the GUI so the user can try again.
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", announce.szAnnounceMsg);
				if (this.guiSelection != null)
				{
					this.guiSelection.bGUIEnabled = true;
				}
				myEvent.iReturn = 1;
				break;
			}
			case 822083586u:
			{
				Logger.Log("P_FE2CL_REP_PC_ENTER_SUCC CharSelectionMode");
				CnEvent.SendEvent(new CnEvent(2, 0)
				{
					[0] = 5
				});
				sP_FE2CL_REP_PC_ENTER_SUCC enterSucc = socketData.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);
				CnEvent.SendEvent(new CnEvent(2, 3, 4)
				{
					[0] = enterSucc
				});
				// The server time from the enter reply is stored globally before the GUI is
				// re-enabled and the assets are freed.
				GameFrame.uiServerTime = enterSucc.uiSvrTime;
				this.guiSelection.bGUIEnabled = true;
				cnOption.soundOption.Apply();
				CnEvent.SendEvent(new CnEvent(9, 6));
				this.guiSelection.bWarpShard = false;
				this.guiSelection.FreeAssets();
				break;
			}
			case 553648139u:
			{
				Logger.Log("P_LS2CL_REP_CHAR_SELECT_SUCC");
				sP_CL2LS_REQ_SHARD_SELECT shardSelect = default(sP_CL2LS_REQ_SHARD_SELECT);
				// The shard number comes from iServerSelected, set in InitMode, and is narrowed to
				// sbyte.
				shardSelect.ShardNum = (sbyte)this.iServerSelected;
				CnEvent sendEvent = new CnEvent(3, 2);
				csSocketData shardPacket = new csSocketData();
				shardPacket.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_SELECT)), 301989895u);
				shardPacket.SetStruct(shardSelect, 0);
				sendEvent[0] = shardPacket;
				CnEvent.SendEvent(sendEvent);
				myEvent.iReturn = 1;
				break;
			}
			case 553648140u:
				// A select failure is only logged with its error code; the GUI is re-enabled so
				// the user can retry.
				Logger.Log(string.Format("sP_LS2CL_REP_CHAR_SELECT_FAIL : {0}", socketData.GetStructT<sP_LS2CL_REP_CHAR_SELECT_FAIL>(0).iErrorCode));
				this.guiSelection.bGUIEnabled = true;
				myEvent.iReturn = 1;
				break;
			case 553648141u:
			{
				sP_LS2CL_REP_CHAR_DELETE_SUCC deleteSucc = socketData.GetStructT<sP_LS2CL_REP_CHAR_DELETE_SUCC>(0);
				// Slot numbers from the server are 1-based, and UpdateOnDelete subtracts one. This
				// case does not set iReturn.
				this.UpdateOnDelete((int)deleteSucc.iSlotNum);
				break;
			}
			case 553648143u:
			{
				Logger.Log("sP_LS2CL_REP_SHARD_SELECT_SUCC");
				sP_LS2CL_REP_SHARD_SELECT_SUCC shardSucc = socketData.GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);
				// The serial key is kept because it goes into both the enter request and the event
				// sent afterwards.
				long iEnterSerialKey = shardSucc.iEnterSerialKey;
				CnEvent connectEvent = new CnEvent(3, 0);
				// The IP bytes are decoded with the platform default encoding.
				string serverIP = Encoding.Default.GetString(shardSucc.g_FE_ServerIP);
				connectEvent[0] = serverIP;
				// The port is the server port plus the offset chosen at login. For example, server
				// port 1000 and offset 2 connect to port 1002.
				connectEvent[1] = (int)(shardSucc.g_FE_ServerPort + this.iServerPortSelected);
				CnEvent.SendEvent(connectEvent);
				// The enter request is sent only if the connect handler left iReturn at 0. The
				// serial-key event below is sent either way.
				if (connectEvent.iReturn == 0)
				{
					sP_CL2FE_REQ_PC_ENTER enterReq = default(sP_CL2FE_REQ_PC_ENTER);
					enterReq.szID = this.strID;
					Logger.Log(enterReq.szID);
					enterReq.iEnterSerialKey = iEnterSerialKey;
					CnEvent enterEvent = new CnEvent(3, 2);
					csSocketData enterPacket = new csSocketData();
					enterPacket.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ENTER)), 318767105u);
					enterPacket.SetStruct(enterReq, 0);
					enterEvent[0] = enterPacket;
					CnEvent.SendEvent(enterEvent);
				}
				CnEvent.SendEvent(new CnEvent(2, 7)
				{
					[0] = iEnterSerialKey
				});
				myEvent.iReturn = 1;
				break;
			}
			case 553648144u:
			{
				sP_LS2CL_REP_SHARD_SELECT_FAIL shardFail = socketData.GetStructT<sP_LS2CL_REP_SHARD_SELECT_FAIL>(0);
				Logger.Log(string.Format("sP_LS2CL_REP_SHARD_SELECT_FAIL : {0}", shardFail.iErrorCode));
				// Error codes 0, 1 and 2 each show a message box and pass the name of this class's
				// ShardSelectFail method. Any other code is only logged.
				switch (shardFail.iErrorCode)
				{
				case 0:
					Logger.Log(shardFail.iErrorCode + " Enter fail: Shard number error");
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 0xC1, "ShardSelectFail", "", null);
					break;
				case 1:
					Logger.Log(shardFail.iErrorCode + " Enter fail: Shard connection error");
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 0xC2, "ShardSelectFail", "", null);
					break;
				case 2:
					Logger.Log(shardFail.iErrorCode + " Enter fail: Selected character error");
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 0xC3, "ShardSelectFail", "", null);
					break;
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Expects the login reply in myEvent[0], then the ID, server number, port offset, intro flag
	/// and warp flag in slots 1 through 5. Every slot is reset to empty with a 12-item array. If
	/// the login reports zero characters, the avatars are built at once because no character info
	/// replies will follow. Otherwise the build waits for SetCharacterInfo to count up to
	/// iMaxCharacter.
	/// </summary>
	private void InitMode(CnEvent myEvent)
	{
		this.isTutorial = false;
		for (int i = 0; i < this.MAX_CHARACTER; i++)
		{
			sCharacterInfo emptyInfo = default(sCharacterInfo);
			emptyInfo.arrItems = new sItemBase[12];
			emptyInfo.bEmpty = true;
			this.arrCharacterInfo[i] = emptyInfo;
		}
		this.iCharsInArrCharacterInfo = 0;
		this.guiSelection = (base.GetComponent(typeof(PriteLioCharSelection)) as PriteLioCharSelection);
		this.guiSelection.bGUIEnabled = true;
		this.guiSelection.LoadAssets();
		// -1 means no choice yet, so SetCharacter3D will pick the last-played slot.
		this.iCurCharacterIndex = -1;
		sP_LS2CL_REP_LOGIN_SUCC loginSucc = (sP_LS2CL_REP_LOGIN_SUCC)myEvent[0];
		this.iLastPlayedSlotNum = (int)loginSucc.iSlotNum;
		this.iMaxCharacter = (int)loginSucc.iCharCount;
		this.strID = (string)myEvent[1];
		this.iServerSelected = (int)myEvent[2];
		this.iServerPortSelected = (int)myEvent[3];
		// This static flag is read by FindEmptySlot, the button logic, SetCharacterInfo and Play.
		CnCharSelectionMode.iPaymentFlag = (int)loginSucc.iPaymentFlag;
		this.iOpenBeta = loginSucc.iOpenBetaFlag;
		if (this.iMaxCharacter == 0)
		{
			// -2 marks "no characters" and makes SetCharacter3D hide every avatar.
			this.iCurCharacterIndex = -2;
			this.guiSelection.SetCharNames();
			this.SetCharacter3D();
		}
		myEvent.iReturn = 1;
		CnEvent.SendEvent(new CnEvent(2, 6)
		{
			[0] = this.strID
		});
		CnEvent.SendEvent(new CnEvent(2, 8)
		{
			[0] = this.iServerPortSelected
		});
		bool playIntro = (bool)myEvent[4];
		this.bWarpShard = (bool)myEvent[5];
		this.guiSelection.bWarpShard = this.bWarpShard;
		// bPlayMovie makes Update watch for a skip key or the end of the movie. If Play returns
		// null, no movie state is set.
		if (playIntro)
		{
			this.Player = cnMoviePlayer.Play("intro.ogv");
			if (this.Player != null)
			{
				this.bPlayMovie = true;
				CnEvent.SendEvent(new CnEvent(9, 6));
			}
		}
		this.guiSelection.ResetMusicOff();
		GlobalManager.Instance().DiscordStatusUpdater.OnCharacterSelection();
	}

	/// <summary>
	/// Re-enters selection using the slots already stored and rebuilds the avatars from
	/// arrCharacterInfo without new server data.
	/// </summary>
	private void InitMode2(CnEvent myEvent)
	{
		this.isTutorial = false;
		this.guiSelection.bGUIEnabled = true;
		this.SetCharacter3D();
		this.guiSelection.LoadAssets();
		this.guiSelection.ResetMusicOff();
	}

	private void InitMode3(CnEvent myEvent)
	{
		this.isTutorial = false;
		this.guiSelection.bGUIEnabled = true;
		sP_LS2CL_REP_CHAR_INFO sCharInfo = (sP_LS2CL_REP_CHAR_INFO)myEvent[0];
		// iMaxCharacter is raised before the info is stored so that SetCharacterInfo's count check
		// can match. For example, with one character, max becomes 2, the new info makes the count
		// 2, and the screen is rebuilt.
		this.IncrementMaxChar(myEvent);
		this.SetCharacterInfo(sCharInfo);
		this.guiSelection.LoadAssets();
		this.guiSelection.ResetMusicOff();
	}

	/// <summary>
	/// Converts one server character record into a local slot entry at index iSlot - 1, so iSlot
	/// must be 1 through 4. A repeated slot overwrites its entry but still raises
	/// iCharsInArrCharacterInfo.
	/// </summary>
	private void SetCharacterInfo(sP_LS2CL_REP_CHAR_INFO sCharInfo)
	{
		sCharacterInfo info = default(sCharacterInfo);
		info.arrItems = new sItemBase[12];
		info.bEmpty = false;
		info.iLevel = sCharInfo.iLevel;
		info.iSlotNumber = (int)sCharInfo.iSlot;
		info.sStyle = sCharInfo.sPC_Style;
		info.sStyle2 = sCharInfo.sPC_Style2;
		info.iX = sCharInfo.iX;
		info.iY = sCharInfo.iY;
		info.iZ = sCharInfo.iZ;
		info.aiDyeColors = sCharInfo.aiDyeColors;
		// All 12 equipment entries are copied; DressupAvatars later reads them by index.
		for (int i = 0; i < 12; i++)
		{
			info.arrItems[i] = sCharInfo.aEquip[i];
		}
		this.arrCharacterInfo[info.iSlotNumber - 1] = info;
		this.iCharsInArrCharacterInfo++;
		// When iPaymentFlag is 0 and more than two characters are stored, adding the last-played
		// slot resets the selection to slot 1. For example, a third character arriving in
		// last-played slot 3 sets iLastPlayedSlotNum to 1.
		if (CnCharSelectionMode.iPaymentFlag == 0 && this.iCharsInArrCharacterInfo > 2 && (int)sCharInfo.iSlot == this.iLastPlayedSlotNum)
		{
			this.iLastPlayedSlotNum = 1;
		}
		// The rebuild fires only when the stored count equals the expected count exactly.
		if (this.iCharsInArrCharacterInfo == this.iMaxCharacter)
		{
			this.guiSelection.SetCharNames();
			this.SetCharacter3D();
			this.UpdateCreateDeleteEnterButtonStatus();
		}
	}

	/// <summary>
	/// Rebuilds all avatars, then chooses which one the main render camera follows. With -1 it
	/// takes the occupied last-played slot, and when warping shards it enters the game at once
	/// through Play. With -2 it hides all avatars; any other value keeps the current index. The
	/// main camera component is disabled at the end in every case.
	/// </summary>
	private void SetCharacter3D()
	{
		this.DressupAvatars();
		CnEvent.SendEvent(new CnEvent(9, 7));
		cnSimpleCharRenderCamera renderCamera = (this.guiSelection.cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera);
		sCharacterInfo info = default(sCharacterInfo);
		if (this.iCurCharacterIndex == -1)
		{
			for (int i = 0; i < this.MAX_CHARACTER; i++)
			{
				if (i + 1 == this.iLastPlayedSlotNum && !this.arrCharacterInfo[i].bEmpty)
				{
					info = this.arrCharacterInfo[i];
					this.iCurCharacterIndex = i;
					if (this.bWarpShard)
					{
						this.Play();
					}
					break;
				}
			}
			// If no occupied slot matches iLastPlayedSlotNum, the first occupied entry is selected
			// as long as any characters exist.
			if (this.iCurCharacterIndex == -1 && this.iMaxCharacter > 0)
			{
				this.iCurCharacterIndex = this.FirstOccupiedIndex();
				info = this.arrCharacterInfo[this.iCurCharacterIndex];
			}
		}
		else if (this.iCurCharacterIndex == -2)
		{
			for (int j = 0; j < this.MAX_CHARACTER; j++)
			{
				this.arrMyAvatars[j].SetActiveRecursively(false);
			}
		}
		else
		{
			info = this.arrCharacterInfo[this.iCurCharacterIndex];
		}
		if (this.iCurCharacterIndex >= 0)
		{
			this.guiSelection.SetCurCharNameNLevel(this.iCurCharacterIndex, info.iLevel);
			// Activates the first iMaxCharacter avatar objects by index and hides the left-hand
			// attachment on each one.
			for (int k = 0; k < this.iMaxCharacter; k++)
			{
				this.arrMyAvatars[k].SetActiveRecursively(true);
				cnAvatarStatus avatarStatus = this.arrMyAvatars[k].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
				if (avatarStatus != null && avatarStatus.actorSkin != null)
				{
					avatarStatus.actorSkin.LinkObjectActive(ActorSkinCombiner.AttachName.LeftHand, false);
				}
			}
			renderCamera.SetAvatar(this.arrMyAvatars[this.iCurCharacterIndex].transform);
		}
		Camera camera = this.guiSelection.cam.GetComponent(typeof(Camera)) as Camera;
		if (camera)
		{
			camera.enabled = false;
		}
	}

	/// <summary>
	/// The yaw is reset to 0 so that a newly chosen character starts at the default angle.
	/// </summary>
	public void SetCurCharacter(int iIndex)
	{
		this.iCurCharacterIndex = iIndex;
		cnSimpleCharRenderCamera renderCamera = this.guiSelection.cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		renderCamera.vAngle.y = 0f;
		this.SetCharacter3D();
	}

	/// <summary>
	/// Chooses the entry path by checking flags in a fixed order, and the first match wins. No
	/// appearance leads to the name flow; a name check of 2 leads to the rejected-name box; a
	/// tutorial flag of 0 leads to the tutorial scene. A zero payment flag with the payzone flag
	/// set is refused; otherwise loading starts. A character with both appearance and tutorial
	/// flags at 0 therefore takes the name flow.
	/// </summary>
	public void Play()
	{
		// Both -1 and -2 leave nothing to play, so only the GUI is re-enabled.
		if (this.iCurCharacterIndex < 0)
		{
			this.guiSelection.bGUIEnabled = true;
			return;
		}
		CnEvent.SendEvent(new CnEvent(9, 6));
		sCharacterInfo info = this.arrCharacterInfo[this.iCurCharacterIndex];
		if (info.sStyle2.iAppearanceFlag == 0)
		{
			cnOption.soundOption.Apply();
			sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC nameSucc = default(sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC);
			nameSucc.iPC_UID = info.sStyle.iPC_UID;
			nameSucc.iSlotNum = (sbyte)info.iSlotNumber;
			nameSucc.iGender = info.sStyle.iGender;
			nameSucc.szFirstName = info.sStyle.szFirstName;
			nameSucc.szLastName = info.sStyle.szLastName;
			CnEvent cnEvent = new CnEvent(2, 0);
			cnEvent[0] = 3;
			CnEvent.SendEvent(cnEvent);
			cnEvent = new CnEvent(2, 3, 1);
			cnEvent[0] = nameSucc;
			// Only an iNameCheck of 1 passes true; any other value passes false.
			if (info.sStyle.iNameCheck == 1)
			{
				cnEvent[1] = true;
			}
			else
			{
				cnEvent[1] = false;
			}
			cnEvent[2] = false;
			CnEvent.SendEvent(cnEvent);
			this.guiSelection.FreeAssets();
		}
		else if (info.sStyle.iNameCheck == 2)
		{
			Logger.Log("Name rejected!");
			// The info is kept in tempInfo so that NameRejected can use it when the message box
			// calls back.
			this.tempInfo = info;
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 0xE2, "NameRejected", "", null);
		}
		else if (info.sStyle2.iTutorialFlag == 0)
		{
			cnOption.soundOption.Apply();
			CnEvent.SendEvent(new CnEvent(2, 0)
			{
				[0] = 21
			});
			CnEvent.SendEvent(new CnEvent(2, 3, 1)
			{
				[0] = info.sStyle.iPC_UID,
				[1] = cnSelnorixShipEventScene.eEventScene.SelectTutorial,
				[2] = 0,
				[3] = this.arrMyAvatars[this.iCurCharacterIndex]
			});
			this.guiSelection = (base.GetComponent(typeof(PriteLioCharSelection)) as PriteLioCharSelection);
			this.guiSelection.FreeAssets();
		}
		else if (CnCharSelectionMode.iPaymentFlag == 0 && info.sStyle2.iPayzoneFlag == 1)
		{
			cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 0xC4, "", "", null);
			this.guiSelection.bGUIEnabled = true;
		}
		else
		{
			CnEvent.SendEvent(new CnEvent(2, 12));
			GameFrame.DongReady();
			AssetLoader.bFullScreen = true;
			// The select request is sent later by the coroutine, after asset loading is ready.
			base.StartCoroutine(this.IsTotorialLoad(info));
		}
	}

	/// <summary>
	/// Sets isTutorial, polls once per frame until the loader is ready for character loading, then
	/// sends the select request with the character UID. The reply is handled in ReceivePacket.
	/// </summary>
	private IEnumerator IsTotorialLoad(sCharacterInfo info)
	{
		this.isTutorial = true;
		while (!AssetLoader.IsReadyFor(AssetLoader.Mode.LOAD_CHARACTER))
		{
			yield return 0;
		}
		CnEvent cnEvent = new CnEvent(3, 2);
		sP_CL2LS_REQ_CHAR_SELECT data = default(sP_CL2LS_REQ_CHAR_SELECT);
		data.iPC_UID = info.sStyle.iPC_UID;
		csSocketData socketData = new csSocketData();
		socketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_SELECT)), 301989893u);
		socketData.SetStruct(data, 0);
		cnEvent[0] = socketData;
		CnEvent.SendEvent(cnEvent);
		Logger.Log("sP_CL2LS_REQ_CHAR_SELECT");
		yield break;
	}

	/// <summary>
	/// Sends a delete request only when the typed text is exactly "DELETE" and at least one
	/// character is stored. Local state changes only when the delete-success reply reaches
	/// UpdateOnDelete, which re-enables the delete UI. The typed text is cleared in every case.
	/// </summary>
	public void DeleteCharacter(string strFirstName)
	{
		if (this.iCharsInArrCharacterInfo > 0)
		{
			sCharacterInfo info = this.arrCharacterInfo[this.iCurCharacterIndex];
			if (strFirstName == "DELETE")
			{
				CnEvent cnEvent = new CnEvent(3, 2);
				sP_CL2LS_REQ_CHAR_DELETE data = default(sP_CL2LS_REQ_CHAR_DELETE);
				data.iPC_UID = info.sStyle.iPC_UID;
				data.szConfirm = "DELETE";
				csSocketData socketData = new csSocketData();
				socketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_DELETE)), 301989894u);
				socketData.SetStruct(data, 0);
				cnEvent[0] = socketData;
				CnEvent.SendEvent(cnEvent);
				this.guiSelection.bDeleteUIEnabled = false;
			}
		}
		this.guiSelection.strFirstName = "";
	}

	/// <summary>The index of the first occupied slot; the last index when every slot before it is empty.</summary>
	private int FirstOccupiedIndex()
	{
		int index = 0;
		while (this.arrCharacterInfo[index].bEmpty && index + 1 < this.MAX_CHARACTER)
		{
			index++;
		}
		return index;
	}

	public void UpdateOnDelete(int iSlotNum)
	{
		// Marks the slot empty but does not compact the array. The selection moves to the first
		// occupied slot.
		this.arrCharacterInfo[iSlotNum - 1].bEmpty = true;
		// Both counters drop together, so the count-equals-max rule in SetCharacterInfo stays
		// aligned.
		this.iMaxCharacter--;
		this.iCharsInArrCharacterInfo--;
		if (this.iCharsInArrCharacterInfo == 0)
		{
			// No characters remain, so -2 hides every avatar and the name and level labels are
			// blanked.
			this.iCurCharacterIndex = -2;
			this.guiSelection.strCurName = "";
			this.guiSelection.strLevel = "";
		}
		else
		{
			this.iCurCharacterIndex = this.FirstOccupiedIndex();
		}
		this.guiSelection.ClearCharNames();
		this.guiSelection.SetCharNames();
		this.SetCharacter3D();
		this.guiSelection.bDeletePressed = false;
		this.guiSelection.bGUIEnabled = true;
		this.guiSelection.bDeleteUIEnabled = true;
		this.UpdateCreateDeleteEnterButtonStatus();
	}

	/// <summary>
	/// Returns the 1-based slot to create in, or 0 when no permitted slot is empty. Open beta
	/// allows only slot 1, a payment flag of 0 allows slots 1 and 2, and otherwise any of the four.
	/// For example, with payment 0 and slots 1 and 2 filled, it returns 0 even when slots 3 and 4
	/// are empty.
	/// </summary>
	public int FindEmptySlot()
	{
		if (this.iOpenBeta == 1)
		{
			if (this.arrCharacterInfo[0].bEmpty)
			{
				return 1;
			}
		}
		else if (CnCharSelectionMode.iPaymentFlag == 0)
		{
			if (this.arrCharacterInfo[0].bEmpty)
			{
				return 1;
			}
			if (this.arrCharacterInfo[1].bEmpty)
			{
				return 2;
			}
		}
		else
		{
			for (int i = 0; i < this.MAX_CHARACTER; i++)
			{
				if (this.arrCharacterInfo[i].bEmpty)
				{
					return i + 1;
				}
			}
		}
		return 0;
	}

	public void CreateCharacter()
	{
		int slot = this.FindEmptySlot();
		// 0 means no permitted slot is free, so nothing is sent.
		if (slot == 0)
		{
			return;
		}
		cnOption.soundOption.Apply();
		CnEvent.SendEvent(new CnEvent(2, 0)
		{
			[0] = 21
		});
		// A new character carries UID 0 and the chosen slot into the name-creation scene.
		CnEvent.SendEvent(new CnEvent(2, 3, 1)
		{
			[0] = 0L,
			[1] = cnSelnorixShipEventScene.eEventScene.NameCreate,
			[2] = slot,
			[3] = null
		});
		CnEvent.SendEvent(new CnEvent(9, 6));
		this.guiSelection = (base.GetComponent(typeof(PriteLioCharSelection)) as PriteLioCharSelection);
		this.guiSelection.FreeAssets();
	}

	/// <summary>
	/// Continues only if the handler of the first event leaves iReturn at 0. Outside the editor, it
	/// calls the page's HomePage function through Application.ExternalCall.
	/// </summary>
	public void Logout()
	{
		CnEvent cnEvent = new CnEvent(3, 1);
		CnEvent.SendEvent(cnEvent);
		if (cnEvent.iReturn == 0)
		{
			CnEvent.SendEvent(new CnEvent(2, 0)
			{
				[0] = 1
			});
			CnEvent.SendEvent(new CnEvent(2, 3, 8));
			if (!Application.isEditor)
			{
				cnSystemMessageManager.SetFocusOUt(true);
				CnEvent.SendEvent(new CnEvent(9, 6));
				WorldDataContainer.SkipUpdate(true);
				GameFrame.bSaveResolution = false;
				Application.ExternalCall("HomePage", new object[]
				{
					base.gameObject
				});
			}
		}
	}

	/// <summary>
	/// Does nothing while no characters are stored. The yaw change is scaled by smoothDeltaTime, so
	/// the rotation speed stays steady across frame rates.
	/// </summary>
	public void RotateLeft()
	{
		if (this.iCharsInArrCharacterInfo == 0)
		{
			return;
		}
		cnSimpleCharRenderCamera renderCamera = this.guiSelection.cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		renderCamera.vAngle.y = renderCamera.vAngle.y - Time.smoothDeltaTime * this.fSpeed;
	}

	public void RotateRight()
	{
		if (this.iCharsInArrCharacterInfo == 0)
		{
			return;
		}
		cnSimpleCharRenderCamera renderCamera = this.guiSelection.cam.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
		renderCamera.vAngle.y = renderCamera.vAngle.y + Time.smoothDeltaTime * this.fSpeed;
	}

	/// <summary>
	/// Also reachable through index 4 of the event table. It recomputes the button states from the
	/// raised count.
	/// </summary>
	public void IncrementMaxChar(CnEvent myEvent)
	{
		this.iMaxCharacter++;
		this.UpdateCreateDeleteEnterButtonStatus();
	}

	/// <summary>
	/// Destroys and recreates all four avatar objects, even for empty slots. Each sits 5 units
	/// apart on Y under this transform, so slot 3 is at Y 15. Only occupied slots are dressed; an
	/// exception in one slot is logged, and the other slots continue.
	/// </summary>
	public void DressupAvatars()
	{
		for (int i = 0; i < this.MAX_CHARACTER; i++)
		{
			UnityEngine.Object.Destroy(this.arrMyAvatars[i]);
			string avatarName = "myAvatar" + i.ToString();
			this.arrMyAvatars[i] = new GameObject(avatarName);
			this.arrMyAvatars[i].transform.parent = base.transform;
			this.arrMyAvatars[i].AddComponent("cnAvatarStatus");
			(this.arrMyAvatars[i].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus).bHighQualitySkin = true;
			this.arrMyAvatars[i].transform.position = new Vector3(0f, (float)i * 5f, 0f);
		}
		for (int k = 0; k < this.MAX_CHARACTER; k++)
		{
			sCharacterInfo info = this.arrCharacterInfo[k];
			if (!info.bEmpty)
			{
				try
				{
					cnAvatarStatus avatarStatus = this.arrMyAvatars[k].GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
					// The upper 16 bits of iOpt hold a combined item ID. When combining is on and
					// that ID is above 0, it replaces iID; for example, iOpt 0x00050003 gives 5.
					// Only entries 0 to 6 and 9 to 11 are copied into iEquipSlot.
					int combinedId = info.arrItems[2].iOpt >> 16 & 65535;
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[2] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[2] = info.arrItems[2].iID;
					}
					combinedId = (info.arrItems[1].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[1] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[1] = info.arrItems[1].iID;
					}
					combinedId = (info.arrItems[3].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[3] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[3] = info.arrItems[3].iID;
					}
					combinedId = (info.arrItems[0].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[0] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[0] = info.arrItems[0].iID;
					}
					combinedId = (info.arrItems[6].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[6] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[6] = info.arrItems[6].iID;
					}
					combinedId = (info.arrItems[5].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[5] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[5] = info.arrItems[5].iID;
					}
					combinedId = (info.arrItems[4].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[4] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[4] = info.arrItems[4].iID;
					}
					combinedId = (info.arrItems[9].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[9] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[9] = info.arrItems[9].iID;
					}
					combinedId = (info.arrItems[10].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[10] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[10] = info.arrItems[10].iID;
					}
					combinedId = (info.arrItems[11].iOpt >> 16 & 65535);
					if (localized.combine == eCombine.ON && combinedId > 0)
					{
						avatarStatus.iEquipSlot[11] = combinedId;
					}
					else
					{
						avatarStatus.iEquipSlot[11] = info.arrItems[11].iID;
					}
					DyeManager.SetExplicitDye(avatarStatus, info.aiDyeColors);
					DyeManager.WarmExplicitDye(info.aiDyeColors, info.arrItems);
					// The copy stops at the shorter of the two arrays.
					for (int l = 0; l < info.arrItems.Length && l < avatarStatus.iEquipAttri.Length; l++)
					{
						avatarStatus.iEquipAttri[l] = info.arrItems[l].iID;
						avatarStatus.iEquipOpt[l] = info.arrItems[l].iOpt;
					}
					avatarStatus.SetLook(info.sStyle);
					DyeManager.HealPreviewLater(avatarStatus);
					// Styles 2, 3 and 4 pick weapon idle clips; 0, 1 and any other value play
					// "stand1".
					if (avatarStatus.iAniStyle == 0)
					{
						avatarStatus.Model.animation.Play("stand1");
					}
					else if (avatarStatus.iAniStyle == 1)
					{
						avatarStatus.Model.animation.Play("stand1");
					}
					else if (avatarStatus.iAniStyle == 2)
					{
						avatarStatus.Model.animation.Play("pistolstand1");
					}
					else if (avatarStatus.iAniStyle == 3)
					{
						avatarStatus.Model.animation.Play("riflestand1");
					}
					else if (avatarStatus.iAniStyle == 4)
					{
						avatarStatus.Model.animation.Play("rocketstand1");
					}
					else
					{
						avatarStatus.Model.animation.Play("stand1");
					}
					// Each slot's own camera follows that avatar's head bone, and its Camera
					// component is disabled.
					cnSimpleCharRenderCamera renderCamera = this.guiSelection.camMyAvatars[k].GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
					Transform head = AvatarUtil.FindObjectByName(this.arrMyAvatars[k].transform, "Bip01 Head");
					renderCamera.SetAvatar(head);
					Camera camera = this.guiSelection.camMyAvatars[k].GetComponent(typeof(Camera)) as Camera;
					if (camera)
					{
						camera.enabled = false;
					}
				}
				catch (Exception ex)
				{
					Logger.LogError(string.Concat(new string[]
					{
						"[CharSelect] DressupAvatars failed for slot ",
						k.ToString(),
						" (",
						info.sStyle.szFirstName,
						" ",
						info.sStyle.szLastName,
						"): ",
						(ex != null) ? ex.ToString() : null
					}));
				}
			}
		}
	}

	/// <summary>
	/// Sets the Create button: with open beta it needs slot 1 empty, with payment 1 it needs fewer
	/// than MAX_CHARACTER characters, and otherwise slot 1 or slot 2 empty. Delete and Enter are
	/// off only when iMaxCharacter is 0.
	/// </summary>
	private void UpdateCreateDeleteEnterButtonStatus()
	{
		if (this.iOpenBeta == 1)
		{
			if (this.arrCharacterInfo[0].bEmpty)
			{
				this.guiSelection.bCreateButtonEnable = true;
			}
			else
			{
				this.guiSelection.bCreateButtonEnable = false;
			}
		}
		else if (CnCharSelectionMode.iPaymentFlag == 1)
		{
			if (this.iMaxCharacter != this.MAX_CHARACTER)
			{
				this.guiSelection.bCreateButtonEnable = true;
			}
			else
			{
				this.guiSelection.bCreateButtonEnable = false;
			}
		}
		else if (!this.arrCharacterInfo[0].bEmpty && !this.arrCharacterInfo[1].bEmpty)
		{
			this.guiSelection.bCreateButtonEnable = false;
		}
		else
		{
			this.guiSelection.bCreateButtonEnable = true;
		}
		if (this.iMaxCharacter == 0)
		{
			this.guiSelection.bDeleteButtonEnable = false;
			this.guiSelection.bEnterButtonEnabled = false;
			return;
		}
		this.guiSelection.bDeleteButtonEnable = true;
		this.guiSelection.bEnterButtonEnabled = true;
	}

	/// <summary>
	/// Its name is passed to the shard-failure message boxes in ReceivePacket; it logs the user
	/// out.
	/// </summary>
	private void ShardSelectFail()
	{
		this.Logout();
	}

	/// <summary>
	/// Its name is passed to the message box in Play. It uses the tempInfo stored there to open the
	/// name flow with the slot, the name check value and the UID.
	/// </summary>
	private void NameRejected()
	{
		cnOption.soundOption.Apply();
		CnEvent.SendEvent(new CnEvent(2, 0)
		{
			[0] = 4
		});
		CnEvent.SendEvent(new CnEvent(2, 3, 0)
		{
			[0] = this.tempInfo.iSlotNumber,
			[1] = (int)this.tempInfo.sStyle.iNameCheck,
			[2] = this.tempInfo.sStyle.iPC_UID
		});
		this.guiSelection = (base.GetComponent(typeof(PriteLioCharSelection)) as PriteLioCharSelection);
		this.guiSelection.FreeAssets();
	}

	public static string OwnName = "CharSelectionMode";

	private bool bDyeDebugShow;

	private string strDyeDebugText = "";

	/// <summary>
	/// A 1-based slot number from the login reply, compared with i + 1 in SetCharacter3D.
	/// </summary>
	public int iLastPlayedSlotNum;

	/// <summary>
	/// -1 means not yet chosen, -2 means no characters, and any other value is a 0-based index into
	/// arrCharacterInfo.
	/// </summary>
	public int iCurCharacterIndex = -1;

	/// <summary>
	/// Indexed by server slot number minus one. An entry with bEmpty set is a free slot.
	/// </summary>
	public sCharacterInfo[] arrCharacterInfo = new sCharacterInfo[4];

	/// <summary>
	/// The arrays are fixed at four entries, so raising this value without resizing them would
	/// index past their ends.
	/// </summary>
	public int MAX_CHARACTER = 4;

	/// <summary>
	/// The number of characters the server reports. It rises on creation and falls on deletion, and
	/// the rebuild is triggered when iCharsInArrCharacterInfo reaches it.
	/// </summary>
	public int iMaxCharacter;

	private string strID;

	private CnCharSelectionMode.ManagerFunc[] arrayCallFunc = new CnCharSelectionMode.ManagerFunc[5];

	public GameObject[] arrMyAvatars = new GameObject[4];

	public static int iPaymentFlag;

	public int iOpenBeta;

	/// <summary>
	/// Counts the character infos stored so far, compared against iMaxCharacter.
	/// </summary>
	public int iCharsInArrCharacterInfo;

	private PriteLioCharSelection guiSelection;

	private MusicController mc;

	private int iServerSelected;

	private int iServerPortSelected;

	public float fSpeed;

	private bool bWarpShard;

	public bool isTutorial;

	/// <summary>
	/// Holds the character whose name was rejected until NameRejected runs.
	/// </summary>
	private sCharacterInfo tempInfo;

	public bool bPlayMovie;

	private cnMoviePlayer Player;

	private int iNumLoadingChars;

	private int iHarnessReadyFrames;
}
