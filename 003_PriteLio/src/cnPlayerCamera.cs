/*
 * Drives a third-person camera around the player avatar and, each LateUpdate, applies fog, skybox,
 * glow, ambient light, weather, colour grading and post effects sampled from DongLoader and
 * MapOverlay for the camera's position. SetAvatar stores the avatar, and the culling-mask, zone
 * and movement code use it and the components found on it. Rendering can go through an offscreen
 * RenderTexture sized by RenderScale: Start schedules its first build after five seconds,
 * LateUpdate rebuilds it on a resolution change, and OnGUI stretches it back over the screen.
 * PositionUpdate orbits the avatar from mouse, pad and key input and yields to the same
 * sub-target, custom-control and preventMove states that cut LateUpdate short.
 */
using System.Collections;
using UnityEngine;

public class cnPlayerCamera : MonoBehaviour
{
    public delegate void AdditionalUpdateFunc();

    /// <summary>
    /// Receives the fog, sky and light colours sampled at the camera; colours changed through ref
    /// flow back into LateUpdate, where fog becomes the skybox tint and light becomes the glow
    /// filter colour.
    /// </summary>
    public delegate void AmbienceFunc(ref Color fog, ref Color sky, ref Color light, float fogDepth);

    public delegate void CameraMovefunc();

    /// <summary>
    /// Given the star renderer's current material, returns by ref the material LateUpdate assigns
    /// back to that renderer.
    /// </summary>
    public delegate void FusionStarFunc(ref Material fusionStar);

    /// <summary>
    /// Fills the normal sky material and the one used inside FutureZoneRect and TutorialZoneRect;
    /// LateUpdate picks between them by zone.
    /// </summary>
    public delegate void SkyboxFunc(ref Material sky, ref Material fusionSky);

    /// <summary>
    /// Screen size last recorded by GetRecommendedRenderScale or SetupRenderTexture; LateUpdate
    /// compares it with Screen.width and height to detect a resize. Being static, it is shared by
    /// every instance.
    /// </summary>
    public static Vector2 curResolution = Vector2.zero;
    public float fHeight = 2f;
    public float fMaxDistance = 15f;
    public float fMinDistance = 4f;
    public float minRotationX = -30f;
    public float maxRotationX = 30f;
    public float fMouseSensivity = 6f;
    private Transform Avatar;
    public float Distance = 5f;
    public float RotationX;
    public float RotationY;
    public float DefaultDistance = 7f;
    public float DefautlRotX = 11.5f;
    private bool bInputEnable = true;
    private cnAvatarThirdPersonMove move;
    private PrintName pname;
    /// <summary>
    /// When set, LateUpdate places the camera with SubTargetCamera using angle, fDist and
    /// fSubHeight instead of orbiting the avatar.
    /// </summary>
    public Transform SubTarget;
    public Quaternion angle;
    public float fDist;
    public float fSubHeight;
    /// <summary>
    /// When set, LateUpdate calls it in place of any built-in camera placement, and PositionUpdate
    /// returns without doing anything.
    /// </summary>
    public CameraMovefunc pCustomControll;
    private Material skyMaterial;
    private Material fusionSkyMaterial;
    private Skybox cachedSkybox;
    private GlowEffect cachedGlow;
    private MeshRenderer cachedStarRenderer;

    // One-time capture of the original (non-extended) glow and ambient values. We overwrite the GlowEffect
    // and AmbientLight per cached map area and restore them when leaving an EXT-only area.
    private static bool s_extEnvDefCaptured;
    private static float s_defGlow;
    private static Color s_defGlowTint;
    private static int s_defBlurIter;
    private static Shader s_defDownsample;
    private static Shader s_plainDownsample;
    private static Color s_defAmbient;
    // Minimal downsample shader for the bloom path: writes the buffer at full brightness (so the blur spreads it)
    // but with no similarity gating, so dark bloom colors are not dropped before being blurred. Mirrors the built-in.
    private const string kPlainDownsample = "Shader \"EdGlowBlit\" { Properties { _Color (\"C\", Color) = (1,1,1,1) _MainTex (\"\", RECT) = \"white\" {} } SubShader { Pass { ZTest Always Cull Off ZWrite Off Fog { Mode Off } SetTexture [_MainTex] { constantColor [_Color] combine constant * texture } } } Fallback off }";

    /// <summary>
    /// True while the avatar is outside both FutureZoneRect and TutorialZoneRect; LateUpdate flips
    /// it only on a change, so SetPayZoneFlag is broadcast once per crossing.
    /// </summary>
    private bool bPayZoneFlag;
    private float fLockAngle;
    /// <summary>
    /// Rects are tested against the avatar's world x and z, so this one spans x 5632 to 7680 and z
    /// 512 to 2560.
    /// </summary>
    private Rect FutureZoneRect = new Rect(5632f, 512f, 2048f, 2048f);
    private Rect TutorialZoneRect = new Rect(512f, 512f, 512f, 512f);
    public bool IsPayZone => bPayZoneFlag;
    /// <summary>
    /// Replaceable hooks; the skybox and star hooks run only while their material is missing.
    /// </summary>
    public AmbienceFunc ambienceFunc = DefaultAmbience;
    private SkyboxFunc initSkyboxFunc = DefaultSkybox;
    private FusionStarFunc initFusionStarFunc = DefaultFusionStar;
    /// <summary>
    /// Runs at the end of the avatar branch of LateUpdate, except on the frame the avatar enters
    /// one of the two rects.
    /// </summary>
    public AdditionalUpdateFunc customCameraUpdateFunc;
    /// <summary>
    /// When true, LateUpdate skips placement and environment work apart from the presentation
    /// calls, and PositionUpdate returns at once.
    /// </summary>
    public bool preventMove;
    
