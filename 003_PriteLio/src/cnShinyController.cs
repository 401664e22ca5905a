/*
 * Runs on each shiny object. SetupShiny loads the model named in the mesh table, plus an optional
 * sub texture and an optional main texture, where a name of "null" means none. It then
 * instantiates the model as a child, gives textures to renderers by material name, and calls
 * SetModel, which copies this object's tag to the model and plays AppearEffect if one is attached.
 */
using System.Collections;
using UnityEngine;

public class cnShinyController : MonoBehaviour
{
	public ShinyElement pTableData;

	public MeshNameElement pMeshName;

	public int iD;

	private Transform pModel;

	public void SetModel(Transform tr)
	{
		pModel = tr;
		// The model takes its container's tag, so tag checks treat both the same way.
		pModel.tag = base.gameObject.tag;
		AppearEffect appearEffect = base.GetComponent(typeof(AppearEffect)) as AppearEffect;
		if ((bool)appearEffect)
		{
			appearEffect.Appear();
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public IEnumerator SetupShiny(MeshNameElement meshtable)
	{
		if (meshtable == null)
		{
			Logger.LogError("Failed to load asset Mob/ because mesh table doesn't exist");
		}
		else
		{
			AssetLoader.ResultHolder temp_model = new AssetLoader.ResultHolder();
			// Loads run one after another (model, then sub texture, then main texture), and each
			// yield waits for the previous load to finish.
			yield return AssetLoader.RequestLoad("Mob/" + meshtable.m_pstrMMeshModelString + ".kfm", typeof(Transform), temp_model);
			AssetLoader.ResultHolder temp_stex = new AssetLoader.ResultHolder();
			// The literal string "null" in the table means this texture is absent.
			if (!meshtable.m_pstrMTextureString2.Equals("null"))
			{
				yield return AssetLoader.RequestLoad("texture/" + meshtable.m_pstrMTextureString2 + ".dds", typeof(Texture), temp_stex);
			}
			AssetLoader.ResultHolder temp_mtex = new AssetLoader.ResultHolder();
			if (!meshtable.m_pstrMTextureString.Equals("null"))
			{
				yield return AssetLoader.RequestLoad("texture/" + meshtable.m_pstrMTextureString + ".dds", typeof(Texture), temp_mtex);
			}
			Transform transform = temp_model.result as Transform;
			if (transform == null)
			{
				Logger.LogError("Failed to load asset Mob/" + meshtable.m_pstrMMeshModelString + ".kfm");
			}
			else if (this == null)
			{
				Logger.Log("container npc became null during load operation" + meshtable.m_pstrMMeshModelString + ".kfm");
			}
			else
			{
				// Placed at the container's position and rotation, and parented so it moves with
				// the container.
				Transform transform2 = (Transform)UnityEngine.Object.Instantiate(transform, base.transform.position, base.transform.rotation);
				transform2.parent = base.transform;
				Component[] componentsInChildren = transform2.GetComponentsInChildren(typeof(Renderer));
				Component[] array = componentsInChildren;
				for (int i = 0; i < array.Length; i++)
				{
					Renderer renderer = (Renderer)array[i];
					// Materials whose names contain "sub" get the second texture, and those
					// containing "main" get the first. If a name contains both, the main texture
					// is applied last and wins.
					if ((bool)renderer && renderer.material.name.Contains("sub") && !meshtable.m_pstrMTextureString2.Equals("null") && ((bool)renderer && !(temp_stex.result == null)))
					{
						renderer.material.SetTexture("_MainTex", temp_stex.result as Texture);
						// The spec map is set only if the material's shader has that property.
						if (renderer.material.HasProperty("_SpecMap"))
						{
							renderer.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
						}
					}
					if ((bool)renderer && renderer.material.name.Contains("main") && !meshtable.m_pstrMTextureString.Equals("null") && ((bool)renderer && !(temp_mtex.result == null)))
					{
						renderer.material.SetTexture("_MainTex", temp_mtex.result as Texture);
						if (renderer.material.HasProperty("_SpecMap"))
						{
							renderer.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
						}
					}
				}
				SetModel(transform2);
			}
		}
	}
}
