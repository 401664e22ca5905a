using UnityEngine;

/// <summary>
/// Measures the frame rate: `fps` is the frames counted over the last half second.
/// </summary>
[System.Serializable]
public class FPS : MonoBehaviour
{
	public float fps = 60;
	private int frames;
	private float since;

	public void Update()
	{
		frames++;
		since += Time.deltaTime;
		if (since < 0.5f) return;
		fps = frames / since;
		frames = 0;
		since = 0;
	}
}
