/*
 * Ends a cycle's ride when something enters its trigger: records stats, builds a crash message,
 * plays explosion and camera effects, then removes the cycle's walls and destroys it.
 * OnTriggerEnter acts locally only on a standalone server or with networking off. The server also
 * forwards the collider's view ID to the other peers through RPCCycleCrashed, which resolves it
 * back to a collider and runs the same CycleCrashed. CycleCrashed classifies the crash by what the
 * collider carries: a WallTimer, a MoveCycleDigitally, or neither.
 */
using System;
using UnityEngine;
using log4net;
using log4net.Config;

[AddComponentMenu("TRaceON Cycles/Cycle Collisions")]
[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(MoveCycleDigitally))]
[RequireComponent(typeof(CycleParameters))]
public class CycleCollisions : MonoBehaviour {
	// parameters
	// -------------------
	public Transform explosion;
	/// <summary>
	/// Public, but CycleCrashed overwrites it with the level's main camera before using it.
	/// </summary>
	public Transform activeCamera;
	
	// other controller
	private MoveCycleDigitally moveCycleDigitally;
	
	// cycle parameters
	private CycleParameters cycleParameters;
	
	// log4net
	private static readonly JCsLogger log = new JCsLogger(typeof(CycleCollisions));
	
	
	void Awake() {
		moveCycleDigitally = (MoveCycleDigitally) GetComponent(typeof(MoveCycleDigitally));
		cycleParameters = (CycleParameters) GetComponent(typeof(CycleParameters));
		// Assigns the network view to the current level's group before any RPC is sent from it.
		networkView.group = NetworkManager.Instance.CurrentLevelGroup;
	}
	
	
	void OnTriggerEnter (Collider collider) {
		// Clients with networking active ignore their own triggers and act only on the server's
		// RPC.
		if (GameData.Instance.IsStandaloneServer) {
			// The view ID is sent, and receivers turn it back into a collider with
			// NetworkView.Find.
			networkView.RPC("RPCCycleCrashed", RPCMode.Others, collider.networkView.viewID);
			CycleCrashed(collider);
		}
		else if (!GameData.Instance.IsNetworkActive) {
			CycleCrashed(collider);
		}
	}
		
	[RPC]
	public void RPCCycleCrashed(NetworkViewID viewID) {
		// Its collider is passed on as if the trigger had fired on this peer.
		NetworkView networkViewFind = NetworkView.Find(viewID);
		CycleCrashed(networkViewFind.collider);
	}

