using UnityEngine;

public partial class PlayerData {
	/// <summary>
	/// The constructor the shorter ones end in: the player's ID, name and wall colour.
	/// </summary>
	public PlayerData(string id, string name, Color wallColor) {
		this.uniqueID = id;
		this.PlayerName = name;
		this.WallColor = wallColor;
	}
}
