/*
 * At start, plays the movie texture on the renderer's second material, if there is one.
 */
using UnityEngine;

public class AutoplayMovie : MonoBehaviour { //This actually plays the movie
	void PlayTexture() 
	{ 
		Renderer renderer = GetComponent<Renderer>();
		if (renderer.materials.Length < 2) return; 
		
		((MovieTexture)(renderer.materials[1].mainTexture)).Play();
	}
	void Start () 
	{
		PlayTexture();
	}
}
