/*
 * Each frame looks up "PSHEMprefab 2" by name and, when it is within 100 units, eases this
 * object's x and z toward it with SmoothDamp, keeping y.
 */
using UnityEngine;

[System.Serializable]
public class EAPfollowing : MonoBehaviour
{
  		
		public float smoothTime = 2.0f;
		private float xVelocity = 0.0f;
		private float zVelocity = 0.0f;
		/// <summary>
		/// Static, so any reader sees the last measured distance, and it keeps its old value while
		/// no such object exists.
		/// </summary>
		public static float dist;
		private GameObject PSHEM;
		
		// Use this for initialization
	   public void Start ()
	   {

		}
	
		// Update is called once per frame
		public void Update ()
		{	
		PSHEM=GameObject.Find("PSHEMprefab 2");
		followPSHEM();
	    }
	    
	    public void followPSHEM(){
	    	if (PSHEM!=null){
			dist=Vector3.Distance (transform.position, PSHEM.transform.position);
				if(dist<100){
			var xTarget = Mathf.SmoothDamp(transform.position.x, PSHEM.transform.position.x, ref xVelocity, smoothTime);
			var zTarget = Mathf.SmoothDamp(transform.position.z, PSHEM.transform.position.z, ref zVelocity, smoothTime);
			transform.position = new Vector3(xTarget, transform.position.y, transform.position.z);
			transform.position = new Vector3(transform.position.x, transform.position.y, zTarget);
			
			}
			
			
		
		}
		}
}
