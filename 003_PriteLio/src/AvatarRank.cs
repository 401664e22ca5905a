/// <summary>NpcTableElement.m_iNpcType of the wyvern (broomstick route) guide.</summary>
public enum AvatarRank
{
	WYVER = 8,
}
