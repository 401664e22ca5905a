/// <summary>
/// The menu's play disc (the UnityScript "Menu-discplay").
/// </summary>
[System.Serializable]
public class Menu_discplay : MenuDisc
{
}
