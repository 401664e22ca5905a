/*
 * Describes one player: identity, name, wall color, control flags, alive state, AI levels, network
 * player and lazily created stats. The shorter constructors fill a missing id, name and color from
 * a new GUID and StartupGUI's random defaults. Equality compares UniqueID only.
 */
using System;
using UnityEngine;

public partial class PlayerData {
	public string uniqueID;
	public string PlayerName;
	public TeamData Team;
	public Color WallColor;
	public bool IsUserControlled;						// main user
	public bool IsNetworkControlled;					// user of a remote web client
	
	// attributes
	private bool isAlive;
	private int difficultyLevel;
	private int proactiveLevel;
	
	private NetworkPlayer networkPlayer;
	
	private PlayerStats stats;
	
	/// <summary>
	/// Each call draws a fresh GUID, so two players built this way never compare equal.
	/// </summary>
	public PlayerData() : this(Guid.NewGuid().ToString(), StartupGUI.Instance.PickRandomDefaultName(), StartupGUI.Instance.PickRandomDefaultColor()) {
	}
	
	public PlayerData(string id) : this(id, StartupGUI.Instance.PickRandomDefaultName(), StartupGUI.Instance.PickRandomDefaultColor()) {
	}
			
	public PlayerData(string id, string name) : this(id, name, StartupGUI.Instance.PickRandomDefaultColor()) {
	}
	
	public string UniqueID {
		get {
			return uniqueID;
		}
	}
	
	public bool IsAlive {
		get {
			return isAlive;
		}
		set {
			isAlive = value;
		}
	}
	
	public int DifficultyLevel {
		get {
			return difficultyLevel;
		}
		set {
			// Clamped to 1..10, e.g. setting 15 stores 10; CycleAI reads this on every decision.
			difficultyLevel = Mathf.Clamp(value, 1, 10);
		}
	}
	
	public int ProactiveLevel {
		get {
			return proactiveLevel;
		}
		set {
			// Clamped to 0..40; at 0, CycleAI never turns proactively.
			proactiveLevel = Mathf.Clamp(value, 0, 40);
		}
	}
	
	public NetworkPlayer NetworkPlayer {
		get {
			return networkPlayer;
		}
		set {
			networkPlayer = value;
		}
	}
	
	public PlayerStats Stats {
		get {
			if (stats == null) {
				stats = new PlayerStats();
			}
			return stats;
		}
		set {
			stats = value;
		}
	}
	
	/// <summary>
	/// Instances with the same ID are equal even when their names or stats differ.
	/// </summary>
	public override bool Equals(System.Object obj) {
		return obj is PlayerData && UniqueID.Equals(((PlayerData) obj).UniqueID); 	
	}
}
