/// <summary>GameFrame function 24: 1 when the first-use panel had nothing open to close.</summary>
public enum CharUiFuncEnum
{
	CHARUI_FUNC_CHARACTER_WINDOW_STATE = 24,
}
