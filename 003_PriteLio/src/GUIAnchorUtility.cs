using UnityEngine;

/// <summary>
/// Utility class for GUI anchor calculations.
/// </summary>
public static class GUIAnchorUtility
{
	// The intended design resolution for all GUI elements.
	public static Vector2 ReferenceResolution = new Vector2(1024, 768);

	/// <summary>
	/// Is ALL about ALIGNING  a GUI with the screen size
	/// </summary>
	public static Rect AnchorRect(this Rect designedRect, GUIAnchor anchor)
	{
		float scaleFactor = 1;

		// Calculate the scaled size of the GUI element.
		Vector2 scaledSize = new Vector2(designedRect.width, designedRect.height) * scaleFactor;

		// Get the scaled offsets from the designed rectangle.
		float scaledX = designedRect.x * scaleFactor;
		float scaledY = designedRect.y * scaleFactor;

		// Depending on the anchor, override the base offset calculations.
		switch (anchor)
		{
			case GUIAnchor.TopRight:
				// Keeps the gap to the right edge from the 1024-wide design; a 100-wide rect at x
				// 900 on a 1280 screen lands at 1280 - (24 + 100) = 1156.
				scaledX = Screen.width - ((ReferenceResolution.x - designedRect.x - designedRect.width) * scaleFactor + scaledSize.x);
				break;
			case GUIAnchor.BottomLeft:
				// Keeps the gap to the bottom edge from the 768-high design.
				scaledY = Screen.height - ((ReferenceResolution.y - designedRect.y - designedRect.height) * scaleFactor + scaledSize.y);
				break;
			case GUIAnchor.BottomRight:
				// Here the designed x and y are added straight onto the screen size, so the rect
				// only shows when they are negative.
				scaledX = Screen.width + designedRect.x * scaleFactor;
				scaledY = Screen.height + designedRect.y * scaleFactor;
				break;
			case GUIAnchor.Center:
				// Centres the whole 1024x768 design area; on a 1280x1024 screen offsets are 128
				// and 128.
				scaledX = (Screen.width - ReferenceResolution.x * scaleFactor) / 2 + designedRect.x * scaleFactor;
				scaledY = (Screen.height - ReferenceResolution.y * scaleFactor) / 2 + designedRect.y * scaleFactor;
				// Only the centred case is pushed back from the right edge.
				scaledX = KeepRightEdgeOnScreen(scaledX, scaledSize.x);
				break;
			case GUIAnchor.MiddleLeft:
				scaledX = designedRect.x * scaleFactor;
				scaledY = (Screen.height - ReferenceResolution.y * scaleFactor) / 2 + designedRect.y * scaleFactor;
				break;
			case GUIAnchor.MiddleRight:
				scaledX = Screen.width - ((ReferenceResolution.x - designedRect.x - designedRect.width) * scaleFactor + scaledSize.x);
				scaledY = (Screen.height - ReferenceResolution.y * scaleFactor) / 2 + designedRect.y * scaleFactor;
				break;
			// TopLeft uses the default scaledX and scaledY.
		}

		// Size is never scaled, whatever the scale factor.
		return new Rect(scaledX, scaledY, designedRect.width, designedRect.height);
	}

	// stopping GUIs from drifting off-screen to the right at high scale factors
	private const float RightEdgeMargin = 8f;
	/// <summary>
	/// Maps the right edge through a scale about the screen centre and, if it passes the screen
	/// width minus 8, moves x left by the overshoot in unscaled pixels; with width 1000, scale 2, x
	/// 700 and width 100 the edge maps to 1100, over is 108, so x becomes 646.
	/// </summary>
	private static float KeepRightEdgeOnScreen(float x, float width)
	{
		var scale = 1f;
		// A missing scaler or a factor of zero or less falls back to scale 1.
		if (Cached.GlobalUIScaler != null && Cached.GlobalUIScaler.customScaleFactor > 0)
		{
			scale = Cached.GlobalUIScaler.customScaleFactor;
		}

		var half = Screen.width * 0.5f;
		// logical screen width
		var logicalScreen = Screen.width;
		
		// compute the scaled right edge relative to half-screen origin
		var right = half + (x + width - half) * scale;

		// how far the right edge reaches past the margin
		var over = right - (logicalScreen - RightEdgeMargin);
		
		// if we're off-screen to the right,
		// nudge X left by the overshoot (in logical px)
		return over > 0f ? x - (over / scale) : x;
	}


	public static Rect FullScreenRect()
	{
		var w = Screen.width;
		var h = Screen.height;
		var posX = (Screen.width - w) / 2;
		var posY = (Screen.height - h) / 2;
		return new Rect(posX, posY, w, h);
	}

	public static Vector3 FixScaledScreenPoint(Vector3 raw)
	{
		// Without a render texture, screen points need no change.
		if (Camera.main.targetTexture == null)
		{
			return raw;
		}

		// coordintates in a scaled down texture need to be upscaled to the full size
		var xFactor = ((float)Screen.width) / ((float)Camera.main.targetTexture.width);
		var yFactor = ((float)Screen.height) / ((float)Camera.main.targetTexture.height);
		raw.x *= xFactor;
		raw.y *= yFactor;

		return raw;
	}
}
