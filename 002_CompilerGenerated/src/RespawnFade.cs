/// <summary>
/// Fade paints the given colour into a one-pixel texture and shows it on the GUITexture of a new
/// object named Fade, centred in the view. It then starts DoFade on that object's own RespawnFade
/// component, with killTexture set to true; DoFade returns a RespawnFadeRoutine enumerator.
/// </summary>
[System.Serializable]
public class RespawnFade : UnityEngine.MonoBehaviour {
    public RespawnFade() {
    }
    public static void Fade(UnityEngine.Color color, float fadeLength, float waitLength) {
        UnityEngine.Texture2D texture = new UnityEngine.Texture2D(1, 1);
        texture.SetPixel(0, 0, color);
        texture.Apply();
        UnityEngine.GameObject fadeObject = new UnityEngine.GameObject("Fade");
        fadeObject.layer = 16;
        fadeObject.AddComponent(typeof(RespawnFade));
        fadeObject.AddComponent(typeof(UnityEngine.GUITexture));
        fadeObject.transform.position = new UnityEngine.Vector3(0.5f, 0.5f, 1000f);
        fadeObject.guiTexture.texture = texture;
        // Only the texture is marked to survive scene loads; the Fade object itself is not.
        UnityEngine.Object.DontDestroyOnLoad(texture);
        RespawnFade fade = fadeObject.GetComponent<RespawnFade>();
        fade.StartCoroutine_Auto(fade.DoFade(fadeLength, waitLength, true));
    }
    public System.Collections.IEnumerator DoFade(float fadeLength, float waitLength, bool killTexture) => new CompilerGenerated.RespawnFadeRoutine(fadeLength, waitLength, killTexture, this).GetEnumerator();
    public void Main() {
    }
}
