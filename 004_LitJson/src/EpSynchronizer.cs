/*
 * Keeps the platform and door triggers under one parent in step with a shared time value. Static
 * helpers find a map tile's _EpElements group and initialise, reset, activate, deactivate or look
 * up its elements. Each instance registers with GameFrameEpContainer on Awake and unregisters on
 * OnDisable. Platforms join through CheckEpTrigger and AddEpTrigger, and SyncEpElements passes
 * each new time to every member through InitTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpSynchronizer : MonoBehaviour
{
	ArrayList epTriggers = new ArrayList();
	/// <summary>
	/// Last time given to SyncEpElements; triggers added later start from it, or from 0 before any
	/// sync.
	/// </summary>
	private ulong	uiTime ;
	
	void Awake()
	{
		GameFrameEpContainer.RegisterEpSynchronizer(this);	
	}
	
	void OnDisable()
	{
		GameFrameEpContainer.UnregisterEpSynchronizer(this);
	}
	
	public void AddEpTrigger(EpTrigger et)
	{
		// Other trigger types are ignored, so only platforms and doors are kept in sync.
		if(et.triggerType == EpTrigger.TriggerType.Platform
			|| et.triggerType == EpTrigger.TriggerType.Door)
			Add(et);
	}

	/// <summary>
	/// Compares by reference. Callers check this before AddEpTrigger, because Add itself accepts
	/// duplicates.
	/// </summary>
	public bool CheckEpTrigger( EpTrigger et )
	{
		foreach(EpTrigger atom in epTriggers )
		{
			if(atom == et)
				return true;
		}
		return false;
	}
	
	private void Add(EpTrigger et)
	{
		epTriggers.Add(et);
		et.InitTime(uiTime);
	}
	
	public void SyncEpElements(ulong time)
	{
		uiTime = time;
		
		for(int i=0, cnt = epTriggers.Count; i<cnt; ++i)
		{
			// cnt is read once, and this recheck stops the loop early if the list has shrunk while
			// iterating.
			if(i>=epTriggers.Count ) break;
			((EpTrigger)epTriggers[i]).InitTime(uiTime);
		}
	}
	
	public static void InitRings(MonoBehaviour gf, Rect area, int[] Switchs)
	{
		gf.StartCoroutine(InitRingThread(area, Switchs));
	}

	static IEnumerator InitRingThread(Rect area, int[] Switchs)
	{	
		// Ring and switch ids each count from 1 in child order, so reordering the _EpElements
		// children changes them.
		int registerRingId = 1;
		int registerSwitchId = 1;
				
		while(!DongLoader.IsReadyForPlay())
			yield return new WaitForSeconds(0.1f);
		
		GameObject Map;
		
		// Tile index of the area's centre on a 512-unit grid: (xMin+xMax)/1024 equals the midpoint
		// over 512, so x 1024..1536 gives tile 2. Non-Korean locales pass a Map prefix with their
		// folder name.
		if(localized.local == localized.Local.KOR)
			Map = GameObject.Find(DongLoader.GetPrefix((int)((area.xMin + area.xMax)/1024), (int)((area.yMin + area.yMax)/1024)));
		else
			Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)((area.xMin + area.xMax)/1024), (int)((area.yMin + area.yMax)/1024)));
		
		// One retry after 0.1 s; if the tile is still missing, nothing is initialised.
		if(Map == null)
		{
			yield return new WaitForSeconds(0.1f);
			
			if(localized.local == localized.Local.KOR)
				Map = GameObject.Find(DongLoader.GetPrefix((int)((area.xMin + area.xMax)/1024), (int)((area.yMin + area.yMax)/1024)));
			else
				Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)((area.xMin + area.xMax)/1024), (int)((area.yMin + area.yMax)/1024)));
			
			if(Map == null)
				yield break;
		}
		
		foreach(Transform child in Map.transform.Find("_EpElements"))
		{
			EpTrigger et = (child.GetComponent(typeof(EpTrigger))) as EpTrigger;
			if(et && et.triggerType == EpTrigger.TriggerType.Ring )
			{
				// Rect.Contains uses x and y, so the world z serves as the rect's y.
				Vector2 pos = new Vector2(et.transform.position.x, et.transform.position.z);
				if(area.Contains(pos))
				{
					et.Deactive();	
					et.serverId = registerRingId;
					registerRingId++;
				}
			}
			
			if(et && et.triggerType == EpTrigger.TriggerType.Switch)
			{
				Vector2 pos = new Vector2(et.transform.position.x, et.transform.position.z);
				if(area.Contains(pos))
				{
					// Each switch in the area starts off and is turned on only if its new id
					// appears in Switchs; a null Switchs leaves all switches off.
					et.SwitchOff();
					et.serverId = registerSwitchId;
					registerSwitchId++;

					if(Switchs != null)
					{
						for(int k=0, cnt = Switchs.Length; k<cnt; ++k)
						{	
							if(Switchs[k] == et.serverId)
							{
								et.SwitchOn();
								break;
							}
						}
					}
				}
			}
		}

		yield return 0;
	}
	
	public static void ResetRings(Vector3 vPos)
	{
		GameObject Map;
		
		// The cast happens before the division, so x 1300 is truncated to 1300 and then gives tile
		// 2.
		if(localized.local == localized.Local.KOR)
			Map = GameObject.Find(DongLoader.GetPrefix((int)vPos.x/512, (int)vPos.z/512));
		else
			Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)vPos.x/512, (int)vPos.z/512));
		
		if(Map == null)
			return;
			
		foreach(Transform child in Map.transform.Find("_EpElements"))
		{
			EpTrigger et = (child.GetComponent(typeof(EpTrigger))) as EpTrigger;
			// Only elements on active game objects are reset. The id -1 keeps ActivateRings and
			// DeactivateRings from touching them until InitRings numbers them again.
			if(et && et.triggerType == EpTrigger.TriggerType.Ring && et.gameObject.active )
			{
				et.serverId = -1;
				et.Deactive();
			}
			
			if(et && et.triggerType == EpTrigger.TriggerType.Switch && et.gameObject.active )
			{
				et.serverId = -1;
				et.SwitchOff();
			}
		}
	}
	
	public static void ActivateRings(Vector3 vPos)
	{
		GameObject Map;
		
		if(localized.local == localized.Local.KOR)
			Map = GameObject.Find(DongLoader.GetPrefix((int)vPos.x/512, (int)vPos.z/512));
		else
			Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)vPos.x/512, (int)vPos.z/512));
		
		if(Map == null)
			return;
		
		foreach(Transform child in Map.transform.Find("_EpElements"))
		{
			EpTrigger et = (child.GetComponent(typeof(EpTrigger))) as EpTrigger;
			// serverId > 0 selects rings numbered by InitRings and not reset since.
			if(et && et.triggerType == EpTrigger.TriggerType.Ring && et.serverId>0 )
				et.Active();
		}		
	}
	
	public static void DeactivateRings(Vector3 vPos)
	{
		GameObject Map;
		
		if(localized.local == localized.Local.KOR)
			Map = GameObject.Find(DongLoader.GetPrefix((int)vPos.x/512, (int)vPos.z/512));
		else
			Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)vPos.x/512, (int)vPos.z/512));
		
		if(Map == null)
			return;
		
		foreach(Transform child in Map.transform.Find("_EpElements"))
		{
			EpTrigger et = (child.GetComponent(typeof(EpTrigger))) as EpTrigger;
			if(et && et.triggerType == EpTrigger.TriggerType.Ring && et.serverId>0 )
				et.Deactive();
		}		
	}
	
	public static EpTrigger SearchEpElement(Vector3 vPos, EpTrigger.TriggerType type, int iObjID)
	{
		GameObject Map;
		
		if(localized.local == localized.Local.KOR)
			Map = GameObject.Find(DongLoader.GetPrefix((int)vPos.x/512, (int)vPos.z/512));
		else
			Map = GameObject.Find(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr[(int)localized.local], (int)vPos.x/512, (int)vPos.z/512));
		
		if(Map == null)
			return null;
		
		foreach(Transform child in Map.transform.Find("_EpElements"))
		{
			EpTrigger et = (child.GetComponent(typeof(EpTrigger))) as EpTrigger;
			
			// Returns the first match in child order, or null when the tile or a match is missing.
			if( et && et.triggerType == type && et.objectId == iObjID )
				return et;
		}
		
		return null;
	}
}
