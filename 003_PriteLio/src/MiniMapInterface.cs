/// <summary>WorldDataContainer function ReceivePtDongName: the area and zone name of a point.</summary>
public enum MiniMapInterface
{
	GetUnitRegion = 4,
}
