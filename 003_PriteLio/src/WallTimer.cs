/*
 * Lowers a wall segment into the ground after a delay and then destroys it. A coroutine holds the
 * behaviour disabled for the chosen wait. When the wait ends, Update slides the wall downward with
 * an eased speed. Once the wall is below minY, Update notifies the owner and destroys the wall.
 */
using UnityEngine;
using System.Collections;

public class WallTimer : MonoBehaviour {

	public float waitTimeSeconds = 30f;
	public float waitTimeSecondsImmediate = 3f;

	public float disappearVelocity;
	public float finalDisappearVelocity = -10;
	public float minY = -10;
	public float damp = 2;

	public MoveCycleDigitally owner;
	public PlayerData ownerPlayer;
	private Transform myTransform;

	private bool waiting = true;

	void Awake() {
		myTransform = transform;
	}

	/// <summary>
	/// While waiting, the behaviour turns itself off so Update stops running until the timer or
	/// RemoveImmediately turns it back on.
	/// </summary>
	void Update() {
		if(waiting) {
			this.enabled = false;
			return;
		}

		// Eases the speed toward finalDisappearVelocity. From 0 toward -10, with damp 2 and a
		// deltaTime of 0.02, the speed becomes -0.4, which moves the wall -0.008 units that frame.
		disappearVelocity = Mathf.Lerp(disappearVelocity, finalDisappearVelocity, damp * Time.deltaTime);

		float dY = disappearVelocity * Time.deltaTime;
		myTransform.Translate(0f, dY, 0f);

		if(myTransform.position.y < minY) {
			waiting = true;
			this.enabled = false;
			// The owner is told before the object is destroyed, so its list no longer holds this
			// wall.
			owner.RemoveWallObject(this);
			Destroy(this.gameObject);
		}
	}

	public void StartTimer() {
		StartCoroutine(StartCoRoutineTimer(waitTimeSeconds));
	}

	public void StartTimerAfterExplosion() {
		StartCoroutine(StartCoRoutineTimer(waitTimeSecondsImmediate));
	}

	private IEnumerator StartCoRoutineTimer(float waitingTimeInSeconds) {
		waiting = true;
		this.enabled = false;
		yield return new WaitForSeconds(waitingTimeInSeconds);
		waiting = false;
		this.enabled = true;
	}

	/// <summary>
	/// Skips the wait, so the wall starts sinking on the next frame.
	/// </summary>
	public void RemoveImmediately() {
		waiting = false;
		this.enabled = true;
	}
}
