/// <summary>
/// Turns toward the mouse. Each axis of the cursor's offset from screen centre, in the range -0.5
/// to 0.5, is joined with a fixed -1.3 on Z to form the look direction, so a centred cursor faces
/// straight along negative Z.
/// </summary>
[System.Serializable]
public class MenuEyeLook : UnityEngine.MonoBehaviour {
    public MenuEyeLook() {
    }
    public void Update() {
        float lookX = UnityEngine.Mathf.Clamp01(UnityEngine.Input.mousePosition.x / UnityEngine.Screen.width) - 0.5f;
        UnityEngine.Vector3 lookDirection;
        UnityEngine.Vector3 mousePosition = UnityEngine.Input.mousePosition;
        lookDirection = new UnityEngine.Vector3(lookX, UnityEngine.Mathf.Clamp01(mousePosition.y / UnityEngine.Screen.height) - 0.5f, -1.3f);
        transform.rotation = UnityEngine.Quaternion.LookRotation(lookDirection);
    }
    public void Main() {
    }
}
