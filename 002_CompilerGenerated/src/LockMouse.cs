/// <summary>
/// Pauses the game and shows an overlay while the cursor is unlocked, and resumes when it is locked
/// again. Clicking this object locks the cursor. Escape unlocks it while the game runs, or loads
/// level 0 while the game is paused. Update compares the lock state with wasLocked, so
/// DidLockCursor and DidUnlockCursor fire once per change.
/// </summary>
[System.Serializable]
public class LockMouse : UnityEngine.MonoBehaviour {
    public UnityEngine.GUIText text;
    public UnityEngine.GUIText text2;
    public UnityEngine.GUITexture bg;
    private bool wasLocked;
    public LockMouse() {
        ResetWasLocked();
    }
    public void DidLockCursor() {
        text.enabled = bg.enabled = guiTexture.enabled = text2.enabled = false;
        UnityEngine.Time.timeScale = 1f;
    }
    public void DidUnlockCursor() {
        text.enabled = bg.enabled = guiTexture.enabled = text2.enabled = true;
        UnityEngine.Time.timeScale = 0f;
    }
    public void OnMouseDown() => UnityEngine.Screen.lockCursor = true;
    public void Update() {
        if (UnityEngine.Input.GetKeyDown("escape")) if (UnityEngine.Time.timeScale == 1f) UnityEngine.Screen.lockCursor = false; else UnityEngine.Application.LoadLevel(0);
        if (!UnityEngine.Screen.lockCursor && wasLocked) {
            wasLocked = false;
            DidUnlockCursor();
        } else if (UnityEngine.Screen.lockCursor && !wasLocked) {
            wasLocked = true;
            DidLockCursor();
        }
    }
    public void Main() {
    }
    internal void ResetWasLocked() => wasLocked = false;
}
