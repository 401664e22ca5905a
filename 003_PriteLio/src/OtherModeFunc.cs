/// <summary>The options mode's name for GameFrame (manager 2): (2, 1) returns to the linked mode.</summary>
public enum OtherModeFunc
{
	GetMode = 2,
}
