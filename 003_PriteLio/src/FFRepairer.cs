using System.Collections.Generic;

/// <summary>
/// Keeps the errors of a map-load repair. A repair with errors is a regular repair, which the
/// frame retries for a while; without errors the reload is taken to have worked.
/// </summary>
public class FFRepairer
{
	public static readonly FFRepairer Instance = new FFRepairer();

	private readonly List<string> errors = new List<string>();

	public bool IsRegularRepair()
	{
		return errors.Count > 0;
	}

	public IEnumerable<string> GetErrors()
	{
		return errors;
	}

	public void ResetErrors()
	{
		errors.Clear();
	}
}
