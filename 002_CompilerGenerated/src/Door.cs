/// <summary>
/// Slides the object along its local Y axis at speed units per second. While open is true it rises
/// toward upPos, and otherwise it sinks toward downPos, so setting open is the only control.
/// </summary>
[System.Serializable]
public class Door : UnityEngine.MonoBehaviour {
    public bool open;
    public float speed;
    public float upPos;
    public float downPos;
    public Door() {
        ResetDoorDefaults();
    }
    public void Update() {
        float raisedY;
        UnityEngine.Vector3 raisedPosition;
        float loweredY;
        UnityEngine.Vector3 loweredPosition;
        // Each step is unclamped, and the check only stops further steps: y 2.9, upPos 3, speed 2
        // and a 0.1 s frame end at 3.1, and then movement stops.
        if (open) if (transform.localPosition.y < upPos) {
            raisedY = transform.localPosition.y + speed * UnityEngine.Time.deltaTime;
            raisedPosition = transform.localPosition;
            raisedPosition.y = raisedY;
            transform.localPosition = raisedPosition;
        }
        if (!open) if (transform.localPosition.y > downPos) {
            loweredY = transform.localPosition.y - speed * UnityEngine.Time.deltaTime;
            loweredPosition = transform.localPosition;
            loweredPosition.y = loweredY;
            transform.localPosition = loweredPosition;
        }
    }
    public void Main() {
    }
    internal void ResetDoorDefaults() {
        open = false;
        speed = 0f;
        upPos = 0f;
        downPos = 0f;
    }
}
