/// <summary>Effect priorities of EffectController: the own avatar's are 0, NPCs' and other players' 1.</summary>
public static class EffectPriority
{
	public const int NORMAL = 1;
}
