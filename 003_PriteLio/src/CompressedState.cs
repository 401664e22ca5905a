/// <summary>Special-state flags by name: 64 is the mute a staff member sets (/mute_*), under which chat is not shown.</summary>
public static class CompressedState
{
	public const sbyte SUE = 64;
}
