/// <summary>
/// First-use hints of the crafting screens. cnFirstUseSysManager has no crafting conditions, so
/// these are None (0), which CheckCondition ignores.
/// </summary>
public static class ComeOnCondition
{
	public const int RECIPE_ENCHANT_MAIN = (int)cnFirstUseSysManager.eConditon.None;
	public const int RECIPE_DISASSEMBLE = (int)cnFirstUseSysManager.eConditon.None;
	public const int CRAFT_BASIC_DONE = (int)cnFirstUseSysManager.eConditon.None;
}
