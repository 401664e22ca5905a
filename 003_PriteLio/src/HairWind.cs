using System;
using UnityEngine;

/// <summary>
/// Makes the avatar's hair sway in the wind:
///   - When the player is running (head speed), a wave runs from the head
///     (bend=0) to the tip (bend=1) like a dog's tail.
///   - When the player stands, a steady breeze blows at the hair: the tip
///     leans along the wind direction and waves gently.
///
/// Mechanism: a frame-rate-limited vertex morph on the avatar mesh - the
/// hair verts are everything covered by materials whose name contains
/// "hair", found once per avatar bind and restored to the original mesh
/// when at rest or disabled. The skeleton is not modified.
///
/// Toggle: chat "hairwind".
/// Live knobs: "#hairwind amp wspd wscale refspd bend idle" (values in that order).
/// </summary>
public class HairWind : CnBehaviour
{
    // opt-in: set true to attach the sway on every avatar's mesh.
    public static bool AutoAttach = false;
    public static void Attach(cnAvatarStatus st)
    {
        if (!AutoAttach) return;
        if (st == null || st.Model == null) return;
        GameObject go = st.Model.gameObject;
        if (CnComponentManager.GetCnComponentAt<HairWind>(go, 0) != null) return;
        HairWind hw = CnComponentManager.AddCnComponent<HairWind>(go, Enums.GUIType.None);
        // The local player's avatar updates at 45Hz, others at the default rate.
        if (st.GetComponent(typeof(cnOwnAvatarStatus)) != null) hw.frameInterval = 1f / 45f;
    }

    public static string ToggleOwn(string[] args)
    {
        Transform lt = UserContainer.GetPlayer();
        if (lt == null) return "hairwind: no local player";
        cnAvatarStatus st = lt.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (st == null || st.Model == null) return "hairwind: avatar model not ready";
        GameObject go = st.Model.gameObject;
        HairWind hw = CnComponentManager.GetCnComponentAt<HairWind>(go, 0);
        if (hw == null)
        {
            hw = CnComponentManager.AddCnComponent<HairWind>(go, Enums.GUIType.None);
            string info;
            // A failed bind disables the new component but leaves it attached, so the next toggle
            // enables it and Update retries the bind.
            if (!hw.Bind(out info)) { hw.Enabled = false; return "hairwind: " + info; }
            hw.ApplyArgs(args);
            return "hairwind: ON (" + info + ") " + hw.ParamLine();
        }
        // Passing values always turns the effect on rather than toggling it.
        if (args != null && args.Length > 1) { hw.ApplyArgs(args); hw.Enabled = true; return "hairwind: ON " + hw.ParamLine(); }
        hw.Enabled = !hw.Enabled;
        return hw.Enabled ? ("hairwind: ON " + hw.ParamLine()) : "hairwind: OFF";
    }

    private void ApplyArgs(string[] args)
    {
        if (args == null) return;
        float v;
        if (args.Length > 1 && float.TryParse(args[1], out v)) ampMove = v;
        if (args.Length > 2 && float.TryParse(args[2], out v)) waveSpeed = v;
        if (args.Length > 3 && float.TryParse(args[3], out v)) waveScale = v;
        if (args.Length > 4 && float.TryParse(args[4], out v)) refSpeed = v;
        if (args.Length > 5 && float.TryParse(args[5], out v)) bendShare = v;
        if (args.Length > 6 && float.TryParse(args[6], out v)) ampIdle = v;
    }

    private string ParamLine()
    {
        return "amp " + ampMove.ToString("0.00") + ", wspd " + waveSpeed.ToString("0.0") + ", wscale " + waveScale.ToString("0.0") +
            ", refspd " + refSpeed.ToString("0.0") + ", bend " + bendShare.ToString("0.00") + ", idle " + ampIdle.ToString("0.00");
    }

    private const float SPEED_DEADZONE = 0.12f; // share of refSpeed below which the hair counts as idle
    public float ampMove = 0.25f;   // running: amplitude as a share of the hair length
    public float ampIdle = 0.30f;   // standing: amplitude as a share of the hair length
    public float waveSpeed = 10f;   // rad/s
    public float waveScale = 6f;    // rad along the hair
    public float refSpeed = 3.0f;   // m/s at which the running amplitude is fully reached
    // share of the amplitude that leans along the wind; the rest waves
    public float bendShare = 0.4f;
    private float frameInterval = 0.04f; // 25Hz
    private const float REST_EPSILON = 0.004f; // below this amp the mesh snaps back to bind pose and we stop writing it
    private static readonly Vector3 IDLE_DIR = new Vector3(0.7f, 0.15f, 0.35f).normalized; // idle wind direction in model space

