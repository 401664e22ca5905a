/// <summary>Positions in a CnEvent's value list by the names the e-mail manager uses: the first value (index 0) carries the request and the reply.</summary>
public enum EventParam
{
	One = 0,
}
