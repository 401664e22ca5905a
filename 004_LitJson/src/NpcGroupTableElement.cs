/*
 * Serializable NPC group row holding five integer member fields.
 */
using UnityEngine;

[System.Serializable]
public class NpcGroupTableElement : BaseTableElement 
{
	public int iMember1;
	public int iMember2;
	public int iMember3;
	public int iMember4;
	public int iMember5;
}
