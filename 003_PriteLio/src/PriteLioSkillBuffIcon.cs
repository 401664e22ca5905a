/*
 * Draws rows of buff and debuff icons with Unity IMGUI for the local avatar, its current target,
 * party members and cash buffs, plus a wall-jump cooldown slot. Start fills parallel flag and ID
 * tables that pair each condition bit with a buff ID. The icon-list methods and BuildMemberRow
 * test a condition bitmask against those bits, look up icon textures for the set bits, and keep
 * textures, buff IDs and first-seen times in parallel ArrayLists. Static timers set through
 * SetBuffTimer, SetNpcBuffTimer and TriggerWallJump are read during drawing to hide expired icons
 * and print remaining seconds. OnOwnGUI and DrawMemberBuffRow render those lists, and ApplyPopIn
 * makes newly appearing icons scale and fade in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PriteLioSkillBuffIcon : MonoBehaviour
{
	private void Start()
	{
		// arrBuffFlag and arrBuffID are parallel: the flag at index i pairs with the ID at index
		// i, so both lists must be kept in the same order and length. The same holds for
		// arrDebuffFlag and arrDebuffID.
		arrBuffFlag.Add(1U);
		arrBuffFlag.Add(4U);
		arrBuffFlag.Add(8U);
		arrBuffFlag.Add(16U);
		arrBuffFlag.Add(32U);
		arrBuffFlag.Add(64U);
		arrBuffFlag.Add(4096U);
		arrBuffFlag.Add(8192U);
		arrBuffFlag.Add(16384U);
		arrBuffFlag.Add(32768U);
		arrBuffFlag.Add(131072U);
		arrBuffFlag.Add(524288U);
		arrBuffFlag.Add(8388608U);
		// These last three flags are handled specially by every list builder below, which compares
		// against these exact values.
		arrBuffFlag.Add(1048576U);
		arrBuffFlag.Add(2097152U);
		arrBuffFlag.Add(4194304U);
		arrDebuffFlag.Add(128U);
		arrDebuffFlag.Add(256U);
		arrDebuffFlag.Add(512U);
		arrDebuffFlag.Add(1024U);
		arrDebuffFlag.Add(65536U);
		arrDebuffFlag.Add(262144U);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_UpMoveSpeed);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_UpJumpHeight);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_UpStealth);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_Phoenix);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_ProtectBattery);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_ProtectInfection);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_MiniMapEnemy);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_MiniMapTresure);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_RewardBlob);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_RewardCash);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_Freedom);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_Invulnerable);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_Heal);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_StimPakSlot1);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_StimPakSlot2);
		arrBuffID.Add(eCharStatusTimeBuffID.eCSTB_StimPakSlot3);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_DnMoveSpeed);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_DnAttackSpeed);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_Stun);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_Sleep);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_Infection);
		arrDebuffID.Add(eCharStatusTimeBuffID.eCSTB_BoundingBall);
		// Instance is set before the timers are reset, so static callers can reach this component
		// once Start has run.
		Instance = this;
		for (int a = 0; a < BUFF_TIMER_COUNT; a++)
		{
			sBuffTimerDur[a] = 0f;
		}
		// The icon is loaded asynchronously, so the wall-jump slot stays hidden until the texture
		// is found, because IsCooldownSlotVisible rejects a null icon.
		StartCoroutine(LoadWallJumpIcon());
	}

	/// <summary>
	/// Polls up to 12 times, one second apart, because the asset may not be available when Start
	/// runs. It stops at the first non-null result and otherwise logs a single warning after about
	/// 12 seconds.
	/// </summary>
	private IEnumerator LoadWallJumpIcon()
	{
		for (int i = 0; i < 12; i++)
		{
			wallJumpIcon = AssetLoadHandler.LoadCustomIfExists("FFRGui/Common/skillicon_walljump.png", typeof(Texture2D)) as Texture2D;
			if (wallJumpIcon != null)
				yield break;
			yield return new WaitForSeconds(1f);
		}
		Logger.LogWarning("PriteLioSkillBuffIcon: FFRGui/Common/skillicon_walljump.png not in bundle, wall-jump cooldown icon disabled");
	}

	/// <summary>
	/// Records the start of a cooldown in shared static state that OnOwnGUI reads. Durations of
	/// 0.01 s or less fall back to 0.3 s, so a zero or negative argument still shows a brief slot.
	/// </summary>
	public static void TriggerWallJump(float fDuration)
	{
		sWallJumpTime = Time.time;
		sWallJumpDur = ((fDuration > 0.01f) ? fDuration : 0.3f);
	}

	/// <summary>
	/// Stores the start time and duration in seconds for one own-buff slot. Out-of-range indices
	/// are ignored, and a zero limit clears the slot. For example, 15000 ms becomes 15.0 s.
	/// </summary>
	public static void SetBuffTimer(int eCSTB, ulong iTimeLimitMs)
	{
		if (eCSTB < 0 || eCSTB >= BUFF_TIMER_COUNT)
		{
			return;
		}
		if (iTimeLimitMs == 0UL)
		{
			sBuffTimerDur[eCSTB] = 0f;
			return;
		}
		sBuffTimerStart[eCSTB] = Time.time;
		sBuffTimerDur[eCSTB] = (float)iTimeLimitMs * 0.001f;
	}

	public static void ClearBuffTimer(int eCSTB)
	{
		if (eCSTB < 0 || eCSTB >= BUFF_TIMER_COUNT)
		{
			return;
		}
		sBuffTimerDur[eCSTB] = 0f;
	}

	/// <summary>
	/// Packs holder kind, holder ID and buff slot into one dictionary key. Because the slot is
	/// below 32 and the lowest bit carries the player flag, distinct non-negative inputs give
	/// distinct keys. Example: player, iID 5, slot 3 gives (5*32+3)*2+1 = 327.
	/// </summary>
	private static int NpcBuffKey(bool bPlayer, int iID, int eCSTB)
	{
		return (iID * BUFF_TIMER_COUNT + eCSTB) * 2 + (bPlayer ? 1 : 0);
	}

	/// <summary>
	/// Only eCT == 1 is keyed as a player. Remaining times of 1000 ms or less remove the entry
	/// instead of storing it, so sub-second leftovers never show a countdown. Otherwise the
	/// absolute expiry time is stored.
	/// </summary>
	public static void SetNpcBuffTimer(int eCT, int iID, int iTB_ID, int iTimeLeftMs)
	{
		if (iTB_ID <= 0 || iTB_ID >= BUFF_TIMER_COUNT)
		{
			return;
		}
		int key = NpcBuffKey(eCT == 1, iID, iTB_ID);
		if (iTimeLeftMs <= 1000)
		{
			sNpcBuffExpiry.Remove(key);
			return;
		}
		sNpcBuffExpiry[key] = Time.time + (float)iTimeLeftMs * 0.001f;
		// Expired entries are not removed when they lapse, so the map is swept only once it grows
		// past 256 entries.
		if (sNpcBuffExpiry.Count > NPC_BUFF_TIMER_GC_AT)
		{
			SweepNpcBuffTimers();
		}
	}

	private static void SweepNpcBuffTimers()
	{
		float now = Time.time;
		// Stale keys are collected first and removed afterwards, because removing from a
		// Dictionary while enumerating it throws.
		List<int> stale = new List<int>();
		foreach (KeyValuePair<int, float> entry in sNpcBuffExpiry)
		{
			if (entry.Value <= now)
			{
				stale.Add(entry.Key);
			}
		}
		for (int i = 0; i < stale.Count; i++)
		{
			sNpcBuffExpiry.Remove(stale[i]);
		}
	}

	/// <summary>
	/// Durations of 1 s or less count as untimed, so those icons are never hidden by the timer. For
	/// example, SetBuffTimer(3, 500) stores 0.5 s, which this treats as not expired.
	/// </summary>
	private bool IsBuffExpired(int eCSTB)
	{
		if (eCSTB <= 0 || eCSTB >= BUFF_TIMER_COUNT)
		{
			return false;
		}
		float dur = sBuffTimerDur[eCSTB];
		if (dur <= 1f)
		{
			return false;
		}
		return Time.time - sBuffTimerStart[eCSTB] >= dur;
	}

	private bool IsNpcBuffExpired(int eCSTB)
	{
		return IsHolderBuffExpired(bTargetIsPlayer, iTargetID, eCSTB);
	}

	private float GetHolderBuffRemain(bool bPlayer, int iID, int eCSTB)
	{
		// A zero holder ID is used when no target is selected; it, like slot 0, yields no
		// remaining time.
		if (eCSTB <= 0 || eCSTB >= BUFF_TIMER_COUNT || iID == 0)
		{
			return 0f;
		}
		float expiry;
		if (!sNpcBuffExpiry.TryGetValue(NpcBuffKey(bPlayer, iID, eCSTB), out expiry))
		{
			return 0f;
		}
		// Clamped so callers can use remain > 0 as the test for drawing a label.
		float remain = expiry - Time.time;
		if (remain > 0f)
		{
			return remain;
		}
		return 0f;
	}

	/// <summary>
	/// Returns false when no expiry is stored, so icons without a known timer stay visible.
	/// </summary>
	private bool IsHolderBuffExpired(bool bPlayer, int iID, int eCSTB)
	{
		if (eCSTB <= 0 || eCSTB >= BUFF_TIMER_COUNT || iID == 0)
		{
			return false;
		}
		float expiry;
		if (!sNpcBuffExpiry.TryGetValue(NpcBuffKey(bPlayer, iID, eCSTB), out expiry))
		{
			return false;
		}
		return Time.time >= expiry;
	}

	private float GetNpcBuffRemain(int eCSTB)
	{
		return GetHolderBuffRemain(bTargetIsPlayer, iTargetID, eCSTB);
	}

	/// <summary>
	/// Draws one party member's icons at (x, y), skipping any whose stored expiry has passed. Icons
	/// that are drawn are packed left at a 30 px step, so hidden ones leave no gap. The
	/// arrDebuffFlag check returns early until Start has filled the tables.
	/// </summary>
	public void DrawMemberBuffRow(float x, float y, int iPC_ID, int iCondFlag)
	{
		if (iPC_ID == 0 || arrDebuffFlag.Count == 0)
		{
			return;
		}
		MemberRow row;
		if (!memberRows.TryGetValue(iPC_ID, out row))
		{
			row = new MemberRow();
			memberRows[iPC_ID] = row;
		}
		// The row's textures are rebuilt only when the flag value changes, so table lookups are
		// not repeated every GUI pass.
		if (row.iFlags != iCondFlag)
		{
			BuildMemberRow(row, iCondFlag);
		}
		Color oldColor = GUI.color;
		int drawn = 0;
		for (int i = 0; i < row.icons.Count; i++)
		{
			int eCSTB = (int)row.buffIDs[i];
			// Member timers are always looked up with the player kind, matching keys written by
			// SetNpcBuffTimer with eCT == 1.
			if (IsHolderBuffExpired(true, iPC_ID, eCSTB))
			{
				continue;
			}
			Rect slot = new Rect(x + drawn * BUFF_SLOT_STEP, y, SLOT_SIZE, SLOT_SIZE);
			drawn++;
			float fade;
			Rect drawSlot = ApplyPopIn(slot, (float)row.appear[i], out fade);
			GUI.color = new Color(1f, 1f, 1f, fade);
			if (texBackPicture != null)
			{
				GUI.Label(drawSlot, texBackPicture);
			}
			GUI.Label(drawSlot, (Texture)row.icons[i]);
			float remain = GetHolderBuffRemain(true, iPC_ID, eCSTB);
			if (remain > 0f)
			{
				DrawRemainLabel(drawSlot, remain, fade);
			}
		}
		GUI.color = oldColor;
	}

	private void BuildMemberRow(MemberRow row, int iCondFlag)
	{
		// Copies of the old lists are taken before clearing, so icons still present can keep their
		// first-seen time and do not replay the pop-in.
		ArrayList oldIcons = (ArrayList)row.icons.Clone();
		ArrayList oldAppear = (ArrayList)row.appear.Clone();
		row.iFlags = iCondFlag;
		row.icons.Clear();
		row.buffIDs.Clear();
		for (int i = 0; i < arrDebuffFlag.Count; i++)
		{
			if ((iCondFlag & (int)arrDebuffFlag[i]) != 0)
			{
				SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, (int)arrDebuffID[i]);
				row.icons.Add(AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffIcon), 0));
				row.buffIDs.Add((int)arrDebuffID[i]);
			}
		}
		for (int j = 0; j < arrBuffFlag.Count; j++)
		{
			if ((iCondFlag & (int)arrBuffFlag[j]) == 0)
			{
				continue;
			}
			// These three flags are skipped entirely in member rows, and no icon is added for
			// them.
			if (arrBuffFlag[j] == 1048576U || arrBuffFlag[j] == 2097152U || arrBuffFlag[j] == 4194304U)
			{
				continue;
			}
			int num = (int)arrBuffID[j];
			if (num != 0)
			{
				SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, num);
				row.icons.Add(AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffIcon), 0));
				row.buffIDs.Add(num);
			}
		}
		row.appear.Clear();
		// Icons are matched by texture reference through IndexOf. A kept icon inherits its old
		// time; a new one gets the current time and pops in.
		for (int k = 0; k < row.icons.Count; k++)
		{
			int prev = oldIcons.IndexOf(row.icons[k]);
			if (prev >= 0 && prev < oldAppear.Count)
			{
				row.appear.Add(oldAppear[prev]);
			}
			else
			{
				row.appear.Add(Time.time);
			}
		}
	}

	/// <summary>
	/// Derives seconds left as duration minus elapsed time. Example: a 20 s buff started 7.5 s ago
	/// returns 12.5. Untimed slots of 1 s or less and finished ones return 0.
	/// </summary>
	private float GetBuffRemain(int eCSTB)
	{
		if (eCSTB <= 0 || eCSTB >= BUFF_TIMER_COUNT)
		{
			return 0f;
		}
		float dur = sBuffTimerDur[eCSTB];
		if (dur <= 1f)
		{
			return 0f;
		}
		float remain = dur - (Time.time - sBuffTimerStart[eCSTB]);
		if (remain <= 0f)
		{
			return 0f;
		}
		return remain;
	}

	/// <summary>
	/// Darkens the bottom fraction frac of the icon. A clipping group covers only that strip, and
	/// the texture is drawn shifted up inside it so it lines up with the full icon. Example: height
	/// 26 and frac 0.5 give a 13 px group starting 13 px down, with the texture drawn at y = -13.
	/// </summary>
	private void DrawIconDrain(Rect slot, Texture icon, float frac, float fade)
	{
		if (frac <= 0f)
		{
			return;
		}
		if (frac > 1f)
		{
			frac = 1f;
		}
		float drainH = slot.height * frac;
		Color oldColor = GUI.color;
		GUI.BeginGroup(new Rect(slot.x, slot.y + slot.height - drainH, slot.width, drainH));
		GUI.color = new Color(0.05f, 0.06f, 0.11f, 0.8f * fade);
		GUI.DrawTexture(new Rect(0f, drainH - slot.height, slot.width, slot.height), icon);
		GUI.EndGroup();
		GUI.color = oldColor;
	}

	private void DrawRemainLabel(Rect slot, float remain, float fade)
	{
		// Times of 10 s and above show as a rounded-up integer, such as 12.3 giving "13"; shorter
		// times show one decimal, such as "9.4".
		string text = ((remain >= 10f) ? Mathf.CeilToInt(remain).ToString() : remain.ToString("F1"));
		Rect textRect = new Rect(slot.x - 1f, slot.y + slot.height * 0.92f, slot.width, slot.height);
		GUIStyle labelStyle = GUI.skin.label;
		// GUI.skin.label is a shared style object, so its alignment is saved and restored at the
		// end; otherwise every later label would inherit UpperCenter.
		TextAnchor oldAnchor = labelStyle.alignment;
		labelStyle.alignment = TextAnchor.UpperCenter;
		Color oldColor = GUI.color;
		GUI.color = new Color(0f, 0f, 0f, fade);
		// A black copy offset by 1 px is drawn first, so the white text on top gets a drop shadow.
		GUI.Label(new Rect(textRect.x + 1f, textRect.y + 1f, textRect.width, textRect.height), text);
		GUI.color = new Color(1f, 1f, 1f, fade);
		GUI.Label(textRect, text);
		GUI.color = oldColor;
		labelStyle.alignment = oldAnchor;
	}

	/// <summary>
	/// elapsed is normalised so that 1 means BUFF_POP_TIME seconds since the icon appeared. The
	/// scale grows from 0.55 to 1.14 over the first 60 % and settles back to 1 over the rest. d
	/// keeps the shrunken or grown rect centred on the slot. Example: elapsed 0.3 gives s = 0.845
	/// and d ≈ 2.0 px for a 26 px slot.
	/// </summary>
	private Rect ApplyPopIn(Rect slot, float fAppear, out float fAlpha)
	{
		fAlpha = 1f;
		float elapsed = (Time.time - fAppear) / BUFF_POP_TIME;
		if (elapsed >= 1f)
		{
			return slot;
		}
		// A first-seen time in the future is clamped, so the icon starts at the smallest scale
		// instead of extrapolating.
		if (elapsed < 0f)
		{
			elapsed = 0f;
		}
		float s = ((!(elapsed < 0.6f)) ? Mathf.Lerp(1.14f, 1f, (elapsed - 0.6f) / 0.4f) : Mathf.Lerp(0.55f, 1.14f, elapsed / 0.6f));
		float d = (1f - s) * slot.width * 0.5f;
		fAlpha = Mathf.Min(1f, elapsed / BUFF_POP_TIME);
		return new Rect(slot.x + d, slot.y + d, slot.width * s, slot.height * s);
	}

	private bool IsCooldownSlotVisible(Texture icon, float fStart, float fDuration)
	{
		if (icon == null || fDuration <= 0.01f)
		{
			return false;
		}
		float age = Time.time - fStart;
		// The slot stays visible for 0.7 s after the cooldown ends, to play the ready animation.
		// Because sWallJumpTime starts at -999, it stays hidden until the first trigger.
		return age >= 0f && age < fDuration + 0.7f;
	}

	private void DrawCooldownSlot(float x, float y, Texture icon, float fStart, float fDuration)
	{
		if (!IsCooldownSlotVisible(icon, fStart, fDuration))
		{
			return;
		}
		float age = Time.time - fStart;
		bool bGoing = age < fDuration;
		// rT runs from 0 to 1 over the 0.7 s after the cooldown ends. Alpha stays at 1 up to rT
		// 0.55, then falls linearly to 0 at rT 1.
		float rT = (bGoing ? 0f : ((age - fDuration) / 0.7f));
		float alpha = ((!(rT > 0.55f)) ? 1f : (1f - (rT - 0.55f) / 0.45f));
		if (alpha < 0f)
		{
			alpha = 0f;
		}
		Rect slot = new Rect(x, y, 26f, 26f);
		if (!bGoing && rT < 0.3f)
		{
			// Sine bump of up to 20 % of 26 px during the first 30 % of the ready phase, centred
			// on the slot. Example: rT 0.15 gives pop 5.2, a 31.2 px slot shifted 2.6 px up and
			// left.
			float pop = Mathf.Sin(rT / 0.3f * (float)Math.PI) * 0.2f * 26f;
			slot = new Rect(slot.x - pop * 0.5f, slot.y - pop * 0.5f, slot.width + pop, slot.height + pop);
		}
		Color oldColor = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, alpha);
		if (texBackPicture != null)
		{
			GUI.Label(slot, texBackPicture);
		}
		GUI.Label(slot, icon);
		if (bGoing)
		{
			float remain = fDuration - age;
			// While counting down, the drained fraction equals the remaining share, so the dark
			// overlay shrinks from full to empty.
			DrawIconDrain(slot, icon, remain / fDuration, alpha);
			DrawRemainLabel(slot, remain, alpha);
		}
		GUI.color = oldColor;
	}

	/// <summary>
	/// Rebuilds the cash-buff icon and time lists from the cash condition bits. Each time is the
	/// stored limit in milliseconds, indexed by buff ID into arrCashTimeBuff. Update then counts
	/// these down.
	/// </summary>
	public void UpdateCashIconList()
	{
		int iCondFlag = myuserstatus.iCashSkillconditionBitFlag;
		arrCashIconTexture.Clear();
		arrCashIconTime.Clear();
		for (int i = 0; i < arrBuffFlag.Count; i++)
		{
			if ((iCondFlag & (int)arrBuffFlag[i]) != 0)
			{
				int num = (int)arrBuffID[i];
				if (num != 0)
				{
					SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, num);
					Texture iconTexture = AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffCashIcon), 0);
					arrCashIconTexture.Add(iconTexture);
					ulong iTimeLimit = myuserstatus.arrCashTimeBuff[num].Buff.iTimeLimit;
					arrCashIconTime.Add(iTimeLimit);
					// Resets the one-second countdown tick used by Update, so the first decrement
					// comes a full second after the rebuild.
					fStartTime = Time.time;
				}
			}
		}
	}

	public void UpdateIconList()
	{
		int iCondFlag = myuserstatus.iSkillconditionBitFlag;
		ArrayList oldIcons = (ArrayList)arrIconTexture.Clone();
		ArrayList oldAppear = (ArrayList)arrIconAppear.Clone();
		arrIconTexture.Clear();
		arrIconBuffID.Clear();
		// This event is sent with -1 before the loop, and with 0, 1 or 2 for each of the three
		// special flags that is set. Those flags add no icon, because num stays 0.
		CnEvent.SendEvent(new CnEvent(2, 4, 28)
		{
			[0] = 5,
			[1] = -1
		});
		for (int i = 0; i < arrDebuffFlag.Count; i++)
		{
			if ((iCondFlag & (int)arrDebuffFlag[i]) != 0)
			{
				SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, (int)arrDebuffID[i]);
				Texture iconTexture = AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffIcon), 0);
				arrIconTexture.Add(iconTexture);
				arrIconBuffID.Add((int)arrDebuffID[i]);
			}
		}
		for (int j = 0; j < arrBuffFlag.Count; j++)
		{
			if ((iCondFlag & (int)arrBuffFlag[j]) != 0)
			{
				int num = 0;
				if (arrBuffFlag[j] == 1048576U)
				{
					CnEvent.SendEvent(new CnEvent(2, 4, 28)
					{
						[0] = 5,
						[1] = 0
					});
				}
				else if (arrBuffFlag[j] == 2097152U)
				{
					CnEvent.SendEvent(new CnEvent(2, 4, 28)
					{
						[0] = 5,
						[1] = 1
					});
				}
				else if (arrBuffFlag[j] == 4194304U)
				{
					CnEvent.SendEvent(new CnEvent(2, 4, 28)
					{
						[0] = 5,
						[1] = 2
					});
				}
				else
				{
					num = (int)arrBuffID[j];
				}
				if (num != 0)
				{
					SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, num);
					Texture iconTexture = AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffIcon), 0);
					arrIconTexture.Add(iconTexture);
					arrIconBuffID.Add(num);
				}
			}
		}
		// Appear times carry over for textures that were already shown, so only newly gained buffs
		// pop in.
		arrIconAppear.Clear();
		for (int k = 0; k < arrIconTexture.Count; k++)
		{
			int prev = oldIcons.IndexOf(arrIconTexture[k]);
			if (prev >= 0 && prev < oldAppear.Count)
			{
				arrIconAppear.Add(oldAppear[prev]);
			}
			else
			{
				arrIconAppear.Add(Time.time);
			}
		}
		// Aligns the own-buff row with rectCenter, which OnOwnGUI also uses to place the wall-jump
		// slot after the row.
		rectFirst.xMin = rectCenter.xMin;
	}

	public void UpdateIconListForNPC(Transform tr)
	{
		// A null target clears the target row and sets iTargetID to 0, which makes every holder
		// timer lookup return no expiry and no remaining time.
		if (tr == null)
		{
			arrIconTextureForNPC.Clear();
			arrIconBuffIDForNPC.Clear();
			arrIconAppearForNPC.Clear();
			iTargetID = 0;
			return;
		}
		Status status = tr.GetComponent(typeof(Status)) as Status;
		int iCondFlag = status.iSkillconditionBitFlag;
		// Checked before iTargetID is overwritten, so switching targets can be detected below.
		bool sameTarget = iTargetID == status.iID;
		ArrayList oldIcons = (ArrayList)arrIconTextureForNPC.Clone();
		ArrayList oldAppear = (ArrayList)arrIconAppearForNPC.Clone();
		iTargetID = status.iID;
		bTargetIsPlayer = status.iType == 2;
		arrIconTextureForNPC.Clear();
		arrIconBuffIDForNPC.Clear();
		for (int i = 0; i < arrDebuffFlag.Count; i++)
		{
			if ((iCondFlag & (int)arrDebuffFlag[i]) != 0)
			{
				SkillBuffElement skillBuffElement = (SkillBuffElement)TableContainer.GetTableData(12, 1, (int)arrDebuffID[i]);
				Texture iconTexture = AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement.m_iBuffIcon), 0);
				arrIconTextureForNPC.Add(iconTexture);
				arrIconBuffIDForNPC.Add((int)arrDebuffID[i]);
			}
		}
		for (int j = 0; j < arrBuffFlag.Count; j++)
		{
			if ((iCondFlag & (int)arrBuffFlag[j]) != 0)
			{
				int num;
				// For the three special flags, the icon comes from the own avatar's nano slot 0, 1
				// or 2 via its m_iStyle. These lookups read myuserownstatus, not the target's
				// status.
				if (arrBuffFlag[j] == 1048576U)
				{
					int key = myuserownstatus.iNanoSlot[0];
					NanoElement nanoElement = (NanoElement)TableContainer.GetTableData(9, 0, key);
					num = 21 + nanoElement.m_iStyle;
				}
				else if (arrBuffFlag[j] == 2097152U)
				{
					int key2 = myuserownstatus.iNanoSlot[1];
					NanoElement nanoElement2 = (NanoElement)TableContainer.GetTableData(9, 0, key2);
					num = 21 + nanoElement2.m_iStyle;
				}
				else if (arrBuffFlag[j] == 4194304U)
				{
					int key3 = myuserownstatus.iNanoSlot[2];
					NanoElement nanoElement3 = (NanoElement)TableContainer.GetTableData(9, 0, key3);
					num = 21 + nanoElement3.m_iStyle;
				}
				else
				{
					num = (int)arrBuffID[j];
				}
				SkillBuffElement skillBuffElement2 = (SkillBuffElement)TableContainer.GetTableData(12, 1, num);
				Texture iconTexture2 = AvatarUtil.GetIconTexture((IconElement)TableContainer.GetTableData(12, 2, skillBuffElement2.m_iBuffIcon), 0);
				arrIconTextureForNPC.Add(iconTexture2);
				arrIconBuffIDForNPC.Add((int)arrBuffID[j]);
			}
		}
		arrIconAppearForNPC.Clear();
		for (int k = 0; k < arrIconTextureForNPC.Count; k++)
		{
			// Appear times are reused only for the same target; selecting a different target makes
			// all its icons pop in.
			int prev = (sameTarget ? oldIcons.IndexOf(arrIconTextureForNPC[k]) : (-1));
			if (prev >= 0 && prev < oldAppear.Count)
			{
				arrIconAppearForNPC.Add(oldAppear[prev]);
			}
			else
			{
				arrIconAppearForNPC.Add(Time.time);
			}
		}
	}

	/// <summary>
	/// Binds the local avatar and caches its components. myuserstatus and myuserownstatus must be
	/// set this way before UpdateIconList, UpdateCashIconList or the target nano lookups run.
	/// </summary>
	private void SetAvatar(Transform tr)
	{
		myuser = tr;
		myuserstatus = myuser.GetComponent(typeof(Status)) as Status;
		myuserownstatus = myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus;
		arrIconTexture.Clear();
		arrIconTextureForNPC.Clear();
		UpdateIconList();
	}

	private void Update()
	{
		// The target row is centred around a point 65 px right of the screen centre, moving 10.5
		// px left per icon. Example: 4 icons start 42 px left of that point.
		rectCenterForNPC.x = Screen.width / 2 + 65;
		rectFirstForNPC.x = rectCenterForNPC.x - 10.5f * (float)arrIconTextureForNPC.Count;
		// Counts cash times down once per elapsed second, clamping at 0 instead of letting the
		// unsigned value wrap. Example: 1500 becomes 500, then 0.
		if (Time.time - fStartTime >= 1f)
		{
			for (int i = 0; i < arrCashIconTime.Count; i++)
			{
				ulong num = (ulong)arrCashIconTime[i];
				num = ((num > 1000) ? (num - 1000) : 0UL);
				arrCashIconTime[i] = num;
			}
			fStartTime = Time.time;
		}
	}

	/// <summary>
	/// Draws three blocks under different UI scale anchors: own buffs with the wall-jump slot, cash
	/// buffs, then the target's buffs. Each block restores GUI.color and the scale it changed.
	/// </summary>
	public void OnOwnGUI()
	{
		GUI.skin = curguiskin;
		GUI.depth = 10;
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopLeft);
		Color oldColor = GUI.color;
		int drawn = 0;
		for (int n = 0; n < arrIconTexture.Count; n++)
		{
			// The ID list is indexed defensively, so a length mismatch yields 0, which
			// IsBuffExpired and GetBuffRemain treat as untimed.
			int buffId = ((n < arrIconBuffID.Count) ? ((int)arrIconBuffID[n]) : 0);
			if (IsBuffExpired(buffId))
			{
				continue;
			}
			RenderRect.x = rectFirst.xMin + (float)drawn * BUFF_SLOT_STEP;
			RenderRect.y = rectFirst.yMin;
			drawn++;
			float fade;
			float appear = ((n < arrIconAppear.Count) ? ((float)arrIconAppear[n]) : 0f);
			Rect drawRect = ApplyPopIn(RenderRect, appear, out fade);
			float remain = GetBuffRemain(buffId);
			GUI.color = new Color(1f, 1f, 1f, fade);
			GUI.Label(drawRect, texBackPicture);
			GUI.Label(drawRect, (Texture)arrIconTexture[n]);
			if (remain > 0f)
			{
				DrawRemainLabel(drawRect, remain, fade);
			}
		}
		GUI.color = oldColor;
		float fCard = rectCenter.xMin;
		// The cooldown slot follows the last visible own icon, so it shifts left when buffs
		// expire.
		DrawCooldownSlot(fCard + (float)drawn * BUFF_SLOT_STEP, rectCenter.yMin, wallJumpIcon, sWallJumpTime, sWallJumpDur);
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
		for (int i = 0; i < arrCashIconTexture.Count; i++)
		{
			RenderRect.x = rectCashFirst.xMin + (float)i * 26f;
			RenderRect.y = rectCashFirst.yMin;
			GUI.Label(RenderRect, texBackPicture);
			GUI.Label(RenderRect, (Texture)arrCashIconTexture[i]);
			ulong iTimeLimit = (ulong)arrCashIconTime[i];
			string suffix = "s";
			// Converts milliseconds to the largest whole unit, truncating at each step. Example:
			// 5,400,000 ms becomes 5400 s, then 90 m, then "1h".
			iTimeLimit /= 1000;
			if (iTimeLimit >= 60)
			{
				iTimeLimit /= 60;
				suffix = "m";
			}
			if (suffix == "m" && iTimeLimit >= 60)
			{
				iTimeLimit /= 60;
				suffix = "h";
			}
			if (suffix == "h" && iTimeLimit >= 24)
			{
				iTimeLimit /= 24;
				suffix = "d";
			}
			GUI.Label(new Rect(RenderRect.x + 2f, RenderRect.y + 19f, RenderRect.width, RenderRect.height), iTimeLimit + suffix);
		}
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.TopCenter);
		int drawn2 = 0;
		for (int n = 0; n < arrIconTextureForNPC.Count; n++)
		{
			int buffId = ((n < arrIconBuffIDForNPC.Count) ? ((int)arrIconBuffIDForNPC[n]) : 0);
			if (IsNpcBuffExpired(buffId))
			{
				continue;
			}
			// The target row uses a 26 px step, tighter than the 30 px own-buff step, and relies
			// on the centring computed in Update.
			RenderRect.x = rectFirstForNPC.xMin + (float)drawn2 * 26f;
			RenderRect.y = rectFirstForNPC.yMin + 2f;
			drawn2++;
			float fade;
			float appear = ((n < arrIconAppearForNPC.Count) ? ((float)arrIconAppearForNPC[n]) : 0f);
			Rect drawRect = ApplyPopIn(RenderRect, appear, out fade);
			GUI.color = new Color(1f, 1f, 1f, fade);
			GUI.Label(drawRect, texBackPicture);
			GUI.Label(drawRect, (Texture)arrIconTextureForNPC[n]);
			float remain = GetNpcBuffRemain(buffId);
			if (remain > 0f)
			{
				DrawRemainLabel(drawRect, remain, fade);
			}
		}
		GUI.color = oldColor;
		Cached.GlobalUIScaler.ResetUIScale(GlobalUIScaler.GUIAnchor.Center);
	}


	public Rect rectCenter = new Rect(117f, 72f, 26f, 26f);

	public Rect rectFirst = new Rect(0f, 72f, 26f, 26f);

	public Rect rectCashFirst = new Rect(630f, 40f, 26f, 26f);

	public ArrayList arrIconTexture = new ArrayList();

	public ArrayList arrCashIconTexture = new ArrayList();

	/// <summary>
	/// Holds remaining cash-buff times in milliseconds as boxed ulong, in the same order as
	/// arrCashIconTexture.
	/// </summary>
	public ArrayList arrCashIconTime = new ArrayList();

	public List<uint> arrBuffFlag = new List<uint>();

	public List<uint> arrDebuffFlag = new List<uint>();

	public List<eCharStatusTimeBuffID> arrBuffID = new List<eCharStatusTimeBuffID>();

	public List<eCharStatusTimeBuffID> arrDebuffID = new List<eCharStatusTimeBuffID>();

	public ArrayList arrIconTextureForNPC = new ArrayList();

	public Rect rectCenterForNPC = new Rect(0f, 38f, 26f, 26f);

	public Rect rectFirstForNPC = new Rect(0f, 38f, 26f, 26f);
	
	/// <summary>
	/// Reused scratch rect whose x and y are overwritten before each draw in OnOwnGUI.
	/// </summary>
	private Rect RenderRect = new Rect(0f, 0f, 26f, 26f);

	public GUISkin curguiskin;

	public Transform myuser;

	public Status myuserstatus;

	public cnOwnAvatarStatus myuserownstatus;

	public Texture texBackPicture;

	/// <summary>
	/// Last cash countdown tick, compared against Time.time in Update.
	/// </summary>
	private float fStartTime;

	public int dd;

	public int ff;

	public int gg;

	public int hh;

	private ArrayList arrIconBuffID = new ArrayList();

	private ArrayList arrIconBuffIDForNPC = new ArrayList();

	private ArrayList arrIconAppearForNPC = new ArrayList();

	private ArrayList arrIconAppear = new ArrayList();

	private const float SLOT_SIZE = 26f;

	private const float BUFF_SLOT_STEP = 30f;

	private const float COOLDOWN_READY_FLASH = 0.7f;

	private const float BUFF_POP_TIME = 0.35f;

	private const int BUFF_TIMER_COUNT = 32;

	private const int NPC_BUFF_TIMER_GC_AT = 256;

	private static float sWallJumpTime = -999f;

	private static float sWallJumpDur = 0.3f;

	/// <summary>
	/// Own-buff timers are static, so SetBuffTimer can be called without an instance; they are
	/// indexed by buff ID in the range 0 to 31.
	/// </summary>
	private static float[] sBuffTimerStart = new float[32];

	private static float[] sBuffTimerDur = new float[32];

	/// <summary>
	/// Holds absolute Time.time expiries keyed by NpcBuffKey, shared by the target row and the
	/// party member rows.
	/// </summary>
	private static Dictionary<int, float> sNpcBuffExpiry = new Dictionary<int, float>();

	public static PriteLioSkillBuffIcon Instance;

	private Texture2D wallJumpIcon;

	/// <summary>
	/// ID of the currently shown target, where 0 means none, together with its player flag. Both
	/// form the lookup key for the target's timers.
	/// </summary>
	private int iTargetID;

	private bool bTargetIsPlayer;

	/// <summary>
	/// One cached row per party member ID. Entries are added on first draw and are not removed by
	/// any code here.
	/// </summary>
	private Dictionary<int, MemberRow> memberRows = new Dictionary<int, MemberRow>();

	private class MemberRow
	{
		/// <summary>
		/// Starts at -1 so the first draw with any other flag value builds the row.
		/// </summary>
		public int iFlags = -1;

		public ArrayList icons = new ArrayList();

		public ArrayList buffIDs = new ArrayList();

		public ArrayList appear = new ArrayList();
	}
}
