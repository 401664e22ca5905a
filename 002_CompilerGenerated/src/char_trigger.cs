/*
 * When an enemy-tagged trigger touches the player while the walker is not already hurt, this calls
 * char_hurt's igothurt by name. Unless the player is swimming, it sets the animation wrap mode to
 * Once. It also makes the pickup script drop anything being carried.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class char_trigger : MonoBehaviour 
{
	public GameObject myPlayerAnim;
	
	public GameObject myPlayerRoot;
	
	public char_pickup char_pickup_script;
	
	// object entered by player - trigger events
	public void OnTriggerEnter(Collider other)
	{
		string stringCompareOption = other.tag;

		if (stringCompareOption == "enemy" && !RuntimeServices.ToBool(RuntimeServices.GetProperty(this.myPlayerRoot.GetComponent(typeof(char_walker)), "ishurt")))
		{
			UnityRuntimeServices.Invoke(this.myPlayerRoot.GetComponent(typeof(char_hurt)), "igothurt", new System.Object[0], typeof(MonoBehaviour));

			if (!RuntimeServices.ToBool(RuntimeServices.GetProperty(this.myPlayerRoot.GetComponent(typeof(char_walker)), "swimmode")))
			{
				this.myPlayerAnim.animation.wrapMode = WrapMode.Once;
			}
			// and if carrying something, leave it
			if (this.char_pickup_script.activeobj)
			{
				// This uses letgoThingie, so the throw clip plays and the release follows after
				// its delay.
				this.char_pickup_script.StartCoroutine_Auto(this.char_pickup_script.letgoThingie());
			}
		}
	}
}
