/// <summary>The skill table; its sub-table 2 holds the icons.</summary>
public enum eTDataType
{
	eSkillIcon = (int)TableContainer.TableObject.SkillTable,
}
