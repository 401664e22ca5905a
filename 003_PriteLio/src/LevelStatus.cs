/*
 * Runs one level of the cycle game. Awake sets up cameras, wall colours and the user's cycle.
 * Teams are spawned either locally (SpawnTeams) or by a standalone server (SpawnTeamsNetwork
 * bracketed by the Init and Finish RPCs). Both paths end in StartGameLevel, which runs Awake
 * again, starts the engines and launches the CheckGameOver coroutine; every exit of that coroutine
 * loads the "Startup" level. Bullet time is a server-driven sequence of four RPC steps, and Update
 * ramps Time.timeScale between them. OnGUI draws the system message and a stats panel sized from
 * the previous frame's measurements.
 */
using log4net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class LevelStatus : MonoBehaviour
{
	// Static logger definition
	private static readonly JCsLogger log = new JCsLogger(typeof(LevelStatus));

	/// <summary>
	/// Assigned in Awake, so the most recent Awake wins; StartGameLevel calls Awake again and
	/// re-assigns it to the same object.
	/// </summary>
	private static LevelStatus instance = null;
	public static LevelStatus Instance
	{
		get { return instance; }
	}
	void Awake()
	{
		// RPCs and Network.Instantiate calls of this level use this group, and CheckGameOver later
		// clears its buffered RPCs by the same group.
		networkView.group = NetworkManager.Instance.CurrentLevelGroup;

		instance = this;

		// A standalone server shows only the overview camera, and only if configured with a
		// camera; every other peer uses the main camera.
		if (GameData.Instance.IsStandaloneServer) 
		{
			cameraOverview.gameObject.active = NetworkManager.Instance.isStandaloneServerWithCamera;
			cameraMain.gameObject.active = false;
		}
		else
		{
			cameraOverview.gameObject.active = false;
			cameraMain.gameObject.active = true;
		}

		// The switch runs only when no configuration was assigned yet; on the second Awake from
		// StartGameLevel the field is set, so maxPlayersPerTeam and maxTeams keep the values
		// chosen here or in the inspector.
		if(mainConfiguration == null)
		{
			mainConfiguration = (StartupGUI)FindObjectOfType(typeof(StartupGUI));
			mainConfiguration.isInGame = true;

			// Overwrite some parameters in case the configuration object is not set
			switch(mainConfiguration.selectedGameType) {
			case StartupGUI.GameType.Tutorial:
				maxPlayersPerTeam = 1;
				maxTeams = 1;
				break;
			case StartupGUI.GameType.Practice:
				maxPlayersPerTeam = GameData.Instance.TeamSize;
				maxTeams = GameData.Instance.TeamCount;
				break;
			case StartupGUI.GameType.SinglePlayer:
				maxPlayersPerTeam = 1;
				maxTeams = 2;
				break;
			// Multiplayer stops here, skipping wall colours and player definition, which for that
			// mode come in through the network spawning path.
			case StartupGUI.GameType.Multiplayer:
				//do nothing
				return;
			}
		}

		if (GameData.Instance.IsStandaloneServer) {
			// Deactivate cameras on standalone server
			CameraMainActivation(false);
			return;
		}

		if(mainConfiguration.selectedGameType == StartupGUI.GameType.Multiplayer) {
			return;
		}

		// The flags are rebuilt on each call and mark only the colours handed out during this
		// call.
		wallColorsInUse = new bool[wallColors.Length];
		int availableWallcolor = 0;

		// Insert manually iniated CycleParameters into list
		if(players != null && playersList.Count < players.Length) {
			foreach(CycleParameters p in players) {
				playersList.Add(p);
			}
		}

		// A colour with alpha 0 and red 0 (as a default Color) counts as unset, and gets the first
		// wallColors entry not yet flagged, so wallColors needs an entry for each cycle that is
		// coloured here.
		foreach(CycleParameters player in playersList) {
			// Check if wall color has to be initialized
			if(player.PlayerData.WallColor.a == 0 && player.PlayerData.WallColor.r == 0) {
				// Bring up wallcolor
				while(wallColorsInUse[availableWallcolor]) {
					availableWallcolor++;
				}
				player.PlayerData.WallColor = wallColors[availableWallcolor];
				wallColorsInUse[availableWallcolor] = true;
			}
		}

		// player stays set after DefinePlayer, so a repeated Awake does not redefine the user's
		// cycle.
		if(player == null && playersList.Count > 0) {
			// In Practice and SinglePlayer the first team holds a single cycle, so playersList[0]
			// is the user's cycle. Otherwise only the slot at index maxPlayersPerTeam-1 becomes the
			// user's cycle; with maxPlayersPerTeam 3 that is playersList[2]. The list must hold at
			// least that many entries or this index is out of range.
			int playerIndex = maxPlayersPerTeam-1;
			if(mainConfiguration.selectedGameType == StartupGUI.GameType.Practice || mainConfiguration.selectedGameType == StartupGUI.GameType.SinglePlayer) {
				playerIndex = 0;
			}
			DefinePlayer(playersList[playerIndex]);
		}
	}

	/// <summary>
	/// Runs after the colour loop in Awake, so the user's configured name and wall colour replace
	/// any colour assigned there; both follow cameras then track the cycle's cameraReference.
	/// </summary>
	public void DefinePlayer(CycleParameters playerParams)
	{
		log.Debug("Defining player...");

		player = playerParams.transform;

		if(mainConfiguration != null) {
			playerParams.PlayerData.PlayerName = mainConfiguration.PlayerSelfData.PlayerName;
			playerParams.PlayerData.WallColor = mainConfiguration.PlayerSelfData.WallColor;
		} else {
			// Without a configuration only the GameObject is renamed; PlayerData keeps its name.
			playerParams.name = "Player";
		}

		playerParams.PlayerData.IsUserControlled = true;

		((SmoothFollowSide)cameraMain.GetComponent(typeof(SmoothFollowSide))).target = playerParams.cameraReference;
		((SmoothFollowMap)cameraMap.GetComponent(typeof(SmoothFollowMap))).target = playerParams.cameraReference;

		log.Debug("... player fully defined!");
	}

	/// <summary>
	/// Appends without a duplicate check; a cycle added before StartGameLevel gets a wall colour
	/// from the repeated Awake if it has none.
	/// </summary>
	public void AddPlayer(CycleParameters player)
	{
		playersList.Add(player);
	}

	public string systemMessage = null;

	/// <summary>
	/// OnGUI shows the text until 4.5 real seconds after this timestamp, and the same text also
	/// goes to the chat.
	/// </summary>
	public void ShowSystemMessage(string msg)
	{
		systemMessage = msg;
		systemMessageTime = Time.realtimeSinceStartup;

		SimpleChat.Instance.SendGameMessage(msg);
	}

	public StartupGUI mainConfiguration;
	
	// Students may set following two values in Unity3D/Editor
	public Camera cameraMain;
	public Camera cameraMap;
	public Camera cameraCutScene;
	public Camera cameraBlack;
	public Camera cameraOverview;
	public Transform[] teamSpawnPoints;

	public Transform spawnBackgroundSound;
	public Transform teamPrefab;
	public Transform teamSinglePrefab;
	/// <summary>
	/// Both limits are overwritten in Awake for Tutorial, Practice and SinglePlayer when no
	/// configuration was assigned.
	/// </summary>
	public int maxPlayersPerTeam = 3;
	public int maxTeams = 2;

	public TRaceONTeam[] teams;
	public CycleParameters[] players;

	public Color[] wallColors;
	/// <summary>
	/// Indexed in parallel with wallColors.
	/// </summary>
	public bool[] wallColorsInUse;
	
	public float spawnTimeCycle = 0.6f;
	public float pauseAfterTeamSpawn = 0.8f;

	/// <summary>
	/// Cursors for PullName and PullTeamName.
	/// </summary>
	public int namePointer;                
	public int teamNamePointer;

	/// <summary>
	/// The user's cycle; OnGUI treats null as the user having lost.
	/// </summary>
	public Transform player;

    public List<CycleParameters> playersList = new List<CycleParameters>(8);

	public string[] playerNames = { "Troff", "Tron", "Unity", "MCP", "MS-DOS", "Excel", "Word", "AntiVir", "Ozone", "Cubase", "Logic", "Wavelab" };
	public string[] teamNames = { "Good guys", "Bad Guys", "Others", "Homes" };

	public float nativeVerticalResolution = 800f;

    public GUISkin mySkin;
    private bool gamePlaying = false;
    private float timeLevelStarted = 0;
    private float systemMessageTime = 0;

	/// <summary>
	/// Round robin: returns the entry at the cursor, then wraps. With 12 names and the cursor at
	/// 11, the last name is returned and the cursor resets to 0; an empty array throws.
	/// </summary>
	public string PullName() {
		string name = playerNames[namePointer++];
		if(namePointer >= playerNames.Length) {
			namePointer = 0;
		}
		return name;
	}
	
	/// <summary>
	/// Same wrap as PullName: with four team names, the fifth call returns the first again.
	/// </summary>
	public string PullTeamName() {
		string name = teamNames[teamNamePointer++];
		if(teamNamePointer >= teamNames.Length) {
			teamNamePointer = 0;
		}
		return name;
	}

	/// <summary>
	/// Real time since StartGameLevel, so bullet time does not shrink it; before the level starts
	/// it equals time since startup.
	/// </summary>
	public float TimePlaying {
		get { return Time.realtimeSinceStartup - timeLevelStarted; }
	}

	/// <summary>
	/// Teams are spawned locally only if none were set in the inspector and the mode is not
	/// Multiplayer. The background sound always starts here, and StartGameLevel stops it.
	/// </summary>
	void Start() 
	{
		if(teams == null || teams.Length == 0) {
			// Start local game
			if(mainConfiguration.selectedGameType != StartupGUI.GameType.Multiplayer) {
				StartCoroutine(SpawnTeams());
			}
		}

		SoundManager.Instance.Play((AudioSource)spawnBackgroundSound.GetComponent(typeof(AudioSource)));
	}

	/// <summary>
	/// Only the standalone server spawns the networked teams; clients receive them through the
	/// RPCs.
	/// </summary>
	void OnNetworkLoadedLevel()
	{
		//searching for game start
		if(GameData.Instance.IsStandaloneServer)
		{
			//create team networked team objects
			StartCoroutine(SpawnTeamsNetwork());
		}

	}

	public bool IsBulletTime {
		get {
			return bulletTime;
		}
	}

	private bool bulletTime = false;
	private bool bulletTimeFadeOut = false;
	public float bulletTimeCoolOff = 0f;
	private float bulletTimeStartedTime = 0f;
	public float bulletTimeScale = 0.2f;
	public float bulletTimeDurationSeconds = 5f;
	public float bulletTimeFadeInOutTime = 0.3f;
	/// <summary>
	/// The cooldown counts from bulletTimeStartedTime, which the fade-out step resets. With
	/// bulletTimeCoolOff 10 and fade-out starting at t=100, a new start is accepted from t=110.
	/// Offline the sequence runs locally, a client asks the server, and a standalone server calling
	/// this does nothing.
	/// </summary>
	public void StartBulletTime() {
		if(bulletTime || Time.realtimeSinceStartup - bulletTimeStartedTime < bulletTimeCoolOff) {
			log.DebugFormat("Cannot activate bullet time (yet) {0} < {1}", Time.realtimeSinceStartup - bulletTimeStartedTime, bulletTimeCoolOff);
			return;
		}
		if(!GameData.Instance.IsNetworkActive) {
			StartCoroutine(RPCServerStartBulletTime());
		}
		else if(!GameData.Instance.IsStandaloneServer) {
			networkView.RPC("RPCServerStartBulletTime", RPCMode.Server);
		}
	}

	[RPC]
	public System.Collections.IEnumerator RPCServerStartBulletTime() {
		if(GameData.Instance.IsStandaloneServer) {
			networkView.RPC("RPCClientStartBulletTime", RPCMode.All);
			UpdateCyclePositions();
		} else {
			RPCClientStartBulletTime();
		}

		yield return new WaitForSeconds(bulletTimeFadeInOutTime);

		if(GameData.Instance.IsStandaloneServer) {
			networkView.RPC("RPCClientStartBulletTimeActive", RPCMode.All);
			UpdateCyclePositions();
		} else {
			RPCClientStartBulletTimeActive();
		}

		yield return new WaitForSeconds(bulletTimeDurationSeconds);

		if(GameData.Instance.IsStandaloneServer) {
			networkView.RPC("RPCClientStartBulletTimeEnd", RPCMode.All);
			UpdateCyclePositions();
		} else {
			RPCClientStartBulletTimeEnd();
		}

		yield return new WaitForSeconds(bulletTimeFadeInOutTime);

		if(GameData.Instance.IsStandaloneServer) {
			networkView.RPC("RPCClientEndBulletTime", RPCMode.All);
			UpdateCyclePositions();
		} else {
			RPCClientEndBulletTime();
		}
	}

	[RPC]
	public void RPCClientStartBulletTime() {
		log.Info("Starting bullet time");
		bulletTime = true;
		bulletTimeFadeOut = false;
		bulletTimeStartedTime = Time.realtimeSinceStartup;
	}

	[RPC]
	public void RPCClientStartBulletTimeActive() {
		log.Debug("Now bullet time is active");
		// Sets the target scale outright, finishing whatever part of the fade-in Update has not
		// reached.
		Time.timeScale = bulletTimeScale;
	}

	[RPC]
	public void RPCClientStartBulletTimeEnd() {
		log.Debug("Starting bullet time fade out");
		// Restarts the clock so the fade-out ramp in Update measures from this moment.
		bulletTimeFadeOut = true;
		bulletTimeStartedTime = Time.realtimeSinceStartup;
	}

	[RPC]
	public void RPCClientEndBulletTime() {
		log.Info("Now bullet time is over");
		bulletTime = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Walks the players array, not playersList, and skips null entries.
	/// </summary>
	private void UpdateCyclePositions() {
		foreach(CycleParameters cp in players)
		{
			if(cp != null) {
				cp.moveCycleDigitally.SendTurnToNetwork();
			}
		}
	}

	/// <summary>
	/// Ramps linearly in real time, so the ramp is not slowed by its own scale. With scale 0.2 and
	/// a fade of 0.3 s, after 0.15 s fade-in gives 1 - 0.15*0.8/0.3 = 0.6 and fade-out gives 0.2 +
	/// 0.4 = 0.6; both clamp at their end values.
	/// </summary>
	void Update()
	{
		if(bulletTime) {
			if(!bulletTimeFadeOut) {
				if(Time.timeScale > bulletTimeScale) {
					float elapsedTime = Time.realtimeSinceStartup - bulletTimeStartedTime;
					Time.timeScale = Mathf.Max(bulletTimeScale, 1f - (elapsedTime * (1 - bulletTimeScale) / bulletTimeFadeInOutTime));
				}
			} else {
				if(Time.timeScale < 1f) {
					float elapsedTime = Time.realtimeSinceStartup - bulletTimeStartedTime;
					print (string.Format("Diff: {0}, scale {1}", elapsedTime, elapsedTime * (1 - bulletTimeScale) / bulletTimeFadeInOutTime));
					Time.timeScale = Mathf.Min(1f, bulletTimeScale + (elapsedTime * (1 - bulletTimeScale) / bulletTimeFadeInOutTime));
				}
			}
		}
	}

	/// <summary>
	/// The teams array is sized by spawn points but only min(maxTeams, spawn points) are filled.
	/// With 4 points and maxTeams 2, entries 2 and 3 stay null. The main camera stays off until all
	/// teams have finished spawning.
	/// </summary>
	public IEnumerator SpawnTeams()
	{
		cameraMain.enabled = false;

		teams = new TRaceONTeam[teamSpawnPoints.Length];

		// Iterate until teams or max teams count is reached
		for(int t = 0; t < Mathf.Min(maxTeams, teams.Length); t++)
		{
			var teamPrefabToSpawn = teamPrefab;
			// Gives the first team a single cycle in Practice and SinglePlayer, matching the index
			// 0 that Awake picks as the user's cycle.
			if(t == 0 && (mainConfiguration.selectedGameType == StartupGUI.GameType.Practice || mainConfiguration.selectedGameType == StartupGUI.GameType.SinglePlayer)) {
				// Spawn team of 1 for single player
				teamPrefabToSpawn = teamSinglePrefab;
			}

			Transform instantiatedTeam =  (Transform)Instantiate(teamPrefabToSpawn, teamSpawnPoints[t].position, teamSpawnPoints[t].rotation);

			TRaceONTeam team =  (TRaceONTeam)instantiatedTeam.GetComponent(typeof(TRaceONTeam));
			team.TeamData.TeamName = this.PullTeamName();
			team.name = string.Format("Team: {0}", team.TeamData.TeamName);
			teams[t] = team;

			// StartCoroutine runs the routine up to its first yield before returning; if
			// isSpawning is still false then, the wait below ends at once and the next team
			// spawns.
			StartCoroutine(team.SpawnCycles(this));

			// Wait until spawn finished
			while(team.isSpawning) {
				yield return new WaitForEndOfFrame();
			}
		}

		cameraMain.enabled = true;

		//start level
		StartGameLevel();
	}

	/// <summary>
	/// Server-only. Every peer sizes its teams array from GameData through the Init RPC, and the
	/// loop bound comes from that array, so teamSpawnPoints needs at least that many entries. Teams
	/// spawn one after another.
	/// </summary>
	public IEnumerator SpawnTeamsNetwork()
	{
		//call for establish basic game
		
		log.DebugFormat("Sending SpawnTeamsNetworkInit on {0}", networkView.group);
		networkView.RPC("SpawnTeamsNetworkInit", RPCMode.All);
		
		
		//wait for the result
		for(int t = 0; t < teams.Length; t++)
		{
			//searching for team prefab
			Transform teamPrefabToSpawn = teamPrefab;
			
			Transform instantiatedTeam =  (Transform)Network.Instantiate(teamPrefabToSpawn, teamSpawnPoints[t].position, teamSpawnPoints[t].rotation,networkView.group);
			// Sends the team index to every copy of the new team object.
			instantiatedTeam.networkView.RPC("RPCPullTeamInformation", RPCMode.All, t);
			
			TRaceONTeam team =  (TRaceONTeam)instantiatedTeam.GetComponent(typeof(TRaceONTeam));

			//first set actual spawning is true
			team.isSpawning = true;
			//trigger spawning local team
			StartCoroutine(team.SpawnCyclesNetwork(this,t));
			
			// Wait until spawning team has finished
			while(team.isSpawning) {
				yield return new WaitForEndOfFrame();
			}

		}
		// Every peer enables its camera and runs StartGameLevel.
		networkView.RPC("SpawnTeamsNetworkFinish", RPCMode.All);
	}


	[RPC]
	public void SpawnTeamsNetworkInit() {
		log.DebugFormat("RPC-Call started: SpawnTeamsNetworkInit()");
		//deactivate camera, since it makes more sense to launch it once everything is setup
		cameraMain.enabled = false;
		teams = new TRaceONTeam[GameData.Instance.Teams.Count];
		log.DebugFormat("RPC-Call finished: SpawnTeamsNetworkInit()");
		return;
	}
	[RPC]
	public void SpawnTeamsNetworkFinish() {
		log.DebugFormat("RPC-Call started: SpawnTeamsNetworkFinish()");
		//activate camera, unless running as standalone server
		cameraMain.enabled = true && (!GameData.Instance.IsStandaloneServer);
		//prepare level locally
		StartGameLevel();
		log.DebugFormat("RPC-Call finished: SpawnTeamsNetworkFinish()");
		return;
	}

	/// <summary>
	/// Repeats Awake now that playersList holds the spawned cycles, so they get wall colours and
	/// the user's cycle is defined. It then starts engines, swaps the background sound for the
	/// level music, and starts timing and the game-over check.
	/// </summary>
	public void StartGameLevel() {
		log.Info("StartGameLevel() started");
		Awake();
		//do the wished initialization
		foreach(CycleParameters cycleParameters in playersList) {
			cycleParameters.StartEngine();
		}

		//Start music and stop background sound
		SoundManager.Instance.Play((AudioSource)transform.GetComponent(typeof(AudioSource)));
		SoundManager.Instance.Stop((AudioSource)spawnBackgroundSound.GetComponent(typeof(AudioSource)));

		gamePlaying = true;
		timeLevelStarted = Time.realtimeSinceStartup;

		StartCoroutine(CheckGameOver());
		
		log.Info("StartGameLevel() finished");
	}

    /// <summary>
    /// Polls every 0.5 scaled seconds. Offline, the game runs while the main camera still has a
    /// follow target. A network client only waits for RPCGameOver to clear the flag. The server
    /// counts alive players per team.
    /// </summary>
    public IEnumerator CheckGameOver()
	{
		log.Info("CheckGameOver() started - checking if game is still playing...");

        while(gamePlaying) {
			// Test: Standalone server only controls for updateCurrentGameStats
			if(!GameData.Instance.IsStandaloneServer && !GameData.Instance.IsNetworkActive) {
				gamePlaying = ((SmoothFollowSide)cameraMain.transform.GetComponent(typeof(SmoothFollowSide))).target != null;
			} else if(GameData.Instance.IsStandaloneServer) {
				log.Debug("CheckGameOver(): ... Server - how many cycles still in game?");

				// Example: team A with one alive cycle and team B with none gives teamsWithCycles
				// 1 and winnerTeam A.
				int numberOfCycles = 0;
				int teamsWithCycles = 0;
				TeamData winnerTeam = null;
				int teamAliveCycles;
				foreach(TeamData team in GameData.Instance.Teams) {
					teamAliveCycles = 0;
					foreach(PlayerData player in team.TeamMembers) {
						if(player.IsAlive) {
							numberOfCycles++;
							teamAliveCycles++;
						}
					}
					if(teamAliveCycles > 0) {
						teamsWithCycles++;
						winnerTeam = team;
					}
				}

				// With exactly one team left every cycle is stopped. Each member of the winning
				// team gets a win and only its living members get play time; every member of the
				// other teams gets a loss.
				if(teamsWithCycles == 1) {
					// Stop all cycles
					foreach(TRaceONTeam team in teams) {
						foreach(CycleParameters cp in team.teamMembers) {
							if(cp != null) {
								cp.moveCycleDigitally.MakeInactive();
							}
						}
					}
					foreach(PlayerData player in winnerTeam.TeamMembers) {
						player.Stats.AddWin();
						if(player.IsAlive) {
							player.Stats.AddPlayTime(TimePlaying);
						}
					}
					foreach(TeamData team in GameData.Instance.Teams) {
						if(team != winnerTeam) {
							foreach(PlayerData player in team.TeamMembers) {
								player.Stats.AddLose();
							}
						}
					}
					gamePlaying = false;
					ShowSystemMessage(string.Format("Team {0} won!", winnerTeam.TeamName));
				} else if(teamsWithCycles == 0) {
					gamePlaying = false;
					ShowSystemMessage("All teams crashed...");
				}

				// SendGameOverToPlayers waits 5 s before its RPCs, and this waits 5.5 s so those
				// go out before the loop exits and the level reloads.
				if(!gamePlaying) {
					// First send GameOver to players
					StartCoroutine(SendGameOverToPlayers());

					yield return new WaitForSeconds(5.5f);
				}

				log.DebugFormat("teamsWithPlayers = {0}, total players = {1}", teamsWithCycles, numberOfCycles);
				// Still sent once the game is over, carrying the final counts to the clients.
				StartupGUI.Instance.networkView.RPC("RPCUpdateCurrentGameStats", RPCMode.Others, teamsWithCycles, numberOfCycles, TimePlaying);
			}
			
			log.Debug("CheckGameOver(): ... checked - now waiting!");
			yield return new WaitForSeconds(0.5f);
		}

		//give control back to start scene
		if(mainConfiguration != null) {
			mainConfiguration.GameFinished();
		}

		if(GameData.Instance.IsStandaloneServer) {
			Network.RemoveRPCsInGroup(this.networkView.group);
			log.Debug("Removed buffered RPCs");
		}

		Application.LoadLevel("Startup");

		log.Info("CheckGameOver() finished - that means: GAME OVER, loading startup level!");
	}

	/// <summary>
	/// Every player, dead or alive, gets the level time. After 5 s clients get RPCGameOver, which
	/// ends their check loops, and the buffered flag is set to 0.
	/// </summary>
	public IEnumerator SendGameOverToPlayers() {
		foreach(TeamData team in GameData.Instance.Teams) {
			foreach(PlayerData player in team.TeamMembers) {
				player.Stats.AddLevelTime(TimePlaying);
			}
        }
		yield return new WaitForSeconds(5.0f);
		this.networkView.RPC("RPCGameOver", RPCMode.Others);
		mainConfiguration.networkView.RPC("RPCIsServerPlaying",RPCMode.AllBuffered,0);
		NetworkManager.Instance.UpdatePlayerStats();
	}

	[RPC]
	public void RPCGameOver() {
		gamePlaying = false;
	}

	[RPC]
	public void RPCCameraMainActivation(int doActivate) {
		log.DebugFormat("RPC-Call started: RPCCameraMainActivation(doActivate={0})", doActivate);
		CameraMainActivation(doActivate == 1);
		log.DebugFormat("RPC-Call finished: RPCCameraMainActivation(doActivate={0})", doActivate);
	}

	/// <summary>
	/// Always off on a standalone server; the camera's AudioListener follows the camera's state.
	/// </summary>
	public void CameraMainActivation(bool doActivate) {
		doActivate &= (!GameData.Instance.IsStandaloneServer);
		log.DebugFormat("CameraMainActivation({0})", doActivate);
		cameraMain.gameObject.active = doActivate;
		((AudioListener)cameraMain.GetComponent(typeof(AudioListener))).enabled = doActivate;
	}

	[RPC]
	public void RPCCameraBlackActivation(int doActivate) {
		log.DebugFormat("RPC-Call started: RPCCameraBlackActivation(doActivate={0})", doActivate);
		CameraBlackActivation(doActivate == 1);
		log.DebugFormat("RPC-Call finished: RPCCameraBlackActivation(doActivate={0})", doActivate);
	}
	
	public void CameraBlackActivation(bool doActivate) {
		doActivate &= (!GameData.Instance.IsStandaloneServer);
		log.DebugFormat("CameraBlackActivation({0})", doActivate);
		cameraBlack.gameObject.active = doActivate;
		// The black camera's AudioListener is optional, so a missing one is skipped.
		AudioListener blackListener = (AudioListener)cameraBlack.GetComponent(typeof(AudioListener));
		if(blackListener != null) {
			blackListener.enabled = doActivate;
		}
	}

    /// <summary>
    /// The message box is 600 wide, centred, 50 pixels above the bottom. It is cleared after the
    /// frame that first exceeds 4.5 s, so that frame still shows it.
    /// </summary>
    void OnGUI()
	{
        if(!gamePlaying || GameData.Instance.IsStandaloneServer) {
            return;
        }
        log.DebugFormat("START LevelStatus.OnGUI {0}", this.gameObject.name);
        GUI.skin = mySkin;

        // Draw system message in the middle
        if(systemMessage != null) {
            GUIStyle systemMessageStyle = new GUIStyle(GUI.skin.box);
            systemMessageStyle.font = GUI.skin.FindStyle("systemmessagefont").font;

            Rect labelRect = new Rect(Screen.width / 2 - 300, Screen.height - 50, 600, 35);
            GUI.Box (labelRect, systemMessage, systemMessageStyle);

            if(Time.realtimeSinceStartup - systemMessageTime > 4.5f) {
                systemMessage = null;
            }
        }

        if(StartupGUI.Instance.selectedGameType == StartupGUI.GameType.Tutorial) {
            // Do not show game stats for tutorial
            return;
        }

		// Counts alive players in every team other than the user's own team, not teams; only
		// whether it is zero is used.
		int teamsWithPlayers = 0;
		foreach(TeamData team in GameData.Instance.Teams) {
			// Don't count this team
			if(!GameData.Instance.PlayerSelfData.Team.Equals(team)) {
				foreach(PlayerData player in team.TeamMembers) {
					if(player.IsAlive) {
						teamsWithPlayers++;
					}
				}
			}
		}

        // Draw headline
		Rect groupRect = new Rect(10, 10, width, height);
		// The group uses width and height measured in the previous frame; both are reset and
		// recomputed below, and the first frame uses 200 by 230.
		GUI.BeginGroup(groupRect);

        GUIStyle boxStyle = new GUIStyle(GUI.skin.box);
        boxStyle.font = GUI.skin.FindStyle("alive").font;
        boxStyle.normal.textColor = GUI.skin.FindStyle("alive").normal.textColor;

        Rect boxRect = new Rect(0, 0, width, height);
		GUI.Box (boxRect, "Game-Stats", boxStyle);

        // Victory and team stats
        Rect gameStatsOuter = new Rect(10, 30, width - 20, height - 40);
        GUILayout.BeginArea(gameStatsOuter);
        GUILayout.BeginVertical();

        // The 40 matches the title row and margins, since the inner area is height - 40 tall.
        width = 0;
        height = 40;

        // Practice and Multiplayer never show a victory, and Tutorial returned above; all
        // opponents dead means the user won.
        if(StartupGUI.Instance.selectedGameType != StartupGUI.GameType.Practice && 
            StartupGUI.Instance.selectedGameType != StartupGUI.GameType.Multiplayer &&
           teamsWithPlayers == 0) {
            // Draw victory over all
            GUILayout.Label("You WON!!! ", "alive");
            width = 100;
            height = 70;
		}
        else if(player == null) { // Player is dead
            // Draw lose over all
			GUILayout.Label("You LOSE!!!", "dead");
            width = 100;
            height = 70;
        } else { // Draw player list
			foreach(TeamData team in GameData.Instance.Teams)
			{
				GUIStyle teamStyle = new GUIStyle(GUI.skin.label);
				teamStyle.font = GUI.skin.FindStyle("alive").font;
	            GUIContent teamContent = new GUIContent(string.Format("Team {0}", team.TeamName, teamStyle));
				
				Vector2 teamSize = teamStyle.CalcSize(teamContent);
				// Width tracks the widest label plus 20 and its margins; height adds each label's
				// height and margins.
				width = Mathf.Max(width, teamSize.x + 20 + teamStyle.margin.left+teamStyle.margin.right);
				height += teamSize.y + teamStyle.margin.top+teamStyle.margin.bottom;
				GUILayout.Label(teamContent, teamStyle);
					
				foreach(PlayerData player in team.TeamMembers)
				{
					GUIStyle deadOrAliveStyle;
					GUIContent content;

					if (player.IsAlive)
					{
						deadOrAliveStyle = new GUIStyle(GUI.skin.label);
						deadOrAliveStyle.font = GUI.skin.FindStyle("alive").font;
						// Living players are drawn in their own wall colour; dead ones use the
						// skin's "dead" style.
						deadOrAliveStyle.normal.textColor = player.WallColor;
						content = new GUIContent(string.Format("{0}: Alive", player.PlayerName));
					} else {
						deadOrAliveStyle = GUI.skin.FindStyle("dead");
						content = new GUIContent(string.Format("{0}: Dead", player.PlayerName));
					}
					
					Vector2 size = deadOrAliveStyle.CalcSize(content);
					width = Mathf.Max(width, size.x + 20 + deadOrAliveStyle.margin.left + deadOrAliveStyle.margin.right);
					height += size.y + deadOrAliveStyle.margin.top + deadOrAliveStyle.margin.bottom;
					GUILayout.Label(content, deadOrAliveStyle);
				}
			}
		}

        GUILayout.EndVertical();
        GUILayout.EndArea();

		GUI.EndGroup();
        log.DebugFormat("END LevelStatus.OnGUI {0}", this.gameObject.name);
	}

	/// <summary>
	/// Starting panel size for the first frame; OnGUI overwrites both each frame.
	/// </summary>
	private float height = 230;
	private float width = 200;
}
