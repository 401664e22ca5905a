/// <summary>
/// How the client ends: GameFrame.iExitType starts at eTYPE_MESSAGE, the exit with a message box;
/// the frame's other exit codes (10001, 11000) follow it.
/// </summary>
public static class LoginIO
{
	public enum VersionError
	{
		eTYPE_MESSAGE = 10000,
	}
}
