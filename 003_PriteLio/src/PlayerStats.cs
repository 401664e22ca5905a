/*
 * Accumulates per-player counters: sessions, level and play time, wins, losses and three kinds of
 * crash. The counters grow only through the Add methods, and the long constructor sets them all at
 * once.
 */
using UnityEngine;

public class PlayerStats {
	private int sessionCount;
	private float levelTime;
	private float playTime;
	public bool PlayTimeAdded;
	private int wins;
	private int loses;
	private int wallVictims;
	private int kamikazeCrashs;
	private int noRespectCrashs;
	
	public PlayerStats() {
	}
	
	/// <summary>
	/// Sets every counter in one step; PlayTimeAdded stays false.
	/// </summary>
	public PlayerStats(
			int sessionCount, 
			float levelTime, 
			float playTime, 
			int wins,
			int loses,
			int wallVictims,
			int kamikazeCrashs,
			int noRespectCrashs) {
		this.sessionCount = sessionCount;
		this.levelTime = levelTime;
		this.playTime = playTime;
		this.wins = wins;
		this.loses = loses;
		this.wallVictims = wallVictims;
		this.kamikazeCrashs = kamikazeCrashs;
		this.noRespectCrashs = noRespectCrashs;
	}
	
	public int SessionCount {
		get {
			return sessionCount;
		}
	}
	
	public void AddSession() {
		sessionCount++;
	}
	
	public float LevelTime {
		get {
			return levelTime;
		}
	}
	
	public void AddLevelTime(float diff) {
		levelTime += diff;
	}
	
	public float PlayTime {
		get {
			return playTime;
		}
	}
	
	/// <summary>
	/// Adds time only while PlayTimeAdded is false, then sets it. A first call with 12.5 adds 12.5,
	/// and a later 3.0 is dropped until outside code clears the public flag.
	/// </summary>
	public void AddPlayTime(float diff) {
		// special logic due to round-ending event handling
		if (!PlayTimeAdded) {
			playTime += diff;
		}
		PlayTimeAdded = true;
	}
	
	public int Wins {
		get {
			return wins;
		}
	}
	
	public void AddWin() {
		wins++;
	}

	public int Loses {
		get {
			return loses;
		}
	}
	
	public void AddLose() {
		loses++;
	}
	
	public int WallVictims {
		get {
			return wallVictims;
		}
	}
	
	public void AddWallVictim() {
		wallVictims++;
	}
	
	public int KamikazeCrashs {
		get {
			return kamikazeCrashs;
		}
	}
	
	public void AddKamikazeCrash() {
		kamikazeCrashs++;
	}
	
	public int NoRespectCrashs {
		get {
			return noRespectCrashs;
		}
	}
	
	public void AddNoRespectCrash() {
		noRespectCrashs++;
	}
	
}
