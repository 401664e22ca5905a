/// <summary>
/// Keeps music clips for the AudioSource it requires on its object; clips starts as one empty slot.
/// Start returns a MusicPlayerRoutine enumerator, so it runs as a coroutine.
/// </summary>
[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class MusicPlayer : UnityEngine.MonoBehaviour {
    public UnityEngine.AudioClip[] clips;
    public MusicPlayer() {
        ResetClips();
    }
    public System.Collections.IEnumerator Start() => new CompilerGenerated.MusicPlayerRoutine(this).GetEnumerator();
    public void Main() {
    }
    internal void ResetClips() => clips = new UnityEngine.AudioClip[1];
}
