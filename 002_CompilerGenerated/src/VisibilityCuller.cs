using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a camera: draws only the layers that the culling areas it stands in make visible; outside every
/// area it draws everything.
/// </summary>
[System.Serializable]
public class VisibilityCuller : MonoBehaviour
{
	public static List<VisibilityCullingArea> areas = new List<VisibilityCullingArea>();

	public void OnPreCull()
	{
		int mask = 0;
		foreach (VisibilityCullingArea area in areas)
			if (new Bounds(area.transform.position, area.transform.lossyScale).Contains(transform.position))
				mask |= area.visibleLayers.value;
		if (camera) camera.cullingMask = mask == 0 ? ~0 : mask;
	}
}
