/*
 * Keeps a single persistent multiplayer session manager that probes NAT ability, starts and
 * registers a server, polls the master server for hosts, and tracks connected players on every
 * peer. Players are announced through RPCRegisterUser and removed through RPCOnPlayerDisconnected,
 * so the ID map stays in step across peers. On the server, OnPlayerConnected replays existing
 * players, their stats and the teams to each newcomer, and OnPlayerDisconnected tears a leaving
 * player down. A standalone server build runs StartupStandaloneServer from Awake and re-registers
 * with the master server every minute. Other scripts reach it through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RenraVelLogging;

/// <summary>
/// The NetworkView is required because every RPC here is sent through networkView, whose group
/// Awake sets to 0.
/// </summary>
[RequireComponent (typeof(NetworkView))]
public class NetworkManager : MonoBehaviour
{
	private static readonly RenraVelLogger log = new RenraVelLogger(typeof(NetworkManager));

	/// <summary>
	/// Matches the group Awake assigns to this manager's NetworkView and the first group cleared in
	/// OnPlayerDisconnected.
	/// </summary>
	public const int NV_GROUP_MANAGER = 0;

	private static NetworkManager instance = null;
	public int CurrentLobbyGroup {get{return currentLobbyGroup;}}
	public int CurrentChatGroup {get{return currentChatGroup;}}
	public int CurrentLevelGroup {get{return currentLevelGroup;}}

	public StartupGUI mainConfiguration;
	public bool isActiveServerBuild = false;
	public bool isStandaloneServer = false;
	public bool isStandaloneServerWithCamera = false;
	
	public string mpGameTypeName = "RenraVelUMTRON";
	public string mpGameName = "TheOnlyGame-JoinIn!!!";
	public string mpGameComment = "V0.6";
	public int serverPort = 25002;
	
	private int currentLobbyGroup = 1;
	private int currentChatGroup = 2;
	private int currentLevelGroup = 10;
	
	/// <summary>
	/// Set only when TestNAT finds no NAT punchthrough, so that NAT-dependent hosts can be filtered
	/// from the client list.
	/// </summary>
	private bool filterNATHosts = false;
	public bool FilterNATHosts {get{return filterNATHosts;}}
	
	private bool doServerCheck = false;
	public bool DoServerCheck {
		get {return doServerCheck;}
		set {doServerCheck = value;}
	}

	private bool canBeServer = false;
	public bool CanBeServer {get{return canBeServer;}}
	
	private bool netWorkCreator = false;
	public bool NetWorkCreator {get{return netWorkCreator;}}

	private bool doneProbingPublicIP = false;

	private int lastLevelPrefix = 0;
	public int LastLevelPrefix {
		get {return lastLevelPrefix;}
		set {lastLevelPrefix = value;}
	}

	private bool requestingHostList = false;
	private float requestingHostListStartTime;
	
	public bool RequestingHostList {
		get {return requestingHostList;}
		set {requestingHostList = value;}
	}
	
	/// <summary>
	/// True once more than 5 seconds of real time have passed since GetHostList started a request,
	/// e.g. started at 12.0 and now 17.5 gives 5.5, which is timed out.
	/// </summary>
	public bool IsPollingTimedOut {
		get {
			return Time.realtimeSinceStartup - requestingHostListStartTime > 5;
		}
	}

	/// <summary>
	/// Keyed by player unique ID and filled on every peer by RPCRegisterUser; GetPlayer(string),
	/// Players and PlayerCount all read it.
	/// </summary>
	private Dictionary<string, PlayerData> mapIDsPlayers = new Dictionary<string, PlayerData>(20);
	/// <summary>
	/// Every RPCRegisterUser sender is appended here; on the server its count after removal decides
	/// whether a standalone server cleans up.
	/// </summary>
	private List<NetworkPlayer> networkPlayers = new List<NetworkPlayer>(20);
	/// <summary>
	/// Filled only on the server or a standalone server, so GetPlayer(NetworkPlayer) works only
	/// there.
	/// </summary>
	private Dictionary<NetworkPlayer,PlayerData> networkPlayerData = new Dictionary<NetworkPlayer, PlayerData>(20);
	
	public static NetworkManager Instance {
		get { return instance; }
	}
	
	private void Awake()
	{ 
		// A second manager, for example from reloading the start scene, destroys itself at once so
		// the surviving one keeps its player maps.
		if( instance != null && instance != this) {
			// self destruction
			DestroyImmediate(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	    networkView.group = 0;
		bool runsOnWebPlayer = (Application.platform == RuntimePlatform.WindowsWebPlayer) || 
			(Application.platform == RuntimePlatform.OSXWebPlayer);
		
		// The active-server flag is forced off in the web player whatever the inspector says.
		isActiveServerBuild = isActiveServerBuild && !runsOnWebPlayer;
		
		GameData.Instance.IsStandaloneServer = isStandaloneServer;
		// A standalone server skips the startup choices: it forces multiplayer, shows the camera
		// and configuration screen only if asked, and starts its server loop.
		if( GameData.Instance.IsStandaloneServer) {
		    mainConfiguration.selectedGameType = StartupGUI.GameType.Multiplayer; 
			mainConfiguration.cameraMain.active = isStandaloneServerWithCamera;
			mainConfiguration.isConfigurationScreen = isStandaloneServerWithCamera;
		    StartCoroutine(StartupStandaloneServer());
		}
	}

	private void Start () 
	{
	}
	
	private void Update()
	{
		// Refreshed every frame from Unity's network state; this method only ever turns
		// runInBackground on, so a session keeps running when the window loses focus.
		GameData.Instance.IsNetworkActive = Network.isClient || Network.isServer;
		if( GameData.Instance.IsNetworkActive|| GameData.Instance.IsStandaloneServer) {
		    Application.runInBackground = true;
		}
	}
	
	public PlayerData GetPlayer(NetworkPlayer networkPlayer)
	{
	    // Throws KeyNotFoundException if the player was never registered here, which on a client
	    // is every player.
	    return networkPlayerData[networkPlayer];
	}
	
	public PlayerData GetPlayer(string playerID)
	{
	    return mapIDsPlayers[playerID];
	}

	public List<PlayerData> Players {
		get {
			// Returns a copy, so callers such as UpdatePlayerStats get a snapshot rather than the
			// live dictionary values.
			return new List<PlayerData>(mapIDsPlayers.Values);
		}
	}

	public int PlayerCount {
		get {
			return mapIDsPlayers.Count;
		}
	}

	public IEnumerator StartupStandaloneServer()
	{
		log.Info("Starting up standalone server");
		// Retests NAT once a second until TestNAT sets canBeServer; a server is never started
		// before that.
		while( !canBeServer) {
			log.Info(TestNAT());
			yield return new WaitForSeconds(1);
		}
		StartServer();
		// Runs for as long as this object lives, re-registering the host every 60 seconds.
		while( true)
		{
		    log.DebugFormat("STILL ALIVE: Re-Registering as '{0}'/'{1}'/'{2}'", mpGameTypeName, mpGameName, mpGameComment);
		    MasterServer.RegisterHost(mpGameTypeName, mpGameName, mpGameComment);
			yield return new WaitForSeconds(60);
		}
	}
	
	public void ProbePublicIP()
	{
		doneProbingPublicIP = false;
	}

	/// <summary>
	/// Runs Unity's connection test and maps its status to a log message, the NAT setting and
	/// canBeServer; Undetermined or Error leave canBeServer false, which keeps
	/// StartupStandaloneServer polling.
	/// </summary>
	public string TestNAT()
	{
		var natCapable =  Network.TestConnection();
		var message = "ERROR in TestNAT()!";
		switch (natCapable)
		{	
			case ConnectionTesterStatus.Error: 
			    message = ("Problem determining NAT capabilities");
				canBeServer = false;
				break;
			
			case ConnectionTesterStatus.Undetermined: 
		    	message = ("Undetermined NAT capabilities");
				canBeServer = false;
			    break;
			
			case ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
				message = "Cannot do NAT punchthrough, filtering NAT enabled hosts for client connections, impossible to run a server.";
				filterNATHosts = true;
				Network.useNat = false;
				canBeServer = false;
				break;
			
			case ConnectionTesterStatus.PublicIPPortBlocked:
			case ConnectionTesterStatus.PrivateIPHasNATPunchThrough:
				// While doneProbingPublicIP is false a blocked port or a NAT-capable private
				// address still counts as server-capable; once it is true the same status makes
				// canBeServer false.
				if (doneProbingPublicIP)
				{
					message = string.Format("Non-connectable public IP address (port {0} blocked), NAT punchthrough can circumvent the firewall.", serverPort);
					canBeServer = false;
				}
				else 
				{
					message = ("NAT punchthrough capable. Enabling NAT punchthrough functionality.");
					canBeServer = true;
				}
				Network.useNat = true;
				break;
			
			case ConnectionTesterStatus.PublicIPIsConnectable:
				message = ("Directly connectable public IP address.");
				Network.useNat = false;
				canBeServer = true;
				break;
	
			case ConnectionTesterStatus.PublicIPNoServerStarted:
				message = ("Public IP address but server not initialized, it must be started to check server accessibility.");
				Network.useNat = false;
				canBeServer = true;
				break;
			
			// Any other status leaves every flag as it was and returns the default error text.
			default:
				break;
	    }
		return message;
	}
	
	public IEnumerator GetHostList()
	{
		//poll master server for host information
		MasterServer.ClearHostList();
	    MasterServer.RequestHostList(mpGameTypeName);
		requestingHostList = true;
		// The start time feeds IsPollingTimedOut; the flag is cleared again in
		// OnConnectedToServer.
		requestingHostListStartTime = Time.realtimeSinceStartup;
		yield return new WaitForEndOfFrame();
	}
	
	public void StartServer()
	{
		log.InfoFormat("Starting server with {0} connections on port {1}",20, serverPort);
		// Allows 20 connections on serverPort and registers with the master server under the
		// configured type, name and comment.
		Network.InitializeServer(20, serverPort);
		log.InfoFormat("Registering as '{0}'/'{1}'/'{2}'", mpGameTypeName, mpGameName, mpGameComment);
	    MasterServer.RegisterHost(mpGameTypeName, mpGameName, mpGameComment);
		doServerCheck = false;
		log.Info("StartServer is finished");
	}
	
	private void OnFailedToConnectToMasterServer(NetworkConnectionError info) 
	{
		log.ErrorFormat("Could not connect to master server: {0}", info);
	}
	
	private void OnFailedToConnect(NetworkConnectionError info)
	{
		log.ErrorFormat("Could not connect to server: {0}", info);
	}

	private void OnServerInitialized()
	{
		log.Info("Successfully started up server - now listing for connections...");
	}
	
	private void OnConnectedToServer()
	{
		log.Info("Successfully connected to game server");
		//disable polling
		requestingHostList = false;

		// register with the server
		var self = GameData.Instance.PlayerSelfData;
		SimpleChat.Instance.SendNetworkMessage(self.PlayerName, "connected");
	    // Sent to All, so the joining client also registers itself locally; isNew 1 makes other
	    // peers play the login sound.
	    networkView.RPC("RPCRegisterUser", RPCMode.All, self.UniqueID, self.PlayerName, self.WallColor.r, self.WallColor.g, self.WallColor.b, 1);
	}

	[RPC]
	public void RPCRegisterUser(string playerID, string playerName, float r, float g, float b, int isNew, NetworkMessageInfo info)
	{
		var playerData = new PlayerData(playerID, playerName, new Color(r, g, b));
		var player = info.sender;
		log.DebugFormat("Trying to register user: {0} {1}:{2}", playerName, player.ipAddress, player.port);
		networkPlayers.Add(player);
		mapIDsPlayers.Add(playerID, playerData);
		if( isStandaloneServer || Network.isServer)
		{
		    playerData.NetworkPlayer = player;
		    networkPlayerData.Add(player, playerData);
		}
		// The login sound plays only for fresh joins from someone else, not for replays (isNew 0)
		// from OnPlayerConnected or for one's own registration.
		if (isNew == 1 && playerID != GameData.Instance.PlayerSelfData.UniqueID) {
			SoundManager.Instance.Play(SoundManager.Instance.userLoggedIn);
		}
		log.DebugFormat("{0} {1}:{2} registered successfully", playerName, player.ipAddress, player.port);
	}

	/// <summary>
	/// Pushes every known player's stats to all other peers, each of which overwrites its copy in
	/// RPCUpdatePlayerStats.
	/// </summary>
	public void UpdatePlayerStats() 
	{
		foreach (var player in Players) {
			networkView.RPC("RPCUpdatePlayerStats", 
				RPCMode.Others,
				player.UniqueID,
				player.Stats.SessionCount,
				player.Stats.LevelTime,
				player.Stats.PlayTime,
				player.Stats.Wins,
				player.Stats.Loses,
				player.Stats.WallVictims,
				player.Stats.KamikazeCrashs,
				player.Stats.NoRespectCrashs);
		}
	}

	[RPC]
	public void RPCUpdatePlayerStats(string playerID, int sessionCount, float levelTime, float playTime, int wins, int loses, int wallVictims, int kamikazeCrashs, int noRespectCrashs) 
	{
		var stats = new PlayerStats(sessionCount, levelTime, playTime, wins, loses, wallVictims, kamikazeCrashs, noRespectCrashs);
		// Throws if the player ID has not yet been registered on this peer, so the stats must
		// arrive after RPCRegisterUser.
		var p =  GetPlayer(playerID);
		p.Stats = stats;
	}
	
	/// <summary>
	/// Runs on the server before the newcomer has registered itself, so networkPlayers holds only
	/// earlier players; each is replayed with isNew 0 and followed by its stats.
	/// </summary>
	private void OnPlayerConnected(NetworkPlayer player) 
	{
		log.InfoFormat("Player connected {0}:{1}, currently {2} players online - sending other players' data", player.ipAddress, player.port, networkPlayers.Count);
		foreach(var otherPlayer in networkPlayers) {
			log.DebugFormat("{0}:{1} =? {2}:{3}", player.ipAddress, player.port, otherPlayer.ipAddress, otherPlayer.port);
			if( !player.Equals(otherPlayer)) {
				var playerData = networkPlayerData[otherPlayer];
				log.DebugFormat("Sending player:  {0} {1}:{2}", playerData.PlayerName, player.ipAddress, player.port);
				networkView.RPC("RPCRegisterUser", player, playerData.UniqueID, playerData.PlayerName, playerData.WallColor.r, playerData.WallColor.g, playerData.WallColor.b, 0);
				networkView.RPC("RPCUpdatePlayerStats", player, 
					playerData.UniqueID,
					playerData.Stats.SessionCount,
					playerData.Stats.LevelTime,
					playerData.Stats.PlayTime,
					playerData.Stats.Wins,
					playerData.Stats.Loses,
					playerData.Stats.WallVictims,
					playerData.Stats.KamikazeCrashs,
					playerData.Stats.NoRespectCrashs);
			}
		}
		// send existing team data
		foreach(var team in GameData.Instance.Teams) {
			StartupGUI.Instance.networkView.RPC("RPCCreateTeam", player, team.UniqueID, team.TeamName);
		}
		foreach(var team in GameData.Instance.Teams) {
			foreach(var playerData in team.TeamMembers) {
				StartupGUI.Instance.networkView.RPC("RPCJoinTeam", player, team.UniqueID, playerData.UniqueID);
			}
		}
  	}
	
	private void OnPlayerDisconnected(NetworkPlayer player) 
	{
		// The player leaves the list first, so the count in the log and the cleanup check reflects
		// only the remaining players.
		networkPlayers.Remove(player);
		PlayerData playerData = GetPlayer(player);
		// RPCJoinTeam is sent to every peer for the leaving player before RPCOnPlayerDisconnected
		// removes that player's ID.
		StartupGUI.Instance.networkView.RPC("RPCJoinTeam", RPCMode.All, "", playerData.UniqueID);
		networkView.RPC("RPCOnPlayerDisconnected", RPCMode.All, playerData.UniqueID);
		log.InfoFormat("Player disconnected {0}:{1}, currently {2} players online", player.ipAddress, player.port, networkPlayers.Count);
		// remove data in case of standalone server
		if( GameData.Instance.IsStandaloneServer && networkPlayers.Count == 0)
		{
			log.InfoFormat("No more players, cleaning up...");
			GameData.Instance.Teams.Clear();
			// destroy RPC data
			Network.RemoveRPCsInGroup(0);
			Network.RemoveRPCsInGroup(1);
			Network.RemoveRPCsInGroup(2);
		}

		Network.DestroyPlayerObjects(player);
	}
	
	[RPC]
	public void RPCOnPlayerDisconnected(string uniqueID) 
	{
		// The player is looked up before removal so its name is still there for the log.
		PlayerData playerData = GetPlayer(uniqueID);
		mapIDsPlayers.Remove(uniqueID);
		log.InfoFormat("Player disconnected: {0}", playerData.PlayerName);
		SoundManager.Instance.Play(SoundManager.Instance.userLoggedOut);
	}
	
	private void OnApplicationQuit() 
	{
		log.Info("Closing game");
	    // The chat note and team leave are sent while still connected, before Disconnect cuts the
	    // link.
	    if (Network.isClient)
		{
			log.Info("Disconnecting from server");
			SimpleChat.Instance.SendNetworkMessage( GameData.Instance.PlayerSelfData.PlayerName , "shut down game");
			mainConfiguration.JoinTeam(null, GameData.Instance.PlayerSelfData);
			Network.Disconnect();
		}
	    if (Network.isServer)
		{
			log.Info("Shutting down server");
			SimpleChat.Instance.SendNetworkMessage( GameData.Instance.PlayerSelfData.PlayerName , "shut down game");
			mainConfiguration.JoinTeam(null, GameData.Instance.PlayerSelfData);
			MasterServer.UnregisterHost();
		}
	}
	
	private void OnDisconnectedFromServer()
	{
		log.Info("OnDisconnectedFromServer() started");
		// Clears teams and all three player collections so a later connection can register the
		// same IDs again without Add throwing.
		GameData.Instance.Teams.Clear();
		mapIDsPlayers.Clear();
		networkPlayerData.Clear();
		networkPlayers.Clear();
		mainConfiguration.GameFinished();
		log.Debug("OnDisconnectedFromServer() finished");
	}
	
}
