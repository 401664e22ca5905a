/// <summary>
/// Character time buffs as the virtual server fakes them: poison is the infection buff (its ID
/// and its condition bit, as the buff icon pairs them), slow the slower-movement bit. eCSTB___ is
/// no buff; TIME marks a buff that runs out with time.
/// </summary>
public enum eCSTB
{
	eCSTB___ = 0,
	eCSTB___Poison = (int)eCharStatusTimeBuffID.eCSTB_Infection,
	TIME = 1,
	ECSB_SLOW = 1 << 7,
	ECSB_POISON = 1 << 16,
}
