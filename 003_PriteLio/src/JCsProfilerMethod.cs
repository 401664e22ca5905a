using System.Diagnostics;

/// <summary>
/// One timed call of JCsProfiler: the watch runs from its creation until CallIsFinished.
/// </summary>
public class JCsProfilerMethod
{
	private readonly JCsProfiler profiler;
	private readonly string key;
	private readonly Stopwatch watch = Stopwatch.StartNew();

	public JCsProfilerMethod(JCsProfiler profiler, string key)
	{
		this.profiler = profiler;
		this.key = key;
	}

	public void CallIsFinished()
	{
		watch.Stop();
		profiler.AddCall(key, watch.Elapsed.TotalMilliseconds);
	}
}
