/*
 * Starts the base URL lookup and waits each frame until AssetLoader is ready for FreeZoneComplete.
 * It then requests DongLoader content at this position and moves forward 30 units per second once
 * DongLoader is ready.
 */
using UnityEngine;
using System.Collections;

public class TestDongLoader : MonoBehaviour {

	IEnumerator Start () {
		
		AssetLoader.ms_LoadFreezone = true;
		
		SoundUtil.ListenPlayer = GameObject.FindWithTag("Player").transform;

		StartCoroutine(AssetLoader.DoBaseUrlLookup());
		
		while (!AssetLoader.IsReadyFor(AssetLoader.Mode.FreeZoneComplete))
			yield return 0;
		
        DongLoader.LoadPosition(this.transform.position);
        
    }

    void Update()
    {
        if (DongLoader.IsReadyForPlay())
        {
            transform.position += transform.forward * Time.deltaTime * 30.0f;
        }
    }
}
