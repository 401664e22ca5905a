/// <summary>
/// Start copies bulletSplash into the static miniSplash, so MiniSplash can place a splash at any
/// position through a static call; with several instances, the last one to start sets it.
/// OnTriggerEnter returns a WaterOfDoomRoutine enumerator for the entering collider, so it runs as
/// a coroutine. The field last is read and written through GetLastRoot and SetLastRoot.
/// </summary>
[System.Serializable]
public class WaterOfDoom : UnityEngine.MonoBehaviour {
    public static UnityEngine.GameObject miniSplash;
    public UnityEngine.GameObject bulletSplash;
    public UnityEngine.GameObject smallSplash;
    public UnityEngine.GameObject bigSplash;
    public UnityEngine.GameObject hugeSplash;
    public float seperateAtVolume;
    public float tinyVolume;
    private UnityEngine.GameObject last;
    public WaterOfDoom() {
        ResetVolumes();
    }
    public System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider col) => new CompilerGenerated.WaterOfDoomRoutine(col, this).GetEnumerator();
    public void Start() => miniSplash = bulletSplash;
    public static void MiniSplash(UnityEngine.Vector3 pos) => UnityEngine.Object.Instantiate(miniSplash, pos, UnityEngine.Quaternion.identity);
    public void Main() {
    }
    internal void ResetVolumes() {
        seperateAtVolume = 0f;
        tinyVolume = 0f;
    }
    internal UnityEngine.GameObject GetLastRoot() => last;
    internal UnityEngine.GameObject SetLastRoot(UnityEngine.GameObject value) => last = value;
}
