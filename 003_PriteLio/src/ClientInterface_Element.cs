/// <summary>Table objects (TableContainer) by the nano info's names, asked for whole.</summary>
public enum ClientInterface_Element
{
	_1CNaNOTABLE = TableContainer.TableObject.NanoTable,
	_1CAVATARTABLE = TableContainer.TableObject.AvatarTable,
	_1CGENERALITEMTABLE = TableContainer.TableObject.GeneralItemTable,
	_1CSKILLTABLE = TableContainer.TableObject.SkillTable
}
