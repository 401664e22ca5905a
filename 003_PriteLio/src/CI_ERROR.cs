/// <summary>Error codes of the transport warp reply.</summary>
public enum CI_ERROR
{
	CI_NO_ENOUGH_MONEY = 1,
	CI_INVALID_COST = 2,
	CI_NOTEXIST_SEGAAPBILL = 3,
}
