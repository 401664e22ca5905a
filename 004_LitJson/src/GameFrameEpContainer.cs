/*
 * Scene-wide registry of EpSynchronizer components, reached through static methods that forward to
 * the instance stored in Awake, so none may be called before that Awake runs. Each synchronizer's
 * parent is named by a map-cell prefix from DongLoader, and SearchEpRoot finds a cell by that
 * name. Server time is stored and passed to synchronizers on registration and on Sync. The ring,
 * switch and platform setup and the ring show and hide passes run as coroutines on this component
 * and walk the cell root's direct children.
 */
using System.Collections;
using System;
using UnityEngine;

public class GameFrameEpContainer : MonoBehaviour {
	
	public static GameFrameEpContainer	ms_pEpContainer = null;

	private ArrayList epSynchronizers = new ArrayList();
	/// <summary>
	/// Last time passed to Sync, handed to InitTime for platforms; it is 0 until the first Sync,
	/// which is what early registrations receive.
	/// </summary>
	private ulong uiServerTime = 0;

	void Awake() {
		
		ms_pEpContainer = this;
	}

	void Start() {
		
	}

	void Update () {
	}

	// static function for all clients
	public static void RegisterEpSynchronizer(EpSynchronizer et)
	{
		ms_pEpContainer.Register(et);
	}

    public static void UnregisterEpSynchronizer(EpSynchronizer et)
    {
        ms_pEpContainer.Unregister(et);
    }

    public static void SyncEpElement(ulong SvrTime)
    {
		ms_pEpContainer.StartCoroutine(ms_pEpContainer.Sync(SvrTime));
	}

	public static void InitRings(Rect area, int[] Switchs)
	{
		ms_pEpContainer.StartCoroutine(ms_pEpContainer.InitRingThread(area, Switchs));
	} 

	public static void ResetRings(Vector3 vPos)
	{
		ms_pEpContainer.StartCoroutine(ms_pEpContainer.ResetRingsThread(vPos));
	}

	public static void ActivateRings(Vector3 vPos)
	{
		ms_pEpContainer.StartCoroutine(ms_pEpContainer.ActivateRingsThread(vPos));
	}

	public static void DeactivateRings(Vector3 vPos)
	{
		ms_pEpContainer.StartCoroutine(ms_pEpContainer.DeactivateRingsThread(vPos));
	}

	public static EpTrigger SearchEpElement(Vector3 vPos, EpTrigger.TriggerType type, int iObjID)
	{
		return ms_pEpContainer.Search(vPos, type, iObjID);
	}

	/// <summary>
	/// Syncs a new synchronizer at once with the stored time, so one that registers after a Sync is
	/// not left behind.
	/// </summary>
	private void Register(EpSynchronizer et)
	{
		epSynchronizers.Add(et);

        // should syncronize
        et.SyncEpElements(uiServerTime);
    }

    private void Unregister(EpSynchronizer et)
    {
        epSynchronizers.Remove(et);
    }

    private IEnumerator Sync(ulong SvrTime)
    {
        uiServerTime = SvrTime;

        // The count is captured at the start and one synchronizer is synced per frame; the index
        // check skips slots that vanished through Unregister during the waits.
        for (int count = epSynchronizers.Count, i = 0; i < count; ++i)
        {
            if (i < epSynchronizers.Count)
            {
                EpSynchronizer et = (EpSynchronizer)epSynchronizers[i];
                et.SyncEpElements(SvrTime);
            }

            yield return 0;
        }

        yield return 0;
	}
	
	/// <summary>
	/// Linear scan returning the first synchronizer whose parent's name matches, or null; the
	/// synchronizer's own transform is returned, and its children are the triggers.
	/// </summary>
	public Transform SearchEpRoot(string name)
	{
		for (int count = epSynchronizers.Count, i = 0; i < count; ++i)
        {
            if (i < epSynchronizers.Count)
            {
                EpSynchronizer et = (EpSynchronizer)epSynchronizers[i];
                if (et.transform.parent && et.transform.parent.name == name)
                	return et.transform;
            }
        }

		return null;
	}

