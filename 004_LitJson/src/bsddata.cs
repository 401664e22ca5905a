/*
 * An asset that holds one skin colour value and one hair colour value.
 */
using UnityEngine;

[System.Serializable]
public class bsddata : ScriptableObject
{
    public SkinColor cSkinColor;
    public HairColor cHairColor;
}
