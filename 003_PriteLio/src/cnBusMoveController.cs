/*
 * Moves one transport object toward a target at a set speed and builds its visible model.
 * cnBusContainer creates it, sets iD and the table rows, and starts SetupBus. After that the
 * container's ForceUpdate advances it one frame at a time. Targets come from Goto, called directly
 * or through CnEvent dispatch, and a large jump drags a riding player along with the bus.
 */
using System.Collections;
using UnityEngine;

public class cnBusMoveController : MonoBehaviour
{
	public delegate void ManagerFunc(CnEvent myEvent);

	public TransportationElement pTableData;

	public MeshNameElement pMeshName;

	/// <summary>
	/// Server transport ID. The container and the player's riding checks compare against it.
	/// </summary>
	public int iD;

	private Transform pModel;

	public Vector3 kTargetPosition;

	/// <summary>
	/// The displacement applied in the last ForceUpdate. ReceiveGetMovement exposes it.
	/// </summary>
	public Vector3 kMovement;

	private float GotoTime;

	/// <summary>
	/// Units per second, used in ForceUpdate as fMoveSpeed * Time.deltaTime.
	/// </summary>
	private float fMoveSpeed = 6f;

	private ManagerFunc[] arrayCallFunc = new ManagerFunc[3];

	public enum FuncType
	{
		Move = 0,
		Goto = 1,
		GetMovement = 2,
		Max = 3
	}

	private void Awake()
	{
		arrayCallFunc[0] = ReceiveMove;
		arrayCallFunc[1] = ReceiveGoto;
		arrayCallFunc[2] = ReceiveGetMovement;
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// ElementFuncNumber must be 0..2, in FuncType order.
		arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
	}

	public void SetModel(Transform tr)
	{
		pModel = tr;
		// Children inherit the bus's tag, the "stand1" clip loops, and an AppearEffect on the bus,
		// if present, is triggered.
		AvatarUtil.SetChildTag(pModel, base.gameObject.tag);
		tr.animation["stand1"].wrapMode = WrapMode.Loop;
		tr.animation.Play("stand1");
		AppearEffect appearEffect = GetComponent(typeof(AppearEffect)) as AppearEffect;
		if ((bool)appearEffect)
		{
			appearEffect.Appear();
		}
	}

	public void Goto(Vector3 Target, float fSpeed)
	{
		// Ignores near-duplicate orders: a target within 0.1 units and a speed within 0.01 of the
		// current ones.
		if ((Target - kTargetPosition).magnitude < 0.1f && Mathf.Abs(fSpeed - fMoveSpeed) < 0.01f)
		{
			return;
		}
		Vector3 vector = kTargetPosition - base.transform.position;
		// If the bus lags more than 1 unit behind its previous target, it snaps there. For
		// example, with the target at (10,0,0) and the bus at (7,0,0), the bus jumps 3 units in x
		// and a riding player is shifted by the same (3,0,0).
		if (vector.magnitude > 1f)
		{
			base.transform.position = kTargetPosition;
			Transform player = UserContainer.GetPlayer();
			if ((bool)player)
			{
				cnAvatarThirdPersonMove cnAvatarThirdPersonMove = player.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
				if (cnAvatarThirdPersonMove != null && cnAvatarThirdPersonMove.enCol != null && cnAvatarThirdPersonMove.enCol.currentBus != null && iD == cnAvatarThirdPersonMove.enCol.currentBus.iD)
				{
					GotoTime = Time.time;
					player.position += vector;
					cnAvatarThirdPersonMove.enCol.busPosition = kTargetPosition;
				}
			}
		}
		// The new target and speed are stored only after the snap, so the snap uses the old
		// target.
		fMoveSpeed = fSpeed;
		kTargetPosition = Target;
	}

	private void Start()
	{
	}

	private void ReceiveMove(CnEvent myEvent)
	{
		sP_FE2CL_TRANSPORTATION_MOVE iUpdate = (sP_FE2CL_TRANSPORTATION_MOVE)myEvent[1];
		Vector3 position = Vector3.zero;
		CoordUtil.ServerToClient(ref iUpdate.iToX, ref iUpdate.iToY, ref iUpdate.iToZ, ref position);
		// Speed is converted from server units with the same helper family as the coordinates.
		float speed = CoordUtil.Distance_SToC(iUpdate.iSpeed);
		Goto(position, speed);
	}

