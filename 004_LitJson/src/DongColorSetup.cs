/*
 * On Start, passes its inspector-set fog, sky and light colors, fog depth and x, y to DongLoader
 * once.
 */
using UnityEngine;

public class DongColorSetup : MonoBehaviour {

	public float fogDepth;
	public Color fogColor;
	public Color skyColor;
	public Color lightColor;
	public int x;
	public int y;

	// Use this for initialization
	void Start () {

		DongLoader.SetDongColors(x, y, fogColor, skyColor, lightColor, fogDepth);
	}
	
}
