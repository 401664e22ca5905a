using System.Collections;
using UnityEngine;

/// <summary>
/// Yielded in a coroutine: waits the given seconds, not counting time while the game is paused.
/// </summary>
public class WaitForSecondsExcludingTimePause : IEnumerator
{
	private float left;
	public WaitForSecondsExcludingTimePause(float seconds) { left = seconds; }
	public object Current { get { return null; } }
	public bool MoveNext() { left -= Time.deltaTime; return left > 0; }
	public void Reset() { }
}
