/// <summary>Network sizes: the buddy list holds 50 entries (cnBuddySystemManager.m_sBuddyList).</summary>
public static class NetConst
{
	public const int iMaxBuddyCnt = 50;
}
