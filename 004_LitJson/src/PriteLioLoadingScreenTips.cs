/*
 * Picks one loading screen tip at random. On each call, RandomPickTips reloads a localized text
 * resource and keeps its non-blank lines. It then adds the built-in tips and returns one entry
 * chosen uniformly from them. The loaded asset and split lines are kept in fields but are rebuilt
 * each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriteLioLoadingScreenTips : MonoBehaviour 
{
	public TextAsset taTips;		
	

	string[] arrTips;

	/// Tips that are always offered alongside the localized ones.
	private static readonly string[] arrExtraTips = new string[] {
		"Enchanting NPCs are found in most gathering areas. Bring the materials that Fusion monsters drop and power up the gear you already like.",
		"High enchant levels are a gamble. Helping items raise your odds or stop your gear from losing a level when an attempt fails.",
		"Gear you have outgrown does not have to be sold. Break it down at an Enchanting NPC and get enchantment materials back instead.",
		"Stack matching enchantment materials, or matching C.R.A.T.E.s, at the BREAK ITEMS window to trade them up for a better one.",
		"Register rare gear into your Item Collection. Finishing a group grants permanent stat bonuses, and half a group already pays off.",
		"Your Item Collection is shared by every character on your account, so nothing you register there is ever lost.",
	};

	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public string RandomPickTips()
	{
		// The resource name is "GameTips" followed by the suffix in localized.attachStr at index
		// localized.local.
		taTips = (TextAsset)Resources.Load("GameTips" + localized.attachStr[(int)localized.local]);

		// A missing resource yields an empty array, so only the built-in tips remain.
		arrTips = taTips != null ? taTips.text.Split('\n') : new string[0];

		List<string> lstTips = new List<string>();
		for (int ii = 0; ii < arrTips.Length; ii++)
		{
			// Trim also strips a trailing '\r' from files with Windows line endings, and lines
			// left empty are dropped.
			string line = arrTips[ii].Trim();
			if (line.Length > 0)
				lstTips.Add(line);
		}
		for (int ii = 0; ii < arrExtraTips.Length; ii++)
			lstTips.Add(arrExtraTips[ii]);

		// While arrExtraTips has entries the list is never empty, so this return applies only if
		// those tips are removed.
		if (lstTips.Count == 0)
			return "";

		// The integer form of Random.Range excludes its maximum, so the index runs from 0 to
		// Count-1.
		return lstTips[Random.Range(0, lstTips.Count)];
	}
}
