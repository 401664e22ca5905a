/*
 * Matches water shader quality to the frame rate. Start sets mode 1 and starts checkFPS, which
 * reads the fps component's currentFps every 10 s and switches WaterTransparent between mode 1 and
 * mode 2.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class fpswaterswitcher : MonoBehaviour {
	
	/*
	WaterMode:
	0==simple
	1==reflective
	2==Refractive
	3==RefleRef
	*/
	
	private WaterTransparent waterShaderScript;
	private fps fpsScript;
	public float actualFPS=0;
	private int actualQuality=1;
	
	public void Start () {
	waterShaderScript = (WaterTransparent)GetComponent(typeof(WaterTransparent));
	fpsScript = (fps)GetComponent(typeof(fps));
	waterShaderScript.m_WaterMode = (WaterTransparent.WaterMode)actualQuality;
	StartCoroutine("checkFPS");
	}
	
	public IEnumerator checkFPS () {
		print("trying to start fpswaterswitch-script...");
	while(true) {
	yield return new WaitForSeconds(10);	
	//sometimes garbagecollection-cleanup it suddenly messes up...let it 
	//pass this point first
	
	actualFPS = fpsScript.currentFps;
	// A reading of 0 adds 5 s before the next check, and readings from 40 up to 41 match no
	// branch.
	if (actualFPS==0) {
		yield return new WaitForSeconds(5);
	} else if (actualFPS<40) {
			if (actualQuality>1) {
				actualQuality = 1; 
				waterShaderScript.m_WaterMode = (WaterTransparent.WaterMode)actualQuality;
			}
	} else if (actualFPS>=41 && actualFPS <50) {
			if (actualQuality<1) {
				print(actualFPS);
				actualQuality = 1;
				waterShaderScript.m_WaterMode = (WaterTransparent.WaterMode)actualQuality;
			}
	} else if (actualFPS>=50) {
			// Example: 55 fps raises quality 1 to 2, and a later 35 fps drops it back to 1.
			if (actualQuality<=1) {
				print(actualFPS);
				actualQuality = 2;
				waterShaderScript.m_WaterMode = (WaterTransparent.WaterMode)actualQuality;
			}
	}
	yield return new WaitForSeconds(0);	
	}
	}
	
public void Main() {
}
}
