/// <summary>
/// Lets the player collect ammo for a clip by coming within pickupDistance of this object. Main
/// looks up the player and the GUI elements of the pickup prompt. Update finds the Clip at clipPath
/// under the player and either calls Pickup at once or, when prompt is set and that clip holds no
/// ammo at all, shows the prompt and waits for E. Pickup adds to the clip's reserve up to maxAmmo,
/// plays pickupSound and destroys this object.
/// </summary>
[System.Serializable]
public class AmmoPickup : UnityEngine.MonoBehaviour {
    public int chance;
    public float pickupDistance;
    public int pickupAmmo;
    public bool prompt;
    public string clipPath;
    public UnityEngine.AudioClip pickupSound;
    private UnityEngine.Transform player;
    private UnityScript.Lang.Array guis;
    private bool wasCloseLastFrame;
    private UnityEngine.Transform oldParent;
    public AmmoPickup() {
        ResetPickupDefaults();
    }
    public System.Collections.IEnumerator Start() => new CompilerGenerated.AmmoPickupRoutine(this).GetEnumerator();
    public void Update() {
        // Detaches from the parent while moving faster than 1 unit per second, and goes back under
        // oldParent, which SetOriginalParent stores, once it is slower.
        if (rigidbody.velocity.magnitude > 1) transform.parent = null; else transform.parent = oldParent;
        UnityEngine.Transform clipTransform;
        Clip clip;
        if (UnityEngine.Vector3.Distance(player.position, transform.position) < pickupDistance) {
            clipTransform = player.FindChild(clipPath);
            clip = clipTransform.GetComponent<Clip>();
            if (!prompt) Pickup(clip); else if (clip.ammo + clip.shotsInClip > 0) Pickup(clip); else {
                foreach (UnityEngine.GUIElement gui in guis) gui.enabled = true;
                if (UnityEngine.Input.GetKey("e")) {
                    foreach (UnityEngine.GUIElement gui in guis) gui.enabled = false;
                    Pickup(clip);
                }
            }
            wasCloseLastFrame = true;
        } else {
            // Hides the prompt only on the frame the player leaves range, not on every frame spent
            // far away.
            if (prompt && wasCloseLastFrame) {
                foreach (UnityEngine.GUIElement gui in guis) gui.enabled = false;
            }
            wasCloseLastFrame = false;
        }
    }
    public void Pickup(Clip clip) {
        // Returns without effect, and the pickup stays, when reserve plus loaded shots are already
        // at least maxAmmo: 20 + 10 with a max of 30 returns here.
        if (!(checked(clip.ammo + clip.shotsInClip) < clip.maxAmmo)) return;
        UnityEngine.AudioSource.PlayClipAtPoint(pickupSound, transform.position);
        // Caps the reserve alone at maxAmmo: ammo 25 plus pickupAmmo 10 with a max of 30 gives 30.
        if (checked(clip.ammo + pickupAmmo) < clip.maxAmmo) clip.ammo = checked(clip.ammo + pickupAmmo); else clip.ammo = clip.maxAmmo;
        UnityEngine.Object.Destroy(gameObject);
    }
    public void Main() {
        player = UnityEngine.GameObject.FindGameObjectWithTag("Player").transform;
        UnityEngine.GameObject promptObject = UnityEngine.GameObject.Find("pickup prompt");
        guis = (UnityScript.Lang.Array)(System.Array)promptObject.GetComponentsInChildren(typeof(UnityEngine.GUIElement));
    }
    internal void ResetPickupDefaults() {
        chance = 100;
        pickupDistance = 0f;
        pickupAmmo = 0;
        prompt = false;
        clipPath = "Main Camera/";
        guis = new UnityScript.Lang.Array();
        wasCloseLastFrame = false;
    }
    internal UnityEngine.Transform SetOriginalParent(UnityEngine.Transform value) => oldParent = value;
}
