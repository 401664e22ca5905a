using UnityEngine;

/// <summary>
/// The water surface, drawn in one of four modes (the switcher lowers it when the frame rate drops).
/// </summary>
[System.Serializable]
public class WaterTransparent : MonoBehaviour
{
	public enum WaterMode { Simple = 0, Reflective = 1, Refractive = 2, ReflectiveRefractive = 3 }
	public WaterMode m_WaterMode = WaterMode.Reflective;
}
