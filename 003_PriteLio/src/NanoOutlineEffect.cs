/*
 * Pulses the second material of each child renderer that has one, tweening it from 0 to endValue
 * over duration seconds in a yo-yo loop for as long as the component is enabled. OnEnable starts
 * the tweens and OnDisable removes them. Each tween is keyed by its material's instance ID, and
 * the keys are kept in _tweenKeys so that StopEffect can remove exactly the tweens this component
 * started.
 */
using System.Collections.Generic;
using UnityEngine;

public class NanoOutlineEffect : CnBehaviour
{
	public float endValue = 0.012f;
	public float duration = 1f;
	private Renderer[] _renderers;
	private bool isRenderersSet;
	/// <summary>
	/// One key per started tween, the material instance ID as a string; StopEffect removes these
	/// and clears the list.
	/// </summary>
	private List<string> _tweenKeys = new List<string>();

	private void StartEffect()
	{
		if (GameObject == null)
		{
			Logger.LogError("GameObject is null in  NanoOutlineEffect StartEffect()");
			return;
		}

		// Removing the previous tweens first means enabling the component again does not add a
		// second tween for a key that is still running.
		StopEffect();
		GetAllRenderers();

		for (var i = 0; i < _renderers.Length; i++)
		{
			// Renderers with fewer than two materials are skipped; reading materials
			// gives per-renderer instances.
			var materials = _renderers[i].materials;
			var material = materials.Length > 1 ? materials[1] : null;

			if (material != null)
			{
				// Instance IDs differ per material instance, so each renderer's tween gets its own
				// key.
				var tweenKey = material.GetInstanceID().ToString();
				Cached.MonoBehaviour.StartCoroutine(Cached.CnTweenHandler.TweenMaterialRoutine(material, 0f, endValue, duration, TweenEase.Linear, CnTweenHandler.LoopType.Yoyo, tweenKey));
				_tweenKeys.Add(tweenKey);
			}
		}
	}

	private void StopEffect()
	{
		foreach (var key in _tweenKeys)
		{
			Cached.CnTweenHandler.RemoveTweeningObject(key);
		}
		_tweenKeys.Clear();
	}

	public override void OnEnable()
	{
		Logger.LogError("NanoOutlineEffect - OnEnable" + GameObject.name);
		StartEffect();
	}

	public override void OnDisable()
	{
		Logger.LogError("NanoOutlineEffect - OnDisable" + GameObject.name);
		StopEffect();
	}

	private void GetAllRenderers()
	{
		// Renderers are collected on the first call and reused afterwards, so children added later
		// are not picked up.
		if (isRenderersSet)
		{
			Logger.LogError("GetAllRenderers no need.");
			return;
		}

		var targets = GameObject.GetComponentsInChildren(typeof(Renderer));

		if (targets != null && targets.Length > 0)
		{
			_renderers = new Renderer[targets.Length];

			for (var i = 0; i < targets.Length; i++)
			{
				_renderers[i] = targets[i] as Renderer;
			}
		}

		isRenderersSet = true;
		Logger.LogWarning("GetAllRenderers SUCC NanoOutlineEff");
	}
}