	public void CycleCrashed(Collider collider) {
		log.Debug("CycleCollisions: Collision detected");
		
		string crashDescription = null;
		
		// stats
		cycleParameters.PlayerData.IsAlive = false;
		// AddPlayTime counts only once until PlayTimeAdded is cleared, so a later call cannot add
		// this time twice.
		cycleParameters.PlayerData.Stats.AddPlayTime(LevelStatus.Instance.TimePlaying);

		// player was victim?
		WallTimer wallTimer = (WallTimer) collider.GetComponent(typeof(WallTimer));

		// player did silly stuff
		MoveCycleDigitally mcd = (MoveCycleDigitally) collider.GetComponent(typeof(MoveCycleDigitally));
		// A WallTimer takes precedence over a cycle controller; when both are absent, the hit
		// counts as a no-respect crash.
		if (wallTimer != null) {
			string enemyName = wallTimer.ownerPlayer.PlayerName;
			// The wall owner gets a victim credit only while still alive.
			if (wallTimer.ownerPlayer.IsAlive) {
				wallTimer.ownerPlayer.Stats.AddWallVictim();
			}
			// Seconds are Time.timeSinceLevelLoad rounded to a whole number, e.g. 42.6 becomes
			// "43".
			crashDescription = string.Format("{0} crashed into wall of {1} after riding for {2} seconds", 
				cycleParameters.PlayerData.PlayerName, enemyName, Time.timeSinceLevelLoad.ToString("0"));
		}
		else if (mcd != null) {
			cycleParameters.PlayerData.Stats.AddKamikazeCrash();
			crashDescription = string.Format("{0} crashed right into {1} after riding for {2} seconds", 
				cycleParameters.PlayerData.PlayerName, collider.gameObject.name, Time.timeSinceLevelLoad.ToString("0"));
		}
		else {
			cycleParameters.PlayerData.Stats.AddNoRespectCrash();
			crashDescription = string.Format("Poor {0} did not respect the arena walls after riding for {1} seconds", 
				cycleParameters.PlayerData.PlayerName, Time.timeSinceLevelLoad.ToString("0"));
		}
		log.Info(crashDescription);
		
		// tell all
		if (GameData.Instance.IsStandaloneServer || !GameData.Instance.IsNetworkActive) {
			// Only the side that acts on the trigger shows the message.
			cycleParameters.levelStatus.ShowSystemMessage(crashDescription);
		}
		
		// handle camera
		if (!GameData.Instance.IsStandaloneServer) {
			// set active camera
			activeCamera = cycleParameters.levelStatus.cameraMain.transform;
			// The explosion is spawned at the cycle's pose; the camera block runs on every peer
			// except a standalone server.
			Transform explosionObject = (Transform) Instantiate(explosion, transform.position, transform.rotation);
			ExplosionCamera activeCameraExplosion = (ExplosionCamera) activeCamera.GetComponent(typeof(ExplosionCamera));	
			SmoothFollowSide activeSmoothFollow = (SmoothFollowSide) activeCamera.GetComponent(typeof(SmoothFollowSide));
			// For another player's crash, sound and camera effects scale with distance from the
			// camera's follow target; for the user's own cycle, the camera is pointed at the
			// explosion instead.
			if (!cycleParameters.PlayerData.IsUserControlled) {
				
				// calculate distance and according explosion strength
				if (activeSmoothFollow.target == null) {
					// Without a follow target there is no distance to measure, so the cycle is
					// removed and the effects are skipped.
					moveCycleDigitally.RemoveWalls(true, false);
					Destroy(gameObject);
					return;
				}
				
				float distance = Vector3.Distance(activeSmoothFollow.target.transform.position, explosionObject.transform.position);
				// Volume is 20/(d+0.1) clamped to 0.01..0.8: at 10 units it is 0.8 (clamped from
				// 1.98), at 100 units about 0.2.
				float value = Mathf.Clamp(20f / (distance + 0.1f), 0.01f, 0.8f);
				
				AudioSource audio = (AudioSource) explosionObject.GetComponent(typeof(AudioSource));
				audio.volume = value;
				audio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
				
				// Beyond 50 units, 200/(d+0.1) is clamped to 0.35..1 (400 units gives about 0.5).
				// Within 50 units, 40/(d+0.1) is clamped to 1..1.5 (30 units gives about 1.33).
				float fov = (distance > 50f) ? Mathf.Clamp(200f / (distance + 0.1f), 0.35f, 1f) : Mathf.Clamp(40f / (distance + 0.1f), 1f, 1.5f);
				activeCameraExplosion.ExplodeOpponent(fov);
				
				log.DebugFormat("Distance to explosion {0}, using sound factor {1}, effect factor {2}", distance, value, fov);
			}
			else {
				activeCameraExplosion.ExplodeSelf();
				SmoothFollowSide cameraSmoothFollow = (SmoothFollowSide) activeCamera.GetComponent(typeof(SmoothFollowSide));
				// Following the explosion object keeps the view on the crash site after this cycle
				// is destroyed.
				cameraSmoothFollow.target = explosionObject;
				cameraSmoothFollow.ExplosionCameraScale();
			}
		}
		// Walls go first, with the same arguments as in the no-target path, then the object
		// itself.
		moveCycleDigitally.RemoveWalls(true, false);
		Destroy(gameObject);
	}	
}
