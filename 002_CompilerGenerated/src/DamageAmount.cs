/*
 * Serializable pair of a damage value and an armor-and-weak-point bypass amount.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DamageAmount
{
	public float damage;
	public float ignoreArmorAndWeakPoints;
}
