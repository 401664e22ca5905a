/*
 * Runs the client side of a player-to-player trade. It turns UI events into trade request packets
 * and applies the server's trade replies to the trade, inventory and equip panels. UI events
 * arrive through ReceiveEvent, which dispatches by ElementFuncNumber into the handlers Awake
 * registered. Each request calls Send(true), which sets bSend here and on the three panels, so
 * Update disables the GUI until a reply in ReceivePacket calls Send(false). Init must run first
 * for each trade: it records both trader IDs, the own status components and a snapshot of the
 * first 50 inventory columns, which TradeOut writes back unless the confirm-success reply cleared
 * it first. Update also closes the trade when combat starts or the close key is pressed, and sends
 * scroll-wheel input to whichever panel the pointer is over.
 */
using System;
using Models;
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

internal class cnTrade : MonoBehaviour
{
	/// <summary>
	/// Names the slots of arrayCallFunc: Awake stores each handler at the index equal to its
	/// member's value (SetTrade 0 through Unregist 5). Max equals the array length 6, so Max itself
	/// is not a valid function number.
	/// </summary>
	public enum FuncType
	{
		SetTrade,
		Init,
		Confirm,
		Exit,
		SetTaros,
		Unregist,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// tStatus is compared with Trade_Wait when a refusal reply arrives; in that state the refusal
	/// closes the trade whoever requested it.
	/// </summary>
	public enum TradeStatus
	{
		Trade_Wait,
		Trade_Trade
	}

	/// <summary>
	/// Receives the scroll amount Update computes each frame, already clamped and scaled to the
	/// range -75 to 75.
	/// </summary>
	public delegate void delScroll(float fVal);

	public Rect PopupRect = new Rect(0f, 0f, 520f, 164f);

	public Rect PopupTextRect = new Rect(140f, 20f, 340f, 104f);

	public Rect OkRect = new Rect(205f, 124f, 110f, 25f);

	private cnAvatarStatus status;

	private cnOwnAvatarStatus ownstatus;

	private Status baseStatus;

	public GUISkin pMenuSkin;

	/// <summary>
	/// iFrom and iTo are the two trader IDs copied from the packet given to Init; every outgoing
	/// trade request carries both, with iMyID as the requester.
	/// </summary>
	private int iFrom;

	private int iTo;

	private int iMyID;

	/// <summary>
	/// True when Init was given the offer packet and false when given the offer-success packet; the
	/// confirm reply uses it to decide whether iID_To or iID_From counts as the other user.
	/// </summary>
	private bool bTreadReq;

	/// <summary>
	/// Set by the reply handlers that report a partner's cancellation, and by the reply that only
	/// shows message 31. While it is set, refusal and abort replies naming this player as requester
	/// no longer call TradeOut. Init clears it for each new trade.
	/// </summary>
	private bool bOfferCancel;

	/// <summary>
	/// Mirror of the lock that Send applies; while it is set, Update disables the GUI and neither
	/// CloseDlg nor the close key closes the trade.
	/// </summary>
	private bool bSend;

	/// <summary>
	/// Handler table filled in Awake and indexed by ReceiveEvent; its six entries follow FuncType
	/// order.
	/// </summary>
	private cnTrade.ManagerFunc[] arrayCallFunc = new cnTrade.ManagerFunc[6];

	/// <summary>
	/// Snapshot of the occupied inventory columns taken in Init, held as new OCSlotEntity copies.
	/// TradeOut writes each one back to its column.
	/// </summary>
	private ArrayList mItemList = new ArrayList();

	/// <summary>
	/// Cursor lock state saved by Init before it unlocks the cursor, and restored by TradeOut.
	/// </summary>
	private bool bOldLockCursor;

	/// <summary>
	/// iDeleteItem and iHammerItem hold a slot ID between DeleteItem or HammerItem opening a
	/// confirmation box and the matching ...Ok method sending the request.
	/// </summary>
	private int iDeleteItem;

	private int iHammerItem;

	public Texture IconTexture;

	/// <summary>
	/// Start points this at the inventory panel, and Update retargets it to whichever panel reports
	/// bInArea.
	/// </summary>
	public cnTrade.delScroll pDelScroll;

	private Panel_Trade panelTrade;

	private Panel_PCStuffScript panelPC;

	private Panel_Equip panelEQ;

	private MenuChatScript mcScript;

	public cnTrade.TradeStatus tStatus;

	/// <summary>
	/// ReceiveEvent indexes this table directly, so it must be filled before the first event
	/// arrives. Each handler's index has to match its FuncType value, or events run the wrong
	/// handler.
	/// </summary>
	public void Awake()
	{
		this.arrayCallFunc[0] = new cnTrade.ManagerFunc(this.ReceiveSetTrade);
		this.arrayCallFunc[1] = new cnTrade.ManagerFunc(this.ReceiveInit);
		this.arrayCallFunc[2] = new cnTrade.ManagerFunc(this.ReceiveConfirm);
		this.arrayCallFunc[3] = new cnTrade.ManagerFunc(this.ReceiveExit);
		this.arrayCallFunc[4] = new cnTrade.ManagerFunc(this.ReceiveSetTaros);
		this.arrayCallFunc[5] = new cnTrade.ManagerFunc(this.ReceiveUnregits);
	}

