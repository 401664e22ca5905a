using UnityEngine;

/// <summary>
/// Members that Gun uses and neither Player piece declares.
/// </summary>
public partial class Player {
	// The player's own damage model, whose absorber can send enemy shots back.
	public CharacterDamage charDamage;
	// This player is the one being played: only its guns play their overheat sound.
	public bool selected = true;

	// The walking speed, which scales how far enemies lead a moving player.
	internal float speed { get { return fpsWalker ? fpsWalker.speed : 1; } }
}
