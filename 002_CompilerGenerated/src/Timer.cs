/*
 * Runs a countdown for the game scene and checks a win condition every frame. The time comes from
 * the static GameController.secondsLeft, which LoadNormal sets to 80 and LoadEasy to 120 before
 * they load "game". Each frame this code shows the whole seconds left and subtracts the frame
 * time. It loads "lose" once the time drops below zero. It loads "win" once all seven assigned
 * transforms sit inside their target zones on the x–z plane.
 */
using UnityEngine;

[System.Serializable] public class Timer : MonoBehaviour
{
    public Timer() {
	}
	
    /// <summary>
    /// These four transforms must all end up in the left zone: x below -6.4 and z strictly between
    /// -5.1 and 2.5.
    /// </summary>
    public Transform yellow1;
    public Transform yellow2;
    public Transform yellow3;
    public Transform yellow4;
    /// <summary>
    /// These three transforms must all end up in the right zone: x above 6.1, with the same z band
    /// as the yellow ones.
    /// </summary>
    public Transform green1;
    public Transform green2;
    public Transform green3;
    /// <summary>
    /// Shows the countdown, and it must be assigned in the inspector, because Update writes to it
    /// every frame.
    /// </summary>
    public GUIText timershow;


    public void Update()
    {
		
		// Resets the game speed to normal every frame, so Time.deltaTime below advances at
		// real-time speed.
		Time.timeScale = 1;
        // "running the movement"  for the seconds
        timershow.text = "time left=" + Mathf.Floor(GameController.secondsLeft);
        // The text above is built before this subtraction, so the label lags by one frame. For
        // example, 79.98 shows "79" and then becomes about 79.96 at 60 frames per second.
        GameController.secondsLeft -= Time.deltaTime;

        // i originally broke all the condiions down when developing the game logic
        if (GameController.secondsLeft < 0)
        {
            // The test is strictly below zero, so a value of exactly 0 still gets one more frame.
            Application.LoadLevel("lose");
        }

        // Each nested test must pass for the next one to run, so this works as an AND of all the
        // zone checks. The comparisons are strict, so a piece sitting exactly on x = -6.4 does not
        // count.
        if (yellow1.position.x < 6.4f*-1) {

            if (yellow1.position.z > 5.1f*-1)
            {

                if (yellow1.position.z < 2.5f)
                {

                    if (yellow2.position.x < 6.4f * -1)
                    {

                        if (yellow2.position.z > 5.1f * -1)
                        {

                            if (yellow2.position.z < 2.5f)
                            {

                                if (yellow3.position.x < 6.4f * -1)
                                {

                                    if (yellow3.position.z > 5.1f * -1)
                                    {

                                        if (yellow3.position.z < 2.5f)
                                        {

                                            if (yellow4.position.x < 6.4f * -1)
                                            {

                                                if (yellow4.position.z > 5.1f * -1)
                                                {

                                                    if (yellow4.position.z < 2.5f)
                                                    {

                                                        // The right zone starts at 6.1, not at +6.4, so the
                                                        // two zones are not mirror images.
                                                        if (green1.position.x > 6.1f)
                                                        {

                                                            if (green1.position.z > 5.1f *-1)
                                                            {

                                                                if (green1.position.z < 2.5f)
                                                                {

                                                                    if (green2.position.x > 6.1f)
                                                                    {

                                                                        if (green2.position.z > 5.1f * -1)
                                                                        {

                                                                            if (green2.position.z < 2.5f)
                                                                            {

                                                                                if (green3.position.x > 6.1f)
                                                                                {

                                                                                    if (green3.position.z > 5.1f * -1)
                                                                                    {

                                                                                        if (green3.position.z < 2.5f)
                                                                                        {

                                                                                            // This runs only when all seven pieces are inside
                                                                                            // their zones in the same frame.
                                                                                            Application.LoadLevel("win");
                                                                                        }

                                                                                    }

                                                                                }

                                                                            }

                                                                        }

                                                                    }

                                                                }

                                                            }

                                                        }

                                                    }

                                                }

                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }
                }
            }
        }

    }
}
