/*
 * Drives one projectile fired by an item or a nano skill. InitInfo reads the item or skill table
 * to set the lifetime, flight mode, speed and bullet effect, then places the object at the start
 * point facing the target. pParent must be set before InitInfo, because a crash starts its effects
 * on it. Each Update ends the flight once the lifetime has passed, tests for obstacles and for
 * objects or avatars within the head radius, and then moves the warhead. It moves either in a
 * straight line with eased speed (mode 5) or under gravity. CrashEffect shows the hit effect and
 * sound, and for a shot fired by this client it sends a hit packet listing the targets before
 * destroying the object.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class cnWarHead : MonoBehaviour
{
	private const float ROCKET_EASE_POWER = 2.5f;
	/// <summary>
	/// Added to each raycast length, and used as the search radius for objects and avatars at the
	/// head.
	/// </summary>
	public float fheadradius = 0.2f;

	private const int iLayerMask = 268434687;

	/// <summary>
	/// Coroutines for hit effects run on this container, so they keep running after this warhead is
	/// destroyed at the end of CrashEffect.
	/// </summary>
	public cnWarHeadContainer pParent;

	private int iBulletID;

	/// <summary>
	/// Lifetime in seconds. Item tables store tenths, so 25 gives 2.5 s; skills use 3, or 2 for
	/// effect type 2.
	/// </summary>
	private float fDurationTime;

	/// <summary>
	/// Mode 5 flies straight with RocketEaseMul speed. Every other value takes the gravity branch
	/// at the end of Update, and mode 6 also bounces off raycast hits.
	/// </summary>
	private int iTargetMode;

	/// <summary>
	/// Horizontal speed in units per second. For items it is the attack range divided by 100, so
	/// 1500 gives 15.
	/// </summary>
	private float fSpeed;

	/// <summary>
	/// Slot index in the container, sent back as the packet's bullet ID.
	/// </summary>
	private int iID;

	private Vector3 kVelocity;

	private float fStartTime;

	/// <summary>
	/// Vertical (world y) speed for non-straight flight. Gravity lowers it by 9.8 per second, and a
	/// bounce flips and damps it.
	/// </summary>
	private float fVelZ;

	/// <summary>
	/// InitInfo fills one of itemdata and skilldata, chosen by iSkillID. Which one is set decides
	/// the hit search in Update and the packet in CrashEffect.
	/// </summary>
	private ItemElement itemdata;

	private SkillElement skilldata;

	/// <summary>
	/// 0 searches the EN_BASEOBJ_MGR objects and 1 searches the avatars; item shots always use 0.
	/// </summary>
	private int iCrashType;

	/// <summary>
	/// Set for another player's shot: the mode 5 raycast is skipped and no packet is sent.
	/// </summary>
	private bool bOther;

	/// <summary>
	/// Several crash paths can run in one Update, and Destroy only takes effect at the end of the
	/// frame. This flag makes the effects and packet go out once; later calls only destroy the
	/// object.
	/// </summary>
	private bool bCrashFlag;

	private float RocketEaseMul()
	{
		if (iTargetMode != 5 || fDurationTime <= 0f)
		{
			return 1f;
		}
		// t is the elapsed fraction of the lifetime, clamped to 0..1. The multiplier is
		// 2.5(1-t)^1.5: 2.5 at launch, about 0.88 at half time and 0 at the end. Its mean over the
		// flight is exactly 1, because the integral of (1-t)^1.5 is 0.4, so the rocket covers the
		// same distance as it would at constant fSpeed.
		float num = (Time.time - fStartTime) / fDurationTime;
		if (num < 0f)
		{
			num = 0f;
		}
		if (num > 1f)
		{
			num = 1f;
		}
		return 2.5f * Mathf.Pow(1f - num, 1.5f);
	}

	public void InitInfo(sWarheadInfo info)
	{
		fStartTime = Time.time;
		bOther = info.bOther;
		bCrashFlag = false;
		if (info.iSkillID == 0)
		{
			itemdata = (ItemElement)TableContainer.GetTableData(eTYPE.ITEM, 0, info.iType);
			fDurationTime = 0.1f * (float)itemdata.m_iDurationTime;
			Logger.Log("Max Time is :" + fDurationTime);
			iTargetMode = itemdata.m_iTargetMode;
			if (info.bWpnBoost)
			{
				iBulletID = itemdata.m_iEffect2;
			}
			else
			{
				iBulletID = itemdata.m_iEffect1;
			}
			fSpeed = CoordUtil.Distance_SToC(itemdata.m_iAtkRange);
			if (iTargetMode == 6)
			{
				// The upward start speed is half the deliver time value, so 10 gives 5 units per
				// second.
				fVelZ = 0.1f * (float)(itemdata.m_iDeliverTime * 5);
			}
			iCrashType = 0;
		}
		else
		{
			skilldata = (SkillElement)TableContainer.GetTableData(eTYPE.NANO_SKILL, 0, info.iSkillID);
			fDurationTime = 3f;
			// Effect type 2 flies straight at 10 for 2 s; type 3 arcs at 8 with 7 upward for 3 s.
			// Other types keep the current mode and speed.
			if (skilldata.m_iEffectType == 2)
			{
				iTargetMode = 5;
				fSpeed = 10f;
				fDurationTime = 2f;
			}
			else if (skilldata.m_iEffectType == 3)
			{
				iTargetMode = 6;
				fSpeed = 8f;
				fDurationTime = 3f;
				fVelZ = 7f;
			}
			// Target type 1 tests objects and type 2 tests avatars; any other value leaves
			// iCrashType as it was.
			if (skilldata.m_iTargetType == 1)
			{
				iCrashType = 0;
			}
			else if (skilldata.m_iTargetType == 2)
			{
				iCrashType = 1;
			}
		}
		iID = info.iID;
		base.transform.position = info.kStartPos;
		// The direction keeps its y part. Mode 5 moves along it in 3D, while the gravity branch
		// replaces y with fVelZ.
		kVelocity = info.kToPos - info.kStartPos;
		kVelocity.Normalize();
		BulletElement tableData = BulletContainer.GetTableData(iBulletID);
		StartCoroutine(LoadEffect(tableData.m_iParticleScript, tableData.m_fBulletModelScale));
		// Because 3.14 appears in both places, this is the yaw in degrees plus 180: a direction
		// along +z gives 180.
		float num = (Mathf.Atan2(kVelocity.x, kVelocity.z) + 3.14f) * 180f / 3.14f;
		base.transform.rotation = Quaternion.Euler(0f, num, 0f);
	}

	private System.Collections.IEnumerator LoadEffect(int iNum, float scale, bool bRoot = true)
	{
		AssetBundleRequest req;
		GameObject PEffect;
		// Waits for the preloaded asset bundle before instantiating. The effect is parented so it
		// follows the warhead and is removed together with it.
		req = EffectController.PreloadEffect(iNum);
		if (req != null)
		{
			while (!req.isDone)
			{
				yield return 0;
			}
		}
		PEffect = EffectController.InstantiateEffect(iNum, base.transform.position, base.transform.rotation);
		if ((bool)PEffect)
		{
			(PEffect.GetComponent(typeof(EffectEmitterController)) as EffectEmitterController).SetParticleScale(scale);
			if (bRoot)
			{
				PEffect.transform.parent = base.transform;
			}
		}
	}

	private void Start()
	{
		fStartTime = Time.time;
	}

	private void CrashEffect(Transform tr)
	{
		if (bCrashFlag)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		bCrashFlag = true;
		BulletElement tableData = BulletContainer.GetTableData(iBulletID);
		if ((bool)pParent)
		{
			pParent.StartCoroutine(pParent.LoadEffect(tableData.m_iSuccScript, base.transform.position, tableData.m_fSuccModelScale));
			// The sound is skipped when its name is empty or contains three dots or a double
			// quote.
			if (tableData.m_strSuccSound.Length > 0 && tableData.m_strSuccSound.IndexOf("...") == -1 && tableData.m_strSuccSound.IndexOf("\"") == -1)
			{
				SoundUtil.PlaySoundAtPoint("sound/" + tableData.m_strSuccSound + ".wav", base.transform.position, "SFXSound", false, cnOption.soundOption.GetSFXVolume());
			}
		}
		if (!bOther)
		{
			if (skilldata != null)
			{
				sP_CL2FE_REQ_NANO_SKILL_USE str = default(sP_CL2FE_REQ_NANO_SKILL_USE);
				str.iBulletID = (sbyte)iID;
				ArrayList arrayList = new ArrayList();
				Vector3 point = base.transform.position;
				// By default the hit point in server units (times 100, with y and z swapped) goes
				// into iArg1..iArg3.
				CoordUtil.ClientToServer(ref str.iArg1, ref str.iArg2, ref str.iArg3, ref point);
				// Single target: only the transform passed in counts, and only when its Status
				// matches the target type and team. iArg1 then carries that target's ID instead of
				// the x coordinate.
				if (skilldata.m_iEffectTarget == 1)
				{
					Status component = ((bool)tr) ? (tr.GetComponent(typeof(Status)) as Status) : null;
					if ((bool)component)
					{
						if (skilldata.m_iTargetType == 1 && component.iType == 3 && component.iTeam > 1)
						{
							str.iTargetCnt = 1;
							str.iArg1 = component.iID;
							arrayList.Add(component.iID);
						}
						else if (skilldata.m_iTargetType == 2 && component.iType == 2 && component.iTeam == 1)
						{
							str.iTargetCnt = 1;
							str.iArg1 = component.iID;
							arrayList.Add(component.iID);
						}
					}
				}
				else if (skilldata.m_iEffectTarget != 2 && skilldata.m_iEffectTarget != 5)
				{
					// Cone search: the manager fills arrayList2 with the transforms within the
					// skill's angle and range in front of this transform.
					if (skilldata.m_iEffectTarget == 3)
					{
						ArrayList arrayList2 = new ArrayList();
						if (skilldata.m_iTargetType == 1)
						{
							CnEvent cnEvent = new CnEvent(eCN_EVENT.EN_BASEOBJ_MGR, 8);
							cnEvent[0] = arrayList2;
							cnEvent[1] = (float)skilldata.m_iEffectAngle;
							cnEvent[2] = CoordUtil.Distance_SToC(skilldata.m_iEffectRange);
							cnEvent[3] = base.transform;
							CnEvent.SendEvent(cnEvent);
							foreach (Transform item in arrayList2)
							{
								Status status = (item.GetComponent(typeof(Status)) as Status);
								if (status != null && status.iTeam > 1)
								{
									arrayList.Add(status.iID);
								}
							}
						}
						else if (skilldata.m_iTargetType == 2 || skilldata.m_iTargetType == 3)
						{
							CnEvent cnEvent2 = new CnEvent(eCN_EVENT.AVATAR_MGR, 5);
							cnEvent2[0] = arrayList2;
							cnEvent2[1] = (float)skilldata.m_iEffectAngle;
							cnEvent2[2] = CoordUtil.Distance_SToC(skilldata.m_iEffectRange);
							cnEvent2[3] = base.transform;
							CnEvent.SendEvent(cnEvent2);
							foreach (Transform item2 in arrayList2)
							{
								Status status2 = (item2.GetComponent(typeof(Status)) as Status);
								if (status2 != null && status2.iTeam == 1)
								{
									arrayList.Add(status2.iID);
								}
							}
						}
					}
					if (skilldata.m_iEffectTarget == 4)
					{
						float num = CoordUtil.Distance_SToC(skilldata.m_iEffectRange);
						if (skilldata.m_iTargetType == 1)
						{
							CnEvent cnEvent3 = new CnEvent(eCN_EVENT.EN_BASEOBJ_MGR, 4);
							cnEvent3[0] = base.transform.position;
							cnEvent3[1] = num;
							CnEvent.SendEvent(cnEvent3);
							foreach (Transform item3 in cnEvent3.ValueList)
							{
								Status status3 = (item3.GetComponent(typeof(Status)) as Status);
								if (status3 != null && status3.iTeam > 1)
								{
									arrayList.Add(status3.iID);
								}
							}
						}
						if (skilldata.m_iTargetType == 2)
						{
							CnEvent cnEvent4 = new CnEvent(eCN_EVENT.AVATAR_MGR, 3);
							cnEvent4[0] = base.transform.position;
							cnEvent4[1] = num;
							CnEvent.SendEvent(cnEvent4);
							foreach (Transform item4 in cnEvent4.ValueList)
							{
								Status status4 = (item4.GetComponent(typeof(Status)) as Status);
								if (status4 != null && status4.iTeam == 1)
								{
									arrayList.Add(status4.iID);
								}
							}
						}
						if (skilldata.m_iTargetType == 3)
						{
							CnEvent cnEvent5 = new CnEvent(eCN_EVENT.AVATAR_MGR, 3);
							cnEvent5[0] = base.transform.position;
							cnEvent5[1] = num;
							CnEvent.SendEvent(cnEvent5);
							foreach (object value in cnEvent5.ValueList)
							{
								Status status6 = (((Transform)value).GetComponent(typeof(Status)) as Status);
								if ((bool)status6 && status6.iTeam == 1)
								{
									arrayList.Add(status6.iID);
								}
							}
						}
						Vector3 point2 = base.transform.position;
						CoordUtil.ClientToServer(ref str.iArg1, ref str.iArg2, ref str.iArg3, ref point2);
					}
				}
				// The packet is sent only when there is at least one target. The 20-byte struct is
				// followed by one 4-byte ID per target, so three targets give 32 bytes, with IDs
				// at 20, 24 and 28.
				if (arrayList.Count > 0)
				{
					str.iTargetCnt = arrayList.Count;
					csSocketData csSocketData = new csSocketData();
					csSocketData.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + 4 * arrayList.Count, PACKETTYPE.CL2FE_REQ_NANO_SKILL_USE);
					csSocketData.SetStruct(str, 0);
					for (int i = 0; i < arrayList.Count; i++)
					{
						int value2 = (int)arrayList[i];
						csSocketData.SetStruct(value2, Marshal.SizeOf(typeof(sP_CL2FE_REQ_NANO_SKILL_USE)) + 4 * i);
					}
					CnEvent cnEvent6 = new CnEvent(eCN_EVENT.SOCKET, 2);
					cnEvent6[0] = csSocketData;
					CnEvent.SendEvent(cnEvent6);
				}
			}
			else if (itemdata != null)
			{
				sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT str2 = default(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT);
				str2.iBulletID = (sbyte)iID;
				Vector3 point3 = base.transform.position;
				CoordUtil.ClientToServer(ref str2.iX, ref str2.iY, ref str2.iZ, ref point3);
				bool flag = false;
				// AVATAR_MGR event 10 returns the own avatar. Its bEnableAttackPC decides whether
				// avatars in the area are added after the objects.
				CnEvent cnEvent7 = new CnEvent(eCN_EVENT.AVATAR_MGR, 10);
				CnEvent.SendEvent(cnEvent7);
				Transform transform = (Transform)cnEvent7[0];
				if ((bool)transform)
				{
					cnAvatarAttack cnAvatarAttack = (transform.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack);
					if ((bool)cnAvatarAttack)
					{
						flag = cnAvatarAttack.bEnableAttackPC;
					}
				}
				csSocketData csSocketData2 = new csSocketData();
				CnEvent cnEvent8 = new CnEvent(eCN_EVENT.EN_BASEOBJ_MGR, 5);
				cnEvent8[0] = point3;
				cnEvent8[1] = CoordUtil.Distance_SToC(itemdata.m_iEffectArea);
				CnEvent.SendEvent(cnEvent8);
				CnEvent cnEvent9 = new CnEvent();
				if (flag)
				{
					cnEvent9 = new CnEvent(eCN_EVENT.AVATAR_MGR, 3);
					cnEvent9[0] = point3;
					cnEvent9[1] = CoordUtil.Distance_SToC(itemdata.m_iEffectArea);
					CnEvent.SendEvent(cnEvent9);
					str2.iTargetCnt = cnEvent8.GetCount() + cnEvent9.GetCount();
				}
				else
				{
					str2.iTargetCnt = cnEvent8.GetCount();
				}
				// Each target takes 8 bytes: its ID, then a type value of 4 for objects or 1 for
				// avatars. Two objects and one avatar give 20 + 24 = 44 bytes, with IDs at 20, 28
				// and 36.
				csSocketData2.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT)) + str2.iTargetCnt * 4 * 2, PACKETTYPE.CL2FE_REQ_PC_ROCKET_STYLE_HIT);
				csSocketData2.SetStruct(str2, 0);
				for (int j = 0; j < cnEvent8.GetCount(); j++)
				{
					Transform transform2 = (Transform)cnEvent8[j];
					if (transform2 == null)
					{
						continue;
					}
					pParent.StartCoroutine(pParent.LoadEffect(tableData.m_iSuccScript, transform2.position + Vector3.up, tableData.m_fSuccModelScale * 0.5f));
					Status status7 = (transform2.GetComponent(typeof(Status)) as Status);
					csSocketData2.SetStruct(status7.iID, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT)) + 4 * j * 2);
					int value3 = 4;
					csSocketData2.SetStruct(value3, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT)) + 4 * (j * 2 + 1));
				}
				if (flag)
				{
					for (int k = cnEvent8.GetCount(); k < str2.iTargetCnt; k++)
					{
						Transform transform3 = (Transform)cnEvent9[k - cnEvent8.GetCount()];
						if (transform3 == null)
						{
							continue;
						}
						pParent.StartCoroutine(pParent.LoadEffect(tableData.m_iSuccScript, transform3.position + Vector3.up, tableData.m_fSuccModelScale * 0.5f));
						Status status8 = (transform3.GetComponent(typeof(Status)) as Status);
						csSocketData2.SetStruct(status8.iID, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT)) + 4 * k * 2);
						int value4 = 1;
						csSocketData2.SetStruct(value4, Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ROCKET_STYLE_HIT)) + 4 * (k * 2 + 1));
					}
				}
				CnEvent cnEvent10 = new CnEvent(eCN_EVENT.SOCKET, 2);
				cnEvent10[0] = csSocketData2;
				CnEvent.SendEvent(cnEvent10);
			}
		}
		Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		if (Time.time - fStartTime > fDurationTime)
		{
			Logger.Log("Auto Crash");
			CrashEffect(null);
			return;
		}
		Vector3 vector;
		if (iTargetMode == 5 && !bOther)
		{
			RaycastHit hitInfo;
			// The ray covers this frame's step plus the head radius, so an obstacle is found
			// before the move at the end of Update reaches it.
			if (Physics.Raycast(base.transform.position, kVelocity, out hitInfo, fSpeed * RocketEaseMul() * Time.deltaTime + fheadradius, iLayerMask))
			{
				// There is no return here, so the target search and the move still run in this
				// frame, and a second crash then only destroys the object.
				CrashEffect(null);
			}
		}
		else if (iTargetMode == 6)
		{
			Vector3 vector2 = kVelocity * fSpeed;
			vector2.y = fVelZ;
			float maxDistance = vector2.magnitude;
			vector2.Normalize();
			RaycastHit hitInfo2;
			if (Physics.Raycast(base.transform.position, vector2, out hitInfo2, maxDistance * Time.deltaTime + fheadradius, iLayerMask))
			{
				kVelocity.x += hitInfo2.normal.x;
				kVelocity.z += hitInfo2.normal.z;
				kVelocity.Normalize();
				// A hit adds the normal's horizontal part to the direction and sets the vertical
				// speed to normal.y times |fVelZ| times 0.8. On flat ground -5 becomes +4; against
				// a vertical wall it becomes 0.
				fVelZ = hitInfo2.normal.y * Mathf.Abs(fVelZ) * 0.8f;
			}
		}
		if (skilldata != null)
		{
			Transform tr = null;
			int num = 0;
			if (iCrashType == 0)
			{
				CnEvent cnEvent = new CnEvent(eCN_EVENT.EN_BASEOBJ_MGR, 5);
				cnEvent[0] = base.transform.position;
				cnEvent[1] = fheadradius;
				CnEvent.SendEvent(cnEvent);
				num = cnEvent.GetCount();
				if (num > 0)
				{
					// Only the first transform found within the head radius is passed on.
					tr = (Transform)cnEvent[0];
				}
			}
			else if (iCrashType == 1)
			{
				CnEvent cnEvent2 = new CnEvent(eCN_EVENT.AVATAR_MGR, 3);
				cnEvent2[0] = base.transform.position;
				cnEvent2[1] = fheadradius;
				CnEvent.SendEvent(cnEvent2);
				num = cnEvent2.GetCount();
				if (num > 0)
				{
					tr = (Transform)cnEvent2[0];
				}
			}
			if (num > 0)
			{
				CrashEffect(tr);
			}
		}
		else
		{
			if (itemdata == null)
			{
				return;
			}
			if (iCrashType == 0)
			{
				CnEvent cnEvent3 = new CnEvent(eCN_EVENT.EN_BASEOBJ_MGR, 5);
				cnEvent3[0] = base.transform.position;
				cnEvent3[1] = fheadradius;
				CnEvent.SendEvent(cnEvent3);
				if (cnEvent3.GetCount() > 0)
				{
					CrashEffect((Transform)cnEvent3[0]);
					return;
				}
			}
			bool flag = false;
			CnEvent cnEvent4 = new CnEvent(eCN_EVENT.AVATAR_MGR, 10);
			CnEvent.SendEvent(cnEvent4);
			Transform transform = (Transform)cnEvent4[0];
			if ((bool)transform)
			{
				cnAvatarAttack cnAvatarAttack = (transform.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack);
				if ((bool)cnAvatarAttack)
				{
					flag = cnAvatarAttack.bEnableAttackPC;
				}
			}
			if (flag)
			{
				CnEvent cnEvent5 = new CnEvent(eCN_EVENT.AVATAR_MGR, 3);
				cnEvent5[0] = base.transform.position;
				cnEvent5[1] = fheadradius;
				CnEvent.SendEvent(cnEvent5);
				if (cnEvent5.GetCount() > 0)
				{
					CrashEffect((Transform)cnEvent5[0]);
				}
			}
		}
		if (iTargetMode == 5)
		{
			base.transform.position += kVelocity * fSpeed * RocketEaseMul() * Time.deltaTime;
		}
		else
		{
			// Gravity is applied before the step, so a start speed of 7 upward reaches its top
			// after about 0.71 s.
			fVelZ -= Time.deltaTime * 9.8f;
			vector = kVelocity * fSpeed;
			vector.y = fVelZ;
			base.transform.position += vector * Time.deltaTime;
		}
	}
}
