/*
 * A Unity asset that stores a list of asset name strings.
 */
using UnityEngine;

public class DongAssets : ScriptableObject {

	public string[] assetNames;
}
