/*
 * Steers a computer-controlled cycle by casting lines from a center reference point to points
 * ahead and to each side, then calling turn methods on the MoveCycleDigitally it is given.
 * HandleAI is the entry point. It is throttled by minimumTime, reads difficulty and proactivity
 * from the cycle's PlayerData on each accepted call, and picks a branch by the nearest blocked
 * forward distance. Each branch rolls a random number against a level and may call ConsiderTurn.
 * ConsiderTurn picks a side at random and asks ConsiderRightTurn or ConsiderLeftTurn; if that side
 * declines, it makes the opposite turn with no further check. Update does nothing, so decisions
 * happen only when HandleAI is called.
 */
using System;
using UnityEngine;
using log4net;
using log4net.Config;

[AddComponentMenu("TRaceON Cycles/Cycle AI")]
[RequireComponent(typeof(CycleParameters))]
public class CycleAI : MonoBehaviour {
	
	// parameters
	public Transform refPointCenter;
	/// <summary>
	/// The two very-close front points are tested as a pair, so an obstacle near either front
	/// corner counts as very close.
	/// </summary>
	public Transform refPointFront1VeryCloseLeft;
	public Transform refPointFront1VeryCloseRight;
	public Transform refPointFront2Medium;
	public Transform refPointFront3Far;
	/// <summary>
	/// Side probes run from close to far: a blocked close probe rules out a turn to that side, and
	/// a clear far probe means there is open room.
	/// </summary>
	public Transform refPointLeft1Close;
	public Transform refPointLeft2Medium;
	public Transform refPointLeft3Far;
	public Transform refPointRight1Close;
	public Transform refPointRight2Medium;
	public Transform refPointRight3Far;

	/// <summary>
	/// Fetched in Awake; its PlayerData supplies the levels read on every accepted HandleAI call.
	/// </summary>
	private CycleParameters cycleParameters;

	// log4net
	private static readonly JCsLogger log = new JCsLogger(typeof(CycleAI));

	// timer
	private float lastTimeStamp;

	// management
	public float minimumTime = 0.02f;

	// dynamic parameters
	private int difficultyLevel = 5;
	/// <summary>
	/// Both initial values are overwritten in HandleAI before anything reads them.
	/// </summary>
	private int proactiveLevel = 5;

