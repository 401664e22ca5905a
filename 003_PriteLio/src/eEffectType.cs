/// <summary>Effect numbers: the warp flash that cnTrans also loads as 394.</summary>
public enum eEffectType
{
	eEffect_Warp_Active = 394,
}
