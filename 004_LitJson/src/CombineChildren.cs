/*
 * Merges the meshes of every enabled child renderer into combined meshes grouped by material,
 * spreading the work over frames. Start first polls the MapOverlay checks. It then maps each
 * MeshFilter's mesh into this object's local space, files it under each of its materials and
 * disables its renderer. Finally it builds one mesh per material, on this object if there is one
 * material and on new children otherwise, charging time to Combiner.ms_CombineMeshesTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



	// This script goes through all its child renderers and combines them.
	// The result is a Mesh Filter & Mesh Renderer attached to the game object,
	// and the child renderers are disabled.
	// If multiple Materials are present, multiple Mesh Filters & Mesh Renderers
	// are created on child objects, one per material.


[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
      	public MeshFilter[] filters;
      
		IEnumerator Start () {
            		if (MapOverlay.EditorMode) yield break;
				// Wait for dong overlay resolution before combining.
				{
					string dong = MapOverlay.FindDongPrefix(transform);
					int guard = 0;
					// Polls once per frame while FindDongPrefix returned a prefix and
					// IsOverlayResolved reports false, giving up after 1200 frames so combining
					// cannot stall forever.
					while (dong != null && !MapOverlay.IsOverlayResolved(dong) && guard < 1200) {
						guard++;
						yield return 0;
					}
				}
				
				// GetComponentsInChildren also returns this object's own MeshFilter, if it has
				// one.
				Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
				Matrix4x4 myLocal2World = transform.worldToLocalMatrix;

				Hashtable materialToMesh = new Hashtable();

				float startTime = Time.realtimeSinceStartup;
					
				for (int i=0;i<filters.Length;i++)
				{
					// When this frame's share passes kMaximumCombinerTimePerFrame (0.003 s), the
					// time is charged to the shared counter and work resumes next frame with a
					// fresh start time.
					if (Time.realtimeSinceStartup - startTime > Combiner.kMaximumCombinerTimePerFrame)
					{
						Combiner.ms_CombineMeshesTime += Time.realtimeSinceStartup - startTime;
						yield return 0;
						startTime = Time.realtimeSinceStartup;
					}
				
					MeshFilter filter = (MeshFilter)filters[i];
					Renderer curRenderer = filters[i].renderer;
					CombineInstance instance = new CombineInstance();
					instance.mesh = filter.sharedMesh;
					
					if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
						// Child local to world, then world to this object's local space, so the
						// result lines up under this transform.
						instance.transform = myLocal2World * filter.transform.localToWorldMatrix;
						
						Material[] materials = curRenderer.sharedMaterials;
						for (int m=0;m<materials.Length;m++) {
							// Clamps to the last submesh, so with 2 submeshes and 3 materials,
							// material 2 reuses submesh 1.
							instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
							
							// CombineInstance is a struct, so each Add boxes a copy holding the
							// submesh index set above.
							ArrayList objects = (ArrayList)materialToMesh[materials[m]];
							if (objects != null) {
								objects.Add(instance);
							}
							else {
								objects = new ArrayList ();
								objects.Add(instance);
								materialToMesh.Add(materials[m], objects);
							}
						}
				
						curRenderer.enabled = false;
					}
				}
				
				Combiner.ms_CombineMeshesTime += Time.realtimeSinceStartup - startTime;
				
				yield return 0;
				
				foreach (DictionaryEntry de in materialToMesh)
				{
					while (Combiner.ms_CombineMeshesTime > Combiner.kMaximumCombinerTimePerFrame)
						yield return 0;
					
					float elapsedTime = Time.realtimeSinceStartup;
					CombineInstance[] instances = (CombineInstance[])((ArrayList)de.Value).ToArray(typeof(CombineInstance));
					
					if (materialToMesh.Count == 1) {
						// We have only one material, so we'll put the filter and the renderer on the combiner object
						if (this.GetComponent(typeof(MeshFilter)) as MeshFilter == null)
							gameObject.AddComponent(typeof(MeshFilter));
						
						if (!GetComponent(typeof(MeshRenderer)))
							gameObject.AddComponent(typeof(MeshRenderer));

						MeshFilter filterToSet = (MeshFilter)this.GetComponent(typeof(MeshFilter));
						Mesh newMesh = new Mesh();
						newMesh.CombineMeshes(instances);
						filterToSet.sharedMesh = newMesh;

						renderer.material = (Material)de.Key;
						this.renderer.enabled = true;
					}
					else {
						GameObject subCombiner = new GameObject("Combined mesh");
						subCombiner.transform.parent = transform;
						subCombiner.layer = gameObject.layer;
	
						// An identity local transform keeps the child aligned, since the vertices
						// are already in this object's local space.
						subCombiner.transform.localScale = UnityEngine.Vector3.one;
						subCombiner.transform.localRotation = UnityEngine.Quaternion.identity;
						subCombiner.transform.localPosition = UnityEngine.Vector3.zero;

						subCombiner.AddComponent(typeof(MeshFilter));
						subCombiner.AddComponent("MeshRenderer");
						subCombiner.renderer.material = (Material)de.Key;
						
						MeshFilter filterToSet = (MeshFilter)subCombiner.GetComponent(typeof(MeshFilter));
						Mesh newMesh = new Mesh();
						newMesh.CombineMeshes(instances);
						filterToSet.sharedMesh = newMesh;
					}
					
					elapsedTime = Time.realtimeSinceStartup - elapsedTime;
					Combiner.ms_CombineMeshesTime += elapsedTime;
				}
			}
		}
