/// <summary>
/// Character time buffs as the virtual server fakes them: the poison buff's ID and time type,
/// and the condition bits of poison and slow in iConditionBitFlag. eCSTB___ is no buff.
/// </summary>
public enum eCSTB
{
	eCSTB___ = 0,
	eCSTB___Poison = 1,
	TIME = 1,
	ECSB_SLOW = 1 << 1,
	ECSB_POISON = 1 << 2,
}
