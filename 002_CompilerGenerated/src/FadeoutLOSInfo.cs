/*
 * Pairs a renderer's original and alpha materials with a fade-out flag, true by default.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeoutLOSInfo
{
	public Renderer renderer;

	public Material[] originalMaterials;

	public Material[] alphaMaterials;

	public bool needFadeOut;

	public FadeoutLOSInfo()
	{
		this.needFadeOut = true;
	}
}
