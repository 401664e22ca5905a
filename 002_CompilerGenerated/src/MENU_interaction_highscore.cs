/*
 * Shows the score of the last run, asks the server for its rank, and lets the player submit a name
 * and quote to the high-score table. Start writes "Coins: " plus the score into a label and starts
 * getRanking, which parses the number back out of that label. sendScore copies the name and quote
 * into shared state and builds a signature over score, name, quote and a bundled text resource. It
 * sends everything as query parameters, then requests the rank again.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;

[Serializable]
public class MENU_interaction_highscore : UnityEngine.MonoBehaviour
{
	public string stringToEdit = string.Empty;
	public string quoteToEdit = "Shiver me timbers!";
	public string rank = "Hold on...";
	public UnityEngine.GUIText myScore;
	public UnityEngine.GUIText myRank;
	
	public UnityEngine.GUIStyle theStyle;
	public UnityEngine.GUIStyle theStyleForQuote;	
	
	public bool scoresended = false;
	
	
	public MENU_interaction_highscore()
	{
		
	}

	public void Start()
	{
		myScore.text = "Coins: " + _staticvars.score;
		StartCoroutine("getRanking");
	}

	public void OnGUI()
	{
		int wAreaSize = 160;
		int hAreaSize = 160;
		int xAreaPos = (UnityEngine.Screen.width / 2) - (wAreaSize / 2) - 10;
		int yAreaPos = (UnityEngine.Screen.height / 2) - (hAreaSize / 2) + 80;
		UnityEngine.Rect boxPos = new UnityEngine.Rect(xAreaPos, yAreaPos, wAreaSize, hAreaSize);
		UnityEngine.GUILayout.BeginArea(boxPos);

		stringToEdit = UnityEngine.GUI.TextField(new UnityEngine.Rect(0, 35, 160, 20), stringToEdit, 15, theStyle);
		
		quoteToEdit = UnityEngine.GUI.TextArea(new UnityEngine.Rect(0, 82, 160, 40), quoteToEdit, 35, theStyleForQuote);

		UnityEngine.GUILayout.EndArea();
	}

	public System.Collections.IEnumerator getRanking()
	{
		myRank.text = "Calculating ranking...";
		// Substring(7) drops the seven characters of "Coins: ", so a label of "Coins: 42" sends
		// score=42. Changing that label prefix changes what is sent.
		UnityEngine.WWW storedscores = new UnityEngine.WWW(string.Concat(new object[]
		{
			_staticvars.scriptLocation,
			"?action=rank&score=",
			myScore.text.Substring(7),
			"&lev=",
			_staticvars.highscorelevelnumber
		}));
		yield return storedscores;
		// The server reply becomes the rank only when submitScore is set; otherwise the initial
		// rank text stays.
		if(_staticvars.submitScore)
		{
			rank = storedscores.text + ".";
		}
		myRank.text = "You are #" + rank;
	}


	public System.Collections.IEnumerator sendScore()
	{
		if(stringToEdit != string.Empty)
		{
			scoresended = true;
			_staticvars.filledinName = stringToEdit;
			_staticvars.filledinQuote = quoteToEdit;
			// An emptied quote falls back to the default both in the field and in shared state, so
			// the signature and the query carry the same quote.
			if(_staticvars.filledinQuote == string.Empty)
			{
				quoteToEdit = "Shiver me timbers!";
				_staticvars.filledinQuote = quoteToEdit;
			}
			string theFormat = "dd-MM-yyyy";
			// The signature input joins score, name, quote and resource text with no separators.
			// It is XORed byte by byte with 99, hashed with MD5, and written as 32 lowercase hex
			// digits.
			string toPass = "" + _staticvars.score + "" + stringToEdit + "" + _staticvars.filledinQuote + "" + ((UnityEngine.TextAsset)UnityEngine.Resources.Load("_EXTERNAL/ENCODE/encode_e", typeof(UnityEngine.TextAsset))).text;
			toPass = xor_str(toPass, 99);
			System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] bs = System.Text.Encoding.UTF8.GetBytes(toPass);
			bs = x.ComputeHash(bs);
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			foreach(byte b in bs)
			{
				s.Append(b.ToString("x2").ToLower());
			}
			toPass = s.ToString();

			UnityEngine.WWW sendscore = new UnityEngine.WWW(string.Concat(new object[]
			{
				_staticvars.scriptLocation,
				"?action=set&n=",
				UnityEngine.WWW.EscapeURL(stringToEdit),
				"&lev=",
				_staticvars.highscorelevelnumber,
				"&q=",
				UnityEngine.WWW.EscapeURL(quoteToEdit),
				"&s=",
				_staticvars.score,
				"&d=",
				DateTime.Now.ToString(theFormat),
				"&f=",
				toPass
			}));
			
			yield return sendscore;
			_staticvars.score = 0;
			StartCoroutine("getRanking");
		}
		else UnityEngine.MonoBehaviour.print("NO NAME GIVEN");
	}

	/// <summary>
	/// Characters outside ASCII are replaced by the encoder before XOR. ASCII bytes XOR 99 stay
	/// below 128, so the result decodes back without loss.
	/// </summary>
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
    	// (a|b)&~(a&b) is bitwise exclusive or: 99 (0x63) with 'A' (0x41) gives 0x22.
    	return (byte)((a | b) & ~(a & b));
	}

	public void Main()
	{
	}
}
