/// <summary>
/// Holds the settings and state of one enemy spawner. A trigger entry starts the Spawn coroutine
/// only when the collider has a Player component, onTrigger is set, spawned is false, the spawner
/// is not stopped and the static frozen flag is off. Spawn, StopForASec and Start return
/// enumerators from their routine classes. timeLeft is a wait timer exposed through GetWaitTimer
/// and SetWaitTimer, and TimeUp sets it to zero.
/// </summary>
[System.Serializable]
public class SpawnEnemies : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject warpEffect;
    public UnityEngine.GameObject enemyPrefab;
    public Boss activateBoss;
    public int activateGunshipSequence;
    public int doneActivateGunshipSequence;
    public bool forceGunship;
    public Door door1;
    public Door door2;
    public bool doorOpen;
    public int iterations;
    public float waitTimeBeforeSpawn;
    public float spawnWaitTime;
    public float randomTime;
    public bool onTrigger;
    public bool onOtherDone;
    public SpawnEnemies other;
    public UnityEngine.Transform[] spawnPoints;
    public bool spawned;
    public bool doneSpawning;
    public bool done;
    public bool stopped;
    /// <summary>
    /// Static, so one value is shared by every spawner; while it is true, no spawner starts from
    /// OnTriggerEnter.
    /// </summary>
    public static bool frozen = false;
    public UnityScript.Lang.Array enemies;
    private float timeLeft;
    public SpawnEnemies() {
        ResetSpawnDefaults();
    }
    public void OnTriggerEnter(UnityEngine.Collider other) {
        if (stopped) return;
        // The Component's bool conversion is false when no Player component is found, which blocks
        // the spawn.
        UnityEngine.Component player = other.GetComponent(typeof(Player));
        if (player && onTrigger && !spawned && !frozen) StartCoroutine_Auto(Spawn());
    }
    public System.Collections.IEnumerator Spawn() => new CompilerGenerated.SpawnEnemiesSpawnRoutine(this).GetEnumerator();
    public System.Collections.IEnumerator StopForASec() => new CompilerGenerated.SpawnEnemiesStopForASecRoutine(this).GetEnumerator();
    public System.Collections.IEnumerator Start() => new CompilerGenerated.SpawnEnemiesStartRoutine(this).GetEnumerator();
    public void TimeUp() => timeLeft = 0;
    public void Main() {
    }
    internal void ResetSpawnDefaults() {
        activateGunshipSequence = 0;
        doneActivateGunshipSequence = 0;
        forceGunship = false;
        doorOpen = false;
        iterations = 0;
        waitTimeBeforeSpawn = 0f;
        spawnWaitTime = 0f;
        randomTime = 0f;
        onTrigger = false;
        onOtherDone = false;
        spawned = false;
        doneSpawning = false;
        done = false;
        stopped = false;
        enemies = new UnityScript.Lang.Array();
        timeLeft = 0f;
    }
    internal float SetWaitTimer(float value) => timeLeft = value;
    internal float GetWaitTimer() => timeLeft;
}
