using UnityEngine;

namespace Models
{
	/// <summary>
	/// One nano slot as the nano wheel, the bag and the inspect window draw it.
	/// </summary>
	public class NanoSlotDef
	{
		public int Index;
		public int NanoID;
		public int SkillID;
		public int NanoStyle;
		public int NanoGroup;
		public int NanoLevel;
		public int NanoMaxStamina;
		public float NanoGumBallTime;
		public bool Unlocked;
		public string NanoName;
		public Texture2D NanoIcon;
		public Texture2D SkillIcon;
		public GameObject NanoModel;
		public PlayerInventoryItem PlayerInventoryItem;

		/// <summary>The group's label; the level group gets the nano's level after it.</summary>
		public string NanoGroupName
		{
			get { return NanoGroup == 0 ? Cached.NanoGroupName[0] + NanoLevel : Cached.NanoGroupName[NanoGroup]; }
		}

		public NanoGroupInfoDef NanoGroupInfo
		{
			get { return Cached.NanoGroupInfos[NanoGroup]; }
		}

		public NanoStyleDef NanoStyleInfo
		{
			get { return Cached.NanoStyleInfos[NanoStyle]; }
		}
	}
}
