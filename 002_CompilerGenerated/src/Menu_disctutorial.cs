using UnityEngine;

/// <summary>
/// The menu's tutorial disc (the UnityScript "Menu-disctutorial" that MenuScript reads by name): selected while
/// the mouse is on it.
/// </summary>
[System.Serializable]
public class Menu_disctutorial : MonoBehaviour
{
	public bool selected = false;

	public void OnMouseEnter() { selected = true; }
	public void OnMouseExit() { selected = false; }
}
