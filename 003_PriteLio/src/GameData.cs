/*
 * Holds game settings, network mode flags and the team list in a lazily created singleton.
 * PlayerSelfData likewise creates the local player's data on first access, marked as user
 * controlled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData {
	public bool IsStandaloneServer;
	public bool IsNetworkActive;
	
	private static GameData instance;
	private PlayerData playerSelfData;
	
	public int DifficultyLevel = 10;
	public int ProactiveLevel = 1;
	public int TeamCount = 2;
	public int TeamSize = 3;
	
	private List<TeamData> teams = new List<TeamData>(5);
	
	
	public GameData() {
	}
	
	public static GameData Instance {
		get {
			if (instance == null) {
				instance = new GameData();
			}
			return instance;
		}
	}
	
	public PlayerData PlayerSelfData {
		get {
			if (playerSelfData == null) {
				playerSelfData = new PlayerData();
				playerSelfData.IsUserControlled = true;
			}
			return playerSelfData;
		}
	}
	
	/// <summary>
	/// Returns the list itself, so callers change the teams directly.
	/// </summary>
	public List<TeamData> Teams {
		get {
			return teams;
		}
	}
}
