/*
 * Runs the between-levels screen: it shows the coins found and the next level's password, submits
 * the score automatically when the player has a name, and reveals the continue button once the
 * next scene has streamed in. Start reads the level table and clamps the next level number to the
 * last level. It then starts sendScore, unless the name still equals its default, in which case
 * the score is just reset. Update polls streaming of the redirect scene each frame. nextLevel
 * advances the shared active level and loads the scene chosen on the level-select screen.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

[Serializable]
public class MENU_interaction_nextlevel : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIText myScore;
	public UnityEngine.GUIText quote;
	public UnityEngine.GUITexture buttonToHide;
	public UnityEngine.GUIText loader;
	public UnityEngine.GUIText password;
	public bool scoreSended;
	private leveldata_neverdie levinfo;
	
	public MENU_interaction_nextlevel()
	{
		
	}

	public void Start()
	{
		levinfo = (leveldata_neverdie)UnityEngine.GameObject.Find("_LEVELINFORMATION_NEVERDIE").GetComponent(typeof(leveldata_neverdie));
		int nl = _staticvars.activelevelnumber + 1;
		// activelevelnumber is one-based. With 5 levels and active level 5, nl is clamped to 5, so
		// index 4 stays valid.
		if(nl > levinfo.levelNames.Length) nl = levinfo.levelNames.Length;
		if(_staticvars.redirectToLevel != "_outro")
		{
			password.text = "New password: " + levinfo.levelPassword[nl-1];
		}
		else password.text = "You finished the game!";
		scoreSended = false;
		buttonToHide.enabled = false;
		myScore.text = "Coins found: " + _staticvars.score;
		if(_staticvars.filledinName != _staticvars.filledinNameDef)
		{
			StartCoroutine(sendScore());
		}
		else
		{
			_staticvars.score = 0;
			scoreSended = true;
		}
		
	}

	
	public void Update()
	{
	    float percent = UnityEngine.Application.GetStreamProgressForLevel(_staticvars.redirectToLevel);
		// A progress of 0.37 shows " [37%]". At 100% the fade-in starts only while the button is
		// hidden, and fadein enables it before its first yield, so it starts once.
		int pco = UnityScript.Lang.UnityBuiltins.parseInt(percent * 100);
		string myString = string.Empty;
		if(pco < 100)
		{
			myString = " [" + pco + "%]";
		}
		else if(buttonToHide.enabled == false)
		{
			myString = string.Empty;
			StartCoroutine(fadein());
		}
		loader.text = myString;
	}

	public System.Collections.IEnumerator getQuote()
	{
		UnityEngine.WWW quotez = new UnityEngine.WWW(string.Concat(new object[]
		{
			_staticvars.scriptLocation,
			"?action=quote"
		}));
		yield return quotez;
		string[] quotes = Regex.Split(quotez.text, ";");
		// The int overload of Random.Range excludes its upper bound, so the last piece of the
		// split is never picked. One leading digit is then stripped and the quote is wrapped in
		// double quotes.
		quote.text = quotes[UnityEngine.Random.Range(0, quotes.Length - 1)];
		quote.text = Regex.Replace(quote.text, @"^[0-9]", string.Empty);
		quote.text = "\"" + quote.text + "\"";
	}

	public void nextLevel()
	{
		// An empty redirect means no scene was chosen. The message appears only while the score
		// submission is still unfinished.
		if(_staticvars.redirectToLevel != string.Empty)
		{
			_staticvars.activelevelnumber = _staticvars.activelevelnumber + 1;
			UnityEngine.Application.LoadLevel(_staticvars.redirectToLevel);
		}
		else
		{
			if(scoreSended == false)
			{
				myScore.text = "Score has not been saved yet.";
			}
		}
	}

	public System.Collections.IEnumerator fadein()
	{
		InteractFadeTexture fader = (InteractFadeTexture)UnityEngine.GameObject.Find("GUICameraBLACK").GetComponent(typeof(InteractFadeTexture));
		fader.animateOver(0f, 1f);
		buttonToHide.enabled = true;
		yield return new UnityEngine.WaitForSeconds(0.5f);
		fader.animateOver(1f, 1f);
	}

	public System.Collections.IEnumerator getRanking(object s)
	{
		UnityEngine.WWW storedscores = new UnityEngine.WWW(string.Concat(new object[]
		{
			_staticvars.scriptLocation,
			"?action=rank&score=",
			Convert.ToString(s).Substring(7),
			"&lev=",
			_staticvars.activelevelnumber + 1
		}));
		yield return storedscores;
	}
	
	public System.Collections.IEnumerator sendScore()
	{
		string theFormat = "dd-MM-yyyy";
		// The signature is built exactly as on the high-score screen, but from the shared name and
		// quote instead of text fields.
		string toPass = "" + _staticvars.score + "" + _staticvars.filledinName + "" + _staticvars.filledinQuote + "" + ((UnityEngine.TextAsset)UnityEngine.Resources.Load("_EXTERNAL/ENCODE/encode_e", typeof(UnityEngine.TextAsset))).text;
		toPass = xor_str(toPass, 99);
		System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(toPass);
		bs = x.ComputeHash(bs);
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        foreach (byte b in bs)
        {
            s.Append(b.ToString("x2").ToLower());
        }
        toPass = s.ToString();

		UnityEngine.WWW sendscore = new UnityEngine.WWW(string.Concat(new object[]
		{
			_staticvars.scriptLocation,
			"?action=set&n=",
			UnityEngine.WWW.EscapeURL(_staticvars.filledinName),
			"&lev=",
			_staticvars.highscorelevelnumber,
			"&q=",
			UnityEngine.WWW.EscapeURL(_staticvars.filledinQuote),
			"&s=",
			_staticvars.score,
			"&d=",
			DateTime.Now.ToString(theFormat),
			"&f=",
			toPass
		}));
		yield return sendscore;
		// scoreSended turns true only after the request completes; then the score is zeroed and a
		// rank query is sent from the label text.
		scoreSended = true;
		_staticvars.score = 0;
		StartCoroutine(getRanking(myScore.text));
	}
	
	public static string xor_str(string to_enc, byte xor_key)
	{
	    // works on single bytes
	    // (strings default to UCS16)
	    byte[] to_enc_bytes = System.Text.Encoding.ASCII.GetBytes(to_enc);
	    int ce;
	    for ( ce = 0; ce < to_enc_bytes.Length; ce++ )
	    {
	        to_enc_bytes[ce] = Xor(xor_key, to_enc_bytes[ce]);
	    }
	    
	    string to_enc_new = System.Text.Encoding.ASCII.GetString(to_enc_bytes);
	    return to_enc_new;
	}

	public static byte Xor (byte a, byte b)
	{
    	return (byte)((a | b) & ~(a & b));
	}

	public void Main()
	{
	}
}
