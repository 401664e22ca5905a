/*
 * Removes DoorPrefab1 once the box flag is set; that flag is read only in Start, so later changes
 * go unseen.
 */
using UnityEngine;

public class LevelTest : MonoBehaviour
{
    public static bool boxActive1 = false;
	
    public GameObject DoorPrefab1;
	
    public void Start()
    {
        boxActive1 = BoxActivated.activated;
    }
	
	public void Update ()
    {
        if(boxActive1 && !(DoorPrefab1 == null))
        {
            Destroy(DoorPrefab1);
        }	
	}
}
