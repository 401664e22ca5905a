/// <summary>GameFrame function FadeInOut.</summary>
public enum GuiElementType
{
	GUIScreenFade = 15,
}