    private SkinnedMeshRenderer smr;
    private Mesh mesh;
    private Vector3[] baseVertices;
    private Vector3[] animatedVertices;
    private int[] hairIdx;
    private float[] hairT, hairBendW;
    private Vector3[] hairRadial;
    private Transform headBoneT;
    private Vector3 headLocalProbe;
    private float hairLen;
    private Vector3 lastPos = Vector3.zero, velSmooth = Vector3.zero;
    private Vector3 dirSmooth;
    private float envelope, phaseTime;
    private bool atRest;
    private float frameTimer, bindTimer;

    public override void Update()
    {
        // Rebinds when the renderer or its mesh changes, at most once per second while it keeps
        // failing.
        if (smr == null || smr.sharedMesh == null || smr.sharedMesh != mesh)
        {
            bindTimer -= Time.deltaTime;
            if (bindTimer > 0f) return;
            bindTimer = 1f;
            string info;
            if (!Bind(out info)) return;
        }
        // Skips all work for avatars off screen; the mesh keeps its last written pose until
        // visible again.
        if (!smr.isVisible) return;

        frameTimer += Time.deltaTime;
        if (frameTimer < frameInterval) return;
        // The accumulated time since the last write is used as dt, so motion speed stays the same
        // at any frameInterval.
        float dt = frameTimer;
        frameTimer = 0f;

        Vector3 pos = headBoneT != null ? headBoneT.TransformPoint(headLocalProbe) : Transform.position;
        // The floor on dt avoids a division by zero on the first frame.
        Vector3 rawVel = (pos - lastPos) / Mathf.Max(dt, 0.0001f);
        lastPos = pos;
        velSmooth = Vector3.Lerp(velSmooth, rawVel, 0.25f);
        float factor = Mathf.Clamp01((velSmooth.magnitude / Mathf.Max(refSpeed, 0.1f) - SPEED_DEADZONE) / 0.88f);
        // Smoothstep on the clamped ratio: (speed/refSpeed - 0.12) / 0.88 maps 12%..100% of
        // refSpeed onto 0..1, e.g. 1.5 m/s at refSpeed 3 gives 0.43, eased to about 0.40.
        factor = factor * factor * (3f - 2f * factor);
        float desired = ampIdle + (ampMove - ampIdle) * factor;
        // Rises fast (0.30 per step) and decays slowly (0.08), so hair picks up quickly and
        // settles gradually; with ampIdle above REST_EPSILON the envelope never reaches rest while
        // enabled.
        envelope = Mathf.Lerp(envelope, desired, desired > envelope ? 0.30f : 0.08f);

        if (envelope < REST_EPSILON)
        {
            // The bind-pose vertices are written once on entering rest, then the mesh is left
            // untouched until the envelope rises again.
            if (!atRest) { mesh.vertices = baseVertices; atRest = true; }
            return;
        }
        atRest = false;

        Vector3 desiredDir = IDLE_DIR;
        if (factor > 0f && velSmooth.magnitude > 0.001f)
        {
            // Wind blows against the head's motion, converted to model space so it matches the
            // vertex data.
            Vector3 parentDir = Transform.InverseTransformDirection(-velSmooth.normalized);
            desiredDir = IDLE_DIR * (1f - factor) + parentDir * factor;
            // Blending opposite directions can cancel out; falling back to the motion wind keeps a
            // usable direction.
            if (desiredDir.magnitude < 0.001f) desiredDir = parentDir;
        }
        dirSmooth = Vector3.Lerp(dirSmooth, desiredDir.normalized, 0.15f);
        Vector3 W = dirSmooth.normalized;
        // C is the up axis with its component along W removed, so the wave sways across the wind;
        // if W is nearly vertical that is degenerate, and a cross with the x axis is used instead.
        Vector3 C = Vector3.up - W * W.y;
        if (C.magnitude < 0.1f) C = Vector3.Cross(W, Vector3.right);
        C = C.normalized;

        float L = hairLen * envelope;
        float rigidGain = L * Mathf.Clamp01(bendShare);
        float bendGain = L * (1f - Mathf.Clamp01(bendShare));
        // The phase advances at 40% speed standing and full speed running, and accumulates so
        // speed changes never jump the wave.
        phaseTime += dt * waveSpeed * (0.4f + 0.6f * factor);
        float phase = phaseTime;

        for (int k = 0; k < hairIdx.Length; k++)
        {
            int vi = hairIdx[k];
            Vector3 v0 = baseVertices[vi];
            float wRigid = Vector3.Dot(hairRadial[k], W);
            // Maps the dot product from -0.5..1 onto 0..1, so strands facing away from the wind
            // barely move and strands facing it get full weight.
            wRigid = Mathf.Clamp01((wRigid + 0.5f) / 1.5f);
            // Adding x+z offsets the phase by position so neighbouring strands do not move in
            // lockstep.
            float angle = hairT[k] * waveScale - phase + (v0.x + v0.z) * 1.3f;
            float bw = hairBendW[k] * wRigid;
            animatedVertices[vi] = v0
                + W * (rigidGain * bw)
                + C * (bendGain * bw * Mathf.Sin(angle));
        }
        mesh.vertices = animatedVertices;
    }

