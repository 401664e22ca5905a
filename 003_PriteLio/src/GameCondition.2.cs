public partial class GameCondition
{
	/// <summary>Cool-time slots by name: 3 is the jump.</summary>
	public static class TYPE
	{
		public const int JUMP = 3;
	}
}
