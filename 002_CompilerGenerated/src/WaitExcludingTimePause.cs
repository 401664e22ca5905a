using System.Collections;
using UnityEngine;

/// <summary>
/// Yielded in a coroutine: waits the given seconds of game time, not counting time while the game is paused.
/// </summary>
public class WaitExcludingTimePause : IEnumerator
{
	private float left;
	public WaitExcludingTimePause(float seconds) { left = seconds; }
	public object Current { get { return null; } }
	public bool MoveNext() { left -= Time.deltaTime; return left > 0; }
	public void Reset() { }
}
