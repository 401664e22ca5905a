/// <summary>
/// The hub (manager 18): GetEnumValue answers its scene step in argument 0; Change names a step,
/// which this client does not keep.
/// </summary>
public enum IdGlobalManagerFunc
{
	GetEnumValue = 3,
	Change = 4,
}
