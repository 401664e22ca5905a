/*
 * Lookup base class whose GetAt returns null unless a subclass overrides it.
 */
using UnityEngine;

public class BaseTableObject
{
	public virtual BaseTableElement GetAt (int iTable, int iIndex)
	{
		return null;
	}
}
