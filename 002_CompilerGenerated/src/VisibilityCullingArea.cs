/*
 * Keeps this area in VisibilityCuller.areas while it is enabled and removes it on disable. When
 * selected in the editor, it draws a yellow wire box at its position with its world scale.
 * visibleLayers starts as an empty mask.
 */
using UnityEngine;

[System.Serializable]
public class VisibilityCullingArea : MonoBehaviour {
	public LayerMask visibleLayers = (LayerMask)0;
	public VisibilityCullingArea() {
	}
	public virtual void OnEnable() {
		VisibilityCuller.areas.Add(this);
	}
	public virtual void OnDisable() {
		VisibilityCuller.areas.Remove(this);
	}
	public virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, transform.lossyScale);
	}
	public virtual void Main() {
	}
}
