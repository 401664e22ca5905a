/*
 * Drives a geyser's lift. OnTriggerStay starts upWego and freezeWeDo for boxes. A heavy object not
 * held in HANDCENTER sets the lift to liftPowerStuck, turns the water off through geiserRot and
 * raises the linked geyser through upliftChange. OnTriggerExit of that object undoes all three,
 * and Update scales the water particles to the current lift.
 */
using UnityEngine;
using System.Collections;
 
 [System.Serializable]
public class geiser_collision_uplift : MonoBehaviour {
	public geiser_behaviour geiserRot;
	public geiser_collision_uplift objScript;
	public float liftPowerDefault = 4.0f;
	public float liftPowerStuck = 2f;
	public float liftPowerCurrent = 0f;
	public float liftPowerMultiplier = 1.55f;
	public GameObject affectsOtherGeiser;
	public float affectsOtherGeiserAmount = 0;
	public bool pressure = false;
	private ParticleEmitter tParticles;
	
	public void Start() {
			liftPowerCurrent = liftPowerDefault;
			tParticles = (ParticleEmitter)transform.root.Find("waterparticles").GetComponent(typeof(ParticleEmitter));
	}
	
	
public void OnTriggerStay (Collider other) {
		if(other.CompareTag("pickable")) {
			// These start every physics step during the overlap, so many copies run at once for
			// one collider.
			StartCoroutine("upWego",other);
			StartCoroutine("freezeWeDo",other);
		} else if(other.CompareTag("explosiveBox") || other.CompareTag("explosiveBoxOnFire")) {
			StartCoroutine("upWego",other);
			StartCoroutine("freezeWeDo",other);
		} else if(other.CompareTag("pickableHeavy")) {
			string tparent = string.Empty;
			if (other.transform.parent!=null) { 
				tparent = other.transform.parent.name;
			} 
			if(tparent != "HANDCENTER") {
			upliftChange(affectsOtherGeiserAmount,true); //levert positief geiser van aan de andere kant op limiet
			liftPowerCurrent = liftPowerStuck;
			StartCoroutine("upWego",other);
			StartCoroutine("freezeWeDo",other);
			geiserRot.setWaterDirectly(false);
			}
		}
	}
	
	public void OnTriggerExit(Collider other) {
		// Stopping by name ends every running upWego on this component, for any collider.
		StopCoroutine("upWego");
		if(other.CompareTag("pickableHeavy")) {
			liftPowerCurrent = liftPowerDefault;
			StartCoroutine("upWego",other);
			geiserRot.setWaterDirectly(true);
			//trekt terug van afgeleide geiser aan deze kant op
			//trekt terug van afgeleide geiser aan deze kant op
			upliftChange(affectsOtherGeiserAmount,false); //trekt terug van afgeleide geiser aan deze kant op
		}
	}
	
	public void upliftChange(object howMuch,object modus) {
		// The pressure flag makes each change apply once: of the repeated true calls, only the
		// first adds the amount, and false only undoes it after a true.
		if (Equals(modus, pressure)) return;
		pressure = (bool)modus;
		if(!affectsOtherGeiser) {
				print("doesnt affect other geiser");
		} else if (affectsOtherGeiserAmount == 0) {
				print("affectsOtherGeiserAmount is 0, so it won't do much...");
		} else {
			if (Equals(modus, false)) {
				// Example: an amount of 1.5 raises the other geyser's default and current lift
				// from 4 to 5.5 while blocked and takes them back to 4 on exit. howMuch must be a
				// boxed float.
				howMuch = 0-(float)howMuch;
			}
			geiser_collision_uplift com;
			com = (geiser_collision_uplift)affectsOtherGeiser.GetComponentInChildren(typeof(geiser_collision_uplift));
			com.liftPowerDefault   += (float)howMuch;
			com.liftPowerCurrent 	+= (float)howMuch;

			if (com.liftPowerDefault == com.liftPowerStuck) {
				print("Belangrijk: met deze optelling krijgt de geiser dezelfde waarde voor liftPowerCurrent als liftPowerStuck! Aanpassen dus.");
			}			
		}
	}
	
	
	
	 public void Update () {
 		// Example: a lift of 4 gives an upward particle speed of 16, and a stuck lift of 2 gives
 		// 8.
 		tParticles.localVelocity = new Vector3 (1, liftPowerCurrent*4, 1);
     }
	
	public IEnumerator freezeWeDo(object other) {
			yield return new WaitForSeconds(0.8f);
			Collider otherCollider = (Collider)other;
			// The "boxcontainer" check stops the many waiting copies from adding a second
			// container. Boxes without a parent, or held in HANDCENTER, are skipped.
			if (otherCollider!=null && otherCollider.CompareTag("pickable")==true && otherCollider.gameObject!=null && otherCollider.transform.parent!=null && otherCollider.transform.parent.name != "HANDCENTER" && otherCollider.transform.Find("boxcontainer")==null) {
				otherCollider.rigidbody.isKinematic = true;
				GameObject newObj = new GameObject("boxcontainer");
				// With this tag, OnTriggerStay treats the child as a heavy object, and the child
				// moves with the box when the box is raised 10.5 units.
				newObj.tag = "pickableHeavy";
				CapsuleCollider k;
				k = (CapsuleCollider)newObj.AddComponent(typeof(CapsuleCollider));
				k.radius = 1f;
				newObj.layer = 10; // MySpecialObstructor layer
				newObj.transform.parent = otherCollider.gameObject.transform;
				newObj.transform.position = otherCollider.transform.position;
				otherCollider.transform.position += new Vector3(0, 10.5f, 0);
			}
			
	}
	
	public IEnumerator upWego(object other) {
		yield return new WaitForSeconds(0);
		if (other==null) yield break;
		Collider otherCollider = (Collider)other;
		if (otherCollider.gameObject!=null && otherCollider.transform.parent!=null) {
			if (otherCollider.gameObject.layer==9) {
				for(int i=0;i<30;++i) {
					// Each copy adds current × multiplier per frame for 30 frames. Example: 4 ×
					// 1.55 = 6.2 per frame, about 186 in total.
					otherCollider.rigidbody.velocity += new Vector3(0, liftPowerCurrent * liftPowerMultiplier, 0);
					yield return new WaitForSeconds (0f);
				}
			}
		}
	}
public void Main() {
}
}
