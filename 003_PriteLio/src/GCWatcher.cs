/*
 * Forces garbage collection in two cases, checked on a 3-second timer: when the managed heap
 * passes 400 MB (at most once per 30 seconds), or when the player has been idle. Idle time counts
 * from the later of the last avatar move and the last mouse move. Each idle cleanup doubles the
 * wait before the next one, up to 300 seconds, and any movement resets the wait to 60.
 */
using UnityEngine;
using System;

public class GCWatcher : CnBehaviour
{
    private long baselineHeap;
    private float checkInterval = 3f;
    private float _nextCheckTime;
    private bool initialized;

    private Vector3 lastPlayerPos;
    private float lastMoveTime;
    private float lastMouseMoveTime;
    private float nextAfkInterval = BaseInactivity;
    /// <summary>
    /// While set, idle cleanup cannot fire again; movement clears it, and so does a coroutine 5
    /// seconds after each trigger.
    /// </summary>
    private bool cleanupInProgress;

    private const float BaseInactivity = 60f;
    private const float MaxInactivity = 300f;
    private const float MouseMoveThreshold = 0.02f;

    private const long ForceCollectHeapBytes = 419430400L; // 400 MB
    private const float ForceCollectCooldown = 30f;
    private float _nextForcedCollectTime;
    private Vector3 lastMousePos;

    public override void Update()
    {
        // Throttles all the work below to one pass per checkInterval seconds, however often Update
        // runs.
        if (Time.time < _nextCheckTime)
            return;
        _nextCheckTime = Time.time + checkInterval;

        long currentHeap = GC.GetTotalMemory(false);

        if (currentHeap > ForceCollectHeapBytes && Time.time >= _nextForcedCollectTime)
        {
            _nextForcedCollectTime = Time.time + ForceCollectCooldown;
            Logger.LogWarning("[GCWatcher] Managed heap " + (currentHeap / (1024f * 1024f)).ToString("F0") + " MB over ceiling, forcing collect...");
            ForceManagedCollect();
        }

        // The first pass only records the starting heap, position and mouse state and returns, so
        // idle detection starts on the next pass, about 3 seconds later.
        if (!initialized)
        {
            baselineHeap = currentHeap;
            initialized = true;
            TrackPlayerPosition();
            lastMousePos = Input.mousePosition;
            lastMouseMoveTime = Time.time;
            return;
        }

        // 마우스 움직임 감지
        Vector3 currentMousePos = Input.mousePosition;
        // Compares squared distance, so the mouse must move more than about 0.14 pixels (the
        // square root of 0.02). This branch does not return, so the player checks below still run.
        if ((currentMousePos - lastMousePos).sqrMagnitude > MouseMoveThreshold)
        {
            lastMousePos = currentMousePos;
            lastMouseMoveTime = Time.time;
            nextAfkInterval = BaseInactivity;
            cleanupInProgress = false;
        }

        // 플레이어 정지 감지
        Transform playerTransform = UserContainer.GetPlayer();
        // With no player, nothing below runs, so idle cleanup cannot fire; only the heap ceiling
        // check above still works.
        if (playerTransform == null)
            return;

        Vector3 currentPos = playerTransform.position;
        // Moving more than 0.05 units resets the idle state and ends the pass.
        if (Vector3.Distance(currentPos, lastPlayerPos) > 0.05f)
        {
            lastPlayerPos = currentPos;
            lastMoveTime = Time.time;
            nextAfkInterval = BaseInactivity;
            cleanupInProgress = false;
            return;
        }

        // If no player existed at initialization, lastMoveTime stays 0, and Max picks the mouse
        // time set then.
        float idleTime = Time.time - Mathf.Max(lastMoveTime, lastMouseMoveTime);
        if (!cleanupInProgress && idleTime > nextAfkInterval)
        {
            cleanupInProgress = true;
            Logger.LogWarning("[GCWatcher] Idle for " + nextAfkInterval.ToString("F0") + "s (no movement or mouse), triggering cleanup...");
            TriggerCleanup();
            // Backoff after each cleanup: 60 → 120 → 240 → 300, then it stays at 300 until
            // movement resets it.
            nextAfkInterval = Mathf.Min(nextAfkInterval * 2f, MaxInactivity);
            // The flag clears after 5 seconds, but the next cleanup still waits for idleTime to
            // pass the doubled interval.
            Cached.MonoBehaviour.StartCoroutine(ResetCleanupFlagAfterDelay(5f));
        }
    }

    private System.Collections.IEnumerator ResetCleanupFlagAfterDelay(float delay)
    {
        yield return new UnityEngine.WaitForSeconds(delay);
        cleanupInProgress = false;
    }

    /// <summary>
    /// Exceptions are logged and not rethrown, so a failed collect does not stop Update.
    /// </summary>
    private void ForceManagedCollect()
    {
        try
        {
            System.GC.Collect();
            if (DongLoader.ms_Singleton != null)
                DongLoader.ms_Singleton.StartCoroutine(DongLoader.ms_Singleton.PerformGarbageCollect());
        }
        catch (System.Exception e)
        {
            Logger.LogWarning("[GCWatcher] ForceManagedCollect failed: " + e.Message);
        }
    }

    private void TriggerCleanup()
    {
        ForceManagedCollect();
    }

    private void TrackPlayerPosition()
    {
        Transform playerTransform = UserContainer.GetPlayer();
        if (playerTransform != null)
        {
            lastPlayerPos = playerTransform.position;
            lastMoveTime = Time.time;
            nextAfkInterval = BaseInactivity;
            cleanupInProgress = false;
        }
    }
}
