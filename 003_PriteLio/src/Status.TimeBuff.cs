public partial class Status
{
	/// <summary>iTimeBuffCondition values that hold the avatar still: stunned 5, asleep 6.</summary>
	public enum TimeBuff
	{
		Stun = 5,
		Sleep = 6
	}
}
