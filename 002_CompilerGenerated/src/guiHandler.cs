using UnityEngine;

/// <summary>
/// On _GAMESCRIPTS: `loaded` tells the level's scripts whether the level has been loaded.
/// </summary>
[System.Serializable]
public class guiHandler : MonoBehaviour
{
	public bool loaded = false;
}
