/*
 * Merges each configured group of mesh filters into one mesh stored on the group's first filter,
 * over several frames. Start waits on the MapOverlay checks and hides every renderer in groups
 * with more than one filter. It then combines each such group whenever the shared
 * ms_CombineMeshesTime counter is within the per-frame budget, and finally re-enables only each
 * group's first renderer.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///  Combines the meshes of each group in the combine array into one mesh,
///  which is assigned to the first mesh filter of that group.
/// 
///  You must specify in the combine array the meshes you want to 
///  combine and which sub mesh of each to use.
/// </summary>
public class Combiner : MonoBehaviour
{
	[System.Serializable]
	public class CombineGroup
	{
		public MeshFilter[] meshes;
		public int[] subMeshIndices;
	}
	
	/// <summary>
	/// Seconds of combining work allowed per frame; CombineChildren reads the same value.
	/// </summary>
	public static float kMaximumCombinerTimePerFrame = 0.003f;
	public const bool kSpreadCombining = true;
	
	static Combiner currentCombiner;
	public static float ms_CombineMeshesTime;
	/// <summary>
	/// Combiners between start and end of combining; OnDisable also decrements it when disabled
	/// while bCombining is set.
	/// </summary>
	public static int iCombineCount = 0;
	bool bCombining;
	
	public CombineGroup[] combine;
	
	IEnumerator Start() 
	{
            if (MapOverlay.EditorMode) yield break;
            if (combine == null) yield break;
            // Wait for dong overlay resolution before combining.
            {
                string dong = MapOverlay.FindDongPrefix(transform);
                int guard = 0;
                while (dong != null && !MapOverlay.IsOverlayResolved(dong) && guard < 1200)
                {
                    guard++;
                    yield return 0;
                }
            }

			for (int i = 0; i < combine.Length; i++) 
			{
				// Groups of a single filter are left untouched in every pass.
				if (combine[i].meshes.Length > 1) 
				{
					for (int j = 0; j < combine[i].meshes.Length; j++) 
					{
						combine[i].meshes[j].renderer.enabled = false;
					}
				}
			}


		currentCombiner = this;
		bCombining = true;
		iCombineCount++;
		yield return 0;
		
		for (int i = 0; i < combine.Length; i++) 
		{
			if (combine[i].meshes.Length > 1)
			{		
				while(ms_CombineMeshesTime > kMaximumCombinerTimePerFrame)
					yield return 0;
				
				// Every member is mapped into the first filter's local space, because the result
				// replaces that filter's mesh.
				Matrix4x4 myTransform = combine[i].meshes[0].transform.worldToLocalMatrix;
				float elapsedTime = Time.realtimeSinceStartup;
				CombineInstance[] combineInstances = new CombineInstance[combine[i].meshes.Length];
				
				for (int j = 0; j < combine[i].meshes.Length; j++) 
				{
					combineInstances[j].mesh = combine[i].meshes[j].sharedMesh;
					// subMeshIndices is read in parallel with meshes and needs at least as many
					// entries.
					combineInstances[j].subMeshIndex = combine[i].subMeshIndices[j];
					combineInstances[j].transform = myTransform * combine[i].meshes[j].transform.localToWorldMatrix;
				}
				
				Mesh newMesh = new Mesh();
				newMesh.CombineMeshes(combineInstances);
				
				combine[i].meshes[0].sharedMesh = newMesh;
				
				elapsedTime = Time.realtimeSinceStartup - elapsedTime;
			
				ms_CombineMeshesTime += elapsedTime;
			}
		}
		
		while(ms_CombineMeshesTime > kMaximumCombinerTimePerFrame)
			yield return 0;
		
		float elapsedTime2 = Time.realtimeSinceStartup;
		
		for (int i = 0; i < combine.Length; i++) 
		{	
			if (combine[i].meshes.Length > 1)
			{
				combine[i].meshes[0].renderer.enabled = true;
			}
		}
		
		elapsedTime2 = Time.realtimeSinceStartup - elapsedTime2;
		ms_CombineMeshesTime += elapsedTime2;
		
		bCombining = false;
		iCombineCount--;
		
		currentCombiner = null;
	}
	
	void OnDisable() 
	{
		if (bCombining)
			iCombineCount--;
	}
}
