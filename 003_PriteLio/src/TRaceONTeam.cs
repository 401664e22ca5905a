/*
 * Spawns a team's cycles at its spawn points, either locally or over the network, while spawn
 * cameras show each cycle appear. SpawnCycles does the work in one process. SpawnCyclesNetwork
 * instead sends RPCs, so every peer runs the same camera and cleanup methods. Both paths share the
 * teamSpawnCamera field, which TeamCameraActivation and the spawn effect act on. Both paths end by
 * destroying all spawn cameras and clearing isSpawning. Team identity for Equals and GetHashCode
 * comes from TeamData.UniqueID.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TRaceON Cycles/Team")]
[RequireComponent(typeof(NetworkView))]
public class TRaceONTeam : MonoBehaviour
{
    private static readonly JCsLogger log = new JCsLogger(typeof(TRaceONTeam));

    private TeamData teamData;
    public Transform cyclePrefab;

    /// <summary>
    /// Lazily creates an empty-named TeamData, so readers such as ToString, Equals and GetHashCode
    /// never see null.
    /// </summary>
    public TeamData TeamData
    {
        get
        {
            if(teamData == null)
            {
                    teamData = new TeamData("");
            }
            return teamData;
        }
        set { teamData = value; }
    }

    public Camera[] teamSpawnCameras;
	/// <summary>
	/// The spawn camera currently targeted by TeamCameraActivation and the explosion effect; it is
	/// reassigned before each use.
	/// </summary>
	private Camera teamSpawnCamera;

	public bool isPlayersTeam;

    public Transform[] teamSpawnPoints;

    public List<CycleParameters> teamMembers = new List<CycleParameters>(5);
    public bool isSpawning = true;
	public int spawnOrder = 1;

    /// <summary>
    /// Switches off every spawn camera by pointing teamSpawnCamera at each one in turn, which
    /// leaves it set to the last camera. It also puts this networkView into the current level
    /// group, so that Network.Instantiate below uses the same group.
    /// </summary>
    void Awake()
    {
        foreach (Camera cam in teamSpawnCameras)
        {
            teamSpawnCamera = cam;
            TeamCameraActivation(false);
        }
        networkView.group = NetworkManager.Instance.CurrentLevelGroup;
    }

	void Start() {
		if (enabled) {
			enabled = false;
		}
	}

	/// <summary>
	/// Runs the local spawn sequence: main camera off, one spawn per point with a wait of
	/// spawnTimeCycle after each, black screen for pauseAfterTeamSpawn, then main camera back on
	/// and all spawn cameras destroyed.
	/// </summary>
	public IEnumerator SpawnCycles(LevelStatus levelStatus)
    {
        levelStatus.CameraMainActivation(false);

		// A value above 9 out of 0–10 occurs about one time in ten; in that mode a fresh random
		// camera is chosen for every cycle instead of one camera for the whole team.
		bool doSpotlightCam = UnityEngine.Random.RandomRange(0f, 10f) > 9f; //  Random spotlight cam

        if(!doSpotlightCam)
        {
            teamSpawnCamera = teamSpawnCameras[UnityEngine.Random.Range(0, teamSpawnCameras.Length)];
            TeamCameraActivation(true);
        }

		int startIndex = 0;
		// The spawn count is capped by both the available points and maxPlayersPerTeam. With a
		// negative spawnOrder the last points are used instead: 8 points and a cap of 5 give
		// indices 3..7 rather than 0..4.
		int endIndex = Mathf.Min(teamSpawnPoints.Length, levelStatus.maxPlayersPerTeam);
		if(spawnOrder<0) {
			startIndex = teamSpawnPoints.Length - endIndex;
			endIndex = teamSpawnPoints.Length;
		}

		for (int i = startIndex; i < endIndex; i++)
        {
            if(doSpotlightCam)
            {
                teamSpawnCamera = teamSpawnCameras[UnityEngine.Random.Range(0, teamSpawnCameras.Length)];
                TeamCameraActivation(true);
            }

            Transform wallTransform = (Transform)Instantiate(cyclePrefab,
                teamSpawnPoints[i].position,
                teamSpawnPoints[i].rotation);

            // The spawned prefab must carry a CycleParameters component. It is registered with the
            // level, linked back to this team, and given a pulled name and the global difficulty
            // settings.
            CycleParameters crp = (CycleParameters)wallTransform.GetComponent(typeof(CycleParameters));
			levelStatus.AddPlayer(crp);

            crp.levelStatus = levelStatus;
            crp.team = this; 
			crp.PlayerData.PlayerName = levelStatus.PullName();
            crp.PlayerData.DifficultyLevel = GameData.Instance.DifficultyLevel;
            crp.PlayerData.ProactiveLevel = GameData.Instance.ProactiveLevel;

            wallTransform.name = string.Format("Cycle: {0}", crp.PlayerData.PlayerName);
            teamMembers.Add(crp);

			// Plays the explosion effect on whichever spawn camera is current, so the camera must
			// have an ExplosionCamera component.
			ExplosionCamera explosionCamera = (ExplosionCamera)teamSpawnCamera.GetComponent(typeof(ExplosionCamera));
			explosionCamera.ExplodeSelf();
            yield return new WaitForSeconds(levelStatus.spawnTimeCycle);

            // In spotlight mode each cycle's camera is switched off after its wait; otherwise the
            // single camera stays on until the loop ends.
            if(doSpotlightCam)
            {
                TeamCameraActivation(false);
            }
        }

        if(!doSpotlightCam)
        {
            TeamCameraActivation(false);
        }
        levelStatus.CameraBlackActivation(true);
        yield return new WaitForSeconds(levelStatus.pauseAfterTeamSpawn);

        levelStatus.CameraBlackActivation(false);
        levelStatus.CameraMainActivation(true);

        isSpawning = false;
        foreach (Camera cam in teamSpawnCameras)
        {
            Destroy(cam.gameObject);
        }
    }

	/// <summary>
	/// Mirrors SpawnCycles, but broadcasts each camera change as an RPC and creates cycles with
	/// Network.Instantiate. The RPCs pass booleans as the integers 1 and 0.
	/// </summary>
	public IEnumerator SpawnCyclesNetwork(LevelStatus levelStatus, int teamID)
    {
        levelStatus.networkView.RPC("RPCCameraMainActivation", RPCMode.All, 0);

		bool doSpotlightCam = UnityEngine.Random.RandomRange(0f, 10f) > 9f; //  Random spotlight cam
		int teamSpawnCameraIndex = 0;
        if (!doSpotlightCam)
        {
            teamSpawnCameraIndex = UnityEngine.Random.Range(0, teamSpawnCameras.Length);
            // The chosen camera index is sent along, so every peer activates the same camera.
            networkView.RPC("RPCTeamCameraActivation", RPCMode.All, 1, teamSpawnCameraIndex);
        }

	    int startIndex = 0;
	    // The spawn count here is the team's member count, not the level cap.
	    int endIndex = teamData.TeamMembers.Count;
	    if (spawnOrder < 0)
	    {
		    startIndex = teamSpawnPoints.Length - endIndex;
		    endIndex = teamSpawnPoints.Length;
	    }

	    for (int i = startIndex; i < endIndex; i++)
        {
            if (doSpotlightCam)
            {
                teamSpawnCameraIndex = UnityEngine.Random.Range(0, teamSpawnCameras.Length);
                networkView.RPC("RPCTeamCameraActivation", RPCMode.All, 1, teamSpawnCameraIndex);
            }


			Transform cycleTransform = (Transform)Network.Instantiate(cyclePrefab, teamSpawnPoints[i].position, teamSpawnPoints[i].rotation, networkView.group);
			// The member index passed is relative to startIndex. Reversed with 8 points and 3
			// members, points 5, 6 and 7 receive indices 0, 1 and 2.
			cycleTransform.networkView.RPC("RPCPullCycleInformation", 
				RPCMode.All, teamID, (i - startIndex));

            networkView.RPC("RPCCameraSpawnEffect", RPCMode.All);

            yield return new WaitForSeconds(levelStatus.spawnTimeCycle);

            if (doSpotlightCam)
            {
                networkView.RPC("RPCTeamCameraActivation", RPCMode.All, 0, teamSpawnCameraIndex);
            }
        }

        if (!doSpotlightCam)
        {
            networkView.RPC("RPCTeamCameraActivation", RPCMode.All, 0, teamSpawnCameraIndex);
        }
        levelStatus.networkView.RPC("RPCCameraBlackActivation", RPCMode.All, 1);
        yield return new WaitForSeconds(levelStatus.pauseAfterTeamSpawn);

        levelStatus.networkView.RPC("RPCCameraBlackActivation", RPCMode.All, 0);
        levelStatus.networkView.RPC("RPCCameraMainActivation", RPCMode.All, 1);
        // Replaces the local cleanup, so every peer clears isSpawning and destroys its spawn
        // cameras.
        networkView.RPC("RPCFinishSpawning", RPCMode.All);
    }

    [RPC]
    public void RPCTeamCameraActivation(int doActivate, int cameraIndex)
    {
        log.DebugFormat("RPC-Call started: RPCTeamCameraActivation(doActivate={0}, cameraIndex={1})",
            doActivate, cameraIndex);

        teamSpawnCamera = teamSpawnCameras[cameraIndex];
        TeamCameraActivation(doActivate == 1);

        log.DebugFormat("RPC-Call finished: RPCTeamCameraActivation(doActivate={0}, cameraIndex={1})",
            doActivate, cameraIndex);
    }

    [RPC]
    public void RPCCameraSpawnEffect()
    {
        log.DebugFormat("RPC-Call started: RPCCameraSpawnEffect()");
        ExplosionCamera explosionCamera = (ExplosionCamera)teamSpawnCamera.GetComponent(typeof(ExplosionCamera));
        explosionCamera.ExplodeSelf();
        log.DebugFormat("RPC-Call finished: RPCCameraSpawnEffect()");
    }

    /// <summary>
    /// A standalone server never shows spawn cameras, because the flag is forced false there. The
    /// camera's GameObject, its Camera component and its AudioListener are all switched together.
    /// </summary>
    public void TeamCameraActivation(bool doActivate)
    {
        doActivate = doActivate && !GameData.Instance.IsStandaloneServer;
        log.DebugFormat("TeamCameraActivation({0}), {1}", doActivate, teamSpawnCamera.gameObject.name);
        teamSpawnCamera.gameObject.active = doActivate;
        teamSpawnCamera.enabled = doActivate;
        ((AudioListener)teamSpawnCamera.GetComponent(typeof(AudioListener))).enabled = doActivate;
    }

    [RPC]
    public void RPCFinishSpawning()
    {
        log.DebugFormat("RPC-Call started: RPCFinishSpawning()");

        isSpawning = false;
        foreach (Camera cam in teamSpawnCameras)
        {
            Destroy(cam.gameObject);
        }

        log.DebugFormat("RPC-Call finished: RPCFinishSpawning()");
    }

    [RPC]
    public void RPCPullTeamInformation(int teamID)
    {
        log.DebugFormat("RPC-Call started: RPCPullTeamInformation(teamID={0})",
            teamID);
        // Registers this object in the level's team slot for teamID. It then adopts the team data
        // held in GameData for that ID and renames the object after the team.
        LevelStatus.Instance.teams[teamID] = this;

        TeamData latestTeamData = GameData.Instance.Teams[teamID];
        this.teamData = latestTeamData;
        this.name = string.Format("Team: {0}", latestTeamData.TeamName);

        log.DebugFormat("RPC-Call finished: RPCPullTeamInformation(teamID={0})",
            teamID);
    }

    public override string ToString()
    {
        return string.Format("{0} [{1}]", this.TeamData.TeamName, this.TeamData.UniqueID);
    }

    /// <summary>
    /// Two teams are equal when their TeamData UniqueIDs match, whatever the object instances are.
    /// </summary>
    public override bool Equals(object o)
    {
        if (o is TRaceONTeam)
        {
            return ((TRaceONTeam)o).TeamData.UniqueID.Equals(this.TeamData.UniqueID);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return this.TeamData.UniqueID.GetHashCode();
    }
}
