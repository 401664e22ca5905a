using UnityEngine;

/// <summary>
/// The values start at 1, so 0 is not a named event.
/// </summary>
public enum DamageEvent
{
    Corruption_Tie = 1,
    Corruption_Win = 2,
    Corruption_Lose = 3,
    // The bullet's style matchup by its own names: same style, advantage, disadvantage.
    Normal = Corruption_Tie,
    Effective = Corruption_Win,
    Inferiority = Corruption_Lose
}