	/// <summary>
	/// Caches the sibling panel components. Send, Update and OnGUI dereference these fields without
	/// null checks, so the components must exist on this GameObject. Init repeats the same lookups.
	/// </summary>
	private void Start()
	{
		this.panelTrade = (base.GetComponent(typeof(Panel_Trade)) as Panel_Trade);
		this.panelPC = (base.GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript);
		this.mcScript = (base.GetComponent(typeof(MenuChatScript)) as MenuChatScript);
		this.panelEQ = (base.GetComponent(typeof(Panel_Equip)) as Panel_Equip);
		this.pDelScroll = new cnTrade.delScroll(this.panelPC.Scroll);
	}

	private void Update()
	{
		// CloseDlg closes only when no request is pending, so the combat message appears only when
		// the trade was actually closed; otherwise the check runs again next frame.
		if (GameCondition.IsEventCondition(eCondition.eC_Combat) && this.CloseDlg())
		{
			priteLioNanocom.SendMessageBox(base.gameObject, 0, "Your trade has been cancelled because combat has started.", 1, null, "", "", null);
		}
		// While a system popup, help or a pending request is open, all IMGUI controls are
		// disabled, which also skips the scroll handling below.
		if (cnSystemMessageManager.IsSysPopUp() || this.bSend || GameFrame.bHelp)
		{
			GUI.enabled = false;
		}
		else
		{
			GUI.enabled = true;
		}
		if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.TradeClose))
		{
			// The close key first asks CnEvent(2, 24) whether closing is allowed (iReturn 1), then
			// runs the same pending-request and state checks as CloseDlg.
			CnEvent cnEvent = new CnEvent(2, 24);
			CnEvent.SendEvent(cnEvent);
			if (!this.bSend && cnEvent.iReturn == 1)
			{
				cnEvent = new CnEvent(11, 13);
				CnEvent.SendEvent(cnEvent);
				if ((int)cnEvent[0] == 0)
				{
					this.TradeOff();
				}
			}
		}
		// If the pointer is over neither panel, the previous scroll target is kept.
		if (this.panelPC.bInArea)
		{
			this.pDelScroll = new cnTrade.delScroll(this.panelPC.Scroll);
		}
		else if (this.panelTrade.bInArea)
		{
			this.pDelScroll = new cnTrade.delScroll(this.panelTrade.Scroll);
		}
		if (GUI.enabled && this.pDelScroll != null)
		{
			// Example: a wheel axis of 0.4 scrolls by 30. Any axis beyond ±1 is clamped, so one
			// frame scrolls at most 75 either way.
			float fVal = Mathf.Clamp(ConfigurableInput.GetAxis(ConfigurableInput.Axis.Mouse_ScrollWheel), -1f, 1f) * 75f;
			this.pDelScroll(fVal);
		}
	}

	/// <summary>
	/// Cancels only when no request is pending and the trade-state query returns 0.
	/// </summary>
	/// <summary>Returns whether the trade was closed.</summary>
	public bool CloseDlg()
	{
		// The state query CnEvent(11, 13) returns its answer in slot 0. TradeOff then sends the
		// cancel request and closes locally.
		if (!this.bSend)
		{
			CnEvent cnEvent = new CnEvent(11, 13);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] == 0)
			{
				this.TradeOff();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ElementFuncNumber must lie in 0..5; Max or any other value throws IndexOutOfRangeException
	/// rather than being ignored.
	/// </summary>
	public void ReceiveEvent(CnEvent myEvent)
	{
		this.arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	/// <summary>
	/// Dispatches on the packet type of the socket data in slot 0, and ignores a null payload.
	/// Handlers that set iReturn to 1 mark the event handled, and most end with Send(false) to
	/// release the lock the request took.
	/// </summary>
	public void ReceivePacket(CnEvent myEvent)
	{
		csSocketData csSocketData = (csSocketData)myEvent[0];
		if (csSocketData != null)
		{
			uint packetType = csSocketData.GetPacketType();
			// Types at or below 822083830 go through the switch; above it, only 822083881 and the
			// pair 822083882–822083883 are acted on.
			if (packetType <= 822083830u)
			{
				if (packetType == 822083641u)
				{
					// This type only releases the request lock.
					this.Send(false);
					return;
				}
				switch (packetType)
				{
				// These nine types take no action: break leaves the switch and the method ends.
				case 822083642u:
				case 822083643u:
				case 822083644u:
				case 822083645u:
				case 822083646u:
				case 822083647u:
				case 822083648u:
				case 822083649u:
				case 822083650u:
					break;
				case 822083651u:
					// A cancel requested by this player closes the trade at once through TradeOut.
					// Otherwise this branch reports the cancel and releases the lock, without
					// calling TradeOut.
					if (csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_CANCEL>(0).iID_Request == this.iMyID)
					{
						this.TradeOut();
					}
					else
					{
						this.bOfferCancel = true;
						CnEvent cnEvent = new CnEvent(5, 2);
						CnEvent.SendEvent(cnEvent, new object[]
						{
							this.iTo
						});
						// CnEvent(5, 2) returns in slot 0 the Transform for the ID passed. When
						// none is found, the message names "none" instead of a first name.
						Transform transform = (Transform)cnEvent[0];
						if (transform)
						{
							cnAvatarStatus cnAvatarStatus = transform.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 29, "TradeOut", "", new string[]
							{
								cnAvatarStatus.szFirstName
							});
						}
						else
						{
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 29, "TradeOut", "", new string[]
							{
								"none"
							});
						}
						this.Send(false);
						myEvent.iReturn = 1;
					}
					return;
				case 822083652u:
				{
					sP_FE2CL_REP_PC_TRADE_OFFER_SUCC sP_FE2CL_REP_PC_TRADE_OFFER_SUCC = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_SUCC>(0);
					// A success reply for a pair other than the current iFrom/iTo is logged,
					// answered with a cancel request carrying the reply's own IDs and this player
					// as requester, and marked handled. The lock is released either way.
					if (sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_From != this.iFrom || sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_To != this.iTo)
					{
						Logger.Log("csDefines.P_FE2CL_REP_PC_TRADE_OFFER: " + sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_From + " " + this.iFrom + " " + sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_To + " " + this.iTo);
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL = default(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL);
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_From = sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_From;
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_To = sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_To;
						sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL.iID_Request = this.iMyID;
						CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL)), 318767139u, sP_CL2FE_REQ_PC_TRADE_OFFER_CANCEL);
						myEvent.iReturn = 1;
					}
					this.Send(false);
					return;
				}
				case 822083653u:
				{
					Logger.Log(" csDefines.P_FE2CL_REP_PC_TRADE_OFFER_REFUSAL");
					// While the status is Trade_Wait, any refusal closes the trade at once,
					// whoever requested it.
					if (this.tStatus == cnTrade.TradeStatus.Trade_Wait)
					{
						this.TradeOut();
						return;
					}
					// A refusal from the partner is reported with the partner's first and last
					// name and releases the lock. A refusal by this player closes the trade unless
					// a partner cancellation was already reported.
					if (csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_REFUSAL>(0).iID_Request != this.iMyID)
					{
						this.bOfferCancel = true;
						CnEvent cnEvent2 = new CnEvent(5, 2);
						CnEvent.SendEvent(cnEvent2, new object[]
						{
							this.iTo
						});
						Transform transform2 = (Transform)cnEvent2[0];
						if (transform2 != null)
						{
							cnAvatarStatus cnAvatarStatus2 = transform2.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
							priteLioNanocom.SendMessageBox(base.gameObject, 0, 27, 1, null, "", "", new string[]
							{
								cnAvatarStatus2.szFirstName + " " + cnAvatarStatus2.szLastName
							});
						}
						else
						{
							priteLioNanocom.SendMessageBox(base.gameObject, 0, 27, 1, null, "", "", new string[]
							{
								"unknow"
							});
						}
						this.Send(false);
						myEvent.iReturn = 1;
					}
					else if (!this.bOfferCancel)
					{
						this.TradeOut();
					}
					return;
				}
				case 822083654u:
				{
					// Same split as the refusal branch: an abort by the partner is reported by
					// first name, and an abort by this player closes the trade unless bOfferCancel
					// is already set.
					if (csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_OFFER_ABORT>(0).iID_Request != this.iMyID)
					{
						this.bOfferCancel = true;
						CnEvent cnEvent3 = new CnEvent(5, 2);
						CnEvent.SendEvent(cnEvent3, new object[]
						{
							this.iTo
						});
						Transform transform3 = (Transform)cnEvent3[0];
						if (transform3)
						{
							cnAvatarStatus cnAvatarStatus3 = transform3.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 28, "TradeOut", "", new string[]
							{
								cnAvatarStatus3.szFirstName
							});
						}
						else
						{
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 28, "TradeOut", "", new string[]
							{
								"none"
							});
						}
						this.Send(false);
						myEvent.iReturn = 1;
					}
					else if (!this.bOfferCancel)
					{
						this.TradeOut();
					}
					return;
				}
				case 822083655u:
				{
					sP_FE2CL_REP_PC_TRADE_CONFIRM sP_FE2CL_REP_PC_TRADE_CONFIRM = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_CONFIRM>(0);
					// Example: bTreadReq false, From 10, To 20. A confirm with Request 20 sets
					// UserReady, and Request 10 sets OwnReady. With bTreadReq true the test uses
					// iID_From instead.
					if ((!this.bTreadReq && sP_FE2CL_REP_PC_TRADE_CONFIRM.iID_To == sP_FE2CL_REP_PC_TRADE_CONFIRM.iID_Request) || (this.bTreadReq && sP_FE2CL_REP_PC_TRADE_CONFIRM.iID_From == sP_FE2CL_REP_PC_TRADE_CONFIRM.iID_Request))
					{
						this.panelTrade.UserReady = true;
					}
					else
					{
						this.panelTrade.OwnReady = true;
					}
					this.Send(false);
					myEvent.iReturn = 1;
					return;
				}
				case 822083656u:
				{
					sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL>(0);
					// Unlike the other reports, this one looks up the partner by the reply's
					// iID_Request instead of iTo.
					if (sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL.iID_Request == this.iMyID)
					{
						this.TradeOut();
					}
					else
					{
						this.bOfferCancel = true;
						CnEvent cnEvent4 = new CnEvent(5, 2);
						CnEvent.SendEvent(cnEvent4, new object[]
						{
							sP_FE2CL_REP_PC_TRADE_CONFIRM_CANCEL.iID_Request
						});
						Transform transform4 = (Transform)cnEvent4[0];
						if (transform4)
						{
							cnAvatarStatus cnAvatarStatus4 = transform4.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 30, "TradeOut", "", new string[]
							{
								cnAvatarStatus4.szFirstName
							});
						}
						else
						{
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 30, "TradeOut", "", new string[]
							{
								"none"
							});
						}
						this.Send(false);
						myEvent.iReturn = 1;
					}
					return;
				}
				case 822083657u:
					// Same handling as the confirm-cancel branch above, except that the name
					// lookup uses iTo.
					if (csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_CONFIRM_ABORT>(0).iID_Request == this.iMyID)
					{
						this.TradeOut();
					}
					else
					{
						this.bOfferCancel = true;
						CnEvent cnEvent5 = new CnEvent(5, 2);
						CnEvent.SendEvent(cnEvent5, new object[]
						{
							this.iTo
						});
						Transform transform5 = (Transform)cnEvent5[0];
						if (transform5)
						{
							cnAvatarStatus cnAvatarStatus5 = transform5.gameObject.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 30, "TradeOut", "", new string[]
							{
								cnAvatarStatus5.szFirstName
							});
						}
						else
						{
							cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 30, "TradeOut", "", new string[]
							{
								"none"
							});
						}
						this.Send(false);
						myEvent.iReturn = 1;
					}
					return;
				case 822083658u:
				{
					sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC>(0);
					// Taros is set to the reply's iCandy total rather than adjusted locally.
					this.ownstatus.iTaros = sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC.iCandy;
					CnEvent.SendEvent(new CnEvent(5, 16, 12), new object[]
					{
						sP_FE2CL_REP_PC_TRADE_CONFIRM_SUCC.Item
					});
					// Clearing the snapshot before TradeOut stops TradeOut from writing the
					// pre-trade items back over the inventory the trade just changed.
					this.mItemList.Clear();
					this.TradeOut();
					this.Send(false);
					myEvent.iReturn = 1;
					SoundUtil.Playsound("Action_Sucess");
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 160, "", "", null);
					return;
				}
				case 822083659u:
					// Reports through the system message box and sets bOfferCancel, but this
					// branch does not call TradeOut.
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 31, "TradeOut", "", null);
					this.bOfferCancel = true;
					this.Send(false);
					myEvent.iReturn = 1;
					return;
				case 822083660u:
				{
					sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC>(0);
					// A registration by this player updates the local inventory slot and the own
					// side of the trade panel, while the partner's only updates the other side.
					// The first argument to CnEvent(11, 7) is 0 for own and 1 for the partner.
					if (this.iMyID == sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.iID_Request)
					{
						sItemBase data = default(sItemBase);
						// For trade item types 7 and 9, the slot at InvenItem.iInvenNum receives
						// the reply's InvenItem, with its ID cleared when iOpt is 0. For any other
						// type, the slot at TradeItem.iInvenNum gets an item with ID 0 carrying
						// InvenItem's type and option.
						if (sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iType == 7 || sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iType == 9)
						{
							data.iID = sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iID;
							data.iType = sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iType;
							data.iOpt = sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iOpt;
							data.iTimeLimit = 0;
							if (sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iOpt == 0)
							{
								data.iID = 0;
							}
							CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[]
							{
								1,
								0,
								sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iInvenNum,
								data
							});
						}
						else
						{
							data.iID = 0;
							data.iType = sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iType;
							data.iOpt = sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.InvenItem.iOpt;
							data.iTimeLimit = 0;
							CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[]
							{
								1,
								0,
								sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iInvenNum,
								data
							});
						}
						CnEvent.SendEvent(new CnEvent(11, 7), new object[]
						{
							0,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iID,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iType,
							sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iSlotNum,
							sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iOpt,
							0
						});
						CnEvent.SendEvent(new CnEvent(11, 6), new object[0]);
					}
					else
					{
						Logger.Log("csDefines.P_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC: other");
						CnEvent.SendEvent(new CnEvent(11, 7), new object[]
						{
							1,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iID,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iType,
							sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iSlotNum,
							sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_SUCC.TradeItem.iOpt,
							0
						});
					}
					// Both branches end the panel's submit state and release the lock.
					this.panelTrade.CancelSubmit();
					myEvent.iReturn = 1;
					this.Send(false);
					SoundUtil.Playsound("Action_Sucess");
					return;
				}
				case 822083661u:
				{
					string str = "sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL ";
					sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL>(0);
					// Only the error code is logged; the player sees a generic failure message.
					Logger.Log(str + sP_FE2CL_REP_PC_TRADE_ITEM_REGISTER_FAIL.iErrorCode);
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 32, "RegistFail", "", null);
					myEvent.iReturn = 1;
					this.Send(false);
					return;
				}
				case 822083662u:
				{
					sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC>(0);
					// An unregistration by this player puts the reply's InvenItem back into its
					// inventory slot. As with registration, the first argument to CnEvent(11, 8)
					// is 0 for own and 1 for the partner.
					if (this.iMyID == sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.iID_Request)
					{
						sItemBase data2 = default(sItemBase);
						data2.iID = sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iID;
						data2.iType = sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iType;
						data2.iOpt = sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iOpt;
						data2.iTimeLimit = 0;
						Logger.Log(string.Concat(new object[]
						{
							"ReceiveUnregistSucc id ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iID,
							" type ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iType,
							" opt ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iOpt,
							" invennum ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iInvenNum,
							" slotnum ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iSlotNum,
							" id ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iID,
							" type ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iType,
							" opt ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iOpt,
							" invennum ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iInvenNum,
							" slotnum ",
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iSlotNum
						}));
						CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[]
						{
							1,
							0,
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.InvenItem.iInvenNum,
							data2
						});
						CnEvent.SendEvent(new CnEvent(11, 8), new object[]
						{
							0,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iID,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iType,
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iSlotNum,
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iOpt
						});
						CnEvent.SendEvent(new CnEvent(11, 6), new object[0]);
					}
					else
					{
						CnEvent.SendEvent(new CnEvent(11, 8), new object[]
						{
							1,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iID,
							(int)sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iType,
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iSlotNum,
							sP_FE2CL_REP_PC_TRADE_ITEM_UNREGISTER_SUCC.TradeItem.iOpt
						});
					}
					this.panelTrade.CancelSubmit();
					myEvent.iReturn = 1;
					this.Send(false);
					return;
				}
				case 822083663u:
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 33, "RegistFail", "", null);
					myEvent.iReturn = 1;
					this.Send(false);
					return;
				case 822083664u:
				{
					Panel_Trade panel_Trade = base.GetComponent(typeof(Panel_Trade)) as Panel_Trade;
					sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC>(0);
					// Own cash goes to iOwnMoney and the partner's to iOtherMoney. Both receive
					// the registered amount from the reply, not a change.
					if (this.iMyID == sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC.iID_Request)
					{
						panel_Trade.iOwnMoney = sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC.iCandy;
					}
					else
					{
						panel_Trade.iOtherMoney = sP_FE2CL_REP_PC_TRADE_CASH_REGISTER_SUCC.iCandy;
					}
					this.panelTrade.CancelSubmit();
					myEvent.iReturn = 1;
					this.Send(false);
					SoundUtil.Playsound("Action_Sucess");
					return;
				}
				case 822083665u:
					cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 33, "RegistFail", "", null);
					this.Send(false);
					myEvent.iReturn = 1;
					return;
				case 822083666u:
				{
					sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC = default(sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC);
					sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT>(0);
					sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC.iPC_ID = sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT.iID_Request;
					sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC.iEmoteCode = sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT.iEmoteCode;
					sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC.szFreeChat = sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT.szFreeChat;
					// Emote code 0 is what MenuChat sends and 1 is what FreeChat sends. Free chat
					// is shown only while special state 64 is not set, and any other code is
					// dropped.
					if (sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC.iEmoteCode == 0 || (sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC.iEmoteCode == 1 && !this.baseStatus.CheckSpecialState(64)))
					{
						base.SendMessage("ReceiveMenuChat", sP_FE2CL_REP_SEND_MENUCHAT_MESSAGE_SUCC);
					}
					myEvent.iReturn = 1;
					this.Send(false);
					return;
				}
				default:
					// Other unlisted types are ignored; 822083830 only has its error code logged.
					if (packetType == 822083830u)
					{
						string str2 = "chat fail ";
						sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT_FAIL sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT_FAIL = csSocketData.GetStructT<sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT_FAIL>(0);
						Logger.Log(str2 + sP_FE2CL_REP_PC_TRADE_EMOTES_CHAT_FAIL.iErrorCode);
					}
					return;
				}
			}
			else
			{
				if (packetType != 822083881u)
				{
					// Unsigned subtraction maps 822083882 to 0 and 822083883 to 1, the only types
					// that reach Send(false). Anything else returns, including smaller types,
					// which wrap around to large values.
					if (packetType - 822083882u > 1u)
					{
						return;
					}
					this.Send(false);
					return;
				}
				sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM = csSocketData.GetStructT<sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM>(0);
				sItemBase data3 = default(sItemBase);
				data3.iID = 0;
				data3.iOpt = 0;
				data3.iTimeLimit = 0;
				data3.iType = 0;
				// Entry i lies after the fixed header, at offset SizeOf(header) + i ×
				// SizeOf(entry); for i = 2 that is the header size plus two entry sizes.
				for (int i = 0; i < (int)sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM.iItemListCount; i++)
				{
					sTimeLimitItemDeleteInfo2CL structT = csSocketData.GetStructT<sTimeLimitItemDeleteInfo2CL>(Marshal.SizeOf(typeof(sP_FE2CL_PC_DELETE_TIME_LIMIT_ITEM)) + Marshal.SizeOf(typeof(sTimeLimitItemDeleteInfo2CL)) * i);
					CnEvent cnEvent6 = new CnEvent(5, 16, 0);
					CnEvent.SendEvent(cnEvent6, new object[]
					{
						structT.eIL,
						0,
						structT.iSlotNum
					});
					OCSlotEntity oCSlotEntity = (OCSlotEntity)cnEvent6[0];
					// GameFrame empties the first entry's slot after this, once it has read the
					// item for its expiry message, so only the later entries are emptied here.
					if (i > 0)
					{
						CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[]
						{
							structT.eIL,
							0,
							structT.iSlotNum,
							data3
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the text with emote code 0 and iFreeChatUse 0. Unlike FreeChat, it sends even an empty
	/// string. Both methods use the same request type and differ only in these two fields.
	/// </summary>
	private void MenuChat(CnEvent recEvent)
	{
		string txt = (string)recEvent[0];
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT = default(sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT);
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_From = this.iFrom;
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_To = this.iTo;
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_Request = this.iMyID;
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iEmoteCode = 0;
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.szFreeChat = txt;
		sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iFreeChatUse = 0;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT)), 318767149u, sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT);
	}

	private void FreeChat(CnEvent recEvent)
	{
		string text = (string)recEvent[0];
		// Empty input sends nothing; a null string would throw here on Length.
		if (text.Length > 0)
		{
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT = default(sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT);
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_From = this.iFrom;
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_To = this.iTo;
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iID_Request = this.iMyID;
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iEmoteCode = 1;
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.szFreeChat = text;
			sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT.iFreeChatUse = 1;
			Logger.Log("FreeChat ");
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT)), 318767149u, sP_CL2FE_REQ_PC_TRADE_EMOTES_CHAT);
		}
	}

	/// <summary>
	/// Slot 0 must be a boxed int naming the reply type that started the trade, and slot 1 the
	/// matching packet struct, because Init casts it by that type.
	/// </summary>
	private void ReceiveInit(CnEvent recEvent)
	{
		Logger.Log("ReceiveInit");
		SoundUtil.PlayUIModeSound();
		int initType = (int)recEvent[0];
		this.Init(initType, recEvent[1]);
		recEvent.iReturn = 1;
	}

	public void Init(int initType, object o)
	{
		// Saved here and restored by TradeOut.
		this.bOldLockCursor = Screen.lockCursor;
		Screen.lockCursor = false;
		DyeManager.ClearTradeDye();
		this.panelTrade = (base.GetComponent(typeof(Panel_Trade)) as Panel_Trade);
		this.panelPC = (base.GetComponent(typeof(Panel_PCStuffScript)) as Panel_PCStuffScript);
		this.mcScript = (base.GetComponent(typeof(MenuChatScript)) as MenuChatScript);
		this.panelEQ = (base.GetComponent(typeof(Panel_Equip)) as Panel_Equip);
		cnFirstUseSysManager.CheckCondition(34);
		CnEvent cnEvent = new CnEvent(5, 10);
		CnEvent.SendEvent(cnEvent);
		Transform transform = (Transform)cnEvent[0];
		this.ownstatus = (transform.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus);
		this.status = (transform.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus);
		this.baseStatus = (transform.GetComponent(typeof(Status)) as Status);
		CnEvent cnEvent2 = new CnEvent(11, 0);
		(base.GetComponent(typeof(Panel_Trade)) as Panel_Trade).iMaxMoney = this.ownstatus.iTaros;
		// Pairs with the CnEvent(11, 0) call carrying 10 in TradeOut.
		CnEvent.SendEvent(cnEvent2, new object[]
		{
			2
		});
		Logger.Log("TradeStart");
		// Each new trade starts unlocked and with no cancellation reported.
		this.Send(false);
		this.bOfferCancel = false;
		this.iMyID = this.baseStatus.iID;
		// For any other initType, iFrom, iTo and bTreadReq keep their values from the previous
		// trade.
		if (initType == 822083650L)
		{
			sP_FE2CL_REP_PC_TRADE_OFFER sP_FE2CL_REP_PC_TRADE_OFFER = (sP_FE2CL_REP_PC_TRADE_OFFER)o;
			this.bTreadReq = true;
			this.iFrom = sP_FE2CL_REP_PC_TRADE_OFFER.iID_From;
			this.iTo = sP_FE2CL_REP_PC_TRADE_OFFER.iID_To;
		}
		else if (initType == 822083652L)
		{
			sP_FE2CL_REP_PC_TRADE_OFFER_SUCC sP_FE2CL_REP_PC_TRADE_OFFER_SUCC = (sP_FE2CL_REP_PC_TRADE_OFFER_SUCC)o;
			this.bTreadReq = false;
			this.iFrom = sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_From;
			this.iTo = sP_FE2CL_REP_PC_TRADE_OFFER_SUCC.iID_To;
		}
		Logger.Log(string.Concat(new object[]
		{
			" Init iFor ",
			this.iFrom,
			" iTo ",
			this.iTo
		}));
		// The partner is whichever of the two IDs is not this player: with iFrom 10, iTo 20 and
		// iMyID 20, the lookup uses 10.
		int num = (this.iMyID != this.iTo) ? this.iTo : this.iFrom;
		CnEvent cnEvent3 = new CnEvent(5, 2);
		CnEvent.SendEvent(cnEvent3, new object[]
		{
			num
		});
		Transform ptarget = (Transform)cnEvent3[0];
		if (this.panelTrade == null)
		{
			this.Start();
		}
		this.panelTrade.SetUser(transform, ptarget);
		this.panelPC.ActiveInventoryTab = 0;
		this.panelTrade.ShowWindow();
		this.panelPC.ShowWindow();
		this.panelEQ.ShowWindow();
		this.mcScript.SetTransEmote();
		this.panelTrade.pMenuChat = this.mcScript;
		this.mcScript.EmoteMenuPos.x = 50f;
		this.mcScript.EmoteMenuPos.y = 100f;
		CnEvent cnEvent4 = new CnEvent(5, 16, 1);
		CnEvent.SendEvent(cnEvent4, new object[]
		{
			1,
			0
		});
		// The loop reads indices 0 to 49, so the returned array must hold at least 50 entries.
		// Null slots, empty slots and slots without an icon element are skipped.
		OCSlotEntity[] array = (OCSlotEntity[])cnEvent4[0];
		this.mItemList.Clear();
		sItemBase data = default(sItemBase);
		for (int j = 0; j < 50; j++)
		{
			if (array[j] != null)
			{
				if (!array[j].Empty && (object)array[j].pIconElement != null)
				{
					// Only table ID, option and type are kept, with ID and type narrowed to short
					// and the time limit stored as 0.
					data.iID = (short)array[j].Item.iItemTableID;
					data.iOpt = array[j].Item.iItemOpt;
					data.iType = (short)array[j].Item.iItemType;
					data.iTimeLimit = 0;
					OCSlotEntity oCSlotEntity = new OCSlotEntity();
					oCSlotEntity.SetItemBase(data);
					oCSlotEntity.SetSlotPos(0, array[j].Colum);
					this.mItemList.Add(oCSlotEntity);
				}
			}
		}
	}

	/// <summary>
	/// Slot 0 must be a boxed long, because unboxing needs the exact type. The value is narrowed to
	/// int and sent as a cash offer through SetTrade's item-ID-0 path.
	/// </summary>
	private void ReceiveSetTaros(CnEvent recEvent)
	{
		long iCandy = (long)recEvent[0];
		this.SetTrade(0, 0, 0, (int)iCandy, 0);
	}

	/// <summary>
	/// Sends the confirm request for the current pair and holds the lock until a reply calls
	/// Send(false).
	/// </summary>
	private void ReceiveConfirm(CnEvent myEvent)
	{
		sP_CL2FE_REQ_PC_TRADE_CONFIRM sP_CL2FE_REQ_PC_TRADE_CONFIRM = default(sP_CL2FE_REQ_PC_TRADE_CONFIRM);
		sP_CL2FE_REQ_PC_TRADE_CONFIRM.iID_From = this.iFrom;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM.iID_To = this.iTo;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM.iID_Request = this.iMyID;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_CONFIRM)), 318767143u, sP_CL2FE_REQ_PC_TRADE_CONFIRM);
		myEvent.iReturn = 1;
		this.Send(true);
	}

	private void ReceiveExit(CnEvent myEvent)
	{
		this.Exit();
		myEvent.iReturn = 1;
	}

	/// <summary>
	/// Sends the same request as TradeOff and closes the same way, but also stops the UI-mode sound
	/// that ReceiveInit started and frees the trade panel's assets.
	/// </summary>
	public void Exit()
	{
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL = default(sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL);
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_From = this.iFrom;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_To = this.iTo;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_Request = this.iMyID;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL)), 318767144u, sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL);
		this.TradeOut();
		SoundUtil.StopUIModeSound();
		this.panelTrade.FreeAssets();
	}

	/// <summary>
	/// All five slots must be boxed ints, in the order column, item ID, item type, option or
	/// amount, target slot.
	/// </summary>
	private void ReceiveSetTrade(CnEvent recEvent)
	{
		int iColum = (int)recEvent[0];
		int iItemID = (int)recEvent[1];
		int iItemType = (int)recEvent[2];
		int iCandy = (int)recEvent[3];
		int iEmptySlot = (int)recEvent[4];
		this.SetTrade(iColum, iItemID, iItemType, iCandy, iEmptySlot);
		recEvent.iReturn = 1;
	}

	/// <summary>
	/// Item ID 0 means a cash offer with iCandy as the amount. Any other ID registers the item in
	/// column iColum, with iCandy sent as the item's option.
	/// </summary>
	public void SetTrade(int iColum, int iItemID, int iItemType, int iCandy, int iEmptySlot)
	{
		Logger.Log("SetTrade");
		if (iItemID == 0)
		{
			// Example: holding 500 Taros, offers of -1 or 600 return silently with no packet and
			// no lock, while 0 through 500 are sent.
			if (iCandy < 0 || iCandy > this.ownstatus.iTaros)
			{
				return;
			}
			sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER = default(sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER);
			sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER.iID_From = this.iFrom;
			sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER.iID_To = this.iTo;
			sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER.iID_Request = this.iMyID;
			sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER.iCandy = iCandy;
			Logger.Log(string.Concat(new object[]
			{
				"sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER Register form ",
				this.iFrom,
				" to ",
				this.iTo,
				" iColum  Request ",
				this.iMyID,
				" iCandy ",
				iCandy
			}));
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER)), 318767148u, sP_CL2FE_REQ_PC_TRADE_CASH_REGISTER);
			this.Send(true);
			return;
		}
		else
		{
			// Locked and bound items are refused with a message before any packet is built.
			if (LockManager.IsLocked(iColum))
			{
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "This item is locked. Unlock it first.");
				return;
			}
			if (BoundManager.IsBoundBag(iColum, iItemType, iItemID))
			{
				cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, base.gameObject, "", "", "This item is bound to your character. It cannot be traded, mailed or sold.");
				return;
			}
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER = default(sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER);
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.iID_From = this.iFrom;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.iID_To = this.iTo;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iInvenNum = iColum;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iID = (short)iItemID;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iType = (short)iItemType;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iOpt = iCandy;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iSlotNum = iEmptySlot;
			sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.iID_Request = this.iMyID;
			// A target slot of -1 stops here, after the checks but before sending, and takes no
			// lock.
			if (sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER.Item.iSlotNum == -1)
			{
				Logger.Log("SetTrade Not Register");
				return;
			}
			Logger.Log(string.Concat(new object[]
			{
				"SetTrade Register form ",
				this.iFrom,
				" to ",
				this.iTo,
				" iColum ",
				iColum,
				" itemid ",
				iItemID,
				" type ",
				iItemType,
				" iOpt ",
				iCandy,
				" Slot ",
				iEmptySlot,
				" Request ",
				this.iMyID
			}));
			CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER)), 318767146u, sP_CL2FE_REQ_PC_TRADE_ITEM_REGISTER);
			// The lock holds until the register success or fail reply calls Send(false).
			this.Send(true);
			return;
		}
	}

	/// <summary>
	/// Closes the trade locally with events only, sending no packet. It releases the lock, restores
	/// the cursor lock saved by Init, and writes every snapshot item back to its column. mItemList
	/// is not cleared here, so a second call writes the snapshot again; Init clears it for the next
	/// trade.
	/// </summary>
	public void TradeOut()
	{
		CnEvent.SendEvent(new CnEvent(11, 13), new object[0]);
		CnEvent.SendEvent(new CnEvent(11, 0), new object[]
		{
			10
		});
		this.Send(false);
		Screen.lockCursor = this.bOldLockCursor;
		CnEvent.SendEvent(new CnEvent(2, 1), new object[0]);
		sItemBase data = default(sItemBase);
		foreach (OCSlotEntity oCSlotEntity in this.mItemList)
		{
			data.iID = (short)oCSlotEntity.Item.iItemTableID;
			data.iType = (short)oCSlotEntity.Item.iItemType;
			data.iOpt = oCSlotEntity.Item.iItemOpt;
			data.iTimeLimit = 0;
			CnEvent.SendEvent(new CnEvent(5, 16, 2), new object[]
			{
				1,
				0,
				oCSlotEntity.Colum,
				data
			});
		}
	}

	/// <summary>
	/// Sends the confirm-cancel request for the current pair, then closes locally without waiting
	/// for the server's reply.
	/// </summary>
	public void TradeOff()
	{
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL = default(sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL);
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_From = this.iFrom;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_To = this.iTo;
		sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL.iID_Request = this.iMyID;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL)), 318767144u, sP_CL2FE_REQ_PC_TRADE_CONFIRM_CANCEL);
		this.TradeOut();
	}

	public void RegistFail()
	{
	}

	/// <summary>
	/// One lock flag kept in four places; changing it anywhere else lets the panels and Update
	/// disagree. The three panel fields must already be cached, or this throws.
	/// </summary>
	private void Send(bool send)
	{
		this.bSend = send;
		this.panelTrade.bSend = send;
		this.panelPC.bSend = send;
		this.panelEQ.bSend = send;
	}

	private void ClickHelp()
	{
		CnEvent.SendEvent(new CnEvent(2, 21), new object[]
		{
			34
		});
	}

	/// <summary>
	/// Stores the slot and opens a confirmation box naming DeleteItemOk; no request is sent until
	/// DeleteItemOk runs. Slot 1 must be a PlayerInventoryItem, and the delete count is shown only
	/// for general items, taken from their iOpt.
	/// </summary>
	public void DeleteItem(CnEvent myEvent)
	{
		PlayerInventoryItem playerInventoryItem = (PlayerInventoryItem)myEvent[1];
		this.iDeleteItem = playerInventoryItem.SlotID;
		cnSystemMessageElement cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 153, "DeleteItemOk", "", null);
		cnSystemMessageElement.IconTexture = playerInventoryItem.icon;
		if (playerInventoryItem.ItemType == InventoryManagerScript.sItemType.eItemType_General)
		{
			cnSystemMessageElement.iDeleteNums = playerInventoryItem.iOpt;
		}
	}

	/// <summary>
	/// Deletes from the slot saved by the last DeleteItem call, with eIL 1, and takes the request
	/// lock.
	/// </summary>
	private void DeleteItemOk()
	{
		sP_CL2FE_REQ_PC_ITEM_DELETE sP_CL2FE_REQ_PC_ITEM_DELETE = default(sP_CL2FE_REQ_PC_ITEM_DELETE);
		sP_CL2FE_REQ_PC_ITEM_DELETE.iSlotNum = this.iDeleteItem;
		sP_CL2FE_REQ_PC_ITEM_DELETE.eIL = 1;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ITEM_DELETE)), 318767129u, sP_CL2FE_REQ_PC_ITEM_DELETE);
		this.Send(true);
	}

	/// <summary>
	/// Same two-step pattern as DeleteItem; HammerItemOk later sends the disassemble request for
	/// the slot saved here.
	/// </summary>
	public void HammerItem(CnEvent myEvent)
	{
		PlayerInventoryItem playerInventoryItem = (PlayerInventoryItem)myEvent[1];
		this.iHammerItem = playerInventoryItem.SlotID;
		cnSystemMessageElement cnSystemMessageElement = cnSystemMessageManager.SendSystemMessageBox(base.gameObject, 257, "HammerItemOk", "", null);
		cnSystemMessageElement.IconTexture = playerInventoryItem.icon;
	}

	private void HammerItemOk()
	{
		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM = default(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM);
		sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM.iItemSlot = this.iHammerItem;
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM)), 318767266u, sP_CL2FE_REQ_PC_DISASSEMBLE_ITEM);
		this.Send(true);
	}

	/// <summary>
	/// Slots 0 and 1 must be boxed shorts and slots 2 and 3 boxed ints; slot 3 fills both iInvenNum
	/// and iSlotNum.
	/// </summary>
	private void ReceiveUnregits(CnEvent myEvent)
	{
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER = default(sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER);
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.iID_From = this.iFrom;
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.iID_To = this.iTo;
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.iID_Request = this.iMyID;
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iID = (short)myEvent[0];
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iType = (short)myEvent[1];
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iOpt = (int)myEvent[2];
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iInvenNum = (int)myEvent[3];
		sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iSlotNum = (int)myEvent[3];
		Logger.Log(string.Concat(new object[]
		{
			"ReceiveUnregist id ",
			sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iID,
			" type ",
			sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iType,
			" opt ",
			sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iOpt,
			" invennum ",
			sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iInvenNum,
			" slotnum ",
			sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER.Item.iSlotNum
		}));
		CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER)), 318767147u, sP_CL2FE_REQ_PC_TRADE_ITEM_UNREGISTER);
		this.Send(true);
	}

	private void OnGUI()
	{
		// The centred UI scale is applied before the menu-chat GUI draws, and SetTransEmote is
		// applied again on every GUI pass.
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
		this.mcScript.SetTransEmote();
		this.mcScript.OnOwnGUI();
	}
}
