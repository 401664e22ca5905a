/*
 * Slides a button in from the left, shows the streaming progress of the level in
 * _staticvars.redirectToLevel, and slides the button out on the first click once that level has
 * fully streamed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class clickAndGo : MonoBehaviour {
	public  UnityEngine.GUITexture whichObject;
	public  UnityEngine.GUIText loadingText;

	private  float start = 0.5f*-1;
	 
	private  float mid = 0.5f;
	
	private  float end = 1.5f;
	 
	private  float speed = 6.0f;
	
	private  bool clicked = false;
	
	private  bool loaded = false;

	public System.Collections.IEnumerator ComeIn(){
		float fraction =0;
   
  while( fraction<1 )
   {
       // The step is fixed per yielded frame: with speed 6 and a 0.02 fixed timestep the fraction
       // grows by 0.12 each time, so the slide takes nine frames.
       fraction += speed * Time.fixedDeltaTime ;
       fraction = Mathf.Clamp01( fraction );

       whichObject.pixelInset = new Rect(start + (fraction*(mid-start)),0.2f,228,51 );
       
       yield return 0;
   }
   
   }
	public System.Collections.IEnumerator ComeOut(){
		clicked = true;
		float fraction =0;
   
  while( fraction<1 )
   {
       fraction += speed * Time.fixedDeltaTime *3 ;
       fraction = Mathf.Clamp01( fraction );

       whichObject.pixelInset = new Rect(mid + (fraction*(end-mid)),0.2f,228,51 );
       
       yield return 0;
   }
   
   }
	public  void Start(){
		loaded = false;
		StartCoroutine(ComeIn());
	}
	public  void Update(){
		var tt = Application.GetStreamProgressForLevel(_staticvars.redirectToLevel);
		// The 0 to 1 progress is truncated, so 0.987 shows as 98%.
		var sb = (int)(tt*100);
		if(sb < 100) loadingText.text = (" [" + sb) + "% loaded]"; else {
			loaded = true;
			loadingText.text = "Click to play!";
		}
		// clicked, set inside ComeOut, keeps a held button from starting the exit slide again.
		if(Input.GetMouseButton(0) || Input.GetButton("Fire1")) if(clicked==false && loaded) StartCoroutine(ComeOut());
	}
	public  void Main(){
	}

}
