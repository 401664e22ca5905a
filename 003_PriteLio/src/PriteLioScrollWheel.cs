/*
 * Scrolling for IMGUI scroll views that turns any wheel delta into one to three notches, so
 * devices with very different delta sizes scroll alike. Begin applies the wheel to the position
 * before opening the view, and Normalize rewrites the event's delta in place.
 */
using System;
using UnityEngine;

public static class PriteLioScrollWheel
{
	private const float StepPixels = 60f;

	private const float MaxNotches = 3f;

	public static Vector2 Begin(Rect area, Vector2 scrollPos, Rect viewRect)
	{
		scrollPos = Scroll(area, scrollPos, viewRect);
		return GUI.BeginScrollView(area, scrollPos, viewRect);
	}

	public static Vector2 Begin(Rect area, Vector2 scrollPos, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
	{
		scrollPos = Scroll(area, scrollPos, viewRect);
		return GUI.BeginScrollView(area, scrollPos, viewRect, alwaysShowHorizontal, alwaysShowVertical);
	}

	public static Vector2 Scroll(Rect area, Vector2 scrollPos, Rect viewRect)
	{
		Event current = Event.current;
		if (current == null || current.type != EventType.ScrollWheel)
		{
			return scrollPos;
		}
		if (!area.Contains(current.mousePosition))
		{
			return scrollPos;
		}
		float num = Notches(current.delta.y) * 60f;
		if (num == 0f)
		{
			return scrollPos;
		}
		float num2 = viewRect.height - area.height;
		if (num2 < 0f)
		{
			num2 = 0f;
		}
		// The limit is the content height minus the area height, floored at 0; using the event
		// keeps the scroll view from moving again.
		scrollPos.y = Mathf.Clamp(scrollPos.y + num, 0f, num2);
		current.Use();
		return scrollPos;
	}

	public static void Normalize()
	{
		Event current = Event.current;
		if (current != null && current.type == EventType.ScrollWheel)
		{
			Vector2 scrollDelta = current.delta;
			scrollDelta.y = Notches(scrollDelta.y) * 3f;
			scrollDelta.x = 0f;
			current.delta = scrollDelta;
		}
	}

	private static float Notches(float deltaY)
	{
		if (deltaY == 0f)
		{
			return 0f;
		}
		float num = Mathf.Abs(deltaY);
		// Deltas of 20 or more count in steps of 120, smaller ones in steps of 3: 240 gives 2
		// notches, 120 pixels, and 1 rounds to 0 but is raised to 1.
		float num2 = ((!(num >= 20f)) ? 3f : 120f);
		float num3 = Mathf.Round(num / num2);
		return Mathf.Sign(deltaY) * Mathf.Clamp(num3, 1f, 3f);
	}
}
