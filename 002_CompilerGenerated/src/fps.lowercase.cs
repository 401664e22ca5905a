using UnityEngine;

/// <summary>
/// (File named apart from FPS.cs: the build globs file names without regard to case.)
/// Measures the frame rate for the water switcher: `currentFps` is the frames counted over the last second
/// (0 until the first second has passed).
/// </summary>
[System.Serializable]
public class fps : MonoBehaviour
{
	public float currentFps = 0;
	private int frames;
	private float since;

	public void Update()
	{
		frames++;
		since += Time.deltaTime;
		if (since < 1) return;
		currentFps = frames / since;
		frames = 0;
		since = 0;
	}
}
