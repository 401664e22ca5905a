using System;

/// <summary>
/// One NPC service: its member number and the service's text.
/// </summary>
[Serializable]
public class ServiceString : BaseTableElement
{
	public int iMember;
	public string m_strService;
}
