/*
 * Holds one chat bubble's text, timing, size, type and partly shown text.
 */
using UnityEngine;

public class cnChatString
{
	public string chatstring;

	public float fStartTime;

	public float fMaxTime;

	public Vector2 ChatSize;

	public eChatbubbleType ChatType;

	public int iShownChars = -1;

	public string shownString = "";
}
