using UnityEngine;

/// <summary>
/// A character's absorber: while `releasing`, the shots it took in leave again from its cylinder trigger
/// (Gun fires an enemy gun's shots from there).
/// </summary>
[System.Serializable]
public class Absorber : MonoBehaviour
{
	public Transform cylinderTrigger;
	public bool releasing = false;
}
