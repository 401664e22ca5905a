/*
 * Registers with OptionObserver in Start. SetupRenderOptions copies the detail and basemap
 * distances from the graphics options onto this object's Terrain.
 */
using UnityEngine;
using System.Collections;

public class TerrainDetailManager : MonoBehaviour
{
    IEnumerator Start()
    {
        OptionObserver.RegisterForNotifications(this.gameObject);

        yield return 0;
    }

    public void SetupRenderOptions()
    {
        Terrain terrain = this.gameObject.GetComponent(typeof(Terrain)) as Terrain;
        if (terrain)
        {
            terrain.detailObjectDistance = cnOption.graphicOption.GetDetailObjectCull();
            terrain.basemapDistance = cnOption.graphicOption.GetBasemapDistance();
            // Tree billboards start at distance zero with no cross-fade, and the global physics
            // step is set to 0.025 seconds.
            terrain.treeBillboardDistance = 0.0f;
            terrain.treeCrossFadeLength = 0.0f;
            Time.fixedDeltaTime = 0.025f;
        }
        else
        {
            Debug.LogError("TerrainData not found -");
        }
    }
}
