////////////////////ADVENTURE FUNCTION//////////////////////
using System.Collections;
//////////////////////////////////////////////////////////

using UnityEngine;


public class sItemCoolTime
{
	public float	CoolTimeMax;
	public float	TimeMax;
}

public class sItemCoolTimeL
{
	public long	CoolTimeMax;
	public long	TimeMax;
}

/// <summary>
/// ValueList starts as an empty, untyped ArrayList for each instance, so its entries must be cast
/// when read.
/// </summary>
public class sEventConditionState
{
	public long				iCondition;
	public ArrayList		ValueList	= new ArrayList();
}
