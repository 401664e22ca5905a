using UnityEngine;

/// <summary>
/// A ragdoll body; `immune` is set for a moment just after a kick, so one kick counts once.
/// </summary>
[System.Serializable]
public class Ragdoll : MonoBehaviour
{
	public bool immune = false;
}
