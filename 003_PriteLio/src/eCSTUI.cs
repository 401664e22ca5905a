/// <summary>
/// The first-use hints the NPC dialog raises, as cnFirstUseSysManager.CheckCondition numbers them.
/// </summary>
public enum eCSTUI
{
	/// <summary>
	/// Several names share one value, so turning a value back into a name, for example with
	/// ToString, yields only one of the aliases.
	/// </summary>
	GUI_npc_value = (int)cnFirstUseSysManager.eConditon.Vendor,
	GUI_store = (int)cnFirstUseSysManager.eConditon.Vendor,
	GUI_converion = (int)cnFirstUseSysManager.eConditon.Combining,
	GUI_combi_machine = (int)cnFirstUseSysManager.eConditon.Combining,
	GUI_nanounite = (int)cnFirstUseSysManager.eConditon.TuneNano,
	GUI_blue_marvel = (int)cnFirstUseSysManager.eConditon.GuideChanger,
	GUI_multi_portal = (int)cnFirstUseSysManager.eConditon.WarpRoutes,
	GUI_public_dropship = (int)cnFirstUseSysManager.eConditon.Fliers,
	GUI_public_aspio = (int)cnFirstUseSysManager.eConditon.Fliers,
	GUI_race_path = (int)cnFirstUseSysManager.eConditon.EPRaces,
	/// <summary>
	/// GUI_nano_tower raises the Bank hint.
	/// </summary>
	GUI_nano_tower = (int)cnFirstUseSysManager.eConditon.Bank,
	GUI_recall = (int)cnFirstUseSysManager.eConditon.RecallMarker,
	GUI_trade = (int)cnFirstUseSysManager.eConditon.InviteTrade,
	GUI_coop = (int)cnFirstUseSysManager.eConditon.InviteGroup,
	GUI_friends = (int)cnFirstUseSysManager.eConditon.InviteBuddy,
	/// <summary>
	/// Pairs such as GUI_npc_value and GUI_store raise the same hint, so a switch on eCSTUI cannot
	/// have separate cases for both of them.
	/// </summary>
	GUI_friend_no = (int)cnFirstUseSysManager.eConditon.IgnorePlayer,
}
