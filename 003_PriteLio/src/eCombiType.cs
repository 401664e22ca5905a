/// <summary>What the combination machine opens on; cnCombiMode.InitCombiMode reads none.</summary>
public enum eCombiType
{
	Combination,
	Rules,
}
