/// <summary>
/// The menu's setForce disc (the UnityScript "Menu-discsetForce").
/// </summary>
[System.Serializable]
public class Menu_discsetForce : MenuDisc
{
}
