/*
 * Maps GUI layers to numeric depths with explicit, nonconsecutive values.
 */
namespace Enums
{
    public enum GUIDepth
    {
        ItemPopup = 5,
        UI = 6,
        Frame = 8
    }
}
