/// <summary>
/// Tables the virtual server reads: the skill table and the instance table, which holds the warps.
/// </summary>
public enum TABLETYPE_DEF
{
	SKILLTABLE = (int)TableContainer.TableObject.SkillTable,
	WARPTABLE = (int)TableContainer.TableObject.InstanceTable,
}
