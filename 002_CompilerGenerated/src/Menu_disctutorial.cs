/// <summary>
/// The menu's tutorial disc (the UnityScript "Menu-disctutorial").
/// </summary>
[System.Serializable]
public class Menu_disctutorial : MenuDisc
{
}
