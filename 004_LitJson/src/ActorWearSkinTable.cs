/*
 * Exposes a public, serialized array of skinned mesh renderers.
 */
using UnityEngine;

public class ActorWearSkinTable : MonoBehaviour
{
	public SkinnedMeshRenderer[] skins;
}
