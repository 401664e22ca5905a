namespace Enums
{
    /// <summary>
    /// None is -1. The rest take 0 to 3 in declaration order, so inserting a member shifts them.
    /// </summary>
    public enum GUIType
    {
        None = -1,
        Static,
        UI,
        Frame,
        Popup
    }
}
