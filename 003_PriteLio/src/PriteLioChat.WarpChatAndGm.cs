/*
 * Handles what happens when the player submits the chat box, plus warping, vehicle toggling,
 * leaving a group and GM helpers. Chat takes ChatString and strips typed item links. It then
 * either runs a local slash command or sends a chat packet for the selected tab, records the
 * history and clears the text. WarpAway arms fWarpTimer and bWarpEnable, which SendWarpAway and
 * ResetWarp later clear; SendWarpAway also sends a regen request aimed at the nearest XCom row
 * from GetXCom. The GM helpers are static, reach the live instance through ms_Chat, and gate on
 * the iUserLevel read from ms_Chat.myuser's cnOwnAvatarStatus.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using PriteLio;
using PriteLio.DyeCostumeGui;
using Helpers;
using UnityEngine;

public partial class PriteLioChat : MonoBehaviour
{
	/// <summary>
	/// Finds the XCom table row nearest to myuser's position among rows valid for where the player
	/// is. Inside an instance map, only rows whose m_iZone equals iInsMapNum qualify. Outside one,
	/// only rows with m_iZone 0 qualify. Rows with m_iXpos 0 are skipped. The result is 0 when
	/// nothing qualifies, which SendWarpAway passes on as the regen index unchanged.
	/// </summary>
	private int GetXCom()
	{
		bool flag = false;
		float num = 0f;
		int result = 0;
		CnEvent cnEvent = new CnEvent(1, 0);
		// The table comes back through the event: slot 0 holds the request before SendEvent and
		// the XComTableScript after it.
		cnEvent[0] = TableContainer.TableObject.XComTable;
		CnEvent.SendEvent(cnEvent);
		XComTableScript xComTableScript = (XComTableScript)cnEvent[0];
		cnOwnAvatarStatus cnOwnAvatarStatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		// The loop starts at 1, so row 0 is never picked; a result of 0 therefore means no match.
		for (int i = 1; i < xComTableScript.m_pXComData.Length; i++)
		{
			XComElement xComElement = xComTableScript.m_pXComData[i];
			Vector3 vLoc = default(Vector3);
			if (xComElement.m_iXpos != 0)
			{
				CoordUtil.ServerToClient(ref xComElement.m_iXpos, ref xComElement.m_iYpos, ref xComElement.m_iZpos, ref vLoc);
				if (cnOwnAvatarStatus.bInsMap)
				{
					if (xComElement.m_iZone == 0)
					{
						continue;
					}
					if (xComElement.m_iZone != cnOwnAvatarStatus.iInsMapNum)
					{
						continue;
					}
				}
				else if (xComElement.m_iZone != 0)
				{
					continue;
				}
				// The first qualifying row sets the baseline distance, and later rows replace it
				// only when strictly closer. For example, rows at distances 30, 20 and 20 give the
				// index of the first 20.
				if (flag)
				{
					float magnitude = (vLoc - myuser.position).magnitude;
					if (magnitude < num)
					{
						result = i;
						num = magnitude;
					}
				}
				else
				{
					result = i;
					num = (vLoc - myuser.position).magnitude;
					flag = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Toggles the vehicle. It refuses with a failure sound in an instance map, in combat, during a
	/// special animation or in the tutorial. Focus is released first; if the player is already
	/// mounted (iVehicle &gt; 0), an off request is sent. Otherwise an on request is sent only when
	/// cooltime 10 is not running, and focus is restored when it is. Every path that gets past the
	/// refusal hides the nano menu and re-enables GUI.
	/// </summary>
	private void OnVehicle()
	{
		Component player = UserContainer.GetPlayer();
		cnAvatarAnimation cnAvatarAnimation = player.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
		player.GetComponent(typeof(cnAvatarThirdPersonMove));
		cnOwnAvatarStatus cnOwnAvatarStatus = player.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		bool flag = GameCondition.IsEventCondition(eCondition.eC_Combat);
		if (cnOwnAvatarStatus.bInsMap || flag || cnAvatarAnimation.IsSpecialAnimation() || cntutorialscript.bTutorial)
		{
			SoundUtil.Playsound("Action_Failure01");
			return;
		}
		cnSystemMessageManager.SetFocusOUt(true);
		if (cnAvatarAnimation.iVehicle > 0)
		{
			sP_CL2FE_REQ_PC_VEHICLE_OFF value = default(sP_CL2FE_REQ_PC_VEHICLE_OFF);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_OFF)), 318767264, value);
		}
		else if (!GameCondition.IsCoolTime(10))
		{
			sP_CL2FE_REQ_PC_VEHICLE_ON value2 = default(sP_CL2FE_REQ_PC_VEHICLE_ON);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_VEHICLE_ON)), 318767263, value2);
		}
		else
		{
			cnSystemMessageManager.SetFocusOUt(false);
		}
		base.transform.parent.SendMessage("ShowNanoMenu", false);
		GUI.enabled = true;
	}

	/// <summary>
	/// In a ring race under the USE setting, the warp is not armed: two events carrying 16 and
	/// FailEcom are sent instead. Every other case arms a 10 second warp timer and grabs focus.
	/// </summary>
	private void WarpAway()
	{
		if (localized.WarpAwayEp == eWarpAwayEp.USE)
		{
			if (myowstatus.bRingRace)
			{
				CnEvent.SendEvent(new CnEvent(2, 0)
				{
					[0] = 16
				});
				CnEvent.SendEvent(new CnEvent(2, 4, 0)
				{
					[0] = 16,
					[1] = cnRaceMode.Type.FailEcom,
					[2] = null
				});
			}
			else
			{
				fWarpTimer = 10f;
				bWarpEnable = true;
				cnSystemMessageManager.SetFocusOUt(true);
			}
		}
		else
		{
			fWarpTimer = 10f;
			bWarpEnable = true;
			cnSystemMessageManager.SetFocusOUt(true);
		}
	}

	/// <summary>
	/// Cancels an armed warp from anywhere through the ms_Chat instance, which must be non-null
	/// here because it is dereferenced without a check.
	/// </summary>
	public static void ResetWarp()
	{
		ms_Chat.fWarpTimer = 0f;
		ms_Chat.bWarpEnable = false;
		cnSystemMessageManager.SetFocusOUt(false);
	}

	/// <summary>
	/// Clears the armed-warp state, starts cooltime 12, and sends a regen request of type 5 with
	/// the nearest XCom index. The request is queued as socket data through an event rather than
	/// SendPacket. Afterwards, movement packet sending is switched off on the avatar's move
	/// component.
	/// </summary>
	private void SendWarpAway()
	{
		fWarpTimer = 0f;
		bWarpEnable = false;
		GameCondition.SetUpdateCoolTime(12);
		sP_CL2FE_REQ_PC_REGEN sP_CL2FE_REQ_PC_REGEN = default(sP_CL2FE_REQ_PC_REGEN);
		sP_CL2FE_REQ_PC_REGEN.iRegenType = 5;
		sP_CL2FE_REQ_PC_REGEN.iIndex = GetXCom();
		csSocketData csSocketData = new csSocketData();
		csSocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_REGEN)), 318767113);
		csSocketData.SetStruct(sP_CL2FE_REQ_PC_REGEN, 0);
		CnEvent.SendEvent(new CnEvent(3, 2)
		{
			[0] = csSocketData
		});
		(myuser.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove).bEnableSendPacket = false;
	}

	private void LeaveGroup_OK()
	{
		sP_CL2FE_REQ_PC_GROUP_LEAVE value = default(sP_CL2FE_REQ_PC_GROUP_LEAVE);
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GROUP_LEAVE)), 318767183, value);
		// After leaving, only tab 0 stays enabled and selected; bTabEnable must hold at least
		// three entries.
		for (int i = 0; i < 3; i++)
		{
			bTabEnable[i] = false;
		}
		bTabEnable[0] = true;
		SelectTab = 0;
	}

	/// <summary>
	/// Each slash command below posts its result locally with AddChatString(1, ...), clears
	/// ChatString and returns before the history step, so commands are never recalled. Matching
	/// runs top to bottom, which matters for prefixes. "/reflecttune" and "/reflectitem" must stay
	/// above "/reflect", because StartsWith("/reflect") would also catch them. "/fd" catches any
	/// text starting with those letters.
	/// </summary>
	private void Chat()
	{
		// A destroyed or missing mystatus converts to false through Unity's bool operator, so
		// nothing is sent before the avatar exists.
		if (ChatString.Length == 0 || (bool)mystatus == false)
		{
			return;
		}

		// detect & strip item links typed into chat
		bool hasTypedLinks;
		ChatString = Helpers.ItemLink.RemoveTyped(ChatString, out hasTypedLinks);
		if (hasTypedLinks)
		{
			AddChatString(1, "Item links are made with shift + click on an item, not by typing.");
			// If the message was nothing but typed links, it is dropped instead of sent.
			if (ChatString.Trim().Length == 0)
			{
				ChatString = string.Empty;
				return;
			}
		}
		// encode pending links before the slang filtering
		string historyEntry = ChatString; // recallable in the editor as typed
		ChatString = EncodePendingLinks(ChatString);

		// test tooling: /linkbox <top> <bottom> - retune the box at runtime
		if (ChatString.Trim().ToLower().StartsWith("/linkbox"))
		{
			// Split(' ') keeps empty tokens, so "/linkbox  3 1" gives args[1] as "", the parse
			// fails and the usage line is shown.
			string[] args = ChatString.Trim().Split(' ');
			float top, bottom;
			// These floats parse with the current culture, while /reflecttune, /reflect and the
			// /ceff scale use the invariant culture.
			if (args.Length >= 3 && float.TryParse(args[1], out top) && float.TryParse(args[2], out bottom))
			{
				AddChatString(1, ItemLinkView.TuneBox(top, bottom));
			}
			else
			{
				AddChatString(1, ItemLinkView.BoxInfo() + "   (usage: /linkbox <top> <bottom>, e.g. /linkbox 3 1)");
			}
			ChatString = string.Empty;
			return;
		}

		// user level command: server clock status line
		if (ChatString.Trim().ToLower() == "/clock")
		{
			AddChatString(1, ServerClock.StatusLine());
			ChatString = string.Empty;
			return;
		}

		// user level command: "fubby" -> presence reply
		if (ChatString.Trim().ToLower() == "fubby")
		{
			AddChatString(1, "yes i am here");
			ChatString = string.Empty;
			return;
		}

		// user-level: per-dong frame profiler toggle
		if (ChatString.Trim().ToLower() == "/dongprof")
		{
			DongProfiler.Enabled = !DongProfiler.Enabled;
			AddChatString(1, DongProfiler.Enabled
				? "dong profiler ON - walk into a new dong, then read the lines below"
				: "dong profiler OFF");
			ChatString = string.Empty;
			return;
		}

		// user-level: toggle the dye window
		if (ChatString.Trim().ToLower() == "/dye")
		{
			// GetGUI may return null, in which case the command just clears the text; otherwise
			// visibility flips from GameObject.active.
			DyeCostumeGui dye = Helpers.GuiHelper.GetGUI<DyeCostumeGui>();
			if (dye != null)
			{
				Helpers.GuiHelper.ShowGUI(dye, !dye.GameObject.active);
			}
			ChatString = string.Empty;
			return;
		}

		// user level: retune the dye channel transfer curve live
		if (ChatString.Trim().ToLower().StartsWith("/dyetune"))
		{
			string[] dyeArgs = ChatString.Trim().Split(' ');
			if (dyeArgs.Length >= 3)
			{
				float dp, dw;
				if (float.TryParse(dyeArgs[1], out dp) && float.TryParse(dyeArgs[2], out dw))
				{
					// The optional arguments start from the live values. A failed TryParse still
					// writes 0 to its out variable, so "/dyetune 1.5 0.6 x" passes a boost of 0.
					float boost = ActorSkinCombiner.DyeColorBoost;
					float sat = ActorSkinCombiner.DyeSaturation;
					float shadow = ActorShadowCaster.DyeShadowBoost;
					if (dyeArgs.Length >= 4) float.TryParse(dyeArgs[3], out boost);
					if (dyeArgs.Length >= 5) float.TryParse(dyeArgs[4], out sat);
					if (dyeArgs.Length >= 6) float.TryParse(dyeArgs[5], out shadow);
					AddChatString(1, DyeManager.Tune(dp, dw, boost, sat, shadow));
				}
				else
				{
					AddChatString(1, "usage: /dyetune <power> <weight> [boost] [sat] [shadow]   e.g. /dyetune 1.5 0.6 1.0 1.6 2.5");
				}
			}
			else
			{
				AddChatString(1, DyeManager.TuneInfo() + "   (usage: /dyetune <power> <weight> [boost] [sat] [shadow])");
			}
			ChatString = string.Empty;
			return;
		}

		// user level diagnostic: dye state, one chat line per entry
		if (ChatString.Trim().ToLower() == "/dyedebug")
		{
			// DebugState returns newline-separated text; empty lines, including one after a
			// trailing newline, are skipped.
			string[] dyeLines = DyeManager.DebugState().Split('\n');
			for (int dli = 0; dli < dyeLines.Length; dli++)
			{
				if (dyeLines[dli].Length > 0)
				{
					AddChatString(1, dyeLines[dli]);
				}
			}
			ChatString = string.Empty;
			return;
		}

		// user level: retune the dye alpha window live
		if (ChatString.Trim().ToLower().StartsWith("/dyealpha"))
		{
			string[] aargs = ChatString.Trim().Split(' ');
			if (aargs.Length >= 3)
			{
				float alow, ahigh;
				if (float.TryParse(aargs[1], out alow) && float.TryParse(aargs[2], out ahigh))
				{
					AddChatString(1, DyeManager.TuneAlpha(alow, ahigh));
				}
				else
				{
					AddChatString(1, "usage: /dyealpha <low> <high>   e.g. /dyealpha 0.40 0.50");
				}
			}
			else
			{
				AddChatString(1, "dye alpha window: low=" + DyeManager.AlphaLow.ToString("0.00") + " high=" + DyeManager.AlphaHigh.ToString("0.00")
					+ "   (usage: /dyealpha <low> <high>)");
			}
			ChatString = string.Empty;
			return;
		}

		// user level: GUI preview supersampling factor
		if (ChatString.Trim().ToLower().StartsWith("/dyess"))
		{
			string[] sargs = ChatString.Trim().Split(' ');
			float sval;
			if (sargs.Length >= 2 && float.TryParse(sargs[1], out sval))
			{
				AddChatString(1, AvatarUtil.SetHQPreviewScale(sval));
			}
			else
			{
				AddChatString(1, "GUI preview supersampling: " + AvatarUtil.HQPreviewScale.ToString("0.0")
					+ "x   (usage: /dyess <n>, 1 = off, e.g. /dyess 3)");
			}
			ChatString = string.Empty;
			return;
		}

		// user level: export the current avatar to FBX (binary unless "ascii")
		if (ChatString.Trim().ToLower() == "/exportfbx" || ChatString.Trim().ToLower() == "/exportfbx ascii")
		{
			// Only the two exact forms reach this point. Export receives true for binary, so
			// "/exportfbx" is binary and "/exportfbx ascii" passes false.
			bool ascii = ChatString.Trim().ToLower().EndsWith("ascii");
			AddChatString(1, AvatarFbxExporter.Export(!ascii));
			ChatString = string.Empty;
			return;
		}

		// user level: FBX export diagnostics
		if (ChatString.Trim().ToLower() == "/exportfbxdiag")
		{
			AddChatString(1, AvatarFbxExporter.ExportDiag());
			ChatString = string.Empty;
			return;
		}

		// user level: toggle / tune the wind sway on your own avatar
		if (ChatString.Trim().ToLower().StartsWith("/hairwind"))
		{
			// HairWind receives every token, including the command itself at index 0.
			AddChatString(1, HairWind.ToggleOwn(ChatString.Trim().Split(' ')));
			ChatString = string.Empty;
			return;
		}

		// /fd diagnostic toggles (GM-only)
		if (ChatString.Trim().ToLower().StartsWith("/fd"))
		{
			string[] fargs = ChatString.Trim().Split(' ');
			// fsub is "" when no subcommand is given; that case changes nothing and just prints
			// the status line.
			string fsub = (fargs.Length >= 2) ? fargs[1].ToLower() : "";
			if (!IsLocalGM())
			{
				AddChatString(1, "/fd is GM-only.");
			}
			else
			{
				// Each named case flips one diagnostic flag. "off" restores the baseline:
				// occlusion and prop occlusion on, the other four off. An unknown word prints the
				// usage, and the status line still follows.
				switch (fsub)
				{
					case "tint": ActorShadowCaster.DiagTintOff = !ActorShadowCaster.DiagTintOff; break;
					case "white": ActorShadowCaster.DiagTintWhite = !ActorShadowCaster.DiagTintWhite; break;
					case "skin": ActorSkinCombiner.DiagForceHighSkin = !ActorSkinCombiner.DiagForceHighSkin; break;
					case "occ": NpcMoveController.EnableOcclusionCull = !NpcMoveController.EnableOcclusionCull; break;
					case "prop": FFOcclusionCulling.EnablePropOcclusion = !FFOcclusionCulling.EnablePropOcclusion; break;
					case "flips": NpcMoveController.DiagNoVisibilityFlips = !NpcMoveController.DiagNoVisibilityFlips; break;
					case "off":
						ActorShadowCaster.DiagTintOff = false;
						ActorShadowCaster.DiagTintWhite = false;
						ActorSkinCombiner.DiagForceHighSkin = false;
						NpcMoveController.EnableOcclusionCull = true;
						FFOcclusionCulling.EnablePropOcclusion = true;
						NpcMoveController.DiagNoVisibilityFlips = false;
						break;
					case "": break;
					default:
						AddChatString(1, "/fd [tint|white|skin|occ|prop|flips|off]");
						break;
				}
				AddChatString(1, "[FD] tint=" + ActorShadowCaster.DiagTintOff + " white=" + ActorShadowCaster.DiagTintWhite + " skin=" + ActorSkinCombiner.DiagForceHighSkin + " occ=" + NpcMoveController.EnableOcclusionCull + " prop=" + FFOcclusionCulling.EnablePropOcclusion + " flips=" + NpcMoveController.DiagNoVisibilityFlips);
			}
			ChatString = string.Empty;
			return;
		}

		// user-level: describe the local player's reflective weapon state
		if (ChatString.Trim().ToLower().StartsWith("/reflectitem"))
		{
			AddChatString(1, ReflectiveManager.Describe());
			ChatString = string.Empty;
			return;
		}

		// user level: retune the classifier thresholds live
		if (ChatString.Trim().ToLower().StartsWith("/reflecttune"))
		{
			string[] rtargs = ChatString.Trim().Split(' ');
			// "off" sends null to Tune. "mask" needs two more tokens. Anything else is read as up
			// to seven positional overrides.
			if (rtargs.Length >= 2 && rtargs[1].ToLower() == "off")
			{
				AddChatString(1, ReflectiveManager.Tune(null));
			}
			else if (rtargs.Length >= 4 && rtargs[1].ToLower() == "mask")
			{
				// mask band overrides: low, high
				float mloR, mhiR;
				if (float.TryParse(rtargs[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mloR)
					&& float.TryParse(rtargs[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mhiR))
				{
					AddChatString(1, ReflectiveManager.TuneMask(mloR, mhiR));
				}
				else
				{
					AddChatString(1, "reflecttune mask <low> <high>");
				}
			}
			else
			{
				float[] vals = { 0.18f, 1.0f, 1.0f, 0.6f, 0.4f, 0.5f, 0.8f };
				// Only tokens that parse replace a default, so "/reflecttune 0.2 x 0.9" yields
				// 0.2, 1.0, 0.9 and then the remaining defaults.
				for (int ti = 0; ti < vals.Length && ti + 1 < rtargs.Length; ti++)
				{
					float parsed;
					if (float.TryParse(rtargs[ti + 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsed))
					{
						vals[ti] = parsed;
					}
				}
				AddChatString(1, ReflectiveManager.Tune(vals));
			}
			ChatString = string.Empty;
			return;
		}

		// user level: attach / re-tune the weapon reflection effect
		if (ChatString.Trim().ToLower().StartsWith("/reflect"))
		{
			string[] rargs = ChatString.Trim().Split(' ');
			if (rargs.Length >= 2 && rargs[1].ToLower() == "off")
			{
				AddChatString(1, WeaponReflectEffect.Remove());
			}
			else
			{
				// defaults: /reflect <i> <gmx> <gmy> <fres> <wrap> <lodx> <lody>
				float[] rvals = { 1.0f, 2.0f, 2.0f, 0.6f, 0.4f, 0.5f, 0.8f };
				// Same positional scheme as /reflecttune. For example, "/reflect 1.5" changes only
				// the first value and keeps 2.0, 2.0, 0.6, 0.4, 0.5, 0.8.
				for (int ri = 0; ri < rvals.Length && ri + 1 < rargs.Length; ri++)
				{
					float rparsed;
					if (float.TryParse(rargs[ri + 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rparsed))
					{
						rvals[ri] = rparsed;
					}
				}
				AddChatString(1, WeaponReflectEffect.Apply(rvals[0], rvals[1], rvals[2], rvals[3], rvals[4], rvals[5], rvals[6]));
			}
			ChatString = string.Empty;
			return;
		}

		// user level: spawn a visual effect on the local player - /ceff <id> [scale]
		if (ChatString.Trim().ToLower().StartsWith("/ceff"))
		{
			string[] eargs = ChatString.Trim().Split(' ');
			int effId;
			// The effect needs an integer id and a live mystatus transform. The scale is accepted
			// only when it parses and is above 0, so "/ceff 12 -2" spawns at scale 1.
			if (eargs.Length >= 2 && int.TryParse(eargs[1], out effId)
				&& mystatus != null && mystatus.transform != null)
			{
				float effScale = 1.0f;
				float parsedScale;
				if (eargs.Length >= 3 && float.TryParse(eargs[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out parsedScale) && parsedScale > 0f)
				{
					effScale = parsedScale;
				}
				GameObject effobj = EffectController.InstantiateEffect(effId, mystatus.transform.position, Quaternion.identity, false, null);
				// Particle scale is applied only when the effect spawned and the scale differs
				// from 1.
				if (effobj != null && effScale != 1.0f)
				{
					EffectEmitterController eemit = effobj.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController;
					if (eemit != null) eemit.SetParticleScale(effScale);
				}
				AddChatString(1, effobj != null
					? ("effect " + effId + " spawned" + (CustomEffects.Has(effId) ? " (custom)" : ""))
					: ("effect " + effId + " FAILED"));
			}
			else
			{
				AddChatString(1, "usage: /ceff <id> [scale]");
			}
			ChatString = string.Empty;
			return;
		}

		// Text that CheckCheatKey accepts sends no chat packet here but still goes into the
		// history below. Special state 64 shows a message box and returns without recording
		// history.
		if (CheckCheatKey())
		{
			if (localized.ChatModify == eChatModify.Used && (bool)base.transform.parent)
			{
				base.transform.parent.SendMessage("ShowNanoMenu", false);
			}
		}
		else if (mystatus.CheckSpecialState(64))
		{
			priteLioNanocom.SendMessageBox(base.gameObject, 0, 136, 7, null, "");
			ChatString = string.Empty;
			return;
		}
		else
		{
			// When the spam check fails, the method returns with ChatString unchanged and no
			// history entry.
			if (!CheckSpam())
			{
				return;
			}
			if (localized.local == eLocal.ALL)
			{
				// The slang check edits ChatString in place, after link encoding, and only for the
				// ALL locale.
				schecker.CheckStringIgnoreBlank(ref ChatString);
			}
			// TabName[0] sends free chat, [2] buddy chat and [1] group chat. A filter matching
			// none of them sends nothing, but the text is still logged and recorded.
			if (SendFilter == TabName[0])
			{
				sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE value = default(sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE);
				value.szFreeChat = ChatString;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE)), 318767111, value);
			}
			else if (SendFilter == TabName[2])
			{
				// Buddy chat is sent only while m_iBuddyIndex is not -1. The recipient comes from
				// iSendIndex, which is also narrowed to sbyte for the slot.
				if (m_iBuddyIndex != -1)
				{
					sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE value2 = default(sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE);
					value2.szFreeChat = ChatString;
					value2.iBuddyPCUID = pBuddyMngr.m_sBuddyList[iSendIndex].iPCUID;
					value2.iBuddySlot = (sbyte)iSendIndex;
					CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_BUDDY_FREECHAT_MESSAGE)), 318767159, value2);
				}
			}
			else if (SendFilter == TabName[1])
			{
				sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE value3 = default(sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE);
				value3.szFreeChat = ChatString;
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_ALL_GROUP_FREECHAT_MESSAGE)), 318767203, value3);
			}
			Logger.Log("Send Chat : " + SendFilter + " : " + ChatString);
		}
		// History keeps the text as typed, before encoding and filtering. It is capped at
		// iMaxHistoryList by dropping the oldest entry. iCurHistory points one past the newest
		// entry.
		ChatHistory.Add(historyEntry);
		if (ChatHistory.Count > iMaxHistoryList)
		{
			ChatHistory.RemoveAt(0);
		}
		iCurHistory = ChatHistory.Count;
		ChatString = string.Empty;
		return;
	}

	/// <summary>
	/// Walks a 200 by 200 grid of dong coordinates and, for each one that has an Ep root, waits for
	/// its ring activation before moving on. Cells map to world space at 512 units each; for
	/// example x 3, z 5 gives (1536, 0, 2560). A non-zero locale builds the prefix from its attach
	/// folder name.
	/// </summary>
	public IEnumerator GetAllMapRings()
	{
		for (int x = 0; x < 200; x++)
		{
			for (int z = 0; z < 200; z++)
			{
				string strPrefix = string.Empty;
				strPrefix = ((localized.local != 0) ? DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], x, z) : DongLoader.GetPrefix(x, z));
				if (GameFrameEpContainer.ms_pEpContainer.SearchEpRoot(strPrefix) != null)
				{
					Vector3 vMapdongPos = new Vector3((float)(x * 512), 0f, (float)(z * 512));
					yield return StartCoroutine(GameFrameEpContainer.ms_pEpContainer.ActivateRingsThread(vMapdongPos));
				}
			}
		}
	}

	// true when the local player's account level is a GM (UserLevel <= 50)
	public static bool IsLocalGM()
	{
		// Also false while the chat instance, the user or its status component is missing. The
		// limit here is 50, while summon, command and warp accept only 0 to 30, so levels 31 to 50
		// pass this check but not those.
		if (ms_Chat == null || ms_Chat.myuser == null)
		{
			return false;
		}
		cnOwnAvatarStatus me = ms_Chat.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		return me != null && me.iUserLevel <= 50;
	}

	// raw UserLevel of the local player, -1 while it is not available
	public static int GetLocalUserLevel()
	{
		if (ms_Chat == null || ms_Chat.myuser == null)
		{
			return -1;
		}
		cnOwnAvatarStatus me = ms_Chat.myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		return (me == null) ? -1 : me.iUserLevel;
	}

	// editor hotkeys: GM-only once the player exists; before that,
	// off on the character selection / creation screens
	public static bool EditorShortcutsAllowed()
	{
		// Once a user exists, only GMs get shortcuts. Before that, each of the three mode objects
		// is searched for by FindObjectOfType, and the result is true when none is present.
		if (ms_Chat != null && ms_Chat.myuser != null)
		{
			return IsLocalGM();
		}
		if (FindObjectOfType(typeof(CnCharSelectionMode)) != null) return false;
		if (FindObjectOfType(typeof(CnCharCreationMode)) != null) return false;
		if (FindObjectOfType(typeof(CnCharNameCreationMode)) != null) return false;
		return true;
	}

	// GM item grant, echoed to chat
	public static void GmGiveItem(int iType, int iID, int iOpt = 1)
	{
		// Delegates with echo on.
		GmGiveItem(iType, iID, iOpt, true);
	}

	// 1 = not stackable, otherwise the stack cap
	private static int GmGetStackSize(int iType, int iID)
	{
		// Type 9 is always treated as stackable to 9999. For other types, any row with
		// m_iStackNumber above 1 also maps to 9999, whatever its own number is. A missing table or
		// row, or any exception, yields 1.
		try
		{
			if (iType == 9)
			{
				return 9999;
			}
			BaseTableObject tbl = TableContainer.GetItemTable((InventoryManagerScript.sItemType)iType);
			if (tbl == null) return 1;
			BaseTableElement row = tbl.GetAt(0, iID);
			if (row == null) return 1;
			return (row.m_iStackNumber > 1) ? 9999 : 1;
		}
		catch
		{
			return 1;
		}
	}

	// echo = false suppresses the chat line
	public static void GmGiveItem(int iType, int iID, int iOpt, bool echo)
	{
		try
		{
			// A non-positive id or count does nothing.
			if (iID <= 0 || iOpt <= 0) return;
			int targetCol = -1;
			int newOpt = iOpt;
			int keptTime = 0; // only a slot we stack onto may keep its age
			int cap = GmGetStackSize(iType, iID);

			// For stackable items, the inventory slots are fetched through an event. The first
			// slot holding the same type and id with a count between 1 and cap - 1 is topped up.
			// For example, 9990 in a slot plus 20 requested gives 9999, and 11 are dropped.
			if (cap > 1)
			{
				CnEvent q = new CnEvent(5, 16, 1);
				CnEvent.SendEvent(q, new object[] { 1, 0 });
				OCSlotEntity[] sl = q[0] as OCSlotEntity[];
				if (sl != null)
				{
					for (int i = 0; i < sl.Length; i++)
					{
						OCSlotEntity se = sl[i];
						if (se == null || se.Empty) continue;
						if (se.Item.iItemTableID != iID || se.Item.iItemType != iType) continue;
						int cur = se.Item.iItemOpt;
						if (cur <= 0 || cur >= cap) continue;
						targetCol = se.Colum;
						newOpt = cur + iOpt;
						if (newOpt > cap) newOpt = cap; // extra gets dropped - no second slot for the remainder
						keptTime = se.Item.iItemTimeLimit;
						break;
					}
				}
			}

			// With no slot to top up, the inventory is asked for an empty slot, returned in
			// e15[0]. A result of -1 means none, and then nothing is sent.
			if (targetCol == -1)
			{
				// no stack to top up: ask the inventory for an empty slot
				CnEvent e15 = new CnEvent(5, 15);
				e15[0] = 1;
				e15[1] = 0;
				CnEvent.SendEvent(e15);
				targetCol = (int)e15[0];
				newOpt = iOpt;
				keptTime = 0;
			}

			sP_CL2FE_REQ_PC_GIVE_ITEM set = default(sP_CL2FE_REQ_PC_GIVE_ITEM);
			set.eIL = 1;
			set.iSlotNum = targetCol;
			// Type and id are narrowed to short, so values above 32767 wrap.
			set.Item.iType = (short)iType;
			set.Item.iID = (short)iID;
			set.Item.iOpt = newOpt;
			set.Item.iTimeLimit = keptTime;
			if (set.iSlotNum != -1)
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_GIVE_ITEM)), 318767130, set);
				if (echo && ms_Chat != null)
				{
					// The echo shows the requested count, not the capped newOpt.
					ms_Chat.AddChatString(1, "/itemN " + iType + " " + iID + " " + iOpt);
				}
			}
		}
		catch (Exception e)
		{
			Logger.LogError("GmGiveItem ERR: " + e);
		}
	}

	// GM NPC summon: <iNPCType> x <iCount> (1..100), UserLevel 0..30 only
	public static void GmSummonNpc(int iNPCType, int iCount)
	{
		try
		{
			// The count is clamped into 1..100, so 0 becomes 1 and 250 becomes 100. A level of -1,
			// meaning no status yet, fails the 0..30 gate.
			if (iNPCType <= 0) return;
			if (iCount < 1) iCount = 1;
			if (iCount > 100) iCount = 100;
			int level = GetLocalUserLevel();
			if (level < 0 || level > 30)
			{
				if (ms_Chat != null) ms_Chat.AddChatString(1, "Summoning is GM only.");
				return;
			}
			sP_CL2FE_REQ_NPC_SUMMON set = default(sP_CL2FE_REQ_NPC_SUMMON);
			set.iNPCType = iNPCType;
			set.iNPCCnt = (short)iCount;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NPC_SUMMON)), 318767173, set);
			if (ms_Chat != null) ms_Chat.AddChatString(1, "/summon " + iNPCType + " " + iCount);
		}
		catch (Exception e)
		{
			Logger.LogError("GmSummonNpc ERR: " + e);
		}
	}

	// GM command sent as a free chat message, echoed to chat
	public static void GmSendCommand(string cmd)
	{
		GmSendCommand(cmd, true);
	}

	// echo = false suppresses the chat line
	public static void GmSendCommand(string cmd, bool echo)
	{
		try
		{
			// The command uses the free chat packet directly, skipping Chat's spam check, slang
			// filter and history.
			if (string.IsNullOrEmpty(cmd)) return;
			int level = GetLocalUserLevel();
			if (level < 0 || level > 30)
			{
				if (ms_Chat != null) ms_Chat.AddChatString(1, "That command is GM only.");
				return;
			}
			// Text longer than 127 characters is cut to its first 127, and the echo shows the cut
			// text.
			if (cmd.Length > 127) cmd = cmd.Substring(0, 127);
			sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE set = default(sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE);
			set.szFreeChat = cmd; // sent as typed
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_SEND_FREECHAT_MESSAGE)), 318767111, set);
			if (echo && ms_Chat != null) ms_Chat.AddChatString(1, cmd);
		}
		catch (Exception e)
		{
			Logger.LogError("GmSendCommand ERR: " + e);
		}
	}

	// GM warp to another player by id
	public static void GmWarpToPlayer(int iPC_ID)
	{
		try
		{
			// Same 0..30 level gate as summon. The id is sent unchecked, and no echo is printed.
			int level = GetLocalUserLevel();
			if (level < 0 || level > 30)
			{
				if (ms_Chat != null) ms_Chat.AddChatString(1, "Warping to a player is GM only.");
				return;
			}
			sP_CL2FE_REQ_PC_WARP_TO_PC set = default(sP_CL2FE_REQ_PC_WARP_TO_PC);
			set.iPC_ID = iPC_ID;
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_WARP_TO_PC)), 318767191, set);
		}
		catch (Exception e)
		{
			Logger.LogError("GmWarpToPlayer ERR: " + e);
		}
	}
}
