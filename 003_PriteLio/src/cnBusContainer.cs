/*
 * Keeps every transport vehicle on the client in one table keyed by its server ID, creating,
 * moving and destroying the bus objects that carry cnBusMoveController. Work arrives either as
 * CnEvent objects, dispatched through arrayCallFunc by FuncNumber, or through static wrappers that
 * forward to the single instance stored in Awake. Before removing or rebuilding a bus, each path
 * looks up the object tagged "Player" and checks whether the avatar is riding that bus. If it is,
 * the bus is kept and only retargeted, or a warp request is sent instead of deleting it.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class cnBusContainer : MonoBehaviour
{
	public delegate void ManagerFunc(CnEvent myEvent);

	/// <summary>
	/// Awake assigns this as the GameObject's name.
	/// </summary>
	public static string OwnName = "BusManager";

	public Transform pBusPrefab;

	/// <summary>
	/// Set in Awake, so the static wrappers below throw a null reference if they are called before
	/// any container has woken. A second container would replace the first.
	/// </summary>
	private static cnBusContainer ms_container;

	/// <summary>
	/// Maps a boxed int transport ID to its cnBusMoveController. The value can be null when the
	/// prefab lacks that component, because Add stores the result of its cast regardless.
	/// </summary>
	private Hashtable member = new Hashtable();

	/// <summary>
	/// Slots are filled in Awake in FuncType order, and ReceiveEvent indexes this array directly.
	/// </summary>
	private ManagerFunc[] arrayCallFunc = new ManagerFunc[6];

	/// <summary>
	/// Starts empty unless set in the inspector. The first finished SetupBus stores a parked copy
	/// of its model here, and later buses clone that copy instead of loading assets.
	/// </summary>
	public Transform BusModel;

	/// <summary>
	/// The values must match the arrayCallFunc slots assigned in Awake. Max equals the array
	/// length.
	/// </summary>
	public enum FuncType
	{
		Add = 0,
		Delete = 1,
		Search = 2,
		RemoveAll = 3,
		RemoveAdd = 4,
		SendToElement = 5,
		Max = 6
	}

	private void Awake()
	{
		base.transform.name = OwnName;
		arrayCallFunc[0] = ReceiveAdd;
		arrayCallFunc[1] = ReceiveDelete;
		arrayCallFunc[2] = ReceiveSearch;
		arrayCallFunc[3] = RemoveAll;
		arrayCallFunc[4] = ReceiveRemoveAdd;
		arrayCallFunc[5] = SendToElement;
		ms_container = this;
	}

	private void Start()
	{
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// FuncNumber has to fall in 0..5. Any other value throws IndexOutOfRangeException.
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}

	public void ReceiveDelete(CnEvent myEvent)
	{
		// Each int in ValueList goes to Delete, which silently skips IDs that are not in the
		// table.
		foreach (int value in myEvent.ValueList)
		{
			Delete(value);
		}
	}

	public void ReceiveAdd(CnEvent myEvent)
	{
		// Slot 0 must box an sTransportationAppearanceData, or the cast throws.
		sTransportationAppearanceData data = (sTransportationAppearanceData)myEvent[0];
		Add(data);
	}

	private void ReceiveRemoveAdd(CnEvent myEvent)
	{
		sTransportationAppearanceData data = (sTransportationAppearanceData)myEvent[0];
		RemoveAdd(data);
	}

	public void ReceiveSearch(CnEvent myEvent)
	{
		int iId = (int)myEvent[0];
		// The answer replaces the ID in slot 0, so the sender reads the Transform, or null, from
		// the same event object.
		myEvent[0] = Search(iId);
	}

	public static void AddBus(sTransportationAppearanceData Data)
	{
		ms_container.Add(Data);
	}

	public static void RemoveAddBus(sTransportationAppearanceData Data)
	{
		ms_container.RemoveAdd(Data);
	}

	public static void DeleteBus(int id)
	{
		ms_container.Delete(id);
	}

	public static void DelayDeleteBus(int id)
	{
		ms_container.DelayDelete(id);
	}

	public static cnBusMoveController SearchBus(int id)
	{
		return ms_container.SearchContainer(id);
	}

	/// <summary>
	/// Same player check as Delete. The entry stays in the table either way, and the ridden bus
	/// gets a warp request rather than AppearEffect.Delete.
	/// </summary>
	public void DelayDelete(int ID)
	{
		if (!member.ContainsKey(ID))
		{
			return;
		}
		bool flag = true;
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		if ((bool)gameObject)
		{
			cnAvatarThirdPersonMove cnAvatarThirdPersonMove = gameObject.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
			if (cnAvatarThirdPersonMove != null && cnAvatarThirdPersonMove.enCol != null && cnAvatarThirdPersonMove.enCol.currentBus != null && cnAvatarThirdPersonMove.enCol.currentBus.iD == ID)
			{
				// Offset of the avatar from the bus it rides. It is converted to server
				// coordinates as the warp position.
				Vector3 position = cnAvatarThirdPersonMove.transform.position - cnAvatarThirdPersonMove.enCol.currentBus.transform.position;
				sP_CL2FE_REQ_PC_TRANSPORT_WARP sP_CL2FE_REQ_PC_TRANSPORT_WARP = default(sP_CL2FE_REQ_PC_TRANSPORT_WARP);
				sP_CL2FE_REQ_PC_TRANSPORT_WARP.iTransport_ID = ID;
				CoordUtil.ClientToServer(ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcX, ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcY, ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcZ, ref position);
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRANSPORT_WARP)), 318767239, sP_CL2FE_REQ_PC_TRANSPORT_WARP);
				cnAvatarThirdPersonMove.bEnableSendPacket = false;
				// Clearing flag keeps the bus alive while the player is aboard.
				flag = false;
			}
		}
		if (flag)
		{
			AppearEffect appearEffect = ((cnBusMoveController)member[ID]).GetComponent(typeof(AppearEffect)) as AppearEffect;
			if ((bool)appearEffect)
			{
				appearEffect.Delete();
			}
		}
	}

	/// <summary>
	/// Removes and destroys a bus unless the player is riding it. In that case it sends the
	/// transport warp request with the player's offset and disables the avatar's packet sending.
	/// </summary>
	public void Delete(int ID)
	{
		if (!member.ContainsKey(ID))
		{
			return;
		}
		bool flag = true;
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		if ((bool)gameObject)
		{
			cnAvatarThirdPersonMove cnAvatarThirdPersonMove = gameObject.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
			if (cnAvatarThirdPersonMove != null && cnAvatarThirdPersonMove.enCol != null && cnAvatarThirdPersonMove.enCol.currentBus != null && cnAvatarThirdPersonMove.enCol.currentBus.iD == ID)
			{
				Vector3 position = cnAvatarThirdPersonMove.transform.position - cnAvatarThirdPersonMove.enCol.currentBus.transform.position;
				sP_CL2FE_REQ_PC_TRANSPORT_WARP sP_CL2FE_REQ_PC_TRANSPORT_WARP = default(sP_CL2FE_REQ_PC_TRANSPORT_WARP);
				sP_CL2FE_REQ_PC_TRANSPORT_WARP.iTransport_ID = ID;
				CoordUtil.ClientToServer(ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcX, ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcY, ref sP_CL2FE_REQ_PC_TRANSPORT_WARP.iLcZ, ref position);
				CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_TRANSPORT_WARP)), 318767239, sP_CL2FE_REQ_PC_TRANSPORT_WARP);
				cnAvatarThirdPersonMove.bEnableSendPacket = false;
				flag = false;
			}
		}
		if (flag)
		{
			cnBusMoveController cnBusMoveController = (cnBusMoveController)member[ID];
			// The entry is removed from the table first. Destroy only takes effect at the end of
			// the frame.
			member.Remove(ID);
			Object.Destroy(cnBusMoveController.gameObject);
		}
	}

	public void RemoveAll(CnEvent myEvent)
	{
		// Destroy is deferred, and the table is only cleared after the loop, because a Hashtable
		// cannot change while it is being enumerated.
		foreach (DictionaryEntry item in member)
		{
			Object.Destroy(((cnBusMoveController)item.Value).gameObject);
		}
		member.Clear();
	}

	public Transform Search(int iID)
	{
		if (member.ContainsKey(iID))
		{
			return ((cnBusMoveController)member[iID]).transform;
		}
		return null;
	}

	public cnBusMoveController SearchContainer(int iID)
	{
		if (member.ContainsKey(iID))
		{
			return (cnBusMoveController)member[iID];
		}
		return null;
	}

	/// <summary>
	/// Rebuilds the table around the player's current bus. Every other bus is destroyed, and the
	/// ridden bus is kept only if its ID equals data.iT_ID, in which case it is sent toward the new
	/// position. If the player object is missing, nothing changes at all.
	/// </summary>
	private void RemoveAdd(sTransportationAppearanceData data)
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		cnBusMoveController cnBusMoveController = null;
		if (!(gameObject != null))
		{
			return;
		}
		cnAvatarThirdPersonMove cnAvatarThirdPersonMove = gameObject.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
		foreach (DictionaryEntry item in member)
		{
			cnBusMoveController cnBusMoveController2 = (cnBusMoveController)item.Value;
			if (cnAvatarThirdPersonMove != null && cnAvatarThirdPersonMove.enCol != null && cnAvatarThirdPersonMove.enCol.currentBus != null && cnAvatarThirdPersonMove.enCol.currentBus == cnBusMoveController2 && cnBusMoveController2.iD == data.iT_ID)
			{
				Vector3 position = default(Vector3);
				CoordUtil.ServerToClient(ref data.iX, ref data.iY, ref data.iZ, ref position);
				cnBusMoveController = cnAvatarThirdPersonMove.enCol.currentBus;
				cnBusMoveController.kTargetPosition = position;
				cnBusMoveController.Goto(position, 12f);
			}
			else
			{
				Object.Destroy(cnBusMoveController2.gameObject);
			}
		}
		// Clearing after the loop avoids changing the table during enumeration. At most the one
		// kept bus is added back under its ID.
		member.Clear();
		if ((bool)cnBusMoveController)
		{
			member.Add(data.iT_ID, cnBusMoveController);
		}
	}

	/// <summary>
	/// For the bus the player is riding, Add only retargets it at speed 12 and returns, so the
	/// rider is not torn down. Otherwise it replaces any existing entry with a new instance built
	/// from table 14.
	/// </summary>
	public void Add(sTransportationAppearanceData data)
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
		if (gameObject != null)
		{
			cnAvatarThirdPersonMove cnAvatarThirdPersonMove = gameObject.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
			if (cnAvatarThirdPersonMove != null && cnAvatarThirdPersonMove.enCol != null && cnAvatarThirdPersonMove.enCol.currentBus != null && cnAvatarThirdPersonMove.enCol.currentBus.iD == data.iT_ID)
			{
				Vector3 position = default(Vector3);
				CoordUtil.ServerToClient(ref data.iX, ref data.iY, ref data.iZ, ref position);
				cnBusMoveController currentBus = cnAvatarThirdPersonMove.enCol.currentBus;
				currentBus.kTargetPosition = position;
				currentBus.Goto(position, 12f);
				return;
			}
		}
		// Clears any existing entry for this ID first, so the Hashtable.Add at the end does not
		// throw on a duplicate key. Delete cannot skip removal here, because the riding case has
		// already returned.
		Delete(data.iT_ID);
		// The row for iT_Type gives m_iMesh, which selects the mesh row passed to SetupBus.
		TransportationElement transportationElement = (TransportationElement)TableContainer.GetTableData(14, 0, data.iT_Type);
		MeshNameElement meshNameElement = (MeshNameElement)TableContainer.GetTableData(14, 1, transportationElement.m_iMesh);
		Vector3 position2 = default(Vector3);
		CoordUtil.ServerToClient(ref data.iX, ref data.iY, ref data.iZ, ref position2);
		cnBusMoveController cnBusMoveController = ((Transform)Object.Instantiate(pBusPrefab, position2, Quaternion.identity)).GetComponent(typeof(cnBusMoveController)) as cnBusMoveController;
		if ((bool)cnBusMoveController)
		{
			cnBusMoveController.iD = data.iT_ID;
			cnBusMoveController.pTableData = transportationElement;
			cnBusMoveController.pMeshName = meshNameElement;
			cnBusMoveController.kTargetPosition = position2;
			// Goto sees a target equal to kTargetPosition but a speed of 12 against the default 6,
			// so it records speed 12 without snapping.
			cnBusMoveController.Goto(position2, 12f);
			// Loading runs as a coroutine on the bus itself, so the model appears later and the
			// bus can move before it has one.
			cnBusMoveController.StartCoroutine(cnBusMoveController.SetupBus(this, meshNameElement));
		}
		member.Add(data.iT_ID, cnBusMoveController);
	}

	/// <summary>
	/// Steps every bus one frame. Buses only move when this is called.
	/// </summary>
	public static void ForceAllUpdate()
	{
		ms_container.ForceUpdate();
	}

	private void ForceUpdate()
	{
		foreach (DictionaryEntry item in member)
		{
			((cnBusMoveController)item.Value).ForceUpdate();
		}
	}

	/// <summary>
	/// Slot 0 holds the bus ID. Unknown IDs are ignored, and a known bus dispatches again on
	/// ElementFuncNumber.
	/// </summary>
	public void SendToElement(CnEvent myEvent)
	{
		int iD = (int)myEvent[0];
		cnBusMoveController cnBusMoveController = SearchContainer(iD);
		if (cnBusMoveController != null)
		{
			cnBusMoveController.ReceiveEvent(myEvent);
		}
	}
}
