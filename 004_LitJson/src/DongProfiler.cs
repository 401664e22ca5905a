using System.Collections.Generic;
using UnityEngine;

// Performance profiler: load stage stopwatch plus managed allocation accounting.
// Tick runs every frame, reports frames slower than the spike limit and, on each GC
// collection, the garbage churned since the previous one, broken down by context.
// Report lines are queued and read back through TryDequeue.
public static class DongProfiler
{
    public static bool Enabled = false;               // master switch

    const float kSpikeSeconds = 0.06f;                // log any frame slower than this
    const int kMaxQueued = 40;                        // queue cap

    // Declared activity; takes precedence in Context(). Null = no declared activity.
    public static string Activity = null;

    // Load and stage stopwatch.
    static string s_stage = null;
    /// <summary>
    /// Stage start and the previous tick both come from realtimeSinceStartup, so timescale and
    /// pause never shorten a measured stage or frame.
    /// </summary>
    static float s_stageStart = 0f;
    static float s_lastTick = 0f;
    static string s_label = null;
    static float s_loadStart = 0f;
    static float s_worstFrame = 0f;
    static string s_worstStage = null;

    // Allocation attribution. Growth not charged explicitly is charged to the context
    // active at the frame it was seen on.
    static readonly Dictionary<string, float> s_timeBy = new Dictionary<string, float>();
    /// <summary>
    /// Zero means no reading yet; the first Tick only records the heap and charges nothing.
    /// </summary>
    static long s_lastHeap = 0;                       // GetTotalMemory at the previous tick
    static long s_allocTotal = 0;                     // bytes churned since the last GC
    static long s_worstAlloc = 0;                     // biggest single charge in that window
    static string s_worstAllocCtx = null;
    static readonly Dictionary<string, long> s_allocBy = new Dictionary<string, long>();
    /// <summary>
    /// Keys already placed in the current GC report, so each of the six picks finds the next
    /// largest context rather than the same one again.
    /// </summary>
    static readonly Dictionary<string, bool> s_reported = new Dictionary<string, bool>();

    public static int GuiDispatches = 0;
    static int s_guiDispatchMax = 0;
    /// <summary>
    /// Bytes charged explicitly since the last Tick; Tick subtracts them from heap growth so they
    /// are not counted twice.
    /// </summary>
    static long s_chargedSinceTick = 0;

    static readonly List<string> s_parts = new List<string>();
    static readonly List<string> s_out = new List<string>();

    public static bool TryDequeue(out string line)
    {
        if (s_out.Count == 0) { line = null; return false; }
        // Removing index 0 shifts the list, but it is capped at kMaxQueued lines so the cost stays
        // small.
        line = s_out[0]; s_out.RemoveAt(0);
        return true;
    }

    static void Emit(string line)
    {
        // Lines past the cap are dropped rather than queued, so a reader that stops polling loses
        // later reports instead of growing memory.
        if (s_out.Count >= kMaxQueued) return;
        s_out.Add(line);
    }
    static int Ms(float seconds) { return Mathf.RoundToInt(seconds * 1000f); }

    static string Context()
    {
        // Order sets precedence: a declared activity beats a stage, which beats asset GC, unload,
        // combine and scene loading, in that order.
        if (Activity != null) return Activity;
        if (s_stage != null) return s_stage;
        if (DongLoader.InAssetGC) return "asset-gc";
        if (DongLoader.IsUnloading) return "unload";
        if (Combiner.iCombineCount > 0) return "combine";
        if (DongLoader.IsLoading) return "scene";
        return "other";
    }

    // --- Load and stage report ---

    public static void BeginLoad(string label)
    {
        if (!Enabled) return;
        s_label = label; s_loadStart = Time.realtimeSinceStartup;
        s_worstFrame = 0f; s_worstStage = null; s_parts.Clear();
    }

    public static void Begin(string stage)
    {
        if (!Enabled) return;
        // Closing the running stage first means stages never overlap and each stage's time is
        // logged exactly once.
        End();
        s_stage = stage; s_stageStart = Time.realtimeSinceStartup;
    }

    public static void End()
    {
        // With no open stage this does nothing, so calling End twice is harmless.
        if (!Enabled || s_stage == null) return;
        s_parts.Add(s_stage + " " + Ms(Time.realtimeSinceStartup - s_stageStart) + "ms");
        s_stage = null;
    }

    public static void AddTime(string ctx, float seconds)
    {
        if (!Enabled || seconds <= 0f) return;
        float cur;
        s_timeBy.TryGetValue(ctx, out cur);
        s_timeBy[ctx] = cur + seconds;
    }

