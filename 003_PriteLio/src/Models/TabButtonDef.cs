using UnityEngine;

namespace Models
{
/// <summary>One tab of the inspect window's tab bar: its style, the background of each state and its label.</summary>
public class TabButtonDef
{
	public GUIStyle GUIStyle;
	public Texture2D Normal;
	public Texture2D Hover;
	public Texture2D Active;
	public string Text;
}
}
