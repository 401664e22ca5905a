/*
 * Forces a pure right strafe: both strafe clips are enabled once, then every LateUpdate sets
 * run_right's weight to 1 and run_left's to 0.
 */
using UnityEngine;

/** TestAnimation.cs **/
[System.Serializable]
public class TestAnimation : MonoBehaviour
{
	public void Start () 
	{
		
		// Set all animations to loop
		animation.wrapMode = WrapMode.Loop;
		
		
		animation.Stop();
		
		
		animation["run_left"].enabled = true;
		animation["run_right"].enabled = true;

	}
	
	public void LateUpdate () 
	{
		animation["run_right"].weight = 1;
		animation["run_left"].weight = 0;
	}
}
