/*
 * Holds state that outlives scene loads as static fields: the score-server address, current score,
 * active and high-score level numbers, the scene to load next, and the player's name and quote
 * with their defaults.
 */
using System;

[Serializable]
public class _staticvars : UnityEngine.MonoBehaviour
{
	//scores
	public static string scriptLocation = "http://scores.example/games/treacheroustreasure/scores.php";
	public static string rootLocation = "http://scores.example/games/treacheroustreasure/";
	public static int score = 0;
	public static int activelevelnumber = 1;
	public static int highscorelevelnumber = 1;
	public static string redirectToLevel = string.Empty;
	public static string filledinNameDef = string.Empty; //LEAVE EMPTY ON RELEASE! 
	public static string filledinQuoteDef = "Shiver me timbers";
	public static string filledinName = filledinNameDef;
	public static string filledinQuote = filledinQuoteDef;
	public static bool submitScore = false;

	public void Main()
	{
	}
}
