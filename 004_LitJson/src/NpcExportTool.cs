/*
 * Defines a serializable NPC row that names a mesh and textures for each body part and equipment
 * slot, followed by integer appearance values and an animation string. HNpcTableScript stores
 * these rows as a Unity asset.
 */
using System;
using UnityEngine;

[Serializable]
public class HNpcTableElement
{
	public int					iType;
	/// <summary>
	/// The trailing numbers count the 25 asset-name strings from 0 to 24 in declaration order, with
	/// the hair mesh as 0 and the left-hand weapon's S texture as 24.
	/// </summary>
	public string				strHairMesh;			// 0
	public string				strHairTexture;			// 1
	public string				strFaceMesh;			// 2
	public string				strFaceTexture;			// 3
	public string				strShirtMesh;			// 4
	public string				strShirtTexture;		// 5
	public string				strPantsMesh;			// 6
	public string				strPantsTexture;		// 7
	public string				strShoesMesh;			// 8
	public string				strShoesTexture;		// 9

	public string				strHatMesh;				// 10
	public string				strHatTextureM;			// 11
	public string				strHatTextureS;			// 12
	public string				strGlassMesh;			// 13
	public string				strGlassTextureM;		// 14
	public string				strGlassTextureS;		// 15
	public string				strBackMesh;			// 16
	public string				strBackTextureM;		// 17
	public string				strBackTextureS;		// 18
	public string				strRHandWpnMesh;		// 19
	public string				strRHandWpnTextureM;	// 20
	public string				strRHandWpnTextureS;	// 21
	public string				strLHandWpnMesh;		// 22
	public string				strLHandWpnTextureM;	// 23
	public string				strLHandWpnTextureS;	// 24

	public int					iHeight;
	public int					iShape;
	public int					iSkinColor;
	public int					iHairColor;
	public int					iGender;
	/// <summary>
	/// Starts as an empty string rather than null, even though the name suggests an int.
	/// </summary>
	public string				iStandAnims = "";
}

/// <summary>
/// A ScriptableObject, so its TableElement array is saved in an asset file rather than on a scene
/// object.
/// </summary>
[Serializable]
public class HNpcTableScript : ScriptableObject
{
    public HNpcTableElement[]	TableElement;
}
