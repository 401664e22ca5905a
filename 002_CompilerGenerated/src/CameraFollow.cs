/// <summary>
/// Each frame moves this object to the main camera's position and leaves its rotation unchanged.
/// </summary>
[System.Serializable]
public class CameraFollow : UnityEngine.MonoBehaviour {
    public CameraFollow() {
    }
    public void Update() => transform.position = UnityEngine.Camera.main.transform.position;
    public void Main() {
    }
}
