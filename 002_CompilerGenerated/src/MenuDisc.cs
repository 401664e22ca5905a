using UnityEngine;

/// <summary>
/// A disc of the puzzle menu (the UnityScript "Menu-disc..." scripts that MenuScript reads by name): selected
/// while the mouse is on it; loaded once clicked, until clicked again.
/// </summary>
[System.Serializable]
public class MenuDisc : MonoBehaviour
{
	public bool selected = false;
	public bool loaded = false;

	public void OnMouseEnter() { selected = true; }
	public void OnMouseExit() { selected = false; }
	public virtual void OnMouseDown() { loaded = !loaded; }
}
