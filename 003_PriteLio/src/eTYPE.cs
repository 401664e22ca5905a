/// <summary>Table object numbers (TableContainer) by the names the world objects use.</summary>
public static class eTYPE
{
	public const int eType_AvatarGrow = (int)TableContainer.TableObject.AvatarTable;
	public const int ITEM = (int)TableContainer.TableObject.WeaponItemTable;
	public const int NANO_SKILL = (int)TableContainer.TableObject.SkillTable;
}
