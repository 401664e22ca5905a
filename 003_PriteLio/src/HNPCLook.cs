/*
 * Builds an NPC's visible model from one table row as a coroutine that callers run with
 * StartCoroutine. Parity of iType picks a female or male base actor and skin texture, and the base
 * is instantiated. Each wear mesh and its texture is then loaded one after another, with every
 * AssetLoader request yielding until its ResultHolder is filled, and the results go into the
 * base's ActorSkinCombiner slots. Skin and hair colour come from a UserContainer that is found
 * once and cached in a static field shared by all calls. Last, the model is parented under
 * parentTransform, the parent gets "SetModel", the combiner generates, the shadow caster is told,
 * and the parent gets "MakeGameIcon".
 */
using System;
using System.Collections;
using UnityEngine;

public class HNPCLook : MonoBehaviour
{
	/// <summary>
	/// Found lazily with FindObjectOfType on the first call that reaches the colour step, then
	/// reused for every later NPC.
	/// </summary>
	private static UserContainer ucon;

	public static IEnumerator WearItems(HNpcTableElement hnpc, Transform parentTransform)
	{
		string text = "";
		string source;
		// Even iType selects the female base and skin, odd the male; for example iType 3 gives 3 %
		// 2 = 1, so m.kfm and m_skin.dds are used.
		if (hnpc.iType % 2 == 0)
		{
			source = "Actor/w.kfm";
			text = "f_skin.dds";
		}
		else
		{
			source = "Actor/m.kfm";
			text = "m_skin.dds";
		}
		AssetLoader.ResultHolder resultHolder = new AssetLoader.ResultHolder();
		// Execution resumes only after the loader has filled resultHolder, so its result is read
		// after this line and never before.
		yield return AssetLoader.RequestLoad(source, typeof(Transform), resultHolder);
		Transform transform = (Transform)UnityEngine.Object.Instantiate(resultHolder.result as Transform, parentTransform.position, parentTransform.rotation);
		ActorSkinCombiner actorSkinCombiner = (ActorSkinCombiner)transform.GetComponent(typeof(ActorSkinCombiner));
		// Uses the same parity test as above so the combiner's gender flag matches the base that
		// was loaded.
		if (hnpc.iType % 2 == 0)
		{
			actorSkinCombiner.female = true;
		}
		else
		{
			actorSkinCombiner.female = false;
		}
		actorSkinCombiner.mMainTexture = UserContainer.GetMainSpec();
		actorSkinCombiner.mSubTexture = UserContainer.GetSubSpec();
		// Slots used here are 0 hair, 1 face, 2 shirt, 3 pants and 4 shoes; index 5 is never
		// filled by this method and stays null.
		actorSkinCombiner.clothes = new GameObject[6];
		actorSkinCombiner.primaryTextures = new Texture[6];
		actorSkinCombiner.secondaryTextures = new Texture[6];
		AssetLoader.ResultHolder resultHolder3 = new AssetLoader.ResultHolder();
		// The skin texture is loaded once and reused below as the secondary texture for shirt,
		// pants and shoes.
		yield return AssetLoader.RequestLoad("texture/" + text, typeof(Texture), resultHolder3);
		// A slot is skipped when its mesh name is empty or the literal "null", and its array
		// entries then stay null.
		if (hnpc.strHairMesh.Length > 0 && !hnpc.strHairMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder4 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strHairMesh, typeof(GameObject), resultHolder4);
			AssetLoader.ResultHolder resultHolder5 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strHairTexture, typeof(Texture), resultHolder5);
			// Both loads finish before the slot is assigned; the as casts store null if a load
			// returned something else.
			actorSkinCombiner.clothes[0] = (resultHolder4.result as GameObject);
			actorSkinCombiner.primaryTextures[0] = (resultHolder5.result as Texture);
		}
		if (hnpc.strFaceMesh.Length > 0 && !hnpc.strFaceMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder6 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strFaceMesh, typeof(GameObject), resultHolder6);
			AssetLoader.ResultHolder resultHolder7 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strFaceTexture, typeof(Texture), resultHolder7);
			actorSkinCombiner.clothes[1] = (resultHolder6.result as GameObject);
			actorSkinCombiner.primaryTextures[1] = (resultHolder7.result as Texture);
		}
		if (hnpc.strShirtMesh.Length > 0 && !hnpc.strShirtMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder8 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strShirtMesh, typeof(GameObject), resultHolder8);
			AssetLoader.ResultHolder resultHolder9 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strShirtTexture, typeof(Texture), resultHolder9);
			actorSkinCombiner.clothes[2] = (resultHolder8.result as GameObject);
			actorSkinCombiner.primaryTextures[2] = (resultHolder9.result as Texture);
			actorSkinCombiner.secondaryTextures[2] = (resultHolder3.result as Texture);
		}
		if (hnpc.strPantsMesh.Length > 0 && !hnpc.strPantsMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder10 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strPantsMesh, typeof(GameObject), resultHolder10);
			AssetLoader.ResultHolder resultHolder11 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strPantsTexture, typeof(Texture), resultHolder11);
			actorSkinCombiner.clothes[3] = (resultHolder10.result as GameObject);
			actorSkinCombiner.primaryTextures[3] = (resultHolder11.result as Texture);
			actorSkinCombiner.secondaryTextures[3] = (resultHolder3.result as Texture);
		}
		if (hnpc.strShoesMesh.Length > 0 && !hnpc.strShoesMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder12 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strShoesMesh, typeof(GameObject), resultHolder12);
			AssetLoader.ResultHolder resultHolder13 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strShoesTexture, typeof(Texture), resultHolder13);
			actorSkinCombiner.clothes[4] = (resultHolder12.result as GameObject);
			actorSkinCombiner.primaryTextures[4] = (resultHolder13.result as Texture);
			actorSkinCombiner.secondaryTextures[4] = (resultHolder3.result as Texture);
		}
		if (hnpc.strHatMesh.Length > 0 && !hnpc.strHatMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder14 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strHatMesh, typeof(GameObject), resultHolder14);
			AssetLoader.ResultHolder resultHolder15 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strHatTextureM, typeof(Texture), resultHolder15);
			// Hat, glasses and back go into indices 0, 1 and 4 of AttachObject, Mains and Subs,
			// which this method does not allocate, so the combiner must already hold those arrays.
			actorSkinCombiner.AttachObject[0] = (resultHolder14.result as GameObject);
			actorSkinCombiner.Mains[0] = (resultHolder15.result as Texture);
			if (!hnpc.strHatTextureS.Equals("null"))
			{
				actorSkinCombiner.Subs[0] = (resultHolder3.result as Texture);
			}
			else
			{
				actorSkinCombiner.Subs[0] = null;
			}
		}
		if (hnpc.strGlassMesh.Length > 0 && !hnpc.strGlassMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder16 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strGlassMesh, typeof(GameObject), resultHolder16);
			AssetLoader.ResultHolder resultHolder17 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strGlassTextureM, typeof(Texture), resultHolder17);
			actorSkinCombiner.AttachObject[1] = (resultHolder16.result as GameObject);
			actorSkinCombiner.Mains[1] = (resultHolder17.result as Texture);
			if (!hnpc.strHatTextureS.Equals("null"))
			{
				actorSkinCombiner.Subs[1] = (resultHolder3.result as Texture);
			}
			else
			{
				actorSkinCombiner.Subs[1] = null;
			}
		}
		if (hnpc.strBackMesh.Length > 0 && !hnpc.strBackMesh.Equals("null"))
		{
			AssetLoader.ResultHolder resultHolder18 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("wear/" + hnpc.strBackMesh, typeof(GameObject), resultHolder18);
			AssetLoader.ResultHolder resultHolder19 = new AssetLoader.ResultHolder();
			yield return AssetLoader.RequestLoad("texture/" + hnpc.strBackTextureM, typeof(Texture), resultHolder19);
			actorSkinCombiner.AttachObject[4] = (resultHolder18.result as GameObject);
			actorSkinCombiner.Mains[4] = (resultHolder19.result as Texture);
			if (!hnpc.strHatTextureS.Equals("null"))
			{
				actorSkinCombiner.Subs[4] = (resultHolder3.result as Texture);
			}
			else
			{
				actorSkinCombiner.Subs[4] = null;
			}
		}
		if (ucon == null)
		{
			ucon = (UnityEngine.Object.FindObjectOfType(typeof(UserContainer)) as UserContainer);
		}
		// A negative index keeps the combiner's existing colour; otherwise the index selects an
		// entry from the palette held by the cached container.
		if (hnpc.iSkinColor >= 0)
		{
			actorSkinCombiner.skinColor = ucon.bsdManager.cSkinColor.skinColor[hnpc.iSkinColor];
		}
		if (hnpc.iHairColor >= 0)
		{
			actorSkinCombiner.hairColor = ucon.bsdManager.cHairColor.hairColor[hnpc.iHairColor];
		}
		// Height falls by a quarter per step, so iHeight 0 gives 1 and iHeight 2 gives 0.5; shape
		// is iShape halved, so iShape 1 gives 0.5.
		actorSkinCombiner.height = 1f - (float)hnpc.iHeight / 4f;
		actorSkinCombiner.shape = (float)hnpc.iShape / 2f;
		// The parent can be destroyed during the loads above; the Unity null test catches that, so
		// the new instance is destroyed and the coroutine ends.
		if (parentTransform == null)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
			yield break;
		}
		// The pose is set again because the parent may have moved while assets were loading.
		transform.position = parentTransform.position;
		transform.rotation = parentTransform.rotation;
		transform.parent = parentTransform;
		// The parent receives the model before Generate runs.
		parentTransform.SendMessage("SetModel", transform);
		actorSkinCombiner.Generate();
		// The shadow caster is told the model is ready only after Generate has built it.
		ActorShadowCaster actorShadowCaster = parentTransform.Find("shadow").GetComponent(typeof(ActorShadowCaster)) as ActorShadowCaster;
		if ((bool)actorShadowCaster)
		{
			actorShadowCaster.RegisterModelReady();
		}
		// Sent last, once the model is generated and parented.
		parentTransform.SendMessage("MakeGameIcon");
	}
}
