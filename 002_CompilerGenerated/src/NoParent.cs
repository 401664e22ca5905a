/// <summary>
/// Main detaches this object from its parent, which makes it a root of the scene.
/// </summary>
[System.Serializable]
public class NoParent : UnityEngine.MonoBehaviour {
    public NoParent() {
    }
    public void Main() => transform.parent = null;
}
