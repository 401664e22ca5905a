using System;
using UnityEngine;
using log4net;
using log4net.Config;

[AddComponentMenu("TRaceON Cycles/Cycle Parameters")]
[RequireComponent(typeof(NetworkView))]
public class CycleParameters : MonoBehaviour {
	// data
	private PlayerData playerData;
	public LevelStatus levelStatus;
	
	// references/parameters
	public Transform cameraReference;
	public TRaceONTeam team;
	public bool startImmediately;
		
	// controller
	public MoveCycleDigitally moveCycleDigitally;
	
	// log4net
	private static readonly JCsLogger log = new JCsLogger(typeof(CycleParameters));

	public static CycleParameters instance;

	/// <summary>
	/// Lazily creates a PlayerData so callers never receive null. A created one gets a new ID and a
	/// random name and colour.
	/// </summary>
	public PlayerData PlayerData {
		get {
			if (playerData == null) {
				playerData = new PlayerData();
			}
			return playerData;
		} 
		set {
			playerData = value;
		}
	}
	
	/// <summary>
	/// A cycle finds its own MoveCycleDigitally. Without one, this object acts as the single
	/// persistent instance.
	/// </summary>
	void Awake() {
		moveCycleDigitally = (MoveCycleDigitally) transform.GetComponent(typeof(MoveCycleDigitally));
		
		// transform.GetComponent(typeof(MoveCycleDigitally)) returns a MoveCycleDigitally instance of a
		// cycle. Therefore this control will only kick in if there is no MoveCycleDigitally instance attached.
		// Generally the user should have no possibility to add components, but in the developing environment
		// we have to handle this.
		if (moveCycleDigitally == null) {			
			// important, since the whole set-up is based on a singleton
			if (instance != null && instance != this) {
				log.DebugFormat("Destroying duplicate {0}", name);
				DestroyImmediate(gameObject);
				return;
			}
			else {
				log.DebugFormat("Keeping {0}", name);
				instance = this;
				this.PlayerData.IsUserControlled = true;
				DontDestroyOnLoad(gameObject);
			}
		}
		else {
			// in case it is a true child of a cycle, it doesn't matter if it is user or AI controlled
			log.DebugFormat("Enabling {0}", name);
		}
		// The component only holds data, so it disables itself and gets no frame updates.
		if (enabled) {
			enabled = false;
		}
	}
	
	void Start() {
	}
	
	public void StartEngine() {
		startImmediately = true;
		moveCycleDigitally.StartEngine();
	}

	[RPC]
	public void RPCPullCycleInformation(int teamID, int cycleID) {
		log.DebugFormat("RPC-Call started: RPCPullCycleInformation(teamID={0}, cycleID={1})", teamID, cycleID);
		
		// new values
		LevelStatus.Instance.AddPlayer(this);
		levelStatus = LevelStatus.Instance;
		team = LevelStatus.Instance.teams[teamID];
		PlayerData data = GameData.Instance.Teams[teamID].TeamMembers[cycleID];
		data.Stats.AddSession();
		
		playerData = data;
		name = string.Format("Cycle: {0}", data.PlayerName);
		
		team.teamMembers.Add(this);
		
		// tell level status if it's you
		if (System.Object.ReferenceEquals(data, StartupGUI.Instance.PlayerSelfData)) {
			log.DebugFormat("Defining self as player: {0}", data.PlayerName);
			levelStatus.DefinePlayer(this);
		}
		else {
			log.DebugFormat("Defining {0} as network player", data.PlayerName);
			playerData.IsNetworkControlled = true;
		}
					
		log.DebugFormat("RPC-Call finished: RPCPullCycleInformation(teamID={0}, cycleID={1})", teamID, cycleID);
	}
	
	public override string ToString() {
		return string.Format("{0} {1} [{2}]", playerData.PlayerName, playerData.IsUserControlled ? "uc" : "nuc", playerData.UniqueID);
	}

	public override bool Equals(System.Object o) {
		// Equality and hash both come from PlayerData.UniqueID, so they stay consistent.
		return o is CycleParameters && ((CycleParameters) o).PlayerData.UniqueID.Equals(this.PlayerData.UniqueID); 	
	}
	
	public override int GetHashCode() {
		return this.PlayerData.UniqueID.GetHashCode();
	}
}
