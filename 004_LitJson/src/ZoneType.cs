/// <summary>
/// Explicit numbers keep each value stable if members are reordered.
/// </summary>
public enum ZoneType
{
    TutorialZone = 0,
    FreeZone = 1,
    PaidZone = 2,
    // Name the caching manifest uses.
    Tutorial = TutorialZone
}