    // " (partTree 45ms, asset-gc 30ms)" — the two biggest time contexts of the frame; empty if untracked.
    static string TimeSuffix()
    {
        string best = null, second = null;
        float bestMs = 0f, secondMs = 0f;
        foreach (KeyValuePair<string, float> t in s_timeBy)
        {
            // Single pass keeping the top two; a value equal to the best falls to the second slot
            // only if it beats the current second.
            if (t.Value > bestMs) { second = best; secondMs = bestMs; best = t.Key; bestMs = t.Value; }
            else if (t.Value > secondMs) { second = t.Key; secondMs = t.Value; }
        }
        // Contexts under 5 ms are left out, so a frame with only tiny entries gets an empty
        // suffix.
        if (best == null || bestMs < 0.005f) return "";
        string r = " (" + best + " " + Ms(bestMs) + "ms";
        if (second != null && secondMs >= 0.005f) r += ", " + second + " " + Ms(secondMs) + "ms";
        return r + ")";
    }

    public static void Charge(string ctx, long bytes)
    {
        if (!Enabled || bytes <= 0) return;
        s_chargedSinceTick += bytes;
        // Each explicit charge is counted in both the per-tick and the per-window total, since the
        // two subtract growth on different schedules.
        s_chargedSinceWindow += bytes;  // attributed this window → subtracted at the next mark
        Add(ctx, bytes);
    }

    // At each mark, the previous window's uncharged heap growth is charged to that window.
    // GetTotalMemory(false) only: never runs a collection.
    static long s_phaseHeap = 0;
    static long s_chargedSinceWindow = 0;

    // window = what the managed code between two marks was doing
    static void PhaseMark(string window)
    {
        // Disabling clears the window baseline, so re-enabling does not charge all growth since
        // the last mark to one window.
        if (!Enabled) { s_phaseHeap = 0; s_chargedSinceWindow = 0; return; }
        long h;
        try { h = System.GC.GetTotalMemory(false); } catch { return; }
        if (s_phaseHeap > 0)
        {
            // Growth not already charged explicitly, e.g. heap 10 MB to 13 MB with 1 MB charged
            // leaves 2 MB for this window; a fall after a collection gives a negative value and is
            // ignored.
            long ungross = h - s_phaseHeap - s_chargedSinceWindow;
            if (ungross > 0) Charge(window, ungross);
        }
        s_chargedSinceWindow = 0;
        s_phaseHeap = h;
    }

    /// <summary>
    /// Each mark closes the window that led up to it, so its label names the previous phase, not
    /// the one starting.
    /// </summary>
    public static void MarkUpdate(bool afterFixed) { s_markUpd++; PhaseMark(afterFixed ? "w:fixed" : "w:gap"); }
    public static void MarkFixedUpdate() { s_markFix++; PhaseMark("w:gap"); }
    public static void MarkLateUpdate() { s_markLate++; PhaseMark("w:update"); }
    public static void MarkEndOfFrame() { s_markEnd++; PhaseMark("w:render+gui"); }

    static int s_markUpd = 0, s_markLate = 0, s_markEnd = 0, s_markFix = 0, s_markGui = 0;
    // Only the first GUI mark per frame counts.
    static int s_guiPhaseFrame = -1;

    public static void MarkGuiPhase()
    {
        if (!Enabled) return;
        int f = Time.frameCount;
        // OnGUI can run several times per frame; later calls in the same frame are ignored so the
        // late-update window is closed once.
        if (f == s_guiPhaseFrame) return;
        s_guiPhaseFrame = f;
        s_markGui++; PhaseMark("w:late");
    }

    // Heap growth between one GUI dispatch completing and the next one starting is charged to "gui:engine".
    static long s_guiExitHeap = 0;
    public static void GuiDispatchEnter()
    {
        if (!Enabled) return;
        long h;
        try { h = System.GC.GetTotalMemory(false); } catch { return; }
        // Only growth is charged; a drop after a collection just resets the baseline.
        if (s_guiExitHeap > 0 && h > s_guiExitHeap) Charge("gui:engine", h - s_guiExitHeap);
        s_guiExitHeap = h;
    }
    public static void GuiDispatchExit(long heapAfter)
    {
        if (!Enabled) return;
        // The caller supplies the heap reading taken after the dispatch, so the dispatch's own
        // allocations are left out of the "gui:engine" gap.
        s_guiExitHeap = heapAfter;
    }

    static void Add(string ctx, long bytes)
    {
        s_allocTotal += bytes;
        if (bytes > s_worstAlloc) { s_worstAlloc = bytes; s_worstAllocCtx = ctx; }
        long cur;
        s_allocBy.TryGetValue(ctx, out cur);
        s_allocBy[ctx] = cur + bytes;
    }

