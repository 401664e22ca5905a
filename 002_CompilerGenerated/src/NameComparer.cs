/*
 * Orders Transforms by their GameObject names using string CompareTo, for non-generic sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NameComparer : IComparer {
	public virtual int Compare(System.Object trA, System.Object trB) {
		return ((Transform) trA).gameObject.name.CompareTo(((Transform) trB).gameObject.name);
	}
}
