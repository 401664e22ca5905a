/*
 * Caches the renderers of an NPC model so its visibility can be switched in one pass. One renderer
 * matched by a specific shader, object name and material-name prefix is kept hidden. SetModel must
 * run before SetVisible has any effect. SetModel also lowers skinning cost on all skinned meshes.
 */
using System;
using UnityEngine;

public class VisibleNpc : MonoBehaviour
{
	public void SetModel(Transform tr)
	{
		this.Model = tr;
		// GetComponentsInChildren includes the model itself and, by default, skips inactive
		// children, so those are never cached.
		this.tArr = this.Model.GetComponentsInChildren(typeof(Transform));
		Component[] componentsInChildren = this.Model.GetComponentsInChildren(typeof(Renderer));
		this.rArr = new Renderer[componentsInChildren.Length];
		this.rSkip = new bool[componentsInChildren.Length];
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Renderer renderer = componentsInChildren[i] as Renderer;
			this.rArr[i] = renderer;
			if (!(renderer == null))
			{
				Material sharedMaterial = renderer.sharedMaterial;
				this.rSkip[i] = (sharedMaterial != null && sharedMaterial.shader != null && sharedMaterial.shader.name == "normal_blendSrcalphaInvsrcalpha" && renderer.name == "Bip01 " && sharedMaterial.name.StartsWith("objectnpc1-01 - default-link_a.dds"));
			}
		}
		// One bone per vertex and no skinned normals reduce skinning work for every skinned mesh
		// under the model.
		foreach (Component component in this.Model.GetComponentsInChildren(typeof(SkinnedMeshRenderer)))
		{
			SkinnedMeshRenderer skinnedMeshRenderer = component as SkinnedMeshRenderer;
			if (skinnedMeshRenderer != null)
			{
				skinnedMeshRenderer.quality = SkinQuality.Bone1;
				skinnedMeshRenderer.skinNormals = false;
			}
		}
	}

	/// <summary>
	/// Walks the hierarchy directly instead of the cache and logs each renderer. Reading .material
	/// gives each renderer its own material instance.
	/// </summary>
	private void RecursiveVisible(Transform tr, bool flag)
	{
		if (tr.renderer != null && tr.renderer.name != "Bip01 ")
		{
			tr.renderer.enabled = flag;
			Logger.Log(string.Concat(new string[]
			{
				" NAME: ",
				tr.renderer.name,
				" TAG: ",
				tr.renderer.tag,
				" | LAYER: ",
				LayerMask.LayerToName(tr.renderer.gameObject.layer),
				" | SHADER: ",
				tr.renderer.material.shader.name
			}));
		}
		for (int i = 0; i < tr.GetChildCount(); i++)
		{
			this.RecursiveVisible(tr.GetChild(i), flag);
		}
	}

	/// <summary>
	/// Does nothing before SetModel. Flagged renderers are forced off whatever the flag is, and
	/// others are written only when their state differs.
	/// </summary>
	public void SetVisible(bool flag)
	{
		if (this.Model != null && this.rArr != null)
		{
			for (int i = 0; i < this.rArr.Length; i++)
			{
				Renderer renderer = this.rArr[i];
				if (!(renderer == null))
				{
					if (this.rSkip[i])
					{
						if (renderer.enabled)
						{
							renderer.enabled = false;
						}
					}
					else if (renderer.enabled != flag)
					{
						renderer.enabled = flag;
					}
				}
			}
		}
	}

	public Component[] tArr;

	private Renderer[] rArr;

	private bool[] rSkip;

	private Transform Model;
}
