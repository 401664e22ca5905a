using UnityEngine;

/// <summary>
/// The quality level as a number (0 fastest .. 5 fantastic), for scripts that scale their effects by it.
/// </summary>
[System.Serializable]
public class QualityLevelInt : MonoBehaviour
{
	public static int level = (int)QualitySettings.currentLevel;

	public void Awake()
	{
		level = (int)QualitySettings.currentLevel;
	}
}
