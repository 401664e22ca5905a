/// <summary>
/// The menu's load disc (the UnityScript "Menu-discload").
/// </summary>
[System.Serializable]
public class Menu_discload : MenuDisc
{
}
