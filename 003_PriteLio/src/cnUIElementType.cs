/// <summary>
/// The inventory screens (GUIMode) the enchant mode starts through InventoryManagerScript.StartGUIMode:
/// enchanting, dismantling, and the exit screen when it leaves or hands back the main buttons. The
/// tutorial element goes with the tutorial request, which the hub drops.
/// </summary>
public enum cnUIElementType
{
	ePlayerStatus = GUIMode.eGui_Enchant,
	eDisassemble = GUIMode.eGui_Dismantle,
	eNpcUi = GUIMode.eGui_Exit,
	eMainSystemExButton = GUIMode.eGui_Exit,
	eTutorial = 0,
}
