using UnityEngine;

[System.Serializable]
public class coinRenderer : MonoBehaviour {
	//gameObject to turn...
public  GameObject tparent;
 public  float renderWhenNearenThan = 150;
 public  float sqrLen;
 private  GameObject playerObj;
 /// <summary>
 /// The coin script starts off and is switched only by this renderer's visibility.
 /// </summary>
 public void Start(){
	(tparent.GetComponent(typeof(coin)) as coin).enabled= false;
	playerObj = GameObject.Find("_PLAYER");

}
 //the coin is only enabled while it is visible
 public void OnBecameVisible() {
	(tparent.GetComponent(typeof(coin)) as coin).enabled= true;
 }
 public void OnBecameInvisible() {
(tparent.GetComponent(typeof(coin)) as coin).enabled= false;
 }
 public  void Main(){
 }

}