    /// <summary>
    /// Set while the main camera's aspect is overridden to match CamRenderTexture, so LateUpdate
    /// resets the aspect only once after the texture is unbound.
    /// </summary>
    private bool bAspectForced;
    public RenderTexture CamRenderTexture;

    /// <summary>
    /// Width plus height at the last render-texture build; RenderCameraWithScale rebuilds when the
    /// current sum differs, e.g. 1920x1080 stores 3000.
    /// </summary>
    private int CurScreenSize;
    public bool isCamRenderStart = false;
    /// <summary>
    /// Captured from the camera in Start; SetVehicleFov moves between this value and ten degrees
    /// more.
    /// </summary>
    private float defaultFov = 60f;
    /// <summary>
    /// Picks a supersampling factor from hardware tiers checked strongest first, so the first tier
    /// whose three limits are all met wins. For example 4096 MB VRAM, 8 cores and 16384 MB RAM at
    /// 1920x1080 give 2.0, a 3840x2160 texture; the same machine at 3840x2160 gives 1.25. Machines
    /// below every tier keep 1, and the final Max keeps the result at least 1. It also records the
    /// screen size in curResolution.
    /// </summary>
    public static float GetRecommendedRenderScale()
    {
        int cpuCores  = SystemInfo.processorCount;
        int ramMB     = SystemInfo.systemMemorySize;
        int vramMB    = SystemInfo.graphicsMemorySize;
        int w         = Screen.width;
        int h         = Screen.height;
        Logger.Log($"[Auto RenderScale] CPU Cores: {cpuCores}, RAM: {ramMB} MB, VRAM: {vramMB} MB, Resolution: {w}x{h}");
 
        // ── 4K(3840 이상) 여부 ──
        bool is4K = w >= 3840 || h >= 2160;  // 폭 3840 이상 또는 높이 2160 이상이면 4K로 판정
 
        float renderScale = 1f;
 
        if(vramMB >= 4096 && cpuCores >= 8 && ramMB >= 16000)
        {
            renderScale = is4K ? 1.25f : 2.0f;          // 4K : 1.25x, 4K 미만 : 2x
        }
        else if(vramMB >= 2048 && cpuCores >= 4 && ramMB >= 8000)
        {
            renderScale = is4K ? 1.0f : 1.5f;           // 4K : 1x, 4K 미만 : 1.5x
        }
        else if(vramMB >= 1024 && cpuCores >= 2 && ramMB >= 4000)
        {
            renderScale = is4K ? 1.0f : 1.25f;          // 4K : 1x, 4K 미만 : 1.25x
        }
 
        curResolution = new Vector2(w, h);
 
        return Mathf.Max(1f, renderScale);
    }
 
    /// <summary>
    /// Payload slot 0 must hold a bool; it gates all mouse, pad and key handling in PositionUpdate.
    /// </summary>
    private void SetInputEnable(CnEvent myEvent)
    {
        bInputEnable = (bool)myEvent[0];
    }

    /// <summary>
    /// Payload order is target Transform, Quaternion, distance, height; the casts throw if the
    /// event holds other types. Avatar and pname must already be set by SetAvatar.
    /// </summary>
    public void SetSubTarget(CnEvent myEvent)
    {
        SubTarget = (Transform)myEvent[0];
        angle = (Quaternion)myEvent[1];
        fDist = (float)myEvent[2];
        fSubHeight = (float)myEvent[3];
        // Builds a mask with every layer bit except the avatar's, e.g. an avatar on layer 8 leaves
        // bit 8 clear, so the player's own model is not drawn.
        int num = 0;
        for (int i = 0; i < 32; i++)
        {
            if (i != Avatar.gameObject.layer)
            {
                num |= 1 << i;
            }
        }
        this.camera.cullingMask = num;
        pname.SetVisible(false);
    }

    public void HidePlayer(bool state)
    {
        // From tutorial step 7 on, visibility requests are ignored and the current mask stays.
        if (cntutorialscript.bTutorial && cntutorialscript.tutStep >= 7)
        {
            return;
        }

        int layerMask = -769;
        // False restores -1, every layer bit set, and shows the name label; true applies the fixed
        // mask and hides the label.
        this.camera.cullingMask = (state ? layerMask : (-1));
        pname.SetVisible(!state);
    }

    public void EndSubTarget()
    {
        SubTarget = null;
        // Setting all 32 bits yields -1, the same all-layers mask as HidePlayer(false).
        int num = 0;
        for (int i = 0; i < 32; i++)
        {
            num |= 1 << i;
        }
        camera.cullingMask = num;
        pname.SetVisible(true);
    }

    /// <summary>
    /// Uses the same mask as SetSubTarget but leaves any sub-target in place.
    /// </summary>
    public void HideOwnTarget()
    {
        int num = 0;
        for (int i = 0; i < 32; i++)
        {
            if (i != Avatar.gameObject.layer)
            {
                num |= 1 << i;
            }
        }
        this.camera.cullingMask = num;
        pname.SetVisible(false);
    }

    /// <summary>
    /// Unlike HideOwnTarget, this also clears SubTarget, so LateUpdate goes back to orbiting the
    /// avatar.
    /// </summary>
    public void ShowOwnTarget()
    {
        SubTarget = null;
        int num = 0;
        for (int i = 0; i < 32; i++)
        {
            num |= 1 << i;
        }
        this.camera.cullingMask = num;
        pname.SetVisible(true);
    }

