using UnityEngine;

/// <summary>
/// Holds per-sex transform index lists, one array for male and one for female.
/// </summary>
public class ActorWearIndexTable : MonoBehaviour
{
	/// <summary>
	/// Table of transform indices 
	/// </summary>
	public int[] transformIndicesM;
	public int[] transformIndicesF;
}
