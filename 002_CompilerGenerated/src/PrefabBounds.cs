/// <summary>
/// Keeps one instance of prefab only while the main camera is inside this collider's bounds: it is
/// created on entry, destroyed on leaving and created again on a later entry.
/// </summary>
[System.Serializable]
public class PrefabBounds : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject prefab;
    private UnityEngine.GameObject group;
    public PrefabBounds() {
    }
    public void Update() {
        if (collider.bounds.Contains(UnityEngine.Camera.main.transform.position)) {
            if (!group) group = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab);
        } else if (group) UnityEngine.Object.Destroy(group);
    }
    public void Main() {
    }
}
