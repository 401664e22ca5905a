/// <summary>Game frame functions by the feature menu's names: the settings window opens by a mode switch.</summary>
public enum eCnEventType
{
	settingsgui = 0
}
