/// <summary>
/// Seven named blend modes, numbered 0 to 6 in declaration order.
/// </summary>
public enum BlendMode
{
	Copy,
	Multiply,
	MultiplyDouble,
	Add,
	AddSmoooth,
	Blend,
	AlphaTest
}
