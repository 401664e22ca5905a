/*
 * Serializable holder for an array of Unity colors used for hair.
 */
using System;
using UnityEngine;


[Serializable]
public class HairColor
{
	public Color[]	hairColor;
}
