using UnityEngine;

[System.Serializable] public class GameController : MonoBehaviour
{
    /// <summary>
    /// Holds whichever controller ran Start last, so a second controller in a later scene would
    /// replace it.
    /// </summary>
    public static GameController instance;
	
	public GameController() {
	}
	
	/// <summary>
	/// Static so the countdown set here survives scene loads and Timer can read and decrement it.
	/// </summary>
	public static float secondsLeft = 0; //in seconds

    // Starting out with one game controller & wanting to persist that
    // throughout the game through all scenes
    public void Start()
    {
        instance = this;
        // Keeps this object alive across scene loads so menu buttons in every scene can reach it.
        DontDestroyOnLoad(this);
    }

    // quits the game -> use game controller so they can press the button at any time to quti the game
    public void QuitGame()
    {
        Application.Quit();
    }

    // method used to load instruction page for game
    public void LoadInstructions()
    {

        Application.LoadLevel("instructions");
    }

    // method to load difficulty page for game
    public void LoadDifficulty() {

        Application.LoadLevel("difficulty");

    }

    //loads credits page
    public void LoadCredits()
    {
        Application.LoadLevel("credits");
    }

    //loads splash page.....
    public void LoadSplash()
    {

        Application.LoadLevel("splash");
    }

    public void LoadNormal()
    {

        // Set before loading the game scene, because Timer starts counting down from this value on
        // its first frame.
        secondsLeft = 80; //the normal timer is 80 seconds
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Same flow as LoadNormal with a longer countdown.
    /// </summary>
    public void LoadEasy() {
		
		secondsLeft = 120; //the easy timer is 120 seconds
        Application.LoadLevel("game");
    }
	
}
