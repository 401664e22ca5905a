/// <summary>
/// Start picks the pillars prefab: withPillarsPrefab when QualityLevelInt.level is above 2, and
/// noPillarsPrefab otherwise. CleanUp and Initialize return enumerators from their routine classes,
/// so they run as coroutines. The internal accessors expose the chosen prefab and the current
/// pillars instance to other code in the assembly.
/// </summary>
[System.Serializable]
public class RespawnLevelCleaner : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject noPillarsPrefab;
    public UnityEngine.GameObject withPillarsPrefab;
    private UnityEngine.GameObject pillarsPrefab;
    private UnityEngine.GameObject pillars;
    public RespawnLevelCleaner() {
    }
    public void Start() {
        if (QualityLevelInt.level > 2) pillarsPrefab = withPillarsPrefab; else pillarsPrefab = noPillarsPrefab;
    }
    public System.Collections.IEnumerator CleanUp() => new CompilerGenerated.RespawnLevelCleanerRoutine(this).GetEnumerator();
    public System.Collections.IEnumerator Initialize() => new CompilerGenerated.RespawnLevelSweepRoutine(this).GetEnumerator();
    public void Main() {
    }
    internal UnityEngine.GameObject GetRestartInstance() => pillars;
    internal UnityEngine.GameObject GetRestartPrefab() => pillarsPrefab;
    internal UnityEngine.GameObject SetRestartInstance(UnityEngine.GameObject value) => pillars = value;
}