    // Any one-off line worth adding to the current load report.
    public static void Note(string text)
    {
        if (!Enabled) return;
        s_parts.Add(text);
    }

    public static void EndLoad()
    {
        if (!Enabled || s_label == null) return;
        End();
        string msg = "DONG " + s_label + ": total " + Ms(Time.realtimeSinceStartup - s_loadStart) +
            "ms, worst frame " + Ms(s_worstFrame) + "ms @ " + (s_worstStage != null ? s_worstStage : "?");
        for (int i = 0; i < s_parts.Count; i++) msg += (i == 0 ? " | " : ", ") + s_parts[i];
        Emit(msg);
        s_label = null;
    }

    public static void MaybeEndLoad()
    {
        if (!Enabled || s_label == null) return;
        // The load report is held back while any stage, load, unload or combine is still running.
        if (s_stage != null || DongLoader.IsLoading || DongLoader.IsUnloading || Combiner.iCombineCount > 0) return;
        EndLoad();
    }

    // Measures the finished frame, reports spikes and collections, and restarts the stopwatch.
    public static void Tick()
    {
        float now = Time.realtimeSinceStartup;
        float dt = now - s_lastTick;
        // The stopwatch restarts before the Enabled check, so turning the profiler on does not
        // report one huge first frame.
        s_lastTick = now;

        if (!Enabled) return;
        // Gaps over 5 s are skipped entirely, including heap tracking, since they come from pauses
        // or blocking loads.
        if (dt <= 0f || dt > 5f) return;   // pause or loading screen gap: not a spike

        long h = 0;
        try { h = System.GC.GetTotalMemory(false); } catch { h = 0; }
        // A collection is assumed only when the heap drops by more than 2 MB (2 << 20), so small
        // dips are read as noise.
        bool gc = s_lastHeap > 0 && h > 0 && h < s_lastHeap - (2 << 20);

        string ctx = Context();
        if (!gc && s_lastHeap > 0 && h > s_lastHeap)
        {
            // On a collection frame growth cannot be measured, so that frame's allocation is not
            // attributed.
            long allocated = h - s_lastHeap - s_chargedSinceTick;
            if (allocated > 0) Add(ctx, allocated);   // only the uncharged remainder lands here
        }
        s_chargedSinceTick = 0;
        // Worst frame is tracked only while a load report is open.
        if (s_label != null && dt > s_worstFrame) { s_worstFrame = dt; s_worstStage = ctx; }
        if (GuiDispatches > s_guiDispatchMax) s_guiDispatchMax = GuiDispatches;

        if (dt > kSpikeSeconds)
        {
            string alloc = gc
                ? " [GC " + (s_lastHeap >> 20) + "->" + (h >> 20) + "MB]"
                : " [heap " + (h >> 20) + "MB]";
            Emit("  spike " + Ms(dt) + "ms @ " + ctx + alloc + TimeSuffix());
        }
        s_timeBy.Clear();
        GuiDispatches = 0;

        if (gc)
        {
            string msg = "  GARBAGE since last GC: " + (s_allocTotal >> 20) + "MB, worst frame " +
                (s_worstAlloc >> 10) + "KB @ " + (s_worstAllocCtx != null ? s_worstAllocCtx : "?") + " |";
            // Reports at most the six largest contexts; amounts are whole megabytes, so smaller
            // contexts show 0MB.
            for (int i = 0; i < 6; i++)
            {
                string best = null; long bestBytes = 0;
                foreach (KeyValuePair<string, long> kv in s_allocBy)
                    if (kv.Value > bestBytes && !s_reported.ContainsKey(kv.Key)) { bestBytes = kv.Value; best = kv.Key; }
                if (best == null) break;
                s_reported[best] = true;
                msg += " " + best + " " + (bestBytes >> 20) + "MB";
            }
            msg += " | proxyGui max " + s_guiDispatchMax + "/frame | marks u" + s_markUpd + " f" + s_markFix + " l" + s_markLate + " g" + s_markGui + " e" + s_markEnd;
            Emit(msg);
            // All per-GC accounting resets after the report, so each report covers only one
            // collection interval.
            s_allocTotal = 0; s_worstAlloc = 0; s_worstAllocCtx = null;
            s_allocBy.Clear(); s_reported.Clear();
            s_guiDispatchMax = 0; s_markUpd = 0; s_markLate = 0; s_markEnd = 0; s_markFix = 0; s_markGui = 0;
        }

        // The baseline is stored after the GC test, so the next tick compares against the
        // post-collection heap.
        s_lastHeap = h;
    }
}
