/// <summary>
/// The event scenes as the creation mode addresses them through the game frame: closing a scene
/// returns to the linked mode (ChangeGameMode, 1), readying one calls a mode's element function
/// (SendToElement, 3); the scene types are the mode numbers.
/// </summary>
public static class cnObjectScene
{
	public enum EventType
	{
		CLOSE_EVENT_SCENE = 1,
		READY_EVENT_SCENE = 3,
	}

	public enum SceneType
	{
		/// <summary>
		/// The world, entered from the character select.
		/// </summary>
		EX_CHARACTER_SELECT_EVENT_SCENE = 5,
		EVENT_SCENE_SHIP = 21,
		EVENT_SCENE_SELNORIX = 21,
	}
}
