/*
 * Tracks the spawned shiny objects in a Hashtable keyed by their server id. Add converts the
 * server coordinates, instantiates the prefab there and gives the table data to the prefab's
 * cnShinyController, which loads the model asynchronously. Events are sent to five handlers by
 * FuncNumber. The static helpers use the instance registered in Awake, so that instance must have
 * awoken before they are called. Range queries return every object within fShinyRadius plus the
 * requested distance.
 */
using System;
using System.Collections;
using UnityEngine;

public class cnShinyContainer : MonoBehaviour
{
	public enum FuncType
	{
		Add,
		Delete,
		Search,
		RemoveAll,
		GetNearList,
		Max
	}

	public delegate void ManagerFunc(CnEvent myEvent);

	public static string OwnName = "ShinyManager";

	public float fShinyRadius = 0.5f;

	public Transform pShinyPrefab;

	private Hashtable member = new Hashtable();

	private ManagerFunc[] arrayCallFunc = new ManagerFunc[5];

	/// <summary>
	/// Set in Awake to the most recently awoken instance; AddShiny and DeleteShiny route their
	/// calls through it.
	/// </summary>
	private static cnShinyContainer ms_shinyContainer;

	public Hashtable GetMember()
	{
		return member;
	}

	private void Awake()
	{
		ms_shinyContainer = this;
		base.transform.name = OwnName;
		arrayCallFunc[0] = ReceiveAdd;
		arrayCallFunc[1] = ReceiveDelete;
		arrayCallFunc[2] = ReceiveSearch;
		arrayCallFunc[3] = RemoveAll;
		arrayCallFunc[4] = ReceiveNearListAnyTeam;
	}

	private void Start()
	{
	}

	public void ReceiveEvent(CnEvent myEvent)
	{
		// Unlike the other managers, this dispatch uses FuncNumber, not ElementFuncNumber.
		arrayCallFunc[myEvent.FuncNumber](myEvent);
	}

	public void ReceiveDelete(CnEvent myEvent)
	{
		// Every value is cast to int, and Delete ignores ids that are not present.
		foreach (int value in myEvent.ValueList)
		{
			Delete(value);
		}
	}

	public void ReceiveAdd(CnEvent myEvent)
	{
		sShinyAppearanceData data = (sShinyAppearanceData)myEvent[0];
		Add(data);
	}

	public void ReceiveSearch(CnEvent myEvent)
	{
		int iID = (int)myEvent[0];
		// Slot 0 is overwritten with the matching Transform, or with null if there is no match.
		myEvent[0] = Search(iID);
	}

	public void ReceiveNearListAnyTeam(CnEvent myEvent)
	{
		Vector3 kPt = (Vector3)myEvent[0];
		float fNear = (float)myEvent[1];
		// Both arguments are read before Clear, and the matches are appended to the event's
		// ValueList.
		myEvent.Clear();
		GetNearListAnyTeam(ref myEvent.ValueList, kPt, fNear);
	}

	public static void AddShiny(sShinyAppearanceData data)
	{
		ms_shinyContainer.Add(data);
	}

	public static void DeleteShiny(int ID)
	{
		ms_shinyContainer.Delete(ID);
	}

	public void Delete(int ID)
	{
		if (member.ContainsKey(ID))
		{
			// The entry is removed from the table before its GameObject is destroyed.
			Transform transform = (Transform)member[ID];
			member.Remove(ID);
			UnityEngine.Object.Destroy(transform.gameObject);
		}
	}

	public void RemoveAll(CnEvent myEvent)
	{
		// Unity's Destroy takes effect at the end of the frame, so the loop can finish before
		// Clear empties the table.
		foreach (DictionaryEntry item in member)
		{
			UnityEngine.Object.Destroy(((Transform)item.Value).gameObject);
		}
		member.Clear();
	}

	public Transform Search(int iID)
	{
		if (member.ContainsKey(iID))
		{
			return (Transform)member[iID];
		}
		return null;
	}

	public void GetNearListAnyTeam(SearchList nearlist, Vector3 kPt, float fNear)
	{
		foreach (DictionaryEntry item in member)
		{
			Transform transform = (Transform)item.Value;
			Vector3 vector = transform.position - kPt;
			// With fShinyRadius 0.5 and fNear 2, the threshold is 2.5. Squared distances below
			// 6.25 match, so an object exactly 2.5 away is excluded.
			float num = fShinyRadius + fNear;
			if (vector.sqrMagnitude < num * num)
			{
				nearlist.Add(transform);
			}
		}
	}

	public void ShinyEffect(int iNum, Vector3 pos, Quaternion qR)
	{
		StartCoroutine(LoadEffect(iNum, pos, qR));
	}

	public IEnumerator LoadEffect(int iNum, Vector3 pos, Quaternion qR)
	{
		// A null request means there is nothing to wait for, and the effect is created at once.
		AssetBundleRequest req = EffectController.PreloadEffect(iNum);
		if (req != null)
		{
			while (!req.isDone)
			{
				yield return 0;
			}
		}
		EffectController.InstantiateEffect(iNum, pos, qR, false, null);
	}

	/// <summary>
	/// Runs the same distance test as the SearchList overload, but appends to an ArrayList.
	/// </summary>
	public void GetNearListAnyTeam(ref ArrayList nearlist, Vector3 kPt, float fNear)
	{
		foreach (DictionaryEntry item in member)
		{
			Transform transform = (Transform)item.Value;
			Vector3 vector = transform.position - kPt;
			float num = fShinyRadius + fNear;
			if (vector.sqrMagnitude < num * num)
			{
				nearlist.Add(transform);
			}
		}
	}

	public void Add(sShinyAppearanceData data)
	{
		// Deleting first lets re-adding an existing id replace the old object; otherwise
		// Hashtable.Add would throw on the duplicate key.
		Delete(data.iShiny_ID);
		ShinyElement shinyElement = (ShinyElement)TableContainer.GetTableData(11, 0, data.iShinyType);
		MeshNameElement meshNameElement = (MeshNameElement)TableContainer.GetTableData(11, 2, shinyElement.m_iMesh);
		Vector3 position = default(Vector3);
		CoordUtil.ServerToClient(ref data.iX, ref data.iY, ref data.iZ, ref position);
		Transform transform = (Transform)UnityEngine.Object.Instantiate(pShinyPrefab, position, Quaternion.identity);
		cnShinyController cnShinyController2 = transform.GetComponent(typeof(cnShinyController)) as cnShinyController;
		// Without a controller, the object is still tracked, but no model is loaded onto it.
		if ((bool)cnShinyController2)
		{
			cnShinyController2.iD = data.iShiny_ID;
			cnShinyController2.pTableData = shinyElement;
			cnShinyController2.pMeshName = meshNameElement;
			cnShinyController2.StartCoroutine(cnShinyController2.SetupShiny(meshNameElement));
		}
		member.Add(data.iShiny_ID, transform);
	}
}