	private void ReceiveGoto(CnEvent myEvent)
	{
		// Completes the current leg instantly, then takes the new target and speed. Slots 0 and 1
		// must box a Vector3 and a float.
		base.transform.position = kTargetPosition;
		kTargetPosition = (Vector3)myEvent[0];
		fMoveSpeed = (float)myEvent[1];
	}

	private void ReceiveGetMovement(CnEvent myEvent)
	{
		myEvent[0] = kMovement;
	}

	public void ForceUpdate()
	{
		kMovement = kTargetPosition - base.transform.position;
		// Moves by the smaller of one frame's travel and the remaining distance, so the bus never
		// overshoots. At speed 12 and deltaTime 0.02 the step is 0.24, but with 0.15 left it moves
		// 0.15. Under 0.1 units it stays put and kMovement is zero.
		if (kMovement.magnitude >= 0.1f)
		{
			float magnitude = kMovement.magnitude;
			kMovement.Normalize();
			kMovement *= Mathf.Min(fMoveSpeed * Time.deltaTime, magnitude);
		}
		else
		{
			kMovement = Vector3.zero;
		}
		base.transform.position += kMovement;
	}

	public IEnumerator SetupBus(cnBusContainer container, MeshNameElement meshtable)
	{
		// Once a model is cached, it is cloned at once and meshtable is not consulted.
		if ((bool)container.BusModel)
		{
			Transform transform = (Transform)Object.Instantiate(container.BusModel, base.transform.position, base.transform.rotation);
			transform.parent = base.transform;
			SetModel(transform);
			yield break;
		}
		if (meshtable == null)
		{
			Logger.LogError("Failed to load asset Mob/ because mesh table doesn't exist");
			yield break;
		}
		AssetLoader.ResultHolder modelHolder = new AssetLoader.ResultHolder();
		// The texture loads are skipped when the table string is the literal "null".
		yield return AssetLoader.RequestLoad("Mob/" + meshtable.m_pstrMMeshModelString + ".kfm", typeof(Transform), modelHolder);
		AssetLoader.ResultHolder texHolder2 = new AssetLoader.ResultHolder();
		if (!meshtable.m_pstrMTextureString2.Equals("null"))
		{
			yield return AssetLoader.RequestLoad("texture/" + meshtable.m_pstrMTextureString2 + ".dds", typeof(Texture), texHolder2);
		}
		AssetLoader.ResultHolder texHolder = new AssetLoader.ResultHolder();
		if (!meshtable.m_pstrMTextureString.Equals("null"))
		{
			yield return AssetLoader.RequestLoad("texture/" + meshtable.m_pstrMTextureString + ".dds", typeof(Texture), texHolder);
		}
		Object x = modelHolder.result as Transform;
		if (x == null)
		{
			Logger.LogError("Failed to load asset Mob/" + meshtable.m_pstrMMeshModelString + ".kfm");
		}
		else
		{
			// Unity's == reports a destroyed bus as null, which can happen during the yields
			// above.
			if (this == null)
			{
				Logger.Log("container npc became null during load operation" + meshtable.m_pstrMMeshModelString + ".kfm");
				yield break;
			}
			Transform transform = (Transform)Object.Instantiate(x, base.transform.position, base.transform.rotation);
			transform.parent = base.transform;
			Component[] componentsInChildren = transform.GetComponentsInChildren(typeof(Renderer));
			Component[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				// Materials whose name contains "sub" get the second texture, and those containing
				// "main" get the first, each paired with the matching spec map.
				if ((bool)renderer && renderer.material.name.Contains("sub") && !meshtable.m_pstrMTextureString2.Equals("null") && (bool)renderer && texHolder2.result != null)
				{
					renderer.material.SetTexture("_MainTex", texHolder2.result as Texture);
					renderer.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
				}
				if ((bool)renderer && renderer.material.name.Contains("main") && !meshtable.m_pstrMTextureString.Equals("null") && (bool)renderer && texHolder.result != null)
				{
					renderer.material.SetTexture("_MainTex", texHolder.result as Texture);
					renderer.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
				}
			}
			SetModel(transform);
			Transform transform2 = transform;
			// The finished model is cloned into a spot far from play and kept as the container's
			// template.
			Vector3 position = new Vector3(-1000f, -1000f, -10000f);
			container.BusModel = (Transform)Object.Instantiate(transform2, position, Quaternion.identity);
		}
	}
}
