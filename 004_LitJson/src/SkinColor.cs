using System;
using UnityEngine;


[Serializable]
public class SkinColor
{
	/// <summary>
	/// Holds the colour choices as one array, indexed by the skin colour number.
	/// </summary>
	public Color[]	skinColor;
}
