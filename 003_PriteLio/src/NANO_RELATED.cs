/// <summary>The mission manager (12), told when a new nano is done (its function 28).</summary>
public enum NANO_RELATED
{
	NANO_OPERATE = 12,
}