    /// <summary>
    /// Numbers rings and switches inside area separately, each from 1 in child order;
    /// ActivateRingsThread and DeactivateRingsThread (serverId &gt; 0) and the Switchs list refer
    /// to these ids.
    /// </summary>
    private IEnumerator InitRingThread(Rect area, int[] Switchs)
    {
		string strPrefix;
		Transform transform;
        int exCount = 1;
		int sunCount = 1;
		// Polls every 0.1 s until the loader is ready, with no time limit.
		while (!DongLoader.IsReadyForPlay()) {
			yield return new WaitForSeconds (0.1f);
		}

		if ((int)localized.local == 0) {
			// (xMin + xMax) / 1024 is the area center divided by 512, matching the vPos / 512 cell
			// used by the other passes: x from 1024 to 1536 gives 2560 / 1024 = 2.5, cell 2.
			strPrefix = DongLoader.GetPrefix ((int)((area.xMin + area.xMax) / 1024.0f),
                                           (int)((area.yMin + area.yMax) / 1024.0f));
		} else {
			strPrefix = DongLoader.GetPrefix ("Map" + localized.attachFolderNameStr [(int)localized.local], (int)((area.xMin + area.xMax) / 1024.0f),
			                                 (int)((area.yMin + area.yMax) / 1024.0f));
		}

		transform = SearchEpRoot(strPrefix);
		// Retries once after 0.1 s in case the cell's synchronizer has not registered yet;
		// otherwise the pass ends.
		if (transform == null)
		{
			yield return new WaitForSeconds(0.1f);
			transform = SearchEpRoot(strPrefix);
			if (transform == null) 
			{
					yield break;
			}
        }

        // Unlike the reset and show/hide passes, this loop handles every child in one frame.
        foreach (Transform child in transform)
        {
            if (transform == null || child == null)
                yield break;

            EpTrigger epTrigger = child.GetComponent(typeof(EpTrigger)) as EpTrigger;

            if (epTrigger && epTrigger.triggerType == EpTrigger.TriggerType.Ring)
            {
                Vector2 index = new Vector2(epTrigger.transform.position.x, epTrigger.transform.position.z);
				// The point is built from x and z, so the Rect's y axis stands for world z.
				if (area.Contains(index))
				{
                    epTrigger.InflateRingTouchArea();
		            epTrigger.Deactive();
					epTrigger.serverId = exCount++;
				}
            }

			if( epTrigger  && epTrigger.triggerType == EpTrigger.TriggerType.Switch)
			{
                Vector2 index = new Vector2(epTrigger.transform.position.x, epTrigger.transform.position.z);
				if (area.Contains(index))
				{
                    // Every switch in the area is switched off first, which also deactivates its
                    // target. It is switched on again only if its new serverId appears in Switchs.
                    epTrigger.SwitchOff();
                    epTrigger.serverId = sunCount;
                    ++sunCount;

					if (Switchs != null)
					{
                        for (int a = 0, iCnt = Switchs.Length; a < iCnt; ++a)
                        {
                            if (Switchs[a] == epTrigger.serverId)
                            {
                                epTrigger.SwitchOn();
                                break;
                            }
                        }
					}

				}
			}
				
			// Platforms are timed from the stored server time without an area check.
			if( epTrigger  && epTrigger.triggerType == EpTrigger.TriggerType.Platform)
			{
                     epTrigger.InitTime(uiServerTime);
			}

            if (transform == null)
                yield break;
        }

        yield return 0;
    }

    IEnumerator ResetRingsThread(Vector3 vPos)
    {
        while (!DongLoader.IsReadyForPlay())
        {
            yield return new WaitForSeconds(0.1f);
        }

		string strPrefix = null;
		
		if ((int)localized.local == 0) {
			// The cast happens before the integer division, so x = 1300 gives cell 2; negative
			// coordinates truncate toward zero.
			strPrefix = DongLoader.GetPrefix ((int)vPos.x / 512, (int)vPos.z / 512);
		} else {
			strPrefix = DongLoader.GetPrefix ("Map" + localized.attachFolderNameStr [(int)localized.local], (int)vPos.x / 512, (int)vPos.z / 512);
		}
        Transform transform = SearchEpRoot(strPrefix);

		if (transform == null)
		{
			yield return new WaitForSeconds(0.1f);
			transform = SearchEpRoot(strPrefix);
			if (transform == null)
            	yield break;
        }

        // Only rings whose GameObject is active are hidden and renumbered from 1; inactive rings
        // keep their previous serverId.
        int exCount = 1;

        foreach (Transform child in transform)
        {
            if (transform == null || child == null)
                yield break;

            EpTrigger epTrigger = child.GetComponent(typeof(EpTrigger)) as EpTrigger;

            if (epTrigger && epTrigger.triggerType == EpTrigger.TriggerType.Ring && epTrigger.active )
            {
                epTrigger.InflateRingTouchArea();
                epTrigger.Deactive();
                epTrigger.serverId = exCount++;
            }

            yield return 0;

            if (transform == null)
                yield break;
        }
    }

