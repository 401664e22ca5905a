/// <summary>GeneralItemElement.m_iItemType of an item that revives its user.</summary>
public enum eCSIUseType
{
	ITUT_RESURRECT = 5,
}
