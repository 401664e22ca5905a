/*
 * Describes a team with a name, member list and flags, identified by a GUID created at
 * construction or passed in. Equality compares UniqueID only.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TeamData {
	private string uniqueID;
	
	public bool IsPlayersTeam;							// main user
	
	public string TeamName = "Nameless Team";
	public List<PlayerData> TeamMembers = new List<PlayerData>(5);
	
	public bool IsSpawning = true;						// start out with true
	
	public TeamData(string teamName) {
		this.uniqueID = Guid.NewGuid().ToString();
		TeamName = teamName;
	}
	
	/// <summary>
	/// Takes an existing ID so the team keeps that identity; the ID's format is not checked.
	/// </summary>
	public TeamData(string uniqueID, string teamName) {
		this.uniqueID = uniqueID;
		TeamName = teamName;
	}
	
	public string UniqueID {
		get {
			return uniqueID;
		}
	}
	
	public override bool Equals(System.Object obj) {
		return obj is TeamData && UniqueID.Equals(((TeamData) obj).UniqueID); 	
	}
}
