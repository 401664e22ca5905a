/*
 * Pushes a rigidbody upward with random spin while it is below a water object's height; that
 * object is found by the "water" tag unless another is assigned.
 */
using UnityEngine;

[System.Serializable]
public class drift : MonoBehaviour {
	public  float boyancy = 10;

	public  float randomTurn = 5;

	//the object to float with. i.e trees also float
	 private  GameObject wt;

	public GameObject alternativeFloatObject;


	 public void Start(){
		if(!alternativeFloatObject) wt = GameObject.FindWithTag("water"); else wt = alternativeFloatObject;
	}

	 public void FixedUpdate(){
		 //donot float with trees or heavy stuff
		if(!rigidbody.transform.root.CompareTag("pickableHeavy") && !rigidbody.isKinematic){
			if(transform.position.y < wt.transform.position.y){
				rigidbody.AddRelativeTorque(Random.Range(-randomTurn,randomTurn),Random.Range(-randomTurn,randomTurn),Random.Range(-randomTurn,randomTurn));
				// Each step moves the vertical speed a deltaTime fraction toward boyancy: at -5
				// with deltaTime 0.02 and boyancy 10 it becomes -4.7.
				rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, new Vector3(rigidbody.velocity.x, boyancy,
	rigidbody.velocity.z), Time.deltaTime);
			}
		}
	}
	 public  void Main(){
	}

}
