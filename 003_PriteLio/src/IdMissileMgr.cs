/// <summary>A clear that no manager of this client takes (the hub drops it).</summary>
public enum IdMissileMgr
{
	Clear = 3,
}
