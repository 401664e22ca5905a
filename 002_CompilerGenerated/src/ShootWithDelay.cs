/// <summary>
/// Holds delay, shots (1 by default), shotDelay and projectile as inspector settings. Start returns
/// a ShootWithDelayRoutine enumerator, so it runs as a coroutine.
/// </summary>
[System.Serializable]
public class ShootWithDelay : UnityEngine.MonoBehaviour {
    public float delay;
    public int shots;
    public float shotDelay;
    public UnityEngine.GameObject projectile;
    public ShootWithDelay() {
        ResetShotDefaults();
    }
    public System.Collections.IEnumerator Start() => new CompilerGenerated.ShootWithDelayRoutine(this).GetEnumerator();
    public void Main() {
    }
    internal void ResetShotDefaults() {
        delay = 0f;
        shots = 1;
        shotDelay = 0f;
    }
}