	void Awake () {
		cycleParameters = (CycleParameters) GetComponent(typeof(CycleParameters));
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void HandleAI(MoveCycleDigitally controller) {
		// With minimumTime 0.02, a decision is taken at most about fifty times per second.
		// lastTimeStamp starts at 0, so calls during the first 0.02 s of play are ignored.
		if (Time.time - lastTimeStamp < minimumTime) {
			return;
		}
		
		lastTimeStamp = Time.time;

		// Re-read on every decision, so changes to PlayerData take effect at once; PlayerData
		// clamps difficulty to 1..10 and proactivity to 0..40.
		difficultyLevel = cycleParameters.PlayerData.DifficultyLevel;
		proactiveLevel = cycleParameters.PlayerData.ProactiveLevel;
		
		// Started only after the throttle check; no branch between here and CallIsFinished
		// returns, so every started stopwatch is finished.
		JCsProfilerMethod sw = JCsProfiler.Instance.StartCallStopWatch("CycleAI", gameObject.name, "HandleAI");

		// ok, see if anything is in the way
		// very close
		if (Physics.Linecast(refPointCenter.position, refPointFront1VeryCloseLeft.position) ||
		    Physics.Linecast(refPointCenter.position, refPointFront1VeryCloseRight.position)) {
			// Range -50..5 is compared against a difficulty of 1..10. At difficulty 1, about 51 of
			// 55 units pass (about 93%); at 5 or more, almost every roll passes, so very close
			// obstacles are nearly always acted on.
			float r = UnityEngine.Random.Range(-50f, 5f);
			if (r < difficultyLevel) {
				log.Debug("Considering immediate turn");
				ConsiderTurn(controller);
			}
			else {
				log.Debug("NOT Considering immediate turn!!!");
			}
		}
		// medium
		else if (Physics.Linecast(refPointCenter.position, refPointFront2Medium.position)) {
			// The chance is roughly difficulty/10, e.g. 50% at difficulty 5.
			float r = UnityEngine.Random.Range(0f, 10f);
			if (r < difficultyLevel) {
				log.Debug("Considering medium turn");
				ConsiderTurn(controller);
			}
			else {
				log.Debug("NOT Considering medium turn!!!");
			}
		}
		// far
		else if (Physics.Linecast(refPointCenter.position, refPointFront3Far.position)) {
			// Here the comparison is reversed: r lies in 1..7.5 and must exceed the difficulty. At
			// difficulty 3, about 4.5 of 6.5 units pass (about 69%); from difficulty 8 upward this
			// branch never turns.
			float r = UnityEngine.Random.Range(1f, 7.5f);
			if (r > difficultyLevel) {
				log.Debug("Considering far turn");
				ConsiderTurn(controller);
			}
			else {
				log.Debug("NOT Considering far turn!!!");
			}
		}
		else {
			// what about being proactive?
			float r = UnityEngine.Random.Range(0.1f, 400f);
			// With proactivity at most 40, the chance per decision is at most about 10% (40 of
			// 400), and it is zero at level 0. A turn is considered only when both medium side
			// probes are clear.
			if (r < proactiveLevel &&
			    !Physics.Linecast(refPointCenter.position, refPointRight2Medium.position) &&
			    !Physics.Linecast(refPointCenter.position, refPointLeft2Medium.position)) {
				log.Debug("Turning pro-actively");
				ConsiderTurn(controller);
			}
		}
		sw.CallIsFinished();
	}
	
	private void ConsiderTurn(MoveCycleDigitally controller) {
		// Coin flip for which side is tried first; when that side's check returns false, the
		// opposite turn is issued without a probe of its own.
		if (UnityEngine.Random.Range(0f, 1f) > 0.5) {
			// first right, then left
			if (!ConsiderRightTurn(controller)) {
				controller.TurnLeft();
			}
		}
		else {
			// first left, then right
			if (!ConsiderLeftTurn(controller)) {
				controller.TurnRight();
			}						
		}
	}
	
	/// <summary>
	/// Returns true only after calling TurnRight itself; false tells ConsiderTurn to turn left
	/// instead. A blocked close right probe always declines.
	/// </summary>
	private bool ConsiderRightTurn(MoveCycleDigitally controller) {
		// very close
		if (Physics.Linecast(refPointCenter.position, refPointRight1Close.position)) {
			log.Debug("RIGHT CLOSE: Must turn LEFT because right is not possible");
		}
		// medium
		else if (!Physics.Linecast(refPointCenter.position, refPointRight3Far.position)) {
			// Reached only when the close right probe is clear; nothing hit all the way to the far
			// point means open room, so it turns right.
			log.Debug("RIGHT FAR: Want to turn RIGHT because there is enough SPACE...");
			controller.TurnRight();
			return true;
		}
		else if (Physics.Linecast(refPointCenter.position, refPointRight2Medium.position)) {
			// When the close left probe is blocked too, right is taken anyway.
			if (Physics.Linecast(refPointCenter.position, refPointLeft1Close.position)) {
				log.Debug("RIGHT MEDIUM: Must turn RIGHT because left is too close");
				controller.TurnRight();
				return true;
			}
			else {
				// The chance of squeezing right is (8 - difficulty)/8, e.g. 37.5% at difficulty 5
				// and never at 8 or more, so higher difficulty leans toward the other side.
				float r = UnityEngine.Random.Range(0f, 8f);
				if (r > difficultyLevel) {
					log.Debug("RIGHT MEDIUM: Turning RIGHT even though not much space is available");
					controller.TurnRight();
					return true;
				}
				else {
					log.Debug("RIGHT MEDIUM: Turning LEFT");
				}
			}					
		}
		// far
		else {
			// Medium is clear but far is blocked: the chance of turning right is (10 -
			// difficulty)/10, e.g. 50% at difficulty 5.
			float r = UnityEngine.Random.Range(0f, 10f);
			if (r > difficultyLevel) {
				log.Debug("RIGHT MEDIUM-FAR: Turning RIGHT which is relaxed");
				controller.TurnRight();
				return true;
			}
			else {
				log.Debug("RIGHT MEDIUM-FAR: Turning LEFT which is relaxed");					
			}
		}
		return false;					
	}
		
	/// <summary>
	/// Mirror of ConsiderRightTurn with left and right swapped; returns true only after calling
	/// TurnLeft.
	/// </summary>
	private bool ConsiderLeftTurn(MoveCycleDigitally controller) {
		// very close
		if (Physics.Linecast(refPointCenter.position, refPointLeft1Close.position)) {
			log.Debug("LEFT CLOSE: Must turn RIGHT because left is not possible");
		}
		// medium
		else if (!Physics.Linecast(refPointCenter.position, refPointLeft3Far.position)) {
			log.Debug("LEFT FAR: Want to turn LEFT because there is enough SPACE...");
			controller.TurnLeft();
			return true;
		}
		else if (Physics.Linecast(refPointCenter.position, refPointLeft2Medium.position)) {
			if (Physics.Linecast(refPointCenter.position, refPointRight1Close.position)) {
				log.Debug("LEFT MEDIUM: Must turn LEFT because right is too close");
				controller.TurnLeft();
				return true;
			}
			else {
				float r = UnityEngine.Random.Range(0f, 8f);
				if (r > difficultyLevel) {
					log.Debug("LEFT MEDIUM: Turning LEFT even though not much space is available");
					controller.TurnLeft();
					return true;
				}
				else {
					log.Debug("LEFT MEDIUM: Turning RIGHT");
				}
			}					
		}
		// far
		else {
			float r = UnityEngine.Random.Range(0f, 10f);
			if (r > difficultyLevel) {
				log.Debug("LEFT MEDIUM-FAR: Turning LEFT which is relaxed");
				controller.TurnLeft();
				return true;
			}
			else {
				log.Debug("LEFT MEDIUM-FAR: Turning RIGHT which is relaxed");					
			}
		}
		return false;					
	}
}
