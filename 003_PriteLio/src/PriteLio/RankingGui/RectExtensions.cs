using UnityEngine;

/// <summary>Rect helpers of the ranking rows: the same rect moved down by a row's offset.</summary>
public static class RectExtensions
{
	public static Rect AddY(this Rect rect, float y)
	{
		return new Rect(rect.x, rect.y + y, rect.width, rect.height);
	}
}
