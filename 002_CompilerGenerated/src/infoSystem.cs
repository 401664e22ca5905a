/*
 * Shows one on-screen message at a time. Start hides the INFO_background texture and sets its
 * alpha to zero. showMessage waits for any earlier message to finish, then shows the text and
 * plays infoSound on the player unless mdouble is set. It fades the background in, waits dur,
 * fades it out and clears both.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class infoSystem : MonoBehaviour {
	private GUITexture info_bg;
	private GUIText info_txt;
	private bool isshowing = false;
	public AudioClip infoSound;
	public bool mdouble = false;

	public void Start () {
		info_bg = (GUITexture)GameObject.Find("INFO_background").GetComponent(typeof(GUITexture));
		info_txt = (GUIText)GameObject.Find("INFO_text").GetComponent(typeof(GUIText));
		info_bg.enabled = false;
		// fade
		float alp = 0.0f;
		Color tempColor = info_bg.color;
		tempColor.a = alp;
		info_bg.color = tempColor;		
	}
	
	public IEnumerator showMessage(object txt, object dur) {
	// Callers poll isshowing every 0.1 s, so queued messages appear in turn.
	while(isshowing==true) {
	yield return new WaitForSeconds(0.1f);
	}
	isshowing = true;
	info_bg.enabled = true;
	info_txt.text = (string)txt;
	
	//play sound
	if(mdouble==false) {
		GameObject.Find("_PLAYER").audio.clip = infoSound;
		GameObject.Find("_PLAYER").audio.Play();
	}
	yield return new WaitForSeconds(0.1f);
	// The five 0.1 s waits here and the five after dur add 1 s, so a 4 s message shows for about 5
	// s.
	StartCoroutine("fadeInBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeInBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeInBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeInBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeInBackground");
		// The duration may be any numeric type passed via the object parameter; it is converted to float.
		yield return new WaitForSeconds(System.Convert.ToSingle(dur));
	StartCoroutine("fadeOutBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeOutBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeOutBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeOutBackground");
		yield return new WaitForSeconds(0.1f);
	StartCoroutine("fadeOutBackground");
		yield return new WaitForSeconds(0.1f);

	// Alpha rises 5 × 0.733 = 3.665 and falls 5 × 0.75 = 3.75, ending at -0.085, where the next
	// message starts.
	info_bg.enabled = false;
	info_txt.text = "";
	isshowing = false;
	}
	
	public IEnumerator fadeInBackground () {
		float alp;
		alp = info_bg.color.a;
		alp = alp + 0.733f;
		Color tempColor = info_bg.color;
		tempColor.a = alp;
		info_bg.color = tempColor;	
		// The whole body runs when StartCoroutine is called, because the alpha changes before its
		// only yield.
		yield break;
	}
	
	public IEnumerator fadeOutBackground () {
		float alp;
		alp = info_bg.color.a;
		alp = alp - 0.75f;
		Color tempColor = info_bg.color;
		tempColor.a = alp;
		info_bg.color = tempColor;	
		yield break;
	}
public void Main() {
}
}