    /// <summary>
    /// Unlike the init and reset passes, this pass neither waits for the loader nor retries the
    /// root lookup. Rings numbered earlier are shown again one child per frame, and the count is
    /// logged.
    /// </summary>
    public IEnumerator ActivateRingsThread(Vector3 vPos)
    {
        Transform transform;
        if ((int)localized.local == 0) {
            transform = SearchEpRoot(DongLoader.GetPrefix((int)vPos.x / 512, (int)vPos.z / 512));
        } else {
            transform = SearchEpRoot(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr [(int)localized.local], (int)vPos.x / 512, (int)vPos.z / 512));
        }
        // Nothing to activate if the area root isn't registered.
        if (transform == null)
            yield break;
        IEnumerator ea = transform.GetEnumerator ();
        int ringCount = 0;
        while (ea.MoveNext ()) {
            Transform child = (Transform)ea.Current;
            if (transform == null || child == null)
                yield break;

            EpTrigger epTrigger = child.GetComponent (typeof(EpTrigger)) as EpTrigger;

            if (epTrigger && epTrigger.triggerType == EpTrigger.TriggerType.Ring &&
			    epTrigger.serverId > 0) {
                epTrigger.Active ();
                epTrigger.InflateRingTouchArea();
                ringCount++;
            }

            yield return 0;

            if (transform == null)
                yield break;
        }

        // Wrapped so an exception while building the message is logged instead of escaping the
        // coroutine.
        try {
            Logger.LogWarning( string.Format("(ActivateRingsThread) MAP: {0} RING COUNT: {1}", DongLoader.GetCurrentMap(vPos), ringCount)); 
        } catch (Exception e) { Logger.LogError("EXXX: " + e); }

        ((IDisposable)ea as IDisposable).Dispose ();
    }

    /// <summary>
    /// Hides every numbered ring in the cell at vPos, one child per frame.
    /// </summary>
    private IEnumerator DeactivateRingsThread(Vector3 vPos)
    {
        Transform transform;
        if ((int)localized.local == 0) {
            transform = SearchEpRoot(DongLoader.GetPrefix((int)vPos.x / 512, (int)vPos.z / 512));
        } else {
            transform = SearchEpRoot(DongLoader.GetPrefix("Map" + localized.attachFolderNameStr [(int)localized.local], (int)vPos.x / 512, (int)vPos.z / 512));
        }
        if (transform == null)
            yield break;
        IEnumerator ea = transform.GetEnumerator ();
        while (ea.MoveNext ()) {
            Transform child = (Transform)ea.Current;
            if (transform == null || child == null)
                yield break;

            EpTrigger epTrigger = child.GetComponent (typeof(EpTrigger)) as EpTrigger;

            if (epTrigger && epTrigger.triggerType == EpTrigger.TriggerType.Ring &&
			    epTrigger.serverId > 0) {
                epTrigger.Deactive ();
            }

            yield return 0;

            if (transform == null)
                yield break;
        }

        ((IDisposable)ea as IDisposable).Dispose ();
    }

	/// <summary>
	/// Synchronous lookup returning the first child in the cell at vPos whose type and objectId
	/// both match. It returns null when there is no cell root or no match.
	/// </summary>
	private EpTrigger Search(Vector3 vPos, EpTrigger.TriggerType type, int iObjID)
	{
		Transform transform;
		if ((int)localized.local == 0) {
			transform = SearchEpRoot(DongLoader.GetPrefix ((int)vPos.x / 512, (int)vPos.z / 512));
		} else {
			transform = SearchEpRoot(DongLoader.GetPrefix ("Map" + localized.attachFolderNameStr [(int)localized.local], (int)vPos.x / 512, (int)vPos.z / 512));
		}
		if (transform == null)
			return null;

		foreach (Transform child in transform)
		{
            EpTrigger epTrigger = child.GetComponent(typeof(EpTrigger)) as EpTrigger;

			if(epTrigger && epTrigger.triggerType == type && epTrigger.objectId == iObjID)
			     return epTrigger;
		}

		return null;
	}
}
