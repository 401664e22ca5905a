using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class char_wetness : MonoBehaviour {
	//speed of drying up. 0.0005 was originally quite slow but better than instant.
	public  float drySpeed = 0.0005f;

	public void Start(){
		//gets rid of the weird specular effect that comes with the bumped diffuse shader
		renderer.material.SetColor("_SpecColor", Color.black);
	}
	/// <summary>
	/// Sets full wetness, then dries it per frame; calling again while drying starts a second
	/// drying loop.
	/// </summary>
	public System.Collections.IEnumerator getWet(){
		//ok so we start to get wet. let's set the wetness value to 1 which is total wetness
		renderer.material.SetFloat("_Wetness", 1.0f);
		//start drying up
		StartCoroutine(getDry());
		yield return 0;
	}
public System.Collections.IEnumerator getDry(){
		float wetness;
		wetness = renderer.material.GetFloat("_Wetness");
		//and once it's 0, it's dry again and stops the function.
		while(wetness > 0.01f){
			wetness-=drySpeed;
			renderer.material.SetFloat("_Wetness", wetness);
			yield return 0;
			}

			}
	public  void Main(){
	}

}