    /// <summary>
    /// Caches the avatar's movement and name components, which later members use without null
    /// checks, takes the avatar's heading as the starting yaw, and sends TurnOn to this object's
    /// components and children.
    /// </summary>
    private void SetAvatar(Transform tr)
    {
        Avatar = tr;
        move = Avatar.GetComponent(typeof(cnAvatarThirdPersonMove)) as cnAvatarThirdPersonMove;
        pname = Avatar.GetComponent(typeof(PrintName)) as PrintName;
        this.camera.clearFlags = CameraClearFlags.Skybox;
        transform.rotation = tr.rotation;
        RotationY = move.fCurAngle;
        BroadcastMessage("TurnOn");
    }

    /// <summary>
    /// Per-layer cull distances come from the graphic options; entries left at zero use the far
    /// clip plane, and the tiny, small and NPC layers are shortened by 15, 15 and 5 percent. Every
    /// layer named here must exist, because NameToLayer returns -1 for an unknown name and indexing
    /// the array with it throws.
    /// </summary>
    public void SetupRenderOptions()
    {
        this.camera.farClipPlane = cnOption.graphicOption.GetCameraCull();
        float[] array = new float[32];
        array[0] = cnOption.graphicOption.GetDefaultObjectCull();
        array[LayerMask.NameToLayer("TinyStuff")] = cnOption.graphicOption.GetTinyObjectCull() * 0.85f;
        array[LayerMask.NameToLayer("SmallStuff")] = cnOption.graphicOption.GetSmallObjectCull() * 0.85f;
        array[LayerMask.NameToLayer("BigStuff")] = cnOption.graphicOption.GetLargeObjectCull();
        array[LayerMask.NameToLayer("Terrain")] = cnOption.graphicOption.GetTerrainCull();
        array[LayerMask.NameToLayer("EpElement")] = cnOption.graphicOption.GetCameraCull();
        array[LayerMask.NameToLayer("OwnUser")] = cnOption.graphicOption.GetPlayerCull();
        array[LayerMask.NameToLayer("User")] = cnOption.graphicOption.GetPlayerCull();
        array[LayerMask.NameToLayer("Npc")] = cnOption.graphicOption.GetNpcCull() * 0.95f;
        array[LayerMask.NameToLayer("Nano")] = cnOption.graphicOption.GetNanoCull();
        this.camera.layerCullDistances = array;
        // The glow toggle is sent by message, and only when a GlowEffect is on this object.
        MonoBehaviour monoBehaviour = (GlowEffect)GetComponent(typeof(GlowEffect));
        if ((bool)monoBehaviour)
        {
            monoBehaviour.SendMessage("SetEnable", cnOption.graphicOption.GetGlow());
        }

        // The single-index setter is column-major, so this sets row 0 to (0,0,1,0) and zeroes row
        // 1 while rows 2 and 3 stay identity; a vector multiplied by _FogMatrix gets its x from
        // the input z and a y of zero.
        Matrix4x4 identity = Matrix4x4.identity;
        identity[0] = 0f;
        identity[4] = 0f;
        identity[8] = 1f;
        identity[12] = 0f;
        identity[1] = 0f;
        identity[5] = 0f;
        identity[9] = 0f;
        identity[13] = 0f;
        Shader.SetGlobalMatrix("_FogMatrix", identity);
    }
    
    /// <summary>
    /// Delays the first render-texture build by five seconds; until isCamRenderStart is set,
    /// SetupRenderTexture and RenderCameraWithScale return early.
    /// </summary>
    private IEnumerator SetupRenderTexture()
    {
        yield return new WaitForSeconds(5f);
        isCamRenderStart = true;
        SetupRenderTexture(Screen.width + Screen.height, isAuto:true);
    } 
    void Start()
    {
        OptionObserver.RegisterForNotifications(gameObject);

        defaultFov = this.camera.fieldOfView;
        StartCoroutine(SetupRenderTexture());
    }
    /// <summary>
    /// Rebuilds CamRenderTexture at the screen size times RenderScale and binds it to Camera.main.
    /// It does nothing while scaling is disabled, before the start delay ends, or during the
    /// tutorial. screenSize should be width plus height, because RenderCameraWithScale compares it
    /// with that sum; isAuto first recomputes RenderScale from the hardware.
    /// </summary>
    public void SetupRenderTexture(int screenSize=0, bool isAuto = false)
    {
        if (!canRenderScale)
            return;
 
        if (!isCamRenderStart)
            return;
        if (cntutorialscript.bTutorial)
            return;

       if (CamRenderTexture != null)
        { 
            // RT를 파괴하기 전에 카메라 targetTexture를 먼저 끊는다
            if (Camera.main != null && Camera.main.targetTexture == CamRenderTexture)
                Camera.main.targetTexture = null;

            // Release frees the GPU buffer before the texture object itself is destroyed.
            CamRenderTexture.Release();
            Destroy(CamRenderTexture);
            CamRenderTexture = null;
        }
        if(isAuto)
        {
            RenderScale = GetRecommendedRenderScale();
        }
        
        // With RenderScale 1.5 at 1920x1080 this gives a 2880x1620 texture with a 24-bit depth
        // buffer.
        int renderWidth = Mathf.RoundToInt(Screen.width * RenderScale);
        int renderHeight = Mathf.RoundToInt(Screen.height * RenderScale);
        CamRenderTexture = new RenderTexture(renderWidth, renderHeight, 24);
        Camera.main.targetTexture = CamRenderTexture;
        // Aspect follows the screen ratio; the guard prevents a division by a zero height.
        if (Screen.height > 0)
            Camera.main.aspect = (float)Screen.width / (float)Screen.height;
        CurScreenSize = screenSize;
        curResolution = new Vector2(Screen.width, Screen.height);
        Debug.LogWarning("[cnPlayerCamera] SetupRenderTexture screen=" + Screen.width + "x" + Screen.height + " scale=" + RenderScale + " rt=" + renderWidth + "x" + renderHeight);
    }
    public float RenderScale = 1f;
    public bool canRenderScale = true;

