/*
 * Moves the own avatar along a zipline and reports the ride to the game server. ReceiveEvent
 * dispatches by the event's function number to ReceiveZiplineInit, its only handler. That handler
 * looks up the avatar, turns the trigger's endpoints into world positions and puts the avatar at
 * the start facing along the line. It then sends a first zipline packet and switches the move
 * type. After that, Update places the avatar by elapsed time and sends position packets; at the
 * end of the line, or on a jump, it hands control back with a final packet.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

internal class cnZipline : MonoBehaviour
{
	public enum FuncType
	{
		Init,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	private cnAvatarStatus status;

	private cnOwnAvatarStatus ownstatus;

	private cnAvatarAnimation ani;

	private cnAvatarThirdPersonMove thirdmove;

	private Transform tOwn;

	private float fMoveDistance;

	/// <summary>
	/// Length of the line from From to To; Velocity holds its unit direction.
	/// </summary>
	private float fMaxDistance;

	private EpZiplineTrigger trigger;

	private Vector3 Velocity;

	private Vector3 To;

	private Vector3 From;

	private float fSpeed;

	/// <summary>
	/// Only its initial value of 1 is ever assigned, so it leaves the distance travelled and the
	/// speed sent unchanged.
	/// </summary>
	private float fCurSpped = 1f;

	private float fOldTime;

	private bool bOpen;

	/// <summary>
	/// ReceiveEvent indexes this array with ElementFuncNumber, so that number must be 0
	/// (FuncType.Init).
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[1];

	public void Awake()
	{
		Logger.Log("cnZipline Awake ");
		arrayCallFunc[0] = ReceiveZiplineInit;
	}

	private void Start()
	{
	}

	private void Update()
	{
		sP_CL2FE_REQ_PC_ZIPLINE str = default(sP_CL2FE_REQ_PC_ZIPLINE);
		// Distance comes from elapsed time rather than per-frame steps; fOldTime is set to the
		// time at the start of the ride, so this counts from ride start.
		fMoveDistance = (Time.time - fOldTime) * fSpeed * fCurSpped;
		CoordUtil.ClientToServer(ref str.iStX, ref str.iStY, ref str.iStZ, ref From);
		str.fMovDistance = fMoveDistance;
		str.fMaxDistance = fMaxDistance;
		// This branch runs once the avatar is past the end: for a line of 20 at speed 5, after 4
		// s. The avatar is placed exactly at To and the final packet goes out at once.
		if (fMaxDistance < fMoveDistance)
		{
			thirdmove.SetMoveType(cnAvatarStatus.MoveType.None);
			fMoveDistance = fMaxDistance;
			Vector3 vector = new Vector3(To.x, To.y, To.z);
			tOwn.position = vector;
			ani.AvatarStand();
			// Takes the rotation quaternion's y component and scales it by 180/π before the cast.
			str.iAngle = (int)(tOwn.rotation.y * 180f / Math.PI);
			CoordUtil.ClientToServer(ref str.iX, ref str.iY, ref str.iZ, ref vector);
			str.fVX = Velocity.x;
			str.fVY = Velocity.y;
			str.fVZ = Velocity.z;
			str.bDown = 0;
			str.iRollMax = 30;
			str.iRoll = 0;
			// Speeds go to the server multiplied by 100, so 5 becomes 500.
			str.iSpeed = (int)(fSpeed * 100f);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), PACKETTYPE.CL2FE_REQ_PC_ZIPLINE, str);
			CnEvent.SendEvent(new CnEvent(eCN_EVENT.CAMERA_MGR, 1));
		}
		else
		{
			thirdmove.SetMoveType(cnAvatarStatus.MoveType.EpZipline);
			Vector3 vector2 = Velocity * fMoveDistance;
			vector2 += From;
			tOwn.position = vector2;
			str.iAngle = (int)(tOwn.rotation.y * 180f / Math.PI);
			CoordUtil.ClientToServer(ref str.iX, ref str.iY, ref str.iZ, ref vector2);
			str.fVX = Velocity.x;
			str.fVY = Velocity.y;
			str.fVZ = Velocity.z;
			str.bDown = 0;
			str.iRollMax = 30;
			str.iRoll = 0;
			str.iSpeed = (int)(fSpeed * fCurSpped * 100f);
			// fOldTime stays at the ride start, so packets begin once 0.3 s have passed and from
			// then on go out every frame.
			if (Time.fixedTime - fOldTime > 0.3f)
			{
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), PACKETTYPE.CL2FE_REQ_PC_ZIPLINE, str);
			}
		}
		// bDown 1 marks leaving the line by jumping; the packet carries the avatar's current
		// point.
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Key_Jump) && !cnSystemMessageManager.IsSysPopUp())
		{
			thirdmove.SetMoveType(cnAvatarStatus.MoveType.None);
			thirdmove.Jump(0f);
			Vector3 vector3 = new Vector3(tOwn.position.x, tOwn.position.y, tOwn.position.z);
			str.iAngle = (int)(tOwn.rotation.y * 180f / Math.PI);
			CoordUtil.ClientToServer(ref str.iX, ref str.iY, ref str.iZ, ref vector3);
			str.fVX = Velocity.x;
			str.fVY = Velocity.y;
			str.fVZ = Velocity.z;
			str.bDown = 1;
			str.iRollMax = 30;
			str.iRoll = 0;
			str.iSpeed = (int)(fSpeed * 100f);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), PACKETTYPE.CL2FE_REQ_PC_ZIPLINE, str);
		}
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
		myEvent.iReturn = 1;
	}

	public void ReceivePacket(CnEvent myEvent)
	{
	}

	public void ReceiveZiplineInit(CnEvent recEvent)
	{
		Logger.Log("ReceiveZiplineInit");
		CnEvent cnEvent = new CnEvent(eCN_EVENT.AVATAR_MGR, 10);
		CnEvent.SendEvent(cnEvent);
		tOwn = (Transform)cnEvent[0];
		ownstatus = (tOwn.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		status = (tOwn.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		ani = (tOwn.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation);
		thirdmove = (tOwn.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove);
		fMoveDistance = 0f;
		trigger = (EpZiplineTrigger)recEvent[0];
		fOldTime = Time.time;
		if (trigger != null)
		{
			From = new Vector3(trigger.from.x, trigger.from.y, trigger.from.z);
			To = new Vector3(trigger.to.x, trigger.to.y, trigger.to.z);
			Logger.Log("OriFrom x " + From.x + " y " + From.y + " z " + From.z);
			// TransformPoint turns the trigger-local endpoints into world positions; the plain
			// copies made above are only logged.
			From = trigger.transform.TransformPoint(trigger.from);
			To = trigger.transform.TransformPoint(trigger.to);
			Logger.Log("User Location x " + tOwn.position.x + " y " + tOwn.position.y + " z " + tOwn.position.z);
			Logger.Log("From x " + From.x + " y " + From.y + " z " + From.z);
			Logger.Log("Velocity " + trigger.velocity);
			tOwn.position = From;
			fSpeed = trigger.velocity;
			Velocity = To - From;
			fMaxDistance = Velocity.magnitude;
			Logger.Log("MaxDistance " + fMaxDistance);
			fMoveDistance = 0f;
			Velocity.Normalize();
			if (fMaxDistance > 0f)
			{
				// Runs only for a line of positive length. The result is the line direction's yaw
				// in radians plus π, wrapped into 0..2π: +z gives π and -x gives π/2.
				float num = Mathf.Atan2(Velocity.x, Velocity.z) + (float)Math.PI;
				while (num > (float)Math.PI * 2f)
				{
					num -= (float)Math.PI * 2f;
				}
				while (num < 0f)
				{
					num += (float)Math.PI * 2f;
				}
				tOwn.SendMessage("SetAngle", num);
			}
			ani.AvatarCallAnimation("ropedown");
			sP_CL2FE_REQ_PC_ZIPLINE str = default(sP_CL2FE_REQ_PC_ZIPLINE);
			CoordUtil.ClientToServer(ref str.iStX, ref str.iStY, ref str.iStZ, ref From);
			str.fMovDistance = fMoveDistance;
			str.fMaxDistance = fMaxDistance;
			str.iAngle = (int)(tOwn.rotation.y * 180f / 3.14159274f);
			Vector3 point = new Vector3(tOwn.position.x, tOwn.position.y, tOwn.position.z);
			CoordUtil.ClientToServer(ref str.iX, ref str.iY, ref str.iZ, ref point);
			str.fVX = Velocity.x;
			str.fVY = Velocity.y;
			str.fVZ = Velocity.z;
			str.bDown = 0;
			str.iRollMax = 30;
			str.iRoll = 0;
			str.iSpeed = (int)(fSpeed * 100f);
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ZIPLINE)), PACKETTYPE.CL2FE_REQ_PC_ZIPLINE, str);
			// Restarting the clock after the first packet makes Update measure distance from this
			// moment.
			fOldTime = Time.time;
			thirdmove.SetMoveType(cnAvatarStatus.MoveType.EpZipline);
		}
		// The event is marked handled even when it carried no trigger.
		recEvent.iReturn = 1;
	}
}
