/// <summary>Table objects (TableContainer) by the target panel's names: nano and NPC skills are in the skill table.</summary>
public enum eTABLE
{
	NANOSKILL = TableContainer.TableObject.SkillTable
}
