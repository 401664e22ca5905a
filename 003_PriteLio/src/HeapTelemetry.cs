using UnityEngine;
using System;

/// <summary>
/// Periodic memory telemetry. Once a minute it logs one line with:
///   * managed heap (GC.GetTotalMemory) and its growth rate since last sample;
///   * retained Texture2D / Mesh / Material / GameObject / Object counts.
/// </summary>
public class HeapTelemetry : CnBehaviour
{
	private const float SampleInterval = 60f;
	private const float FirstSampleDelay = 10f;

	private long lastHeapBytes;
	private float lastSampleTime;
	private bool hasBaseline;
	private float nextSampleTime = FirstSampleDelay;

	public override void Update()
	{
		float now = Time.realtimeSinceStartup;
		// Time.realtimeSinceStartup keeps ticking while timeScale is zero, so sampling continues
		// while paused.
		if (now < nextSampleTime)
			return;
		// Reschedule first so an early-out below can't busy-loop this frame.
		nextSampleTime = now + SampleInterval;

		long heap = GC.GetTotalMemory(false);
		int retainedTextures = UnityEngine.Object.FindObjectsOfTypeAll(typeof(Texture2D)).Length;
		int retainedMeshes = UnityEngine.Object.FindObjectsOfTypeAll(typeof(Mesh)).Length;
		int retainedMaterials = UnityEngine.Object.FindObjectsOfTypeAll(typeof(Material)).Length;
		int retainedGameObjects = UnityEngine.Object.FindObjectsOfTypeAll(typeof(GameObject)).Length;
		int retainedObjects = UnityEngine.Object.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length;

		string growth = "n/a";
		if (hasBaseline) {
			// The first sample only sets the baseline and prints "n/a"; later growth is scaled to
			// per minute, e.g. 3 MB over 90 s gives +2.00MB/min.
			float elapsedMinutes = (now - lastSampleTime) / SampleInterval;
			if (elapsedMinutes > 0.01f) {
				float mbPerMin = (heap - lastHeapBytes) / (1024f * 1024f) / elapsedMinutes;
				growth = mbPerMin.ToString("+0.00;-0.00") + "MB/min";
			}
		}

		// Logged through LogError so the line shows up even where lower log levels are filtered.
		Logger.LogError("[HeapTelemetry] up=" + Mathf.RoundToInt(now) + "s"
			+ " heap=" + (heap / (1024f * 1024f)).ToString("0.0") + "MB (" + growth + ")"
			+ " tex2d=" + retainedTextures
			+ " mesh=" + retainedMeshes
			+ " mat=" + retainedMaterials
			+ " go=" + retainedGameObjects
			+ " obj=" + retainedObjects);

		lastHeapBytes = heap;
		lastSampleTime = now;
		hasBaseline = true;
	}
}
