/// <summary>
/// Message table rows by the equip popup's names, as the inventory and mail code show them: 175 no
/// inventory room to take an item back from the trade, 177 an item that cannot be mailed, 178 too
/// few free slots to claim a mail's items.
/// </summary>
public enum cnMessageID
{
	TRADE_NOINVEN_ERROR = 175,
	TRADE_NOITEM_ERROR = 177,
	MAIL_NFULL_ERROR = 178,
}
