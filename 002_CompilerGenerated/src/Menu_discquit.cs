using UnityEngine;

/// <summary>
/// The menu's quit disc (the UnityScript "Menu-discquit"): clicked, it quits.
/// </summary>
[System.Serializable]
public class Menu_discquit : MenuDisc
{
	public override void OnMouseDown() { Application.Quit(); }
}
