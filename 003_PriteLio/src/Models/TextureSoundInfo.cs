namespace Models
{
	/// <summary>The footstep sound set of a ground texture: its sound name, how many variants, and the dust effect.</summary>
	public class TextureSoundInfo
	{
		public string SoundType;
		public int MaxVarients;
		public int EffectIndex;
	}
}
