/*
 * Slides a button in on start and, on the first mouse or Fire1 press, slides it out and then loads
 * the _startgame scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class clickAndGoBackToMainmenu : MonoBehaviour {

	//clickable gui
	public  UnityEngine.GUITexture whichObject;

	private  float start = 0.5f*-1;
	 
	private  float mid = 0.5f;
	
	private  float end = 1.5f;
	 
	private  float speed = 3.0f;
	
	private  bool clicked = false;
	
	//coroutine that moves button in first
	 public System.Collections.IEnumerator ComeIn(){
		float fraction =0;
   
  while( fraction<1 )
   {
       fraction += speed * Time.fixedDeltaTime ;
       fraction = Mathf.Clamp01( fraction );

       whichObject.pixelInset = new Rect(start + (fraction*(mid-start)),0.2f,228,51 );
       
       yield return 0;
   }
   
   }
   //horizontal pan
	public System.Collections.IEnumerator ComeOut(){
		clicked = true;
		float fraction =0;
   
  while( fraction<1 )
   {
       // This runs five times faster than ComeIn: with a 0.02 fixed timestep the fraction gains
       // 0.3 per frame, so the exit takes four frames before the load.
       fraction += speed * Time.fixedDeltaTime * 5 ;
       fraction = Mathf.Clamp01( fraction );

       whichObject.pixelInset = new Rect(mid + (fraction*(end-mid)),0.2f,228,51 );
       
       yield return 0;
   }
   Application.LoadLevel("_startgame");
   }
	//when level is started, execute coroutine opening the clickable gui
	 public  void Start(){
		StartCoroutine(ComeIn());
	}
	public  void Update(){
		// clicked is set on the first frame of ComeOut, so holding the button starts only one exit
		// and one scene load.
		if(Input.GetMouseButton(0) || Input.GetButton("Fire1")) if(clicked==false) StartCoroutine(ComeOut());
	}
	public  void Main(){
	}

}
