// 003 calls the light-cycle menu StartupGUI: it is 002's StartupGUIJs, one class under two names.
global using StartupGUI = StartupGUIJs;

using UnityEngine;

/// <summary>
/// The menu's part that the race scripts use: the one menu object, kept across levels, that holds
/// the chosen game type and the player's own data, moves players between teams, and hides while a
/// race runs.
/// </summary>
public partial class StartupGUIJs
{
	public enum GameType { Tutorial, Practice, SinglePlayer, Multiplayer }

	private static StartupGUIJs instance = null;
	public static StartupGUIJs Instance {
		get { return instance; }
	}

	public GameType selectedGameType;

	/// <summary>
	/// A race is loading or running: the menu's own flag, which Play sets, so the menu shows again
	/// only when the race gives control back.
	/// </summary>
	public bool isInGame {
		get { return isLoading; }
		set { isLoading = value; }
	}
	public bool isConfigurationScreen = true;
	public GameObject cameraMain;

	public string[] defaultNames = { "Troff", "Tron", "Unity", "MCP", "MS-DOS", "Excel", "Word", "AntiVir", "Ozone", "Cubase", "Logic", "Wavelab" };
	public Color[] defaultColors = { Color.cyan, Color.yellow, Color.magenta, Color.green, Color.red, new Color(1f, 0.5f, 0f) };

	private bool isServerReady = false;
	public bool IsServerReady {
		get { return isServerReady; }
	}

	public PlayerData PlayerSelfData {
		get { return GameData.Instance.PlayerSelfData; }
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			// self destruction: the menu of a reloaded start level
			DestroyImmediate(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public string PickRandomDefaultName()
	{
		return defaultNames[Random.Range(0, defaultNames.Length)];
	}

	public Color PickRandomDefaultColor()
	{
		return defaultColors[Random.Range(0, defaultColors.Length)];
	}

	/// <summary>
	/// Moves the player into the team, or out of any team for null; in a network game every peer
	/// is told, through RPCJoinTeam.
	/// </summary>
	public void JoinTeam(TeamData team, PlayerData player)
	{
		string teamID = team == null ? "" : team.UniqueID;
		if (Network.isClient || Network.isServer) {
			networkView.RPC("RPCJoinTeam", RPCMode.All, teamID, player.UniqueID);
		} else {
			MovePlayer(team, player);
		}
	}

	private void MovePlayer(TeamData team, PlayerData player)
	{
		if (player.Team != null) {
			player.Team.TeamMembers.Remove(player);
		}
		player.Team = team;
		if (team != null) {
			team.TeamMembers.Add(player);
		}
	}

	/// <summary>
	/// Control comes back to the menu when a race ends.
	/// </summary>
	public void GameFinished()
	{
		isInGame = false;
	}

	[RPC]
	public void RPCCreateTeam(string teamID, string teamName)
	{
		TeamData team = new TeamData(teamID, teamName);
		if (!GameData.Instance.Teams.Contains(team)) {
			GameData.Instance.Teams.Add(team);
		}
	}

	/// <summary>
	/// An empty team ID takes the player out of any team.
	/// </summary>
	[RPC]
	public void RPCJoinTeam(string teamID, string playerID)
	{
		TeamData team = GameData.Instance.Teams.Find(t => t.UniqueID == teamID);
		MovePlayer(team, NetworkManager.Instance.GetPlayer(playerID));
	}

	/// <summary>
	/// The server tells whether a race runs on it; the lobby waits while one does.
	/// </summary>
	[RPC]
	public void RPCIsServerPlaying(int isPlaying)
	{
		isServerReady = isPlaying == 0;
	}
}
