/// <summary>
/// Passes trigger entries on its own collider to another spawner's OnTriggerEnter, so that
/// spawner's checks decide whether to spawn.
/// </summary>
[System.Serializable]
public class SpawnForwardTriggerEnter : UnityEngine.MonoBehaviour {
    public SpawnEnemies spawn;
    public SpawnForwardTriggerEnter() {
    }
    public void OnTriggerEnter(UnityEngine.Collider other) => spawn.OnTriggerEnter(other);
    public void Main() {
    }
}