    public override void OnDisable()
    {
        // Restores only the mesh this component bound, so a swapped mesh is not overwritten with
        // foreign vertices.
        if (mesh != null && smr != null && smr.sharedMesh == mesh && baseVertices != null)
            mesh.vertices = baseVertices;
    }

    public bool Bind(out string info)
    {
        mesh = null;
        smr = GameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        if (smr == null) { info = "no SkinnedMeshRenderer"; return false; }
        Mesh m = smr.sharedMesh;
        if (m == null || m.vertexCount == 0) { info = "avatar mesh empty"; return false; }
        Material[] mats = smr.sharedMaterials;
        int subs = m.subMeshCount;
        // Only submeshes that have a material are checked.
        if (mats != null && mats.Length < subs) subs = mats.Length;

        bool[] isHair = new bool[m.vertexCount];
        int hairCount = 0;
        for (int s = 0; s < subs; s++)
        {
            Material mat = mats[s];
            if (mat == null || mat.name == null) continue;
            if (!mat.name.Contains("hair")) continue;
            int[] tris = m.GetTriangles(s);
            for (int t = 0; t < tris.Length; t++)
            {
                int vi = tris[t];
                // Skips out-of-range indices and counts each shared vertex once, so hairCount
                // matches the distinct hair vertices.
                if (vi < 0 || vi >= isHair.Length || isHair[vi]) continue;
                isHair[vi] = true; hairCount++;
            }
        }
        if (hairCount == 0) { info = "no hair submesh found"; return false; }

        baseVertices = m.vertices;
        // A separate copy, so writing animated positions never alters the bind-pose array.
        animatedVertices = m.vertices;

        Vector3 hairCentroid = Vector3.zero;
        for (int i = 0; i < baseVertices.Length; i++)
            if (isHair[i]) hairCentroid += baseVertices[i];
        hairCentroid /= (float)hairCount;
        Vector3 bindPos;
        // Without a head bone the hair centroid stands in as the root, and the velocity is taken
        // from the object position.
        if (!FindHeadBindPos(m, hairCentroid, out bindPos)) bindPos = hairCentroid;

        hairIdx = new int[hairCount]; hairT = new float[hairCount];
        hairBendW = new float[hairCount]; hairRadial = new Vector3[hairCount];
        int cnt = 0;
        float dMin = float.MaxValue, dMax = 0f;
        for (int i = 0; i < baseVertices.Length; i++)
        {
            if (!isHair[i]) continue;
            hairIdx[cnt++] = i;
            float d = (baseVertices[i] - bindPos).magnitude;
            if (d < dMin) dMin = d;
            if (d > dMax) dMax = d;
        }
        // Length is the spread of distances from the head, e.g. hair spanning 0.08..0.38 gives
        // 0.30.
        hairLen = dMax - dMin;
        if (hairLen < 0.0001f) { info = "hair too short to animate"; return false; }

        for (int k = 0; k < hairIdx.Length; k++)
        {
            Vector3 d0 = baseVertices[hairIdx[k]] - bindPos;
            float d = d0.magnitude;
            hairRadial[k] = d0 / Mathf.Max(d, 0.0001f);
            // t runs 0 at the point nearest the head to 1 at the farthest tip.
            float t = (d - dMin) / hairLen;
            hairT[k] = t;
            // The root 35% of the hair stays fixed; beyond that the weight grows cubically, e.g.
            // t=0.675 gives s=0.5 and weight 0.125.
            float s = Mathf.Clamp01((t - 0.35f) / 0.65f);
            hairBendW[k] = s * s * s;
        }

        mesh = m;
        // Seeding lastPos at the current head position avoids a velocity spike on the first frame
        // after binding.
        lastPos = headBoneT != null ? headBoneT.TransformPoint(headLocalProbe) : Transform.position;
        velSmooth = Vector3.zero;
        dirSmooth = IDLE_DIR;
        envelope = 0f;
        atRest = false;
        info = hairCount + " hair verts, len " + hairLen.ToString("0.00");
        return true;
    }

    private bool FindHeadBindPos(Mesh m, Vector3 hairCentroid, out Vector3 headPos)
    {
        headPos = Vector3.zero;
        headBoneT = null;
        Transform[] bones = smr.bones;
        Matrix4x4[] bindposes = m.bindposes;
        if (bones == null || bindposes == null) return false;
        int n = bones.Length < bindposes.Length ? bones.Length : bindposes.Length;
        for (int i = 0; i < n; i++)
        {
            Transform t = bones[i];
            if (t == null || t.name != "Bip01 Head") continue;
            // The inverse bindpose's translation column is the bone's pivot in mesh space.
            Vector4 pivot = bindposes[i].inverse.GetColumn(3);
            headPos = new Vector3(pivot.x, pivot.y, pivot.z);
            headBoneT = t;
            // The centroid expressed in head-bone space, so tracking that point follows head
            // motion.
            headLocalProbe = bindposes[i].MultiplyPoint(hairCentroid);
            return true;
        }
        return false;
    }
}
