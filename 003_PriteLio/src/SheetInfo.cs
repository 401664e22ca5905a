using UnityEngine;

/// <summary>One sprite sheet of a SpriteSheetPlayer animation: its texture, columns and frame count.</summary>
public class SheetInfo
{
	public Texture2D spriteSheet;
	public int columns;
	public int totalFrames;
}
