using UnityEngine;

/// <summary>
/// The camera's motion blur image effect: each picture is blended with the ones before it by
/// blurAmount. Drawing it is the renderer's part.
/// </summary>
public class MotionBlur : ImageEffectBase {
	public float blurAmount = 0.8f;
}
