public partial class GameCondition
{
	/// <summary>Cool-time slots by the attack code's names (see ECoolTimeType).</summary>
	public const int Time_Earth = 0;
	public const int Time_Ether = 1;
	public const int Time_Wpn1Overheat = 2;
	public const int Time_WpnChg = 5;
	public const int Time_Nano1 = 6;
	public const int Time_Vehicle = 10;
	public const int Time_Wpn2Overheat = 13;
	public const int Time_Rescue = 14;

	/// <summary>Cool-time slots by name: 3 is the jump.</summary>
	public static class TYPE
	{
		public const int JUMP = 3;
	}
}
