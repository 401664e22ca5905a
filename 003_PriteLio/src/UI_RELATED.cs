/// <summary>GameFrame (manager 2), whose function 15 fades the screen.</summary>
public enum UI_RELATED
{
	UI_OPERATE = 2,
}