    /// <summary>
    /// Turns scaling back on and rebuilds at once with the hardware-recommended scale, replacing
    /// any value set by SetRenderScale.
    /// </summary>
    public void EnableRenderTexture()
    {
        canRenderScale = true;
        SetupRenderTexture(Screen.width + Screen.height, isAuto: true);
        if (CamRenderTexture != null)
        {
            Camera.main.targetTexture = CamRenderTexture;
        }
        Debug.LogWarning("[cnPlayerCamera] EnableRenderTexture() - rebuilt RenderTexture at current resolution.");
    }
 
    /// <summary>
    /// Leaves canRenderScale false, so later resize and scale requests do nothing until
    /// EnableRenderTexture runs.
    /// </summary>
    public void DisableRenderTexture()
    {
        if (Camera.main != null)
        {
            // Bind back to the default backbuffer.
            Camera.main.targetTexture = null;
            Camera.main.ResetAspect();
        }
        canRenderScale = false;
        Debug.LogWarning("[cnPlayerCamera] DisableRenderTexture() - reverted camera to default.");
    }
    /// <summary>
    /// Applies a manual scale at once; a resolution change later noticed in LateUpdate passes
    /// isAuto true and replaces it with the recommended value.
    /// </summary>
    public void SetRenderScale(float renderScale)
    {
        RenderScale = renderScale;
        SetupRenderTexture(Screen.width + Screen.height, isAuto: false);
        Logger.LogWarning("SetRenderScale() renderScale: " + renderScale);
    }

