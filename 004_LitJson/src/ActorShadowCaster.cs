/*
 * Projects a blob shadow under the parent actor and darkens the actor's materials by the ground
 * lighting beneath it. PreloadAssets sets the shared shader and texture. Start then caches each
 * parent renderer's _Color materials with their original colors and gives this renderer its own
 * shadow material, and OnEnable creates the mesh. Update runs OnUpdate at about 30 Hz. OnUpdate
 * raycasts down (throttled to about 15 Hz) and picks a flat quad, the hit collider's own mesh or a
 * terrain patch as the surface, then writes a _TexGen matrix that centers the shadow texture on
 * the actor. A terrain lightmap sample becomes finalColor, which multiplies the cached base colors
 * of actor, vehicle and dye overlay materials before overhit and a height-based rescale run.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 角色模型的阴影产生
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ActorShadowCaster : MonoBehaviour {

	/// <summary>
	/// Width of the shadow footprint in world units and the divisor in every _TexGen matrix; for
	/// non-NPC actors AdjustShadowByHeight overwrites it on each full update with a value between
	/// 0.64 and 0.2.
	/// </summary>
	public float scale = 1f;		//阴影在模型下的缩放大小
	/// <summary>
	/// Ray length in OnUpdate; when nothing is hit, groundY is set this far below the actor.
	/// </summary>
	public float maxDistance = 8f;
	/// <summary>
	/// The ray starts this far above the actor, so with the defaults it reaches 8 - 1 = 7 units
	/// below the feet and still hits ground slightly above them.
	/// </summary>
	public float maxNegDistance = 1f;
	/// <summary>
	/// Lift applied to the shadow object above terrain; offsetMesh is the same lift above mesh
	/// receivers and flat quads.
	/// </summary>
	public float offsetTerrain = 0.07f;
   public float offsetMesh = 0.07f;
	/// <summary>
	/// Ground height used by AdjustShadowByHeight; Start seeds it with the parent's y, and each ray
	/// hit replaces it with the hit point's y.
	/// </summary>
	public float groundY = 0f;
	public int maxVertices = 1536;

    /// <summary>
    /// When false, Update does nothing and OnUpdate runs only when other code calls it.
    /// </summary>
    public bool bAutoUpdate = true;

	/// <summary>
	/// Pose at the last full update; OnUpdate compares against it to skip work when the actor has
	/// barely moved.
	/// </summary>
	private Vector3 lastPosition;
	private Quaternion lastRotation;

    /// <summary>
    /// -1 can never equal a real childCount, so the first UpdateVehicleTint always captures
    /// renderers; it is reset to -1 to force a recapture.
    /// </summary>
    private int vehicleChildCount = -1;
    private int handChildCount = -1;
    private const float maxVertexDist = 0.70710677f;
    /// <summary>
    /// Cleared by SetupRenderOptions; OnEnable then switches the component off.
    /// </summary>
    private bool isEnabledInOptions = true;
	/// <summary>
	/// Starts at -1 so the first OnUpdate always raycasts, because Time.time minus -1 is at least
	/// 1, well over the 0.066 throttle.
	/// </summary>
	private float lastRaycastTime = -1f;

    /// <summary>
    /// Diagnostic switches shared by all instances: DiagTintOff skips all material tinting but
    /// still calls overhit and the height rescale, and DiagTintWhite forces finalColor to white, so
    /// materials return to their base colors.
    /// </summary>
    public static bool DiagTintOff = false;
    public static bool DiagTintWhite = false;
    /// <summary>
    /// Exponent k in UpdateDyeOverlayTint; 0 or below turns the bright-dye compensation off.
    /// </summary>
    public static float DyeShadowBoost = 40f;

    /// <summary>
    /// Per-renderer cache for vehicle tinting; the base colors are read once per material instance,
    /// so each tint multiplies the original color rather than an already darkened one.
    /// </summary>
    private class VehicleMat {
        public Renderer renderer;
        /// <summary>
        /// 0 means no baseline captured yet; a different instance ID triggers a fresh capture.
        /// </summary>
        public int lastMatId;
        public bool hasColor;
        public Color baseColor;
        public bool hasEmission;
        public Color baseEmission;
    }

	/// <summary>
	/// Parallel arrays: actorMaterialColors[i] is the color actorMaterials[i] had when
	/// RegisterModelReady ran.
	/// </summary>
	private Material[] actorMaterials = null;
	private Color[] actorMaterialColors = null;
    private VehicleMat[] vehicleMats = null;
    private Transform vehicleAnchor = null;
    private Transform handAnchor = null;
    /// <summary>
    /// Anchors are looked up only once, so anchor nodes created after the first search are never
    /// found.
    /// </summary>
    private bool vehicleAnchorSearched = false;

	private Mesh mesh;
	private MeshFilter mf;

	/// <summary>
	/// Shared by all instances and filled by PreloadAssets, which has to run before any instance's
	/// Start or the shadow material is not created.
	/// </summary>
	private static Texture2D	 ms_ShadowTexture = null;
	private static Shader		 ms_ShadowShader = null;

	/// <summary>
	/// Receives finalColor at the end of every full OnUpdate, after the materials are tinted.
	/// </summary>
	public delegate void CheckOverHit(Color col);
	public CheckOverHit overhit = null;

	public static void PreloadAssets()
	{
		ms_ShadowShader = Shader.Find("shadow");
		if (ms_ShadowShader == null)
			Debug.Log("Unable to find shadow.shader for Actor use");

		// Clamp makes the coordinates outside 0..1 that _TexGen produces away from the actor
		// sample the edge texel instead of repeating the shadow.
		ms_ShadowTexture = AssetLoader.Load("Texture/char_shadow.dds", typeof(Texture2D), true, false, true) as Texture2D;
		if (ms_ShadowTexture)
			ms_ShadowTexture.wrapMode = TextureWrapMode.Clamp;
	}
    public void SetupRenderOptions()
    {
        // Reset to true first, so calling this again after options change can turn shadows back
        // on; the result only takes effect at the next OnEnable.
        isEnabledInOptions = true;
		if (transform.parent.gameObject.layer == LayerMask.NameToLayer("Npc") && !cnOption.graphicOption.GetNpcShadows())
		{
			isEnabledInOptions = false;
		}
		if (transform.parent.gameObject.layer == LayerMask.NameToLayer("User") && !cnOption.graphicOption.GetPlayerShadows())
		{
			isEnabledInOptions = false;
		}
		if (transform.parent.gameObject.layer == LayerMask.NameToLayer("OwnUser") && !cnOption.graphicOption.GetOwnPlayerShadow())
		{
			isEnabledInOptions = false;
		}
    }
    public void RegisterModelReady()
    {
		// Gathers every material with a _Color property from the parent's renderers, excluding
		// this shadow renderer, together with its current color as the untinted baseline.
		ArrayList allMaterials = new ArrayList();
		ArrayList allColors = new ArrayList();
		bool vsApplied = false;
        foreach (Renderer rend in transform.parent.GetComponentsInChildren(typeof(Renderer)))
        {
            // Skipping this renderer keeps the shadow material out of the tint pass.
            if (rend != this.renderer)
            {
                foreach (Material mat in rend.materials)
                {
                    if (mat.HasProperty("_Color"))
                    {
						allMaterials.Add(mat);
						allColors.Add(mat.color);
                    }
                }
                // Only the first non-shadow renderer gets a VisibleSwitch, and its switchable
                // points back to this component.
                if (!vsApplied)
                {
                    VisibleSwitch vs = rend.GetComponent(typeof(VisibleSwitch)) as VisibleSwitch;
                    if (vs == null)
                        vs = rend.gameObject.AddComponent(typeof(VisibleSwitch)) as VisibleSwitch;
                    vs.switchable = this;
                    vsApplied = true;
                }
            }
        }
		// Both arrays are built from lists filled in the same order, which keeps their indices
		// matched for the tint loops.
		actorMaterials = allMaterials.ToArray(typeof(Material)) as Material[];
		actorMaterialColors = allColors.ToArray(typeof(Color)) as Color[];		
        // Together with bRefesh, this makes the next OnUpdate treat the actor as moved.
        lastPosition = new Vector3(0, 0, 0);
        gameObject.layer = 1;
    }

    // 在整棵子树（含未激活节点）中查找名为 name 的节点
    static Transform FindDeepChild(Transform root, string name)
    {
        if (root == null)
            return null;
        // The root itself is included, inactive nodes are searched, and the first match in
        // GetComponentsInChildren order wins; a null root returns null.
        Component[] all = root.GetComponentsInChildren(typeof(Transform), true);
        for (int k = 0; k < all.Length; ++k)
        {
            if (all[k].name == name)
                return (Transform)all[k];
        }
        return null;
    }

    // 收集 Renderer 组件
    void AddRenderers(System.Collections.ArrayList list, Component[] renderers)
    {
        for (int i = 0; i < renderers.Length; ++i)
        {
            // New entries start with lastMatId 0, so they capture a fresh baseline unless
            // CaptureVehicleRenderers copies an old one over.
            VehicleMat entry = new VehicleMat();
            entry.renderer = (Renderer)renderers[i];
            entry.lastMatId = 0;
            list.Add(entry);
        }
    }

    // 收集当前骑乘状态下存在的渲染器
    void CaptureVehicleRenderers()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();

        // Every renderer under the vehicle anchor counts.
        if (vehicleAnchor != null)
            AddRenderers(list, vehicleAnchor.GetComponentsInChildren(typeof(Renderer)));

        // Under the hand anchor, only direct children whose lowercased name contains "vehicle"
        // contribute their renderers.
        if (handAnchor != null)
        {
            int childCount = handAnchor.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Transform child = handAnchor.GetChild(i);
                if (child.name.ToLower().IndexOf("vehicle") >= 0)
                    AddRenderers(list, child.GetComponentsInChildren(typeof(Renderer)));
            }
        }

        VehicleMat[] newMats = list.ToArray(typeof(VehicleMat)) as VehicleMat[];
        // 保留已有的颜色基线：同一 renderer 仍使用同一材质时，
        // 复用旧缓存中的原始颜色，避免把已染过阴影色的颜色当作新基线。
        VehicleMat[] oldMats = vehicleMats;
        if (oldMats != null)
        {
            for (int i = 0; i < newMats.Length; ++i)
            {
                VehicleMat nm = newMats[i];
                if (nm.renderer == null)
                    continue;
                Material cur = nm.renderer.material;
                int curId = cur != null ? cur.GetInstanceID() : 0;
                // A renderer without a material has no baseline to carry over.
                if (curId == 0)
                    continue;
                for (int j = 0; j < oldMats.Length; ++j)
                {
                    VehicleMat om = oldMats[j];
                    if (om == null)
                        continue;
                    // The baseline is reused only for the same renderer still holding the same
                    // material instance; a swapped material keeps lastMatId 0 and is captured anew
                    // in UpdateVehicleTint.
                    if (om.renderer == nm.renderer && om.lastMatId == curId)
                    {
                        nm.lastMatId = om.lastMatId;
                        nm.hasColor = om.hasColor;
                        nm.baseColor = om.baseColor;
                        nm.hasEmission = om.hasEmission;
                        nm.baseEmission = om.baseEmission;
                        break;
                    }
                }
            }
        }
        vehicleMats = newMats;
    }

    // 将阴影颜色叠加到骑乘节点材质（含 _Emission）
    void UpdateVehicleTint(Color finalColor)
    {
        // Anchors are searched once for the lifetime of the component.
        if (!vehicleAnchorSearched)
        {
            vehicleAnchorSearched = true;
            // 骑具 = 名为 "vehicle" 的子节点；手持 = 武器骨 "Bip01 Lweapon01"
            // 下名字含 "vehicle" 的子节点。两者可同时存在，其 Renderer 都参与阴影染色。
            vehicleAnchor = FindDeepChild(transform.parent, "vehicle");
            handAnchor = FindDeepChild(transform.parent, "Bip01 Lweapon01");
        }
        if (vehicleAnchor == null && handAnchor == null)
            return;

        // 子节点数量未变化时跳过重新收集
        int childNow = vehicleAnchor != null ? vehicleAnchor.childCount : 0;
        int handNow = handAnchor != null ? handAnchor.childCount : 0;
        // A change in either count triggers a recapture; for example, attaching a mount under the
        // hand anchor raises handNow from 0 to 1.
        if (childNow != vehicleChildCount || handNow != handChildCount)
        {
            vehicleChildCount = childNow;
            handChildCount = handNow;
            CaptureVehicleRenderers();
        }

        if (vehicleMats == null || vehicleMats.Length == 0)
            return;

        for (int i = 0; i < vehicleMats.Length; ++i)
        {
            VehicleMat vm = vehicleMats[i];
            // 骑具节点被销毁：清缓存并重置子节点计数，下次更新时重新探测
            if (vm.renderer == null)
            {
                // Returning here leaves the rest of the entries untinted for this pass; the next
                // call recaptures.
                vehicleMats = null;
                vehicleChildCount = -1;
                handChildCount = -1;
                return;
            }
            Material m = vm.renderer.material;
            if (m == null)
                continue;
            int matId = m.GetInstanceID();
            // renderer.material yields a per-renderer instance, so a new instance ID means a
            // different material and its colors become the new baseline.
            if (matId != vm.lastMatId)
            {
                vm.lastMatId = matId;
                vm.hasColor = m.HasProperty("_Color");
                if (vm.hasColor)
                    vm.baseColor = m.color;
                vm.hasEmission = m.HasProperty("_Emission");
                if (vm.hasEmission)
                    vm.baseEmission = m.GetColor("_Emission");
            }
            if (vm.hasColor)
            {
                // 保留骑具材质的 Alpha，只对颜色分量叠加阴影色。
                // 用中间量避免对返回的 struct 直接赋值 a（CS1612）。
                Color newCol = vm.baseColor * finalColor;
                newCol.a = m.color.a;
                m.color = newCol;
            }
            if (vm.hasEmission)
            {
                Color newEmi = vm.baseEmission * finalColor;
                // Emission alpha comes from the baseline, not from the product.
                newEmi.a = vm.baseEmission.a;
                m.SetColor("_Emission", newEmi);
            }
        }
    }

    #region 角色染色叠加材质的阴影跟随

    // 染色覆盖层材质的注册表：材质及其 _Color/_Emission 的原始基线颜色。
    System.Collections.ArrayList dyeMats = new System.Collections.ArrayList();
    System.Collections.ArrayList dyeBaseColors = new System.Collections.ArrayList();
    System.Collections.ArrayList dyeBaseEmissions = new System.Collections.ArrayList();

    /// <summary>注册（或刷新）一组染色覆盖层材质的阴影染色基线。</summary>
    public void RegisterDyeOverlay(Material mat, Color baseColor, Color baseEmission)
    {
        if (mat == null)
            return;
        // Linear search by reference, so registering the same material twice never creates a
        // second entry.
        for (int i = 0; i < dyeMats.Count; ++i)
        {
            if ((Material)dyeMats[i] == mat)
            {
                // 再次注册：新基线覆盖旧值
                dyeBaseColors[i] = baseColor;
                dyeBaseEmissions[i] = baseEmission;
                return;
            }
        }
        dyeMats.Add(mat);
        dyeBaseColors.Add(baseColor);
        dyeBaseEmissions.Add(baseEmission);
    }

    /// <summary>将阴影颜色叠加到染色覆盖层材质（_Color 保留材质当前 Alpha，
    /// _Emission 保留基线 Alpha）。</summary>
    void UpdateDyeOverlayTint(Color finalColor)
    {
        // Walking backwards lets RemoveAt drop destroyed materials without skipping the next
        // entry.
        for (int i = dyeMats.Count - 1; i >= 0; --i)
        {
            Material m = (Material)dyeMats[i];
            if (m == null)
            {
                // 覆盖层材质已被销毁：移出注册表
                dyeMats.RemoveAt(i);
                dyeBaseColors.RemoveAt(i);
                dyeBaseEmissions.RemoveAt(i);
                continue;
            }
            Color baseCol = (Color)dyeBaseColors[i];
            Color baseEmi = (Color)dyeBaseEmissions[i];

            // 染色衣物阴影对比度补偿：仅对本身足够亮（max(rgb)>0.55）的衣物，
            // 在落影处 (finalMax<1) 把衰减比压向 1，保留更多颜色；
            // 中等亮度 / 暗色按 finalColor 正常衰减。DyeShadowBoost=0 则不做补偿。
            float baseMax = baseCol.r;
            if (baseCol.g > baseMax) baseMax = baseCol.g;
            if (baseCol.b > baseMax) baseMax = baseCol.b;
            float finalMax = finalColor.r;
            if (finalColor.g > finalMax) finalMax = finalColor.g;
            if (finalColor.b > finalMax) finalMax = finalColor.b;
            // finalMax is clamped to 0..1; the boost applies only in real shadow, excluding both 0
            // and almost full light.
            if (finalMax < 0f) finalMax = 0f;
            else if (finalMax > 1f) finalMax = 1f;
            float ratio = 1f;
            if (DyeShadowBoost > 0f && baseMax > 0.55f && finalMax > 0f && finalMax < 0.999f)
            {
                float ratioPow = Mathf.Pow(finalMax, DyeShadowBoost);   // 指数 k
                // Dye shadow boost: ratio scales the base so its brightest channel becomes 0.5 +
                // (baseMax - 0.5) * finalMax^k instead of falling to baseMax * finalMax, and never
                // below the latter. Example with baseMax 0.8, finalMax 0.6, k 40: the power is near
                // zero, so ratio = 0.5 / (0.8 * 0.6) = about 1.04, and after the final multiply the
                // brightest channel is about 0.5 rather than 0.48.
                ratio = Mathf.Max(1f, (0.5f + (baseMax - 0.5f) * ratioPow) / (baseMax * finalMax));
            }

            // _Color 保留材质当前 Alpha
            Color c = new Color(baseCol.r * ratio * finalColor.r,
                                baseCol.g * ratio * finalColor.g,
                                baseCol.b * ratio * finalColor.b,
                                m.color.a);
            m.color = c;
            if (m.HasProperty("_Color"))
                m.SetColor("_Color", c);
            // _Emission 保留基线 Alpha
            if (m.HasProperty("_Emission"))
                m.SetColor("_Emission",
                    new Color(baseEmi.r * ratio * finalColor.r,
                              baseEmi.g * ratio * finalColor.g,
                              baseEmi.b * ratio * finalColor.b,
                              baseEmi.a));
        }
    }

    #endregion

	void AdjustShadowByHeight()
	{
		// NPCs keep whatever scale they already have.
		if (transform.parent.gameObject.layer == npcLayer)
			return;
        Transform tr = this.transform.parent;
        //角色离地越高，投影越小
		float heightFromGround = Mathf.Max(0f, tr.position.y - groundY);
		float maxHeight = 4f;
		float scaleSmallest = 0.2f;
		float scaleLowest = 0.64f;
		float scaleRatio = Mathf.Clamp01(heightFromGround / maxHeight);
		float scaleTarget = Mathf.Lerp(scaleLowest, scaleSmallest, scaleRatio);
		// The new scale is only used by the next full update's mesh and _TexGen.
		scale = scaleTarget;
	}

	// 在角色脚下的地面高度生成一个大小为 scale 的水平四边形 Mesh 作为阴影
	void BuildFlatShadowQuad(Vector3 groundPoint)
	{
		Transform tr = transform;
		Vector3 p = transform.parent.position;
		// Placed at the actor's x and z and at the hit height plus offsetMesh, with identity
		// rotation and unit scale, so the quad's local axes are world axes.
		tr.position = new Vector3(p.x, groundPoint.y + offsetMesh, p.z);
		tr.rotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		// The four vertices form a square of side scale centered on the object origin.
		float half = scale * 0.5f;
		Vector3[] verts = new Vector3[4];
		verts[0] = new Vector3(-half, 0f, -half);
		verts[1] = new Vector3(half, 0f, -half);
		verts[2] = new Vector3(half, 0f, half);
		verts[3] = new Vector3(-half, 0f, half);
		mesh.Clear();
		mesh.vertices = verts;
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		mesh.RecalculateBounds();
		// TexGen：将 quad 局部坐标映射到阴影贴图的 [0,1] 区间
		Matrix4x4 m = Matrix4x4.identity;
		// Unity's Matrix4x4 indexer is column-major, so this gives u = x / scale + 0.5 and v = z /
		// scale + 0.5, with the y term zeroed; with scale 0.5, the corner at x = -0.25 maps to u =
		// 0.
		m[0] = 1f / scale;
		m[12] = 0.5f;
		m[5] = 0f;
		m[9] = 1f / scale;
		m[13] = 0.5f;
		renderer.material.SetMatrix("_TexGen", m);
		mf.sharedMesh = mesh;
	}

	/// <summary>
	/// Runs as a coroutine, so OptionObserver registration happens one frame after the material is
	/// set up.
	/// </summary>
	IEnumerator Start()
	{
		npcLayer = LayerMask.NameToLayer("Npc");
		// Seeds groundY before any raycast has run.
		groundY = this.transform.parent.position.y;
	
		RegisterModelReady();
		if (ms_ShadowShader != null && ms_ShadowTexture != null)
		{
			// Each instance gets its own material because each actor writes its own _TexGen.
			renderer.material = new Material(ms_ShadowShader);
			renderer.material.mainTexture = ms_ShadowTexture;
		}
		else
			Debug.LogError("Failed preloading shadow texture or shader");

		yield return 0;
		OptionObserver.RegisterForNotifications(this.gameObject);
	}
    void OnEnable()
	{
		// The MeshFilter is fetched on every enable because OnUpdate and BuildFlatShadowQuad
		// assign to it.
		mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (!isEnabledInOptions)
        {
            enabled = false;
            return;
        }
		// OnDisable destroys the mesh, and a destroyed Unity object compares equal to null, so
		// re-enabling builds a fresh one.
		if (mesh == null)
		{
			mesh = new Mesh();
		}
		this.renderer.enabled = true;
        // Forces the next OnUpdate past its unchanged-pose shortcut.
        bRefesh = true;
	}

	/// <summary>
	/// Set by OnEnable and cleared at the start of each full update.
	/// </summary>
	private bool bRefesh = false;
    private RaycastHit lastRaycastHit;
    private bool lastRaycastSuccess = false;
    private int npcLayer;

    private float updateTimer = 0f;
    private float updateInterval = 1f / 30f;

    /// <summary>
    /// Adds elapsed time and subtracts one interval per call, so OnUpdate runs at most once per
    /// frame; at 60 fps it runs on about every other frame.
    /// </summary>
    void Update()
    {
        if (!bAutoUpdate)
            return;
        updateTimer += Time.deltaTime;
        if (updateTimer >= updateInterval)
        {
            updateTimer -= updateInterval;
            OnUpdate();
        }
    }

    public void OnUpdate()
	{
        Color finalColor = Color.white;

		// Nothing happens while disabled, before OnEnable has made the mesh, or without a main
		// camera.
		if(enabled == false || mesh == null || Camera.main == null)
		{
			return;
		}
        
		Transform tr = this.transform.parent;
        Vector3 actorPos = tr.position;

        // 远距离剔除：超出阈值时隐藏阴影
        const float FAR_DIST_SQ = 900f; // 30m


        // Squared distance avoids a square root; 900 is 30 squared, and the early return leaves
        // mesh and tint as they were while the actor is far.
        if ((actorPos - Camera.main.transform.position).sqrMagnitude > FAR_DIST_SQ)
        {
            if (this.renderer.enabled)
                this.renderer.enabled = false;
            return;
        }

        if (!this.renderer.enabled)
            this.renderer.enabled = true;

        // 0.25 * dt * dt is (0.5 * dt) squared, so with dt = 0.02 an actor that has not turned and
        // moved less than 0.01 units is skipped.
        if (!bRefesh && tr.rotation == lastRotation)
        {
            if ((actorPos - lastPosition).sqrMagnitude < 0.25f * Time.deltaTime * Time.deltaTime)
                return;
        }
		bRefesh = false;

        RaycastHit hit;
        Vector3 rayOrigin = actorPos + Vector3.up * maxNegDistance;
        // 节流 Raycast：每 0.066s (~15Hz) 真正探测一次，期间复用上次结果。
        float now = Time.time;
        // Between probes the cached hit and success flag are reused as they are, even if the actor
        // has moved since.
        if (now - lastRaycastTime >= 0.066f)
        {
            lastRaycastTime = now;
            lastRaycastSuccess = Physics.Raycast(rayOrigin, Vector3.down, out lastRaycastHit, maxDistance);
        }
        hit = lastRaycastHit;
        if (lastRaycastSuccess)
        {
            groundY = hit.point.y;

            MeshCollider mc = hit.collider as MeshCollider;
            if (mc != null && hit.transform.tag != "Water")
            {
                Vector3 gs = hit.collider.bounds.size;
                // Near-flat ground (normal y above 0.985) or a collider narrower than the shadow
                // gets a simple quad; otherwise the receiver's own mesh is drawn with the shadow
                // texture projected onto it.
                if (hit.normal.y > 0.985f || Mathf.Min(gs.x, gs.z) < scale)
                {
                    BuildFlatShadowQuad(hit.point);
                }
                else
                {
                    Transform gt = hit.transform;
                    Transform dt = transform;

                    // Copying the receiver's transform makes the shared mesh's vertices land on
                    // the receiver's surface, raised by offsetMesh.
                    dt.position = gt.position + Vector3.up * offsetMesh;
                    dt.rotation = gt.rotation;
                    dt.localScale = gt.lossyScale;
                    Matrix4x4 m = dt.localToWorldMatrix;
                    Matrix4x4 texGen = Matrix4x4.identity;
                    // Row 0 takes the world x of an object-space vertex and row 1 its world z,
                    // both divided by scale, and the translations subtract the actor's position,
                    // so u = (worldX - actorX) / scale + 0.5; a vertex under the actor gets u =
                    // 0.5 and one at actorX + scale / 2 gets u = 1.
                    texGen[0] = m[0] / scale;
                    texGen[4] = m[4] / scale;
                    texGen[8] = m[8] / scale;
                    // TexGen：将接收体网格坐标映射到以角色为中心的阴影贴图坐标
                    texGen[12] = 0.5f - (actorPos.x - m[12]) / scale;
                    texGen[1] = m[2] / scale;
                    texGen[5] = m[6] / scale;
                    texGen[9] = m[10] / scale;
                    texGen[13] = 0.5f - (actorPos.z - m[14]) / scale;
                    renderer.material.SetMatrix("_TexGen", texGen);
 
                    // The whole receiver mesh is drawn, and the clamped texture confines the
                    // visible shadow to the area around the actor.
                    mf.sharedMesh = mc.sharedMesh;
                }
            }
            else
            {
                TerrainCollider tc = hit.collider as TerrainCollider;
                if (tc != null)
                {
                    Transform dt = this.transform;
                    TerrainData data = tc.terrainData;
                    // The shadow object sits at the terrain origin, so worldOffset is the actor's
                    // position relative to the terrain corner.
                    dt.position = hit.transform.position + Vector3.up * offsetTerrain;
                    dt.rotation = hit.transform.rotation;
                    dt.localScale = Vector3.one;

                    Vector3 worldOffset = actorPos - dt.position;

                    Matrix4x4 texGen = Matrix4x4.identity;
                    texGen[0] = 1f / scale;
                    texGen[4] = 0;
                    texGen[8] = 0;
                    // Same mapping as the quad, shifted by worldOffset: u = x / scale + 0.5 -
                    // worldOffset.x / scale.
                    texGen[12] = 0.5f - worldOffset.x / scale;
                    texGen[1] = 0;
                    texGen[5] = 0;
                    texGen[9] = 1f / scale;
                    texGen[13] = 0.5f - worldOffset.z / scale;
                    renderer.material.SetMatrix("_TexGen", texGen);

                    // A heightmap of N samples spans N - 1 cells; for example, size 500 with width
                    // 513 gives cells of 500 / 512, about 0.977 units.
                    float cellWidth = data.size.x / (float)(data.heightmapWidth - 1);
                    float cellHeight = data.size.z / (float)(data.heightmapHeight - 1);
                    float unitWidth = worldOffset.x;
                    float unitHeight = worldOffset.z;
                    // Cell range covering the footprint plus one cell each side, clamped to the
                    // heightmap; with offset x 100, scale 0.64 and cell 0.977, sx = 102 - 1 = 101
                    // and ex = 102 + 1 = 103.
                    int sx = Mathf.Max(0, (int)((unitWidth - scale * 0.5f) / cellWidth) - 1);
                    int sy = Mathf.Max(0, (int)((unitHeight - scale * 0.5f) / cellHeight) - 1);
                    int ex = Mathf.Min(data.heightmapWidth - 1, (int)((unitWidth + scale * 0.5f) / cellWidth) + 1);
                    int ey = Mathf.Min(data.heightmapHeight - 1, (int)((unitHeight + scale * 0.5f) / cellHeight) + 1);

                    mf.sharedMesh = mesh;
                    // The range is inclusive, hence the + 1 in the counts passed with the reused
                    // mesh.
                    data.GetSubMesh(sx, sy, ex - sx + 1, ey - sy + 1, mesh);

                    // The lightmap is sampled at the actor's normalized terrain position; without
                    // a lightmap finalColor stays white.
                    if (data.lightmap)
                    {
                        float relativex = (float)(unitWidth / (float)(data.size.x));
                        float relativey = (float)(unitHeight / (float)(data.size.z));
                        /*sample lightmap*/
                        finalColor = data.lightmap.GetPixelBilinear(relativex, relativey);
                    }

                }
                else if (hit.transform.tag != "Water")
                {
                    BuildFlatShadowQuad(hit.point);
                }
                else
                    mf.sharedMesh = null;
            }


        }
        else
        {
            // With no ground found, groundY sits maxDistance below the actor, so
            // AdjustShadowByHeight computes height 8 and clamps the scale to its smallest value,
            // 0.2.
            groundY = actorPos.y - maxDistance;
            mf.sharedMesh = null;
        }

		// The pose is saved only after a full update, so the movement check measures from the last
		// time work was done.
		lastPosition = actorPos;
		lastRotation = tr.rotation;

        if (DiagTintWhite)
            finalColor = Color.white;
        if (DiagTintOff)  // 诊断开关：跳过材质阴影染色
        {
            if (overhit != null) { overhit(finalColor); }
            AdjustShadowByHeight();
            return;
        }

        // Each material gets its baseline times finalColor, keeping its current alpha so that
        // other code driving transparency is not overwritten.
        for (int i = 0; i < actorMaterials.Length; ++i)
        {
            Color col = actorMaterialColors[i] * finalColor;
            col.a = actorMaterials[i].color.a;
            actorMaterials[i].color = col;
        }
        UpdateVehicleTint(finalColor);
        UpdateDyeOverlayTint(finalColor);

		if (overhit != null)
		{
			overhit(finalColor);
		}
        AdjustShadowByHeight();
    }

    void OnDisable()
    {
        if (mesh != null)
        {
            Destroy(mesh);
        }
        this.renderer.enabled = false;

    }

    /// <summary>
    /// A simpler pass over the same state: it raycasts every call over a fixed 15 units, uses the
    /// terrain only to set _TexGen and sample the lightmap, and tints only the actor materials,
    /// without vehicle, dye, overhit or height handling.
    /// </summary>
    public void OnUpdateNano()
    {
        Color finalColor = Color.white;

        if (enabled == false || mesh == null)
        {
            return;
        }
        Transform tr = this.transform.parent;

        //距离消隐
        const float MAX_DIST = 30.0f;
        // Unlike OnUpdate, Camera.main is used here without a null check.
        if (Vector3.Distance(tr.position, UnityEngine.Camera.main.transform.position) > MAX_DIST)
        {
            this.renderer.enabled = false;
            return;
        }
        else
        {
            if (this.renderer.enabled == false)
            {
                this.renderer.enabled = true;
            }
        }
        if (tr.rotation == lastRotation && !bRefesh)
        {
            // Same shortcut as OnUpdate, written with Vector3.Distance: an unturned actor that
            // moved less than 0.5 * dt is skipped.
            if (tr.position == lastPosition || Vector3.Distance(tr.position, lastPosition) < (0.5f * Time.deltaTime))
                return;
        }
        bRefesh = false;

        RaycastHit hit;
        // The two-argument constructor leaves z at 0, so the ray starts maxNegDistance straight
        // above the actor.
        Vector3 LocalPossiston = new Vector3(0.0f, maxNegDistance);

        if (Physics.Raycast(tr.position + LocalPossiston, Vector3.down, out hit, 15f))
        {
            groundY = hit.point.y;

            if (hit.collider.GetType() == typeof(MeshCollider))
            {
                if (hit.collider.transform.tag == "Water")
                {
                    mf.sharedMesh = null;
                }
            }
            else if (hit.collider.GetType() == typeof(TerrainCollider))
            {
                this.transform.position = hit.transform.position + Vector3.up * offsetTerrain;
                this.transform.rotation = hit.transform.rotation;
                this.transform.localScale = Vector3.one;

                Vector3 worldOffset = tr.position - this.transform.position;

                Matrix4x4 texGen = Matrix4x4.identity;
                texGen[0] = 1f / scale;
                texGen[4] = 0;
                texGen[8] = 0;
                texGen[12] = 0.5f - worldOffset.x / scale;
                texGen[1] = 0;
                texGen[5] = 0;
                texGen[9] = 1f / scale;
                texGen[13] = 0.5f - worldOffset.z / scale;
                renderer.material.SetMatrix("_TexGen", texGen);

                TerrainData data = ((TerrainCollider)hit.collider).terrainData;
                float cellWidth = data.size.x / (data.heightmapWidth - 1);
                float cellHeight = data.size.z / (data.heightmapHeight - 1);
                // Equal to worldOffset.x and worldOffset.z, the actor's position relative to the
                // terrain corner.
                float unitWidth = tr.position.x - this.transform.position.x;
                float unitHeight = tr.position.z - this.transform.position.z;
                int sx = (int)Mathf.Floor((unitWidth - scale * 0.5f) / cellWidth) - 1;
                int sy = (int)Mathf.Floor((unitHeight - scale * 0.5f) / cellHeight) - 1;
				int ex = (int)Mathf.Ceil((unitWidth + scale * 0.5f) / cellWidth) + 1;
				int ey = (int)Mathf.Ceil((unitHeight + scale * 0.5f) / cellHeight) + 1;
				if (ex > data.heightmapWidth - 1)
					ex = data.heightmapWidth - 1;
				if (ey > data.heightmapHeight - 1)
					ey = data.heightmapHeight - 1;

                Texture2D lightMap = data.lightmap;
                if (lightMap)
                {
                    // Normalized terrain coordinates for the bilinear lightmap sample.
                    float relativex = (float)(unitWidth / (float)(data.size.x));
                    float relativey = (float)(unitHeight / (float)(data.size.z));
                    /*sample lightmap*/
                    finalColor = lightMap.GetPixelBilinear(relativex, relativey);
                }

            }
            else
                mf.sharedMesh = null;
        }
        else
        {
            // No hit: same fallback as OnUpdate, with groundY pushed below the actor and no shadow
            // mesh.
            groundY = tr.position.y - maxDistance;
            mf.sharedMesh = null;
        }

        lastPosition = tr.position;
        lastRotation = tr.rotation;

        // Tints with the cached baselines and keeps each material's current alpha, as OnUpdate
        // does.
        for (int i = 0; i < actorMaterials.Length; ++i)
        {
            Color old = actorMaterials[i].color;
            Color col = actorMaterialColors[i] * finalColor;
            col.a = old.a;
            actorMaterials[i].color = col;
        }
    }
}
