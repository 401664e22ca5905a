using System.Collections.Generic;

/// <summary>
/// Sums the time of timed calls per class, object and method; a call is timed from
/// StartCallStopWatch until its JCsProfilerMethod.CallIsFinished.
/// </summary>
public class JCsProfiler
{
	private static JCsProfiler instance;

	public static JCsProfiler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new JCsProfiler();
			}
			return instance;
		}
	}

	private readonly Dictionary<string, double> totalMilliseconds = new Dictionary<string, double>();
	private readonly Dictionary<string, int> calls = new Dictionary<string, int>();

	public JCsProfilerMethod StartCallStopWatch(string className, string objectName, string methodName)
	{
		return new JCsProfilerMethod(this, className + "/" + objectName + "/" + methodName);
	}

	internal void AddCall(string key, double milliseconds)
	{
		double total;
		int count;
		totalMilliseconds.TryGetValue(key, out total);
		calls.TryGetValue(key, out count);
		totalMilliseconds[key] = total + milliseconds;
		calls[key] = count + 1;
	}
}