    /// <summary>
    /// Draws the scaled frame stretched over the whole screen, so a 2x texture is shrunk to fit and
    /// a 1x one is copied. A size change rebuilds the texture and skips drawing for that call.
    /// </summary>
    public void RenderCameraWithScale()
    {
        if (CamRenderTexture == null)
            return;
        if (!isCamRenderStart)
            return;

        if (base.camera.targetTexture == null)
            return;

        // Screen.width/height 가 바뀌면 RT 재생성, 같으면 CamRenderTexture 를 그대로 blit.
        int curScreenSize = Screen.width + Screen.height;
        if (curScreenSize != CurScreenSize)
        {
            SetupRenderTexture(curScreenSize, isAuto: false);
            return;
        }

        // Blit the main-camera frame (already RenderScale-sized) directly to the back buffer.
        GUI.DrawTexture(
            new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height),
            CamRenderTexture,
            ScaleMode.StretchToFill);
    }

    #region 카메라 위치 조절 구문

    void OnGUI()
    {
        // A large depth puts this GUI behind other OnGUI scripts, since lower depth values draw on
        // top.
        GUI.depth = 99999999;
       RenderCameraWithScale();
        

    }

    /// <summary>
    /// Order matters: presentation Begin, resize handling and aspect syncing run first, then
    /// exactly one of preventMove, pCustomControll, SubTarget or the avatar branch, in that
    /// priority, and each path ends with NebulaPlanetPresentation.Tick.
    /// </summary>
    void LateUpdate()
    {
        NebulaPlanetPresentation.Begin(this, Avatar);

        if(curResolution.x != Screen.width || curResolution.y != Screen.height)
        {
            Debug.LogWarning("[cnPlayerCamera] Resolution changed " + curResolution.x + "x" + curResolution.y
                           + " -> " + Screen.width + "x" + Screen.height + " : rebuilding RenderTexture");
            SetupRenderTexture(Screen.width + Screen.height, isAuto: true);
        }

        Camera mainCam = Cached.MainCamera;
        if (mainCam == null)
            mainCam = Camera.main;

        if (mainCam != null && Screen.height > 0)
        {
            if (CamRenderTexture != null && mainCam.targetTexture == CamRenderTexture)
            {
                // CamRenderTexture 의 실제 비율 기준으로 aspect 계산 (RenderScale 축소/확대 시에도 일치)
                float expectedAspect = (float)CamRenderTexture.width / CamRenderTexture.height;
                // The 0.0005 tolerance keeps aspect from being rewritten every frame over tiny
                // float differences.
                if (Mathf.Abs(mainCam.aspect - expectedAspect) > 0.0005f)
                    mainCam.aspect = expectedAspect;
                // RT 에서 돌아올 때 원본 aspect 로 복원하기 위해 flag set
                bAspectForced = true;
            }
            else if (bAspectForced)
            {
                // RT 에서 돌아옴 — 원본 restore
                mainCam.ResetAspect();
                bAspectForced = false;
            }
        }

        if (preventMove)
        {
            NebulaPlanetPresentation.Tick(this, Avatar);
            return;
        }

        if (pCustomControll != null)
        {
            pCustomControll();
            NebulaPlanetPresentation.Tick(this, Avatar);
            return;
        }

        if ((bool)SubTarget)
        {
            SubTargetCamera();
            NebulaPlanetPresentation.Tick(this, Avatar);
            return;
        }

        // Without an avatar the camera switches to a colour clear and sends TurnOff once; on later
        // frames clearFlags is already Color, so control falls through to the final Tick.
        if ((Object)Avatar == (Object)null)
        {
            if (camera.clearFlags == CameraClearFlags.Skybox)
            {
                camera.clearFlags = CameraClearFlags.Color;
                BroadcastMessage("TurnOff");
                NebulaPlanetPresentation.Tick(this, Avatar);
                return;
            }
        }
        else
        {
            // Environment work waits until the free-zone assets are ready.
            if (!AssetLoader.IsReadyFor(AssetLoader.Mode.FreezoneScene))
            {
                NebulaPlanetPresentation.Tick(this, Avatar);
                return;
            }

            // The skybox is set up lazily: an empty material runs initSkyboxFunc, which is how
            // SetSkybox forces a reload. The fusion sky is shown first, and the zone check below
            // may switch it.
            if (((Skybox)this.GetComponent(typeof(Skybox))).material == null)
            {
                initSkyboxFunc(ref skyMaterial, ref fusionSkyMaterial);
                ((Skybox)this.GetComponent(typeof(Skybox))).material = fusionSkyMaterial;
            }

            // Colours are sampled for the camera position, then passed through ambienceFunc, which
            // may change them before they tint the skybox and filter the glow.
            Color loc_fogColor = default(Color);
            Color loc_skyColor = default(Color);
            Color loc_lightColor = default(Color);
            float loc_fogDepth = 0f;
            DongLoader.GetPositionColor(transform.position, out loc_fogColor, out loc_skyColor, out loc_lightColor, out loc_fogDepth);
            ambienceFunc(ref loc_fogColor, ref loc_skyColor, ref loc_lightColor, loc_fogDepth);
            // Components are looked up once and cached; the lines below assume the Skybox and
            // GlowEffect exist.
            if (cachedSkybox == null)
            {
                cachedSkybox = this.GetComponent(typeof(Skybox)) as Skybox;
            }

            if (cachedGlow == null)
            {
                cachedGlow = this.GetComponent(typeof(GlowEffect)) as GlowEffect;
            }

            if (cachedStarRenderer == null)
            {
                cachedStarRenderer = (MeshRenderer)GetComponentInChildren(typeof(MeshRenderer));
            }

            cachedSkybox.material.SetColor("_Tint", loc_fogColor);
            cachedGlow.filterColor = loc_lightColor;

            // Map FX from the map's cached environment (map_id = the 512 grid index our area fog uses = XXYY).
            int lm_X = (int)Mathf.Floor(transform.position.x / 512f);
            int lm_Z = (int)Mathf.Floor(transform.position.z / 512f);
            MapOverlay.ExtEnv lm_env = MapOverlay.GetExtEnv(lm_X, lm_Z);

            // The first frame that reaches here records the untouched glow and ambient settings,
            // shared by all instances, so areas without overrides can restore them.
            if (!s_extEnvDefCaptured)
            {
                s_defGlow = cachedGlow.glowIntensity;
                s_defGlowTint = cachedGlow.glowTint;
                s_defBlurIter = cachedGlow.blurIterations;
                s_defDownsample = cachedGlow.downsampleShader;
                s_defAmbient = RenderSettings.ambientLight;
                s_extEnvDefCaptured = true;
            }

            // Bloom: if the map sets this area's bloom, drive the bloom composite from it, otherwise restore
            // the original values.
            if (lm_env != null && lm_env.bloomSet)
            {
                // glowTint is added on the source image, so it also glows on top of dark surfaces.
                if (s_plainDownsample == null)
                {
                    // The shader is compiled from source once and kept in a static for all later
                    // frames.
                    s_plainDownsample = new Material(kPlainDownsample).shader;
                }
                cachedGlow.SetDownsampleShader(s_plainDownsample);          // bypass colour gating so dark glow survives
                // Area bloom is scaled by 0.12 and clamped, e.g. bloom 5 gives 0.6 and anything
                // above about 8.3 saturates at 1; the result scales the bloom colour's rgb, with
                // alpha zero.
                float lm_bint = Mathf.Clamp01(lm_env.bloom * 0.12f);
                cachedGlow.glowTint = new Color(lm_env.bloomColor.r * lm_bint, lm_env.bloomColor.g * lm_bint,
                                                lm_env.bloomColor.b * lm_bint, 0f);
                cachedGlow.glowIntensity = 1f;
                cachedGlow.blurIterations = 3;
            }
            else
            {
                cachedGlow.SetDownsampleShader(s_defDownsample);
                cachedGlow.glowIntensity = s_defGlow;
                cachedGlow.glowTint = s_defGlowTint;
                cachedGlow.blurIterations = s_defBlurIter;
            }

            // Ambient light: apply it whenever the area sets it, restore the original ambient otherwise.
            RenderSettings.ambientLight = (lm_env != null && lm_env.ambSet) ? lm_env.amb : s_defAmbient;

            // Every frame sends either the area's weather or zeroed parameters, so leaving an area
            // clears its weather; colour grading and post effects below follow the same
            // apply-or-reset pattern.
            if (lm_env != null && lm_env.wType != 0)
            {
                WeatherManager.Tick(transform, lm_env.wType, lm_env.wSpeed, lm_env.wAmount, lm_env.wSize, lm_env.wSizeRand, lm_env.wTex, lm_env.wTexPath);
            }
            else
            {
                WeatherManager.Tick(transform, 0, 0f, 0f, 0f, 0f, 0, "");
            }

            if (lm_env != null && lm_env.gradeSet)
            {
                ColorGradeManager.Apply(camera, true, lm_env.gSat, lm_env.gCon, lm_env.gBri, lm_env.gTint, lm_env.gTintAmt, lm_env.gVig, lm_env.gVigSoft);
            }
            else
            {
                ColorGradeManager.Apply(camera, false, 1f, 1f, 1f, Color.white, 0f, 0f, 0.5f);
            }

            // Post effects - apply/remove on the main camera.
            if (lm_env != null && lm_env.fxType != 0)
            {
                PostFxManager.Apply(camera, lm_env.fxType, lm_env.fxP[0], lm_env.fxP[1], lm_env.fxP[2], lm_env.fxP[3], lm_env.fxCol);
            }
            else
            {
                PostFxManager.Apply(camera, 0, 0f, 0f, 0f, 0f, Color.white);
            }

            MeshRenderer componentInChildren = cachedStarRenderer;
            // The star material is replaced while it is empty or still one whose name starts with
            // "Default". Once replaced, this check skips it.
            if (componentInChildren != null && (!(bool)componentInChildren.material || componentInChildren.material.name.IndexOf("Default") == 0))
            {
                // The current material is passed in so the hook can edit or replace it before it
                // is assigned back.
                Material fusionStar = componentInChildren.material;
                initFusionStarFunc(ref fusionStar);
                componentInChildren.material = fusionStar;
            }

            // The state changes only when the avatar crosses a rect boundary: entering a rect
            // swaps to the fusion sky and returns, skipping customCameraUpdateFunc for that frame,
            // while leaving both rects swaps to skyMaterial.
            if (bPayZoneFlag)
            {
                Vector2 lm_avatarPos = default(Vector2);
                lm_avatarPos.x = Avatar.position.x;
                lm_avatarPos.y = Avatar.position.z;
                if (FutureZoneRect.Contains(lm_avatarPos) || TutorialZoneRect.Contains(lm_avatarPos))
                {
                    bPayZoneFlag = false;
                    BroadcastMessage("SetPayZoneFlag", bPayZoneFlag);
                    ((Skybox)this.GetComponent(typeof(Skybox))).material = fusionSkyMaterial;
                    NebulaPlanetPresentation.Tick(this, Avatar);
                    return;
                }
            }
            else
            {
                Vector2 lm_avatarPos2 = default(Vector2);
                lm_avatarPos2.x = Avatar.position.x;
                lm_avatarPos2.y = Avatar.position.z;
                if (!FutureZoneRect.Contains(lm_avatarPos2) && !TutorialZoneRect.Contains(lm_avatarPos2))
                {
                    bPayZoneFlag = true;
                    BroadcastMessage("SetPayZoneFlag", bPayZoneFlag);
                    ((Skybox)this.GetComponent(typeof(Skybox))).material = skyMaterial;
                }
            }

            if (customCameraUpdateFunc != null)
            {
                customCameraUpdateFunc();
            }
        }

        NebulaPlanetPresentation.Tick(this, Avatar);
    }

    /// <summary>
    /// Takes only the yaw toward kPos, restores the previous rotation and zeroes the pitch, so the
    /// camera turns there through RotationX and RotationY on the next PositionUpdate instead of
    /// snapping.
    /// </summary>
    public void LookAtPosition(Vector3 kPos)
    {
        Quaternion quaternion = transform.rotation;
        transform.LookAt(kPos);
        RotationY = transform.eulerAngles.y;
        transform.rotation = quaternion;
        RotationX = 0f;
    }

    /// <summary>
    /// 평소 플레이어 주변을 돌아가는 카메라
    /// </summary>
    public void PositionUpdate()
    {
        // NebulaPlanetSupport may take over the camera for this frame; the checks after it match
        // LateUpdate's priorities so those states keep control.
        if (NebulaPlanetSupport.CameraUpdate(this, this.bInputEnable))
            return;
        if (Cached.FreeCamera.isEnabled) return;
        if (preventMove) return;
        if (pCustomControll != null) return;
        if ((bool)SubTarget) return;
        if (move == null) return;

        bool _lock = false;

        #region HandleInput

        // Input is read only when it is enabled, no system popup is open and the tutorial does not
        // lock the mouse; otherwise the angles stay as they are but the camera still follows the
        // avatar.
        if (bInputEnable && !cnSystemMessageManager.IsSysPopUp() && !cntutorialscript.IsLock(cntutorialscript.eLock.Mouse))
        {
            float padXAxis = ConfigurableInput.GetPadAxisOnly(ConfigurableInput.Axis.mouse_x);
            float padYAxis = ConfigurableInput.GetPadAxisOnly(ConfigurableInput.Axis.mouse_y);

            // A pad axis overrides the mouse: mouse deltas are used per frame as they come, pad
            // input is scaled by deltaTime, and in both cases yaw moves twice as fast as pitch.
            if (padXAxis == 0.0f)
                RotationY += ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.mouse_x) * 0.4f * ConfigurableInput.CameraSensitivity * fMouseSensivity;
            else
                RotationY += padXAxis * Time.deltaTime * 24f * ConfigurableInput.CameraSensitivity;

            if (padYAxis == 0.0f)
                RotationX -= ConfigurableInput.GetAxisOnly(ConfigurableInput.Axis.mouse_y) * 0.2f * ConfigurableInput.CameraSensitivity * fMouseSensivity;
            else
                RotationX -= padYAxis * Time.deltaTime * 12f * ConfigurableInput.CameraSensitivity;

            // Keyboard turning is skipped on broomstick, zipline and rope; on a launcher the move
            // keys steer instead, with MOVE_LEFT turning the same way as CAM_RIGHT.
            if (!cntutorialscript.IsLock(cntutorialscript.eLock.Turn))
            {
                if (move.MoveTYPE != cnAvatarStatus.MoveType.BroomStick &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpZipline &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpRope)
                {
                    if (move.MoveTYPE != cnAvatarStatus.MoveType.EpLauncher)
                    {
                        if (ConfigurableInput.GetKey(ConfigurableInput.Key.CAM_RIGHT))
                            RotationY -= Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;

                        if (ConfigurableInput.GetKey(ConfigurableInput.Key.CAM_LEFT))
                            RotationY += Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;
                    }
                    else
                    {
                        if (ConfigurableInput.GetKey(ConfigurableInput.Key.MOVE_LEFT))
                            RotationY -= Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;

                        if (ConfigurableInput.GetKey(ConfigurableInput.Key.MOVE_RIGHT))
                            RotationY += Time.deltaTime * 20f * ConfigurableInput.CameraSensitivity;
                    }
                }
            }

            // Pitch is limited to minRotationX..maxRotationX and yaw kept within plus or minus 360
            // by CoordUtil.ClampAngle.
            RotationX = CoordUtil.ClampAngle(RotationX, minRotationX, maxRotationX);
            RotationY = CoordUtil.ClampAngle(RotationY, -360f, 360f);

            // Zoom keys give -1 or +1, scaled to 0.06 per frame at the default sensitivity 6; only
            // when no zoom key is held does the scroll wheel apply.
            float axisKey = ((ConfigurableInput.GetKey(ConfigurableInput.Key.CAM_INC_DIST)) ? -1f : 0f) +
                            ((ConfigurableInput.GetKey(ConfigurableInput.Key.CAM_DEC_DIST)) ? 1f : 0f);

            axisKey *= fMouseSensivity * 0.01f;

            if (axisKey == 0.0f)
            {
                axisKey = ConfigurableInput.GetAxis(ConfigurableInput.Axis.mouse_scrollwheel);

                // Wheel values within 0.9 either way are multiplied by fMouseSensivity, e.g. 0.1
                // becomes 0.6 at the default 6; larger values get the smaller key scale.
                if (axisKey <= 0.9f && axisKey >= -0.9f)
                    axisKey *= fMouseSensivity;
                else
                    axisKey *= fMouseSensivity * 0.01f;

                Distance += axisKey;
            }
            else
            {
                Distance += axisKey;
            }

            // Distance always ends within fMinDistance..fMaxDistance, 4 to 15 by default.
            Distance = Mathf.Clamp(Distance, fMinDistance, fMaxDistance);

            #region Lock-On Camera

            // Holding an alternate move or camera key pulls distance and pitch halfway toward
            // their defaults each frame and turns the avatar to the camera yaw; from distance 15
            // toward 7 it goes 11, 9, 8. On a launcher, raw A and D replace the alternate camera
            // keys.
            if (move.MoveTYPE != cnAvatarStatus.MoveType.EpLauncher)
            {
                if (move.MoveTYPE != cnAvatarStatus.MoveType.BroomStick &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpZipline &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpRope)
                {
                    if (ConfigurableInput.GetAltKey(ConfigurableInput.Key.MOVE_FORWARD) ||
                        ConfigurableInput.GetAltKey(ConfigurableInput.Key.MOVE_BACKWARD) ||
                        ConfigurableInput.GetAltKey(ConfigurableInput.Key.CAM_RIGHT) ||
                        ConfigurableInput.GetAltKey(ConfigurableInput.Key.CAM_LEFT))
                    {
                        Distance = (DefaultDistance + Distance) / 2f;
                        RotationX = (DefautlRotX + RotationX) / 2f;
                        SetForceAngle();
                        _lock = true;
                    }
                }
            }
            else
            {
                if (move.MoveTYPE != cnAvatarStatus.MoveType.BroomStick &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpZipline &&
                    move.MoveTYPE != cnAvatarStatus.MoveType.EpRope)
                {
                    if (ConfigurableInput.GetAltKey(ConfigurableInput.Key.MOVE_FORWARD) ||
                        ConfigurableInput.GetAltKey(ConfigurableInput.Key.MOVE_BACKWARD) ||
                        Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
                    {
                        Distance = (DefaultDistance + Distance) / 2f;
                        RotationX = (DefautlRotX + RotationX) / 2f;
                        SetForceAngle();
                        _lock = true;
                    }
                }
            }

            #endregion
        }
        #endregion

        // Without lock-on the camera eases toward the target rotation by 0.5 plus a tenth of the
        // sensitivity per frame, e.g. 0.6 at sensitivity 1; lock-on snaps to it.
        Quaternion rotation = Quaternion.Euler(RotationX, RotationY, 0f);

        Quaternion destination = !_lock ? Quaternion.Slerp(transform.rotation, rotation, 0.5f + ConfigurableInput.CameraSensitivity * 0.1f) : rotation;

        // Unless TURN is held, the avatar's heading follows the camera yaw every frame.
        if (move != null)
        {
            if (!ConfigurableInput.GetKey(ConfigurableInput.Key.TURN))
            {
                move.SetAngle(RotationY);
            }
        }

        // The pivot sits fHeight above the avatar; the desired spot lies Distance behind it along
        // the rotated forward.
        Vector3 worldPos = Avatar.position + Vector3.up * fHeight;
        Vector3 desiredPos = worldPos - destination * Vector3.forward * Distance;

        float dist = Vector3.Distance(desiredPos, worldPos);
        int bitmask = 112641;

        // Geometry in the fixed layer mask between the pivot and the desired spot pulls the camera
        // in to the hit point.
        if (Physics.Raycast(worldPos, desiredPos - worldPos, out RaycastHit raycastHit, dist, bitmask))
        {
            desiredPos = raycastHit.point;
        }

        dist = Vector3.Distance(worldPos, desiredPos);

        // The camera is then moved toward the pivot by 1 minus the dot of the hit normal and the
        // view direction, capped at dist minus 0.1; on a miss the normal is zero, so the move is 1
        // unit, e.g. at distance 5 the camera ends 4 units from the pivot.
        transform.position = desiredPos + (worldPos - desiredPos).normalized * Mathf.Clamp(1f - Vector3.Dot(raycastHit.normal, (worldPos - desiredPos).normalized), 0f, dist - 0.1f);
        transform.LookAt(worldPos);
    }
    /// <summary>
    /// Marks the avatar as moving and turns it to the camera yaw; the lock-on code calls this.
    /// </summary>
    public void SetForceAngle()
    {
        if ((bool)this.move)
        {
            this.move.bMoveFlag = true;
            this.move.SetAngle(this.RotationY);
        }
    }

    private void SubTargetCamera()
    {
        // The camera sits fDist behind the sub-target along angle's forward and looks at the
        // target, both raised by 60 percent of fSubHeight so the view stays level.
        Vector3 position = SubTarget.position - angle * Vector3.forward * fDist;
        position.y += fSubHeight * 0.6f;
        transform.position = position;
        position = SubTarget.position;
        position.y += fSubHeight * 0.6f;
        transform.LookAt(position);
    }

    #endregion

    /// <summary>
    /// Blends light 60/40 toward white and sets fog density at 0.005 per depth unit, e.g. depth 20
    /// gives 0.1, with fog off at zero or below. RenderSettings.fogColor is set before the tutorial
    /// lightening and the alpha change, so those reach only the skybox tint in LateUpdate.
    /// </summary>
    public static void DefaultAmbience(ref Color fog, ref Color sky, ref Color light, float fogDepth)
    {
        light = light * 0.6f + Color.white * 0.4f;

        RenderSettings.fogDensity = fogDepth * 0.005f;
        RenderSettings.fog = (fogDepth > 0);
        RenderSettings.fogColor = fog;
        if (cntutorialscript.bTutorial)
            fog = fog * 0.5f + Color.white * 0.5f;

        fog.a = 0.85f;
    }
	
	/// <summary>
	/// Loads the normal and fusion sky materials; if either fails to load, it only logs an error.
	/// </summary>
	public static void DefaultSkybox(ref Material skyMaterial, ref Material fusionSkyMaterial)
	{
		skyMaterial = AssetLoader.Load("TutorialAssets/Skybox.mat", typeof(Material), true, false, true) as Material;
		fusionSkyMaterial = AssetLoader.Load("TutorialAssets/Skybox_FreeZone.mat", typeof(Material), true, false, true) as Material;
		if (skyMaterial == null || fusionSkyMaterial == null)
		{
			Logger.LogError("Failed to set skybox to TutorialAssets/Skybox.mat");
		}
	}

	/// <summary>
	/// Replaces the star material with a loaded one and sets that material's texture from a
	/// separate loader.
	/// </summary>
	public static void DefaultFusionStar(ref Material fusionStar)
	{
		fusionStar = AssetLoader.Load("TutorialAssets/fusionStar.mat", typeof(Material), true, false, true) as Material;
		fusionStar.mainTexture = AssetLoader.LoadCustom("FFRShared/Textures/Other/fusionstar_n.png", typeof(Texture), true, true) as Texture;
	}

    /// <summary>
    /// Installing a new skybox hook destroys the current material and clears it, so the next avatar
    /// frame in LateUpdate runs the hook.
    /// </summary>
    public void SetSkybox(SkyboxFunc skybox)
    {
        initSkyboxFunc = skybox;
        DestroyImmediate(((Skybox)this.GetComponent(typeof(Skybox))).material);
        ((Skybox)this.GetComponent(typeof(Skybox))).material = null;
    }

    /// <summary>
    /// Clears the star renderer's material so the empty-material check in LateUpdate calls the new
    /// hook.
    /// </summary>
    public void SetFusionStar(FusionStarFunc fusionStar)
    {
        initFusionStarFunc = fusionStar;
        Material material = ((MeshRenderer)GetComponentInChildren(typeof(MeshRenderer))).material;
        ((MeshRenderer)GetComponentInChildren(typeof(MeshRenderer))).material = null;
    }
    /// <summary>
    /// Starts a transition only from a resting value: turning on from the default, turning off from
    /// the default plus 10. Calls in any other state, including mid-transition, are ignored. For
    /// example, a default of 60 eases out to 70.
    /// </summary>
    public void SetVehicleFov(bool state, float speed = 3)
    {
        if ( state && this.camera.fieldOfView != this.defaultFov)
            return; 
        if ( !state && this.camera.fieldOfView != this.defaultFov + 10)
            return;

        this.StartCoroutine(Helpers.CameraHelper.SmoothFOVTransition(this.camera, state ? this.defaultFov + 10 : this.defaultFov, speed, state ? Models.EaseType.EaseOut : Models.EaseType.EaseIn));
    }
}
