/// <summary>Table objects by the bullet code's names: skills and weapon items.</summary>
public static class eCODETABLE
{
	public const int SKILL = (int)TableContainer.TableObject.SkillTable;
	public const int ITEM = (int)TableContainer.TableObject.WeaponItemTable;
}
