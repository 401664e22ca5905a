/// <summary>UserContainer function GetPlayer (the launcher asks for the own avatar).</summary>
public class PkgLibraryCall
{
	public enum FuncName
	{
		Elf_GetOwnPlayer = 10,
	}
}
