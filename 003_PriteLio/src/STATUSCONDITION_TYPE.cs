/// <summary>
/// A bullet's damage type (m_iDamageType) by the bullet's names: 2 is the ground effect an NPC
/// fires at a place (NpcAnimation's stand4), which lands with no target and deals no damage.
/// </summary>
public enum STATUSCONDITION_TYPE
{
	Paralyzed = 2,
}
