/*
 * A serializable table row holding a name, four text fields and two integers.
 */
using System;

[Serializable]
public class StringTableElement : BaseTableElement
{
	public string m_strName;
    public string m_strComment;
    public string m_strComment1;
    public string m_strComment2;
	public string m_strComment3;

    public int m_iExtraNumber;
	public int m_iID;
}
