using UnityEngine;

/// <summary>
/// The scope overlay: while active, zooms the camera in and draws the scope texture of the current gun.
/// </summary>
[System.Serializable]
public class SniperScope : MonoBehaviour
{
	public Texture2D[] scopeTextures;
	public float zoomedFieldOfView = 20;
	public bool isActive = false;
	public int curTexture = 0;
	private float normalFieldOfView = 60;

	public void Start()
	{
		if (camera) normalFieldOfView = camera.fieldOfView;
	}

	public void Update()
	{
		if (camera) camera.fieldOfView = isActive && Input.GetButton("Fire2") ? zoomedFieldOfView : normalFieldOfView;
	}

	public void OnGUI()
	{
		if (!isActive || !camera || camera.fieldOfView != zoomedFieldOfView) return;
		if (scopeTextures != null && curTexture < scopeTextures.Length && scopeTextures[curTexture])
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), scopeTextures[curTexture]);
	}
}
