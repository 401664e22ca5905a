/// <summary>A bullet's attack type (eAT): 2 is a skill's, whose effect comes from the skill table; the rest are weapons'.</summary>
public enum eBulletAttackType
{
	SKILLTYPE = 2
}
