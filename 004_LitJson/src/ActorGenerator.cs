/*
 * Builds a clothed character from data tables. A base model is picked by sex, then five slots get
 * one mesh and two textures each, looked up by index in the loaded tables and handed to an
 * ActorSkinCombiner, whose Generate call combines them. Awake must run before Generate, because
 * the tables are loaded there.
 */
using UnityEngine;

public class ActorGenerator : MonoBehaviour
{
	
	public enum Sex {Male,Female};
	public XdtTableScript 	tables;
	public Sex				sex;
	/// <summary>
	/// Indices into the matching item tables, read each time Generate runs.
	/// </summary>
	public int	face	= 2;
	public int	head	= 2;
	public int	shirt	= 2;
	public int	pants	= 2;
	public int	shoes	= 2;
	
	/// <summary>
	/// Only read when Generate creates a new actor; zero or less adds no shadow child.
	/// </summary>
	public float	shadowSize	= 1.0f;
	public float	shape		= 0.5f;
	public float 	height		= 0.5f;
	
	void Awake()
	{
		tables = (XdtTableScript)AssetLoader.Load ("xdtdatas.asset",typeof(XdtTableScript));
	}
	
	/// <summary>
	/// Fills slot index of the combiner's three arrays from one table entry, using the male or
	/// female strings by sex, then advances index so that consecutive calls fill consecutive slots.
	/// A missing mesh falls back to the name plus _type01 and a missing primary texture to the name
	/// plus _a; the secondary texture has no fallback and may stay null.
	/// </summary>
	void AddClothingItem(ActorSkinCombiner actorSkin, MeshNameElement cloth, ref int index)
	{
		
		switch (sex)
		{
		case Sex.Male:
				actorSkin.clothes[index] = (GameObject)AssetLoader.Load("wear/" + cloth.m_pstrMMeshModelString + ".nif",typeof(GameObject));
				if (actorSkin.clothes[index] == null)
				{
					actorSkin.clothes[index] = (GameObject)AssetLoader.Load("wear/" + cloth.m_pstrMMeshModelString + "_type01.nif",typeof(GameObject));
				}
			
				actorSkin.primaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrMTextureString + ".dds",typeof(Texture));
				if (actorSkin.primaryTextures[index] == null)
				{
					actorSkin.primaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrMTextureString + "_a.dds",typeof(Texture));
				}
				actorSkin.secondaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrMTextureString2 + ".dds",typeof(Texture));
				break;
		case Sex.Female:
				actorSkin.clothes[index] = (GameObject)AssetLoader.Load("wear/" + cloth.m_pstrFMeshModelString + ".nif",typeof(GameObject));
				if (actorSkin.clothes[index] == null)
				{
					actorSkin.clothes[index] = (GameObject)AssetLoader.Load("wear/" + cloth.m_pstrFMeshModelString + "_type01.nif",typeof(GameObject));
				}
				
				actorSkin.primaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrFTextureString + ".dds",typeof(Texture));
				if (actorSkin.primaryTextures[index] == null)
				{
					actorSkin.primaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrFTextureString + "_a.dds",typeof(Texture));
				}
				
				actorSkin.secondaryTextures[index]	= (Texture)AssetLoader.Load("Texture/" + cloth.m_pstrFTextureString2 + ".dds",typeof(Texture));
				break;
		}
		++index;
	}
	
	/// <summary>
	/// With null it creates a fresh base model and shadow. With an existing actor it keeps that
	/// model and only replaces height, shape and every clothing slot.
	/// </summary>
	public GameObject Generate(GameObject actor)
	{
		
		if (!actor)
		{
			switch (sex)
			{
			case Sex.Male:
				actor = (GameObject)Instantiate(AssetLoader.Load("Actor/m.kfm",typeof(GameObject)));
				break;
			case Sex.Female:
				actor = (GameObject)Instantiate(AssetLoader.Load("Actor/w.kfm",typeof(GameObject)));
				break;
			}
			if (shadowSize > 0.0f)
			{
				ActorShadowCaster sc = (ActorShadowCaster)(new GameObject("shadow") { transform = { parent = actor.transform } } ).AddComponent(typeof(ActorShadowCaster));
				sc.scale = shadowSize;
			}
		}
		
		// Reached when the base model asset failed to load.
		if (!actor)
		{
			return null;
		}
		
		ActorSkinCombiner	actorSkin = (ActorSkinCombiner)actor.GetComponent(typeof(ActorSkinCombiner));
			
		actorSkin.height = height;
		actorSkin.shape = shape;
		
		// New arrays on every call, so nothing from an earlier outfit survives.
		actorSkin.clothes			= new GameObject[5];
		actorSkin.primaryTextures	= new Texture[5];
		actorSkin.secondaryTextures	= new Texture[5];
		
		int index = 0;
		
		// Call order fixes the slots: face 0, head 1, shirt 2, pants 3, shoes 4.
		AddClothingItem(actorSkin,tables.m_pFaceItemTable.m_pItemMeshData[face],ref index);
		AddClothingItem(actorSkin,tables.m_pHeadItemTable.m_pItemMeshData[head],ref index);
		AddClothingItem(actorSkin,tables.m_pShirtsItemTable.m_pItemMeshData[shirt],ref index);
		AddClothingItem(actorSkin,tables.m_pPantsItemTable.m_pItemMeshData[pants],ref index);
		AddClothingItem(actorSkin,tables.m_pShoesItemTable.m_pItemMeshData[shoes],ref index);

		actorSkin.Generate();
		return actor;
	}
}
