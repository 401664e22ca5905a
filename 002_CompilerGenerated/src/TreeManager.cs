/*
 * Swaps a tree group between its combined mesh and its individual child renderers as the player
 * enters or leaves this trigger. The group defaults to the parent of this object, set in Start.
 * Entering splits the group: every child renderer shows, and the combined MeshRenderer and
 * CombineChildren are switched off. Leaving merges the group back. splitState keeps each change
 * from repeating while the player stays inside.
 */
using System;

[Serializable]
public class TreeManager : UnityEngine.MonoBehaviour
{
	private bool splitState = false;
	private UnityEngine.GameObject treegroupToUncombine;

	public TreeManager()
	{
		
	}

	public void Start()
	{
		if(treegroupToUncombine == null) treegroupToUncombine = this.transform.parent.gameObject;
		this.gameObject.layer = 0;
	}

	public void mergeTreegroup(object obj)
	{
		UnityEngine.MonoBehaviour.print("Merging");
		splitState = false;
		// Every renderer is disabled first, including the group's own, then only the group's
		// MeshRenderer is switched back on.
		foreach(UnityEngine.Renderer go in ((UnityEngine.GameObject)obj).GetComponentsInChildren(typeof(UnityEngine.Renderer)))
		{
			go.renderer.enabled = false;
		}
		((UnityEngine.MeshRenderer)((UnityEngine.GameObject)obj).GetComponent(typeof(UnityEngine.MeshRenderer))).enabled = true;
		((CombineChildren)((UnityEngine.GameObject)obj).GetComponent(typeof(CombineChildren))).enabled = true;
	}

	public void splitTreegroup(object obj)
	{
		UnityEngine.MonoBehaviour.print("Splitting");
		splitState = true;
		foreach(UnityEngine.Renderer go in ((UnityEngine.GameObject)obj).GetComponentsInChildren(typeof(UnityEngine.Renderer)))
		{
			go.renderer.enabled = true;
		}
		var mr = ((UnityEngine.GameObject)obj).GetComponent(typeof(UnityEngine.MeshRenderer));
		mr.renderer.enabled = false;
		((CombineChildren)((UnityEngine.GameObject)obj).GetComponent(typeof(CombineChildren))).enabled = false;
	}

	public void OnTriggerEnter(UnityEngine.Collider other)
	{
		if(splitState == false && other.CompareTag("Player"))
		{
			splitTreegroup(treegroupToUncombine);
		}
	}

	public void OnTriggerExit(UnityEngine.Collider other)
	{
		if(splitState == true && other.CompareTag("Player"))
		{
			mergeTreegroup(treegroupToUncombine);
		}
	}

	public void OnDrawGizmosSelected()
	{
		// Both gizmos draw a unit cube in this transform's local space, so its scale sets the
		// drawn box size. The wire cube always shows, and the filled red cube is added when
		// selected.
		UnityEngine.Gizmos.color = new UnityEngine.Color(1, 0, 0, 0.5f);
		UnityEngine.Gizmos.matrix = this.transform.localToWorldMatrix;
		UnityEngine.Gizmos.DrawCube(UnityEngine.Vector3.zero, UnityEngine.Vector3.one);
	}

	public void OnDrawGizmos()
	{
		UnityEngine.Gizmos.color = new UnityEngine.Color(1, 0, 0, 0.4f);
		UnityEngine.Gizmos.matrix = this.transform.localToWorldMatrix;
		UnityEngine.Gizmos.DrawWireCube(UnityEngine.Vector3.zero, UnityEngine.Vector3.one);
	}

	public void Main()
	{
	}
}
