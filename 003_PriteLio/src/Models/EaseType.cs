/*
 * Lists four easing curve kinds, with implicit values zero through three.
 */
namespace Models
{
	public enum EaseType
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}
}
