/// <summary>
/// The vendor panel's "send to my stuff" function (eEVT.EVT_WEAPON). This client has no receiver
/// for it: it goes to the hub (18), whose functions end at 3, so it is dropped, as the cash mall's
/// bar popup event is.
/// </summary>
public enum eWEAPON
{
	EVT_WEAPON_BUYRETURNSHOP = Barpopup.Params.LEFTSTUFF_UP
}
