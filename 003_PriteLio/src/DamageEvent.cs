using UnityEngine;

/// <summary>
/// The values start at 1, so 0 is not a named event.
/// </summary>
public enum DamageEvent
{
    Corruption_Tie = 1,
    Corruption_Win = 2,
    Corruption_Lose = 3
}
