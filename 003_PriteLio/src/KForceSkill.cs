/// <summary>
/// Weapon target modes (the item's m_iTargetMode) by the popup control's names, as the first-use
/// hints follow them: 54 the rifle, 55 the pistol, 56 melee.
/// </summary>
public static class KForceSkill
{
	public enum eTargetMode
	{
		eTarget_SELF = eWeaponTargetMode.Sniper,
		eTarget_FriendAlways = eWeaponTargetMode.Pistol,
		eTarget_EnemyAlways = eWeaponTargetMode.Melee,
	}
}
