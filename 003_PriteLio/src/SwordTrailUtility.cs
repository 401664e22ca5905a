/*
 * Finds marker transforms under a root by name and builds one SwordTrailController for each
 * odd-numbered marker paired with the next even-numbered one. The search shares a static hits
 * array: FindTransfomrByNameInChildren resets it and the recursive walk appends to it. The walk
 * also destroys any object that already carries a SwordTrailController, so a second SetSwordTrails
 * call removes the trails made by the first.
 */
using System;
using UnityEngine;

public class SwordTrailUtility
{
	private static Transform[] hits = new Transform[0];

	public static Transform[] FindTransfomrByNameInChildren(string name, Transform t){
		hits = new Transform[0];
		FindTransformsByNameRecursively(name, t);
		return hits;
	}

	private static void FindTransformsByNameRecursively(string name, Transform t){	
		SwordTrailController stc = (SwordTrailController)t.GetComponent(typeof(SwordTrailController));
		// A trail object's subtree is neither matched nor searched; if the root itself has a
		// controller, the result is empty.
		if(stc){
			GameObject.Destroy(stc.gameObject);
			return;
		}
				
		// Case-sensitive substring match.
		if(t.name.Contains(name)){									
			AddTransformTohits(t);
		}
		foreach(Transform child in t){
			FindTransformsByNameRecursively(name, child);
		}
	}

	private static void AddTransformTohits(Transform t){
		// Grows the array by one per hit, copying the old entries.
		Transform[] temp = new Transform[hits.Length+1];
		for(int i = 0; i < hits.Length ; i++){
			temp[i] = hits[i];
		}
		temp[hits.Length] = t;
		hits = temp;
	}
	

	public static void SetSwordTrails(Transform rootObjectToSearch, string hitCriteria, bool emitFromStart) {
		cnAvatarAnimation animation = (cnAvatarAnimation)rootObjectToSearch.GetComponent(typeof(cnAvatarAnimation));
		// if we have an cnAvatarAnimation, we can set the pointer to this SwordTrailContoller

		Transform[] hitPoints = FindTransfomrByNameInChildren(hitCriteria, rootObjectToSearch);
		int semantics = hitPoints.Length;
		if(semantics == 0)
		{
			return;
		}
		
		Transform topPoint = null;
		
		int swordCount = 0;
		for (int i = 0; i < hitPoints.Length; i++)
		{
			string name = hitPoints[i].name;
			// The last two characters of every hit's name must be digits, for example a name
			// ending in 07 gives 7; a shorter or non-numeric suffix throws.
			int stagNumber = Convert.ToInt32((name.Substring(name.Length - 2, 2)));
			if(stagNumber % 2 == 1)
			{
				topPoint = hitPoints[i];
				Transform bottomPoint = null;
                    foreach(Transform t in hitPoints){                        
                        // If several hits carry the matching number, the last one wins.
                        if(Convert.ToInt32(t.name.Substring(t.name.Length - 2, 2)) == stagNumber + 1){
                            bottomPoint = t;        
                        }                           
                    }
                if(bottomPoint == null){
                    Debug.LogError("No Sequential Stag found to Top Stag " + stagNumber.ToString());
                }else{
                    // Names come from the hit's index: index 0 gives "SwordTrail 1" and index 2
                    // gives "SwordTrail 2".
                    GameObject stGO = new GameObject("SwordTrail " + (i/2.0f + 1.0f).ToString());
                    SwordTrailController stc = (SwordTrailController)stGO.AddComponent(typeof(SwordTrailController));			
                    if(animation != null){
                        // With several pairs, the animation keeps only the last trail created.
                        animation.swordTrail = stc;
                    }
                    stGO.transform.parent = rootObjectToSearch;
                    stc.topPoint = topPoint;
                    stc.bottomPoint = bottomPoint;
                    stc.Init(emitFromStart);
                }
			}
		}
	}
}
