using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Builds the local player's skinned avatar (mesh, normals, UVs, skeleton, skin clusters and
/// bind pose) as an FBX 7.4 file, binary or ASCII. The file is sent base64-encoded to the hosting
/// page in chunks through the "recv_save_overlay" external call and saved as OwnAvatar.fbx.
/// </summary>
public class AvatarFbxExporter : CnBehaviour {
    /// <summary>
    /// Each chunk carries at most 4096 base64 characters; a 10000-character payload splits into
    /// ceil(10000 / 4096) = 3 chunks of 4096, 4096 and 1808.
    /// </summary>
    const int kChunk = 4096;
    /// <summary>
    /// The full chunk sequence is queued this many times back to back, so every chunk index goes
    /// out three times.
    /// </summary>
    const int kPasses = 3;
    const string kSentinel = "__FBX__";
    const string kFileName = "OwnAvatar";
    /// <summary>
    /// Written as FBXVersion in the header extension, after the binary magic and again in the
    /// binary footer.
    /// </summary>
    const int kVersion = 7400;
    const string kWriterVer = "v5.1";

    /// <summary>
    /// Lazily created single instance; it owns the send queue and its Update drains it.
    /// </summary>
    static AvatarFbxExporter ms_inst;

    /// <summary>
    /// FIFO of external-call argument triples; Update removes one entry per frame from the front.
    /// </summary>
    readonly List<string[]> m_queue = new List<string[]>();
    /// <summary>
    /// Incremented by every QueueChunked call and embedded in each chunk header, so chunks of
    /// successive exports carry different numbers.
    /// </summary>
    int m_gen;
    /// <summary>
    /// Queue length at queue time (chunks × passes), used only by the completion log.
    /// </summary>
    int m_total;

    // export diagnostics
    static float s_diagMaxErr;
    /// <summary>
    /// Skin joints whose recomposed FBX global differs from the converted inverse bind pose by more
    /// than 0.01 in some element.
    /// </summary>
    static int s_diagBad;
    /// <summary>
    /// Nodes whose decomposed local scale components differ from each other by more than 0.02.
    /// </summary>
    static int s_diagNonUni;
    static int s_diagNodes;
    static int s_diagBones;
    static float s_diagBakeMax;
    static int s_diagBakeMoved;
    /// <summary>
    /// Non-null only while DoDiag runs; BuildTree appends one text line per node when it is set.
    /// </summary>
    static StringBuilder s_diagSb;

    // Unity <-> FBX change of basis S: (x, y, z) -> (-x, z, y); S is its own inverse.
    static Matrix4x4 MakeS() { return new Matrix4x4 { m00=-1, m12=1, m21=1, m33=1 }; }
    static readonly Matrix4x4 S = MakeS();
    /// <summary>
    /// Because S is its own inverse, S * m * S re-expresses a Unity-space transform in FBX axes; a
    /// translation (1, 2, 3) becomes (-1, 3, 2).
    /// </summary>
    static Matrix4x4 Conv(Matrix4x4 m) { return S * m * S; }

    // ---------------- static entry points ----------------

    public static string Export(bool binary)
    {
        // Builds and queues the file at once and returns a status line; the bytes reach the page
        // later, one chunk per frame through Update.
        EnsureInst();
        return ms_inst.DoExport(binary);
    }

    public static string ExportDiag()
    {
        EnsureInst();
        return ms_inst.DoDiag();
    }

    /// <summary>
    /// The first call creates a GameObject kept across scene loads; later calls reuse the stored
    /// instance.
    /// </summary>
    static void EnsureInst()
    {
        if (ms_inst == null)
        {
            GameObject go = new GameObject("AvatarFbxExporter");
            GameObject.DontDestroyOnLoad(go);
            ms_inst = CnComponentManager.AddCnComponent<AvatarFbxExporter>(go, Enums.GUIType.None);
        }
    }

    // ---------------- chunk pacing: one chunk per frame ----------------

    public override void Update()
    {
        // Sends at most one chunk per frame, so a payload of n chunks needs 3n frames to finish.
        if (m_queue.Count == 0)
            return;
        string[] s = m_queue[0];
        m_queue.RemoveAt(0);
        Application.ExternalCall("recv_save_overlay", s[0], s[1], s[2]);
        // Logged once, on the frame that empties the queue.
        if (m_queue.Count == 0)
            Debug.LogWarning("[FbxExport] all " + m_total + " chunks sent -> OwnAvatar.fbx");
    }

    // ---------------- export ----------------

    string DoExport(bool binary)
    {
        SkinnedMeshRenderer smr; Mesh mesh; string err;
        // Returns a failure string instead of throwing when the player, model, renderer, mesh or
        // bones are not available yet.
        if (!ResolveAvatar(out smr, out mesh, out err))
        {
            Debug.LogWarning("[FbxExport] failed: " + err);
            return "FBX export failed: " + err;
        }
        List<FbxNode> roots = BuildTree(smr, mesh);
        // ASCII output is the text tree encoded as UTF-8; binary output is the byte stream from
        // WriteBinary.
        byte[] data = binary ? WriteBinary(roots)
                             : Encoding.UTF8.GetBytes(WriteAscii(roots));
        // Replaces whatever is still queued from an earlier export or diagnostic.
        QueueChunked(Convert.ToBase64String(data));
        // The verify figures are the static diagnostics BuildTree filled in during the call above.
        string hdr = "Exporting OwnAvatar.fbx (v5.1 " + (binary ? "bin" : "ascii") + ", "
               + mesh.vertexCount + "v, " + smr.bones.Length + "b, " + (data.Length / 1024) + "KB)"
               + " | verify: nodes=" + s_diagNodes + " bones=" + s_diagBones
               + " reconErr=" + s_diagMaxErr.ToString("F3", CultureInfo.InvariantCulture)
               + " badBones=" + s_diagBad + " nonUniScale=" + s_diagNonUni
               + " bakeMoved=" + s_diagBakeMoved + " bakeMax=" + s_diagBakeMax.ToString("F3", CultureInfo.InvariantCulture);
        Debug.LogWarning("[FbxExport] " + hdr);
        return hdr;
    }

    string DoDiag()
    {
        SkinnedMeshRenderer smr; Mesh mesh; string err;
        if (!ResolveAvatar(out smr, out mesh, out err))
            return "diag failed: " + err;
        // Setting the builder before BuildTree makes it log each node; the returned tree is
        // discarded.
        s_diagSb = new StringBuilder(1 << 16);
        BuildTree(smr, mesh);
        string txt = "Avatar skeleton diag: nodes=" + s_diagNodes + " bones=" + s_diagBones
                   + " reconErr=" + s_diagMaxErr.ToString("F3", CultureInfo.InvariantCulture)
                   + " badBones=" + s_diagBad + " nonUniScale=" + s_diagNonUni
                   + " bakeMoved=" + s_diagBakeMoved + " bakeMax=" + s_diagBakeMax.ToString("F3", CultureInfo.InvariantCulture)
                   + "\n\n" + s_diagSb.ToString();
        // Cleared so later Export calls do not collect node lines.
        s_diagSb = null;
        // The diagnostic text goes through the same chunk channel under another name; the third
        // call argument stays "fbx" although the content is plain text.
        QueueChunked(Convert.ToBase64String(Encoding.UTF8.GetBytes(txt)), "OwnAvatarDiag");
        return "diag -> OwnAvatarDiag.fbx (open with a text editor)";
    }

    /// <summary>
    /// Checks the chain player → avatar status → model → SkinnedMeshRenderer → mesh → bones,
    /// stopping at the first missing link with a message in err.
    /// </summary>
    static bool ResolveAvatar(out SkinnedMeshRenderer smr, out Mesh mesh, out string err)
    {
        smr = null; mesh = null; err = null;
        Transform player = UserContainer.GetPlayer();
        if (player == null) { err = "no local player"; return false; }
        cnAvatarStatus av = player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        if (av == null || av.Model == null) { err = "avatar model not ready"; return false; }
        smr = av.Model.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        if (smr == null) { err = "no SkinnedMeshRenderer"; return false; }
        mesh = smr.sharedMesh;
        // A mesh with zero vertices is treated as not loaded yet.
        if (mesh == null || mesh.vertexCount == 0) { err = "avatar mesh empty (still loading?)"; return false; }
        if (smr.bones == null || smr.bones.Length == 0) { err = "avatar has no bones"; return false; }
        return true;
    }

    // ---------------- Properties70 helpers ----------------

    static void P_I(FbxNode p70, string name, string type, string sub, int val)
    { p70.Kid("P").S(name).S(type).S(sub).S("").I(val); }
    /// <summary>
    /// Every P record holds name, type, subtype, an empty flags string and then the value; P_D3
    /// repeats the name as type, leaves the subtype empty and uses flags "A".
    /// </summary>
    static void P_D(FbxNode p70, string name, string type, string sub, double val)
    { p70.Kid("P").S(name).S(type).S(sub).S("").D(val); }
    static void P_D3(FbxNode p70, string name, double x, double y, double z)
    { p70.Kid("P").S(name).S(name).S("").S("A").D(x).D(y).D(z); }

    // ---------------- scene conversion ----------------

    static List<FbxNode> BuildTree(SkinnedMeshRenderer smr, Mesh mesh)
    {
        // Builds the whole FBX tree from the renderer: collects the skeleton, bakes pose
        // differences into vertex copies, assigns ids, then emits header, settings, definitions,
        // objects and connections in that order.
        Transform[] bones = smr.bones;
        Matrix4x4[] binds = mesh.bindposes;
        BoneWeight[] weights = mesh.boneWeights;
        Vector3[] verts = mesh.vertices;
        Vector3[] nrms = mesh.normals;
        Vector2[] uv0 = mesh.uv;
        int[] tris = mesh.triangles;
        // The walk up from each joint stops at the renderer's own transform, so it and its
        // ancestors are never emitted.
        Transform root = smr.transform;    // skeleton chain ends here (no geometry node)

        // Only bones that have a bind pose take part; with 60 bones and 58 bind poses, bones 58
        // and 59 are ignored throughout.
        int nb = Mathf.Min(bones.Length, binds.Length);
        Dictionary<Transform, int> boneIdx = new Dictionary<Transform, int>();  // skin refs -> clusters
        // A transform listed under several bone indices keeps the first index.
        for (int i = 0; i < nb; i++)
            if (bones[i] != null && !boneIdx.ContainsKey(bones[i])) boneIdx[bones[i]] = i;

        // reachable skeleton = skin joints + their ancestors below the root, parents first
        List<Transform> nodes = new List<Transform>();
        Dictionary<Transform, int> nodeIdx = new Dictionary<Transform, int>();
        // Walks from each joint toward the root, adding ancestors not seen yet; the walk stops
        // early at a node already collected, since its ancestors were added with it.
        for (int i = 0; i < nb; i++)
            for (Transform t = bones[i]; t != null && t != root && !nodeIdx.ContainsKey(t); t = t.parent)
            { nodeIdx[t] = nodes.Count; nodes.Add(t); }
        // Sorting by hierarchy depth puts every parent before its children, which the
        // global-matrix loop and the Connections rely on; order among equal depths is unspecified.
        nodes.Sort((a, b) => Depth(a).CompareTo(Depth(b)));
        // Indices change after the sort, so the map is rebuilt.
        nodeIdx.Clear();
        for (int i = 0; i < nodes.Count; i++) nodeIdx[nodes[i]] = i;

        int nN = nodes.Count;
        Matrix4x4[] gmat = new Matrix4x4[nN];   // Unity-space global matrices
        int[] par = new int[nN];
        for (int i = 0; i < nN; i++)
        {
            Transform t = nodes[i];
            // A parent outside the collected set (such as the renderer root) gives -1, making the
            // node top level.
            int pi; par[i] = (t.parent != null && nodeIdx.TryGetValue(t.parent, out pi)) ? pi : -1;
            Matrix4x4 pmat = par[i] >= 0 ? gmat[par[i]] : Matrix4x4.identity;
            int bi;
            // skin joints take their global from the bind pose; other nodes compose their
            // current local TRS onto the parent (accumulation helpers contribute identity)
            if (boneIdx.TryGetValue(t, out bi))
                gmat[i] = binds[bi].inverse;
            else
                gmat[i] = pmat * (IsAccumHelper(t.name) ? Matrix4x4.identity
                                  : Matrix4x4.TRS(t.localPosition, t.localRotation, t.localScale));
        }

        // Normals and UVs are written only when there is exactly one per vertex.
        bool hasNormals = nrms != null && nrms.Length == verts.Length;
        bool hasUV = uv0 != null && uv0.Length == verts.Length;

        // ---- bake the difference between the rebuilt skeleton and the bind poses into the verts ----
        s_diagBakeMax = 0f;
        s_diagBakeMoved = 0;
        // Baking runs only when every vertex has a weight entry; a mesh without boneWeights is
        // exported unchanged.
        if (weights.Length == verts.Length)
        {
            Matrix4x4[] skinMat = new Matrix4x4[nb];
            bool[] skinIdent = new bool[nb];
            for (int b = 0; b < nb; b++)
            {
                int ni;
                if (bones[b] != null && nodeIdx.TryGetValue(bones[b], out ni))
                    skinMat[b] = gmat[ni] * binds[b];
                else
                    skinMat[b] = Matrix4x4.identity;
                // A bone counts as identity when no element differs from identity by 1e-5 or more.
                skinIdent[b] = MatDiff(skinMat[b], Matrix4x4.identity) < 1e-5f;
            }
            for (int v = 0; v < verts.Length; v++)
            {
                BoneWeight w = weights[v];
                // Vertices whose used influences are all identity keep their position and normal.
                if (BakeAllIdentity(skinIdent, nb, w)) continue;
                Matrix4x4 blend = BlendBoneMat(skinMat, nb, w);
                Vector3 np = blend.MultiplyPoint3x4(verts[v]);
                // Records the largest displacement and how many vertices moved more than 0.001.
                float mv = (np - verts[v]).magnitude;
                if (mv > s_diagBakeMax) s_diagBakeMax = mv;
                if (mv > 0.001f) s_diagBakeMoved++;
                verts[v] = np;
                if (hasNormals)
                {
                    // Normals use the inverse transpose so they stay perpendicular under
                    // non-uniform scale; a near-zero result keeps the old normal.
                    Vector3 nn = blend.inverse.transpose.MultiplyVector(nrms[v]);
                    if (nn.sqrMagnitude > 1e-12f) nrms[v] = nn.normalized;
                }
            }
        }

        // ---------------- node id allocation ----------------
        long next = 1000000000L;
        long geomId = next++, modelId = next++, deformId = next++;
        long[] nodeModelId = new long[nN], nodeAttrId = new long[nN];
        for (int i = 0; i < nN; i++) { nodeModelId[i] = next++; nodeAttrId[i] = next++; }
        long[] cluId = new long[nN];
        int nClusters = 0;
        for (int i = 0; i < nN; i++)
            if (boneIdx.ContainsKey(nodes[i])) { cluId[i] = next++; nClusters++; } else cluId[i] = -1;
        long poseId = next++;

        // per-node vertex weights from the boneWeights stream (zero weights skipped)
        List<int>[] nWIdx = new List<int>[nN];
        List<float>[] nWVal = new List<float>[nN];
        for (int i = 0; i < nN; i++) { nWIdx[i] = new List<int>(); nWVal[i] = new List<float>(); }
        // Each vertex adds up to four entries; zero or negative weights, out-of-range indices and
        // bones outside the node set are skipped, and vertex indices go in ascending order.
        for (int v = 0; v < weights.Length; v++)
        {
            AddNodeWeight(nWIdx, nWVal, nodeIdx, bones, weights[v].boneIndex0, v, weights[v].weight0);
            AddNodeWeight(nWIdx, nWVal, nodeIdx, bones, weights[v].boneIndex1, v, weights[v].weight1);
            AddNodeWeight(nWIdx, nWVal, nodeIdx, bones, weights[v].boneIndex2, v, weights[v].weight2);
            AddNodeWeight(nWIdx, nWVal, nodeIdx, bones, weights[v].boneIndex3, v, weights[v].weight3);
        }

        List<FbxNode> roots = new List<FbxNode>();

        // ---- FBXHeaderExtension (version 1003, fixed timestamp) ----
        FbxNode hdr = new FbxNode("FBXHeaderExtension");
        hdr.Kid("FBXHeaderVersion").I(1003);
        hdr.Kid("FBXVersion").I(kVersion);
        FbxNode ts = hdr.Kid("CreationTimeStamp");
        // The creation timestamp is constant, so repeated exports of the same avatar yield
        // identical header values.
        ts.Kid("Version").I(1000); ts.Kid("Year").I(2026); ts.Kid("Month").I(1);
        ts.Kid("Day").I(1); ts.Kid("Hour").I(0); ts.Kid("Minute").I(0);
        ts.Kid("Second").I(0); ts.Kid("Millisecond").I(0);
        hdr.Kid("Creator").S("FusionFall Avatar FBX Exporter");
        roots.Add(hdr);
        // The creator string is written both inside the header extension and as its own top-level
        // node.
        roots.Add(new FbxNode("Creator").S("FusionFall Avatar FBX Exporter"));

        // ---- GlobalSettings: Z up, -Y front, X coord ----
        FbxNode gs = new FbxNode("GlobalSettings");
        gs.Kid("Version").I(1000);
        FbxNode props = gs.Kid("Properties70");
        // Up is axis 2 (Z), front is axis 1 (Y) with sign -1 and the coord axis is 0 (X), matching
        // S, which sends Unity's y to FBX Z.
        P_I(props, "UpAxis", "int", "Integer", 2);
        P_I(props, "UpAxisSign", "int", "Integer", 1);
        P_I(props, "FrontAxis", "int", "Integer", 1);
        P_I(props, "FrontAxisSign", "int", "Integer", -1);
        P_I(props, "CoordAxis", "int", "Integer", 0);
        P_I(props, "CoordAxisSign", "int", "Integer", 1);
        P_I(props, "OriginalUpAxis", "int", "Integer", 2);
        // UnitScaleFactor is expressed in centimetres, so 100 declares one file unit as one metre.
        P_D(props, "UnitScaleFactor", "double", "Number", 100.0);
        roots.Add(gs);

        // ---- Definitions ----
        FbxNode defs = new FbxNode("Definitions");
        defs.Kid("Version").I(100);
        defs.Kid("Count").I(3 + nN * 2 + nClusters + 1);
        // One ObjectType entry per kind; models count one per node plus the mesh model, deformers
        // one per cluster plus the skin.
        DefType(defs, "GlobalSettings", 1);
        DefType(defs, "Geometry", 1);
        DefType(defs, "Model", nN + 1);
        DefType(defs, "NodeAttribute", nN);
        DefType(defs, "Deformer", nClusters + 1);
        DefType(defs, "Pose", 1);
        roots.Add(defs);

        // ---- Objects ----
        FbxNode objs = new FbxNode("Objects");

        // Geometry
        int[] idx = PolyIndex(tris);
        // The name argument is stored as name, a zero byte, a 0x01 byte and the class, which the
        // ASCII writer turns into "Geometry::mesh".
        FbxNode geom = objs.Kid("Geometry").L(geomId).S(Name("Geometry", "mesh")).S("Mesh");
        // Positions are the baked copies, converted to FBX axes by Vec3Flat.
        geom.Kid("Vertices").DA(Vec3Flat(verts));
        geom.Kid("PolygonVertexIndex").IA(idx);
        if (hasNormals)
        {
            // ByControlPoint with Direct reference means one normal per vertex, in vertex order,
            // without an index array.
            FbxNode n = geom.Kid("LayerElementNormal").I(0);
            n.Kid("Version").I(101); n.Kid("Name").S("");
            n.Kid("MappingInformationType").S("ByControlPoint");
            n.Kid("ReferenceInformationType").S("Direct");
            n.Kid("Normals").DA(Vec3Flat(nrms));
        }
        if (hasUV)
        {
            FbxNode u = geom.Kid("LayerElementUV").I(0);
            u.Kid("Version").I(101); u.Kid("Name").S("map1");
            u.Kid("MappingInformationType").S("ByControlPoint");
            u.Kid("ReferenceInformationType").S("Direct");
            u.Kid("UV").DA(Vec2Flat(uv0));
        }
        // Layer 0 points at the normal and UV elements by type name and TypedIndex 0.
        FbxNode lay = geom.Kid("Layer").I(0); lay.Kid("Version").I(100);
        if (hasNormals) { FbxNode le = lay.Kid("LayerElement"); le.Kid("Type").S("LayerElementNormal"); le.Kid("TypedIndex").I(0); }
        if (hasUV) { FbxNode le = lay.Kid("LayerElement"); le.Kid("Type").S("LayerElementUV"); le.Kid("TypedIndex").I(0); }

        // Model: mesh at the scene root
        FbxNode mod = objs.Kid("Model").L(modelId).S(Name("Model", "mesh")).S("Mesh");
        // The mesh model sits at the scene root with identity transform, which the identity
        // cluster Transform and mesh bind-pose matrix below assume.
        mod.Kid("Version").I(232);
        FbxNode mprops = mod.Kid("Properties70");
        P_D3(mprops, "Lcl Translation", 0, 0, 0);
        P_D3(mprops, "Lcl Rotation", 0, 0, 0);
        P_D3(mprops, "Lcl Scaling", 1, 1, 1);

        // Bones: limb nodes, parents before children
        Matrix4x4[] gRe = new Matrix4x4[nN];          // recomposed FBX-space globals
        s_diagNonUni = 0;
        for (int i = 0; i < nN; i++)
        {
            Transform t = nodes[i];
            // Each node gets a LimbNode attribute with Size 1 and the Skeleton flag.
            FbxNode attr = objs.Kid("NodeAttribute").L(nodeAttrId[i]).S(Name("NodeAttribute", "")).S("LimbNode");
            P_D(attr.Kid("Properties70"), "Size", "double", "Number", 1.0);
            attr.Kid("TypeFlags").S("Skeleton");

            // FBX local = converted (parent global^-1 * own global), decomposed into T / R / S
            Matrix4x4 parFbx = par[i] >= 0 ? gmat[par[i]] : Matrix4x4.identity;
            Matrix4x4 loc = Conv(parFbx.inverse * gmat[i]);
            Vector3 lt, lr, ls;
            Decompose(loc, out lt, out lr, out ls);
            // Counts a node when the Y or Z scale differs from X by more than 0.02.
            if (Mathf.Abs(ls.x - ls.y) > 0.02f || Mathf.Abs(ls.x - ls.z) > 0.02f) s_diagNonUni++;
            Matrix4x4 locRe = RecomposeXYZ(lt, lr, ls);     // decompose-then-recompose ship matrix
            Matrix4x4 parRe = par[i] >= 0 ? gRe[par[i]] : Matrix4x4.identity;
            // Parents come first, so gRe[par[i]] is already rebuilt.
            gRe[i] = parRe * locRe;
            // The inShear column is the largest element gap between the local matrix and its
            // decompose/recompose result; it is non-zero when the local has shear that T/R/S
            // cannot hold.
            if (s_diagSb != null)
            {
                bool s = boneIdx.ContainsKey(t);
                int p = par[i];
                string pn = p >= 0 ? nodes[p].name + (boneIdx.ContainsKey(nodes[p]) ? "(skin)" : "(mid)") : "ROOT";
                s_diagSb.Append(i).Append(" ").Append(t.name).Append(s ? " [SKIN]" : " [mid]")
                    .Append(" par=").Append(pn)
                    .Append(" scale=(").Append(ls.x.ToString("F2", CultureInfo.InvariantCulture)).Append(",")
                    .Append(ls.y.ToString("F2", CultureInfo.InvariantCulture)).Append(",")
                    .Append(ls.z.ToString("F2", CultureInfo.InvariantCulture)).Append(")")
                    .Append(" inShear=").Append(MatDiff(loc, locRe).ToString("F3", CultureInfo.InvariantCulture))
                    .Append("\n");
            }

            // Falls back to "Bone" plus the node index when the transform name is null.
            string nm = nodes[i].name != null ? nodes[i].name : ("Bone" + i);
            FbxNode lmb = objs.Kid("Model").L(nodeModelId[i]).S(Name("Model", nm)).S("LimbNode");
            lmb.Kid("Version").I(232);
            FbxNode lp = lmb.Kid("Properties70");
            P_I(lp, "InheritType", "enum", "", 1);
            // Rotation is written in degrees in XYZ order, matching RecomposeXYZ and EulerXYZ.
            P_D3(lp, "Lcl Translation", lt.x, lt.y, lt.z);
            P_D3(lp, "Lcl Rotation", lr.x, lr.y, lr.z);
            P_D3(lp, "Lcl Scaling", ls.x, ls.y, ls.z);
        }
        s_diagNodes = nN; s_diagBones = nb;
        // recomposed skin joint globals vs the converted inverse bind poses
        s_diagMaxErr = 0f; s_diagBad = 0;
        // Compares every skin joint's recomposed global with its converted inverse bind pose;
        // bones outside the node set are skipped.
        for (int b = 0; b < nb; b++)
        {
            int pi;
            if (bones[b] == null || !nodeIdx.TryGetValue(bones[b], out pi)) continue;
            float err = MatDiff(gRe[pi], Conv(binds[b].inverse));
            if (err > s_diagMaxErr) s_diagMaxErr = err;
            if (err > 0.01f) s_diagBad++;
        }

        // ---- Deformers: single skin, one cluster per skin node ----
        FbxNode skin = objs.Kid("Deformer").L(deformId).S(Name("Deformer", "skin")).S("Skin");
        skin.Kid("Version").I(101);
        // The property name keeps the spelling written to the file.
        skin.Kid("Link_DeformAcuracy").D(50.0);
        for (int i = 0; i < nN; i++)
        {
            if (cluId[i] < 0) continue;
            int bi = boneIdx[nodes[i]];
            FbxNode cl = objs.Kid("Deformer").L(cluId[i]).S(Name("SubDeformer", "cluster")).S("Cluster");
            cl.Kid("Version").I(100);
            cl.Kid("UserData").S("").S("");
            // Indexes and Weights are parallel arrays built by AddNodeWeight for this node.
            cl.Kid("Indexes").IA(nWIdx[i].ToArray());
            cl.Kid("Weights").DA(ToDouble(nWVal[i]));
            // Transform is identity because the mesh model has identity transform; TransformLink
            // is the joint's bind global in FBX axes.
            cl.Kid("Transform").DA(Mat16(Matrix4x4.identity));
            // TransformLink = converted inverse bind pose
            cl.Kid("TransformLink").DA(Mat16(Conv(binds[bi].inverse)));
        }

        // ---- Pose (BindPose: mesh model + every cluster node at the converted bind) ----
        FbxNode pose = objs.Kid("Pose").L(poseId).S(Name("Pose", "BIND_POSES")).S("BindPose");
        pose.Kid("Type").S("BindPose");
        pose.Kid("Version").I(100);
        // The count matches the mesh pose node plus one node per cluster written below.
        pose.Kid("NbPoseNodes").I(1 + nClusters);
        FbxNode pr = pose.Kid("PoseNode");
        pr.Kid("Node").L(modelId); pr.Kid("Matrix").DA(Mat16(Matrix4x4.identity));
        for (int i = 0; i < nN; i++)
        {
            if (cluId[i] < 0) continue;
            int bi = boneIdx[nodes[i]];
            FbxNode pn = pose.Kid("PoseNode");
            pn.Kid("Node").L(nodeModelId[i]);
            pn.Kid("Matrix").DA(Mat16(Conv(binds[bi].inverse)));
        }
        roots.Add(objs);

        // ---- Connections (OO child->parent) ----
        FbxNode conns = new FbxNode("Connections");
        // Each "OO" record lists child id then parent id; 0 is the scene root, so the mesh model
        // hangs at the top.
        conns.Kid("C").S("OO").L(modelId).L(0);
        conns.Kid("C").S("OO").L(geomId).L(modelId);
        for (int i = 0; i < nN; i++)
        {
            // Top-level skeleton nodes attach to the scene root, not to the mesh model.
            long parentModel = par[i] >= 0 ? nodeModelId[par[i]] : 0;
            conns.Kid("C").S("OO").L(nodeModelId[i]).L(parentModel);
            conns.Kid("C").S("OO").L(nodeAttrId[i]).L(nodeModelId[i]);
        }
        // Skin attaches to the geometry, each cluster to the skin and each joint model to its
        // cluster.
        conns.Kid("C").S("OO").L(deformId).L(geomId);
        for (int i = 0; i < nN; i++)
        {
            if (cluId[i] < 0) continue;
            conns.Kid("C").S("OO").L(cluId[i]).L(deformId);
            conns.Kid("C").S("OO").L(nodeModelId[i]).L(cluId[i]);
        }
        roots.Add(conns);
        return roots;
    }

    // ---------------- conversion helpers ----------------

    static void DefType(FbxNode defs, string type, int count)
    {
        // S returns the ObjectType node itself, so Count becomes its child.
        defs.Kid("ObjectType").S(type).Kid("Count").I(count);
    }

    /// <summary>
    /// Counts ancestors up to the scene top, not just to the renderer root; it is recomputed on
    /// every sort comparison.
    /// </summary>
    static int Depth(Transform t)
    {
        int d = 0;
        while (t.parent != null) { d++; t = t.parent; }
        return d;
    }

    static bool IsAccumHelper(string n)
    {
        // accumulation helpers, not skin joints: contribute identity
        return n != null && (n.EndsWith("NonAccum") || n.IndexOf("Footsteps") >= 0);
    }

    // true when every weighted influence of the vertex is an identity (or out-of-range) bone
    static bool BakeAllIdentity(bool[] ident, int nBone, BoneWeight w)
    {
        // The && chain stops at the first influence that needs a real transform.
        return InflIdentity(ident, nBone, w.boneIndex0, w.weight0)
            && InflIdentity(ident, nBone, w.boneIndex1, w.weight1)
            && InflIdentity(ident, nBone, w.boneIndex2, w.weight2)
            && InflIdentity(ident, nBone, w.boneIndex3, w.weight3);
    }

    static bool InflIdentity(bool[] ident, int nBone, int b, float w)
    {
        // A non-positive weight, an index outside [0, nBone) or an identity bone all count as
        // identity.
        return w <= 0f || b < 0 || b >= nBone || ident[b];
    }

    // weighted blend of the per-bone matrices, normalized by the sum of the used weights
    static Matrix4x4 BlendBoneMat(Matrix4x4[] mats, int nBone, BoneWeight w)
    {
        // Starts from the zero matrix; with weights 0.5 and 0.3 the sum 0.8 is divided out, giving
        // effective weights 0.625 and 0.375.
        Matrix4x4 acc = default(Matrix4x4);
        float norm = 0f;
        AccumBoneMat(ref acc, mats, nBone, w.boneIndex0, w.weight0, ref norm);
        AccumBoneMat(ref acc, mats, nBone, w.boneIndex1, w.weight1, ref norm);
        AccumBoneMat(ref acc, mats, nBone, w.boneIndex2, w.weight2, ref norm);
        AccumBoneMat(ref acc, mats, nBone, w.boneIndex3, w.weight3, ref norm);
        // No used weight at all yields identity, leaving the vertex unmoved.
        if (norm <= 0f) return Matrix4x4.identity;
        if (Mathf.Abs(norm - 1f) > 0.0001f)
            for (int i = 0; i < 16; i++) acc[i] /= norm;
        return acc;
    }

    static void AccumBoneMat(ref Matrix4x4 acc, Matrix4x4[] mats, int nBone, int b, float w, ref float sum)
    {
        // Skipped weights add nothing to the sum, so they do not dilute the blend.
        if (w <= 0f) return;
        if (b >= 0 && b < nBone)
        {
            Matrix4x4 m = mats[b];
            for (int i = 0; i < 16; i++) acc[i] += m[i] * w;
        }
        else
        {
            // out-of-range influence counts as identity
            acc.m00 += w; acc.m11 += w; acc.m22 += w; acc.m33 += w;
        }
        sum += w;
    }

    static void AddNodeWeight(List<int>[] nWIdx, List<float>[] nWVal, Dictionary<Transform, int> nodeIdx,
                              Transform[] bones, int bone, int vert, float w)
    {
        // Same filters as the bake: positive weight, index inside bones, and a non-null bone that
        // is in the node set.
        if (w <= 0f || bone < 0 || bone >= bones.Length) return;
        int ni;
        if (bones[bone] == null || !nodeIdx.TryGetValue(bones[bone], out ni)) return;
        nWIdx[ni].Add(vert);
        nWVal[ni].Add(w);
    }

    // ---------------- node builders ----------------

    static double[] Vec3Flat(Vector3[] v)
    {
        // X = -x, Y = z, Z = y (the S change of basis)
        double[] d = new double[v.Length * 3];
        // Unity (1, 2, 3) is written as (-1, 3, 2).
        for (int i = 0; i < v.Length; i++) { d[i * 3] = -v[i].x; d[i * 3 + 1] = v[i].z; d[i * 3 + 2] = v[i].y; }
        return d;
    }

    static double[] Vec2Flat(Vector2[] v)
    {
        double[] d = new double[v.Length * 2];
        // UV coordinates are copied without any axis change.
        for (int i = 0; i < v.Length; i++) { d[i * 2] = v[i].x; d[i * 2 + 1] = v[i].y; }
        return d;
    }

    static int[] PolyIndex(int[] tris)
    {
        int[] d = new int[tris.Length];
        // Triangles only: the third index of each is stored as ~i, so (4, 5, 6) becomes 4, 5, -7,
        // ending the polygon.
        for (int i = 0; i < tris.Length; i += 3)
        {
            d[i] = tris[i]; d[i + 1] = tris[i + 1];
            d[i + 2] = ~tris[i + 2];        // last index of a polygon is stored bitwise-negated
        }
        return d;
    }

    static double[] Mat16(Matrix4x4 m)
    {
        double[] d = new double[16];
        // The translation column therefore lands at indices 12 to 14.
        for (int i = 0; i < 16; i++) d[i] = m[i];   // Matrix4x4 enumerates column-major = FBX native
        return d;
    }

    static double[] ToDouble(List<float> f)
    {
        double[] d = new double[f.Count];
        for (int i = 0; i < f.Count; i++) d[i] = f[i];
        return d;
    }

    // matrix -> (T, R = XYZ euler degrees, S)
    static void Decompose(Matrix4x4 m, out Vector3 t, out Vector3 rDeg, out Vector3 s)
    {
        // Translation comes from the fourth column; the three basis columns give scale and
        // rotation.
        t = new Vector3(m.m03, m.m13, m.m23);
        Vector3 c0 = new Vector3(m.m00, m.m10, m.m20);
        Vector3 c1 = new Vector3(m.m01, m.m11, m.m21);
        Vector3 c2 = new Vector3(m.m02, m.m12, m.m22);
        s = new Vector3(c0.magnitude, c1.magnitude, c2.magnitude);
        // mirrored matrix: carry the reflection as a negative X scale
        if (Vector3.Dot(Vector3.Cross(c0, c1), c2) < 0f)
        {
            // A negative determinant means a mirror; negating X scale and the first column leaves
            // a proper rotation in R.
            s.x = -s.x;
            c0 = -c0;
        }
        // rotation part (columns normalized by scale)
        Matrix4x4 R = Matrix4x4.identity;
        // A zero-length column leaves the identity column in R.
        if (s.x != 0f) { float ax = Mathf.Abs(s.x); R.m00 = c0.x / ax; R.m10 = c0.y / ax; R.m20 = c0.z / ax; }
        if (s.y != 0f) { R.m01 = c1.x / s.y; R.m11 = c1.y / s.y; R.m21 = c1.z / s.y; }
        if (s.z != 0f) { R.m02 = c2.x / s.z; R.m12 = c2.y / s.z; R.m22 = c2.z / s.z; }
        // R is treated as orthonormal; any shear in the input is dropped here.
        rDeg = EulerXYZ(R);
    }

    static Matrix4x4 RecomposeXYZ(Vector3 t, Vector3 degEuler, Vector3 s)
    {
        // Builds Rz · Ry · Rx from degrees, the order EulerXYZ extracts, and scales columns by s,
        // so recompose(decompose(m)) reproduces m when m has no shear.
        float xr = degEuler.x * Mathf.Deg2Rad, yr = degEuler.y * Mathf.Deg2Rad, zr = degEuler.z * Mathf.Deg2Rad;
        float cx = Mathf.Cos(xr), sx = Mathf.Sin(xr);
        float cy = Mathf.Cos(yr), sy = Mathf.Sin(yr);
        float cz = Mathf.Cos(zr), sz = Mathf.Sin(zr);
        // R = Rz * Ry * Rx
        Matrix4x4 r = Matrix4x4.identity;
        r.m00 = cy * cz;             r.m01 = cz * sx * sy - cx * sz; r.m02 = cx * cz * sy + sx * sz;
        r.m10 = cy * sz;             r.m11 = cx * cz + sx * sy * sz; r.m12 = -cz * sx + cx * sy * sz;
        r.m20 = -sy;                 r.m21 = cy * sx;                r.m22 = cx * cy;
        Matrix4x4 m = Matrix4x4.identity;
        m.SetColumn(0, r.GetColumn(0) * s.x);
        m.SetColumn(1, r.GetColumn(1) * s.y);
        m.SetColumn(2, r.GetColumn(2) * s.z);
        m.SetColumn(3, new Vector4(t.x, t.y, t.z, 1f));
        return m;
    }

    /// <summary>
    /// Largest absolute element difference over all 16 entries.
    /// </summary>
    static float MatDiff(Matrix4x4 a, Matrix4x4 b)
    {
        float m = 0f;
        for (int i = 0; i < 16; i++) { float d = Mathf.Abs(a[i] - b[i]); if (d > m) m = d; }
        return m;
    }

    // FBX euler XYZ from a rotation matrix
    static Vector3 EulerXYZ(Matrix4x4 r)
    {
        float x, y, z;
        // For R = Rz · Ry · Rx, m20 is -sin y; a pure 90° rotation about Z gives m00 = 0 and m10 =
        // 1, so x = 0, y = 0, z = 90.
        float sy = -r.m20;
        float cy = Mathf.Sqrt(r.m21 * r.m21 + r.m22 * r.m22);
        if (cy > 1e-6f)
        {
            x = Mathf.Atan2(r.m21, r.m22);
            y = Mathf.Atan2(sy, cy);
            z = Mathf.Atan2(r.m10, r.m00);
        }
        else      // gimbal lock at Y = +-90
        {
            // With cos y near zero, X and Z rotate about the same axis, so Z is fixed at 0 and the
            // combined angle goes into X.
            x = Mathf.Atan2(-r.m12, r.m11);
            y = Mathf.Atan2(sy, cy);
            z = 0f;
        }
        const float kRad2Deg = 180f / Mathf.PI;
        return new Vector3(x * kRad2Deg, y * kRad2Deg, z * kRad2Deg);
    }

    // FBX object name: name\0\1Class
    static string Name(string cls, string obj) { return obj + "\0\x01" + cls; }

    // ---------------- ASCII FBX writer ----------------

    static string WriteAscii(List<FbxNode> roots)
    {
        // Writes the comment header, then each root node recursively with tab indentation.
        StringBuilder sb = new StringBuilder(1 << 20);
        sb.Append("; FBX 7.4.0 project file\n");
        for (int i = 0; i < roots.Count; i++) WriteAsciiNode(sb, roots[i], 0);
        return sb.ToString();
    }

    static void WriteAsciiNode(StringBuilder sb, FbxNode n, int depth)
    {
        string ind = new string('\t', depth);
        sb.Append(ind).Append(n.name).Append(":");
        // A node whose only property is an array is written as "*count { a: v1,v2,... }".
        if (n.props.Count == 1 && (n.props[0].t == 'd' || n.props[0].t == 'i'))
        {
            FbxProp a = n.props[0];
            int cnt = a.t == 'd' ? a.da.Length : a.ia.Length;
            sb.Append(" *").Append(cnt).Append(" {\n").Append(ind).Append("\ta: ");
            if (a.t == 'd') for (int i = 0; i < a.da.Length; i++) { if (i > 0) sb.Append(','); sb.Append(FD(a.da[i])); }
            else for (int i = 0; i < a.ia.Length; i++) { if (i > 0) sb.Append(','); sb.Append(a.ia[i]); }
            sb.Append("\n").Append(ind).Append("}\n");
        }
        else
        {
            // Scalar properties follow the colon, separated by commas, with child nodes in braces.
            for (int i = 0; i < n.props.Count; i++)
                sb.Append(i == 0 ? " " : ",").Append(AsciiProp(n.props[i]));
            if (n.kids.Count > 0)
            {
                sb.Append(" {\n");
                for (int i = 0; i < n.kids.Count; i++) WriteAsciiNode(sb, n.kids[i], depth + 1);
                sb.Append(ind).Append("}\n");
            }
            else sb.Append("\n");
        }
    }

    static string AsciiProp(FbxProp p)
    {
        switch (p.t)
        {
            case 'I': case 'L': return p.l.ToString(CultureInfo.InvariantCulture);
            case 'D': return FD(p.d);
            // The binary "name\0\x01Class" form is rewritten as "Class::name", for example
            // "Model::mesh".
            case 'S': { int k = p.s.IndexOf("\0\x01", StringComparison.Ordinal); string s = k >= 0 ? p.s.Substring(k + 2) + "::" + p.s.Substring(0, k) : p.s; return "\"" + s + "\""; }
            default: return "";
        }
    }

    static string FD(double v)  // round-trip double, invariant culture
    {
        // "R" gives a string that parses back to the same double regardless of culture.
        return v.ToString("R", CultureInfo.InvariantCulture);
    }

    // ---------------- binary FBX 7.4 writer ----------------

    static readonly byte[] kFootId = {
        0xFA, 0xBC, 0xAB, 0x09, 0xD0, 0xC8, 0xD4, 0x66,
        0xB1, 0x76, 0xFB, 0x83, 0x1C, 0xF7, 0x26, 0x7E
    };
    /// <summary>
    /// Written last, after the version and 120 zero bytes of the footer.
    /// </summary>
    static readonly byte[] kEndMagic = {
        0xF8, 0x5A, 0x8C, 0x6A, 0xDE, 0xF5, 0xD9, 0x7E,
        0xEC, 0xE9, 0x0C, 0xE3, 0x75, 0x8F, 0x29, 0x0B
    };

    static byte[] WriteBinary(List<FbxNode> roots)
    {
        MemoryStream ms = new MemoryStream(1 << 20);
        BinaryWriter w = new BinaryWriter(ms);
        // The 20-character magic plus 0x00, 0x1A, 0x00 and the uint version make a 27-byte header.
        byte[] magic = Latin1("Kaydara FBX Binary  ");
        w.Write(magic);
        w.Write((byte)0); w.Write((byte)0x1A); w.Write((byte)0);
        w.Write((uint)kVersion);
        for (int i = 0; i < roots.Count; i++) WriteBinNode(w, ms, roots[i]);
        // footer: null record, footer id, padding to 16 bytes, version, zeros, end magic
        w.Write(new byte[13]);
        w.Write(kFootId);
        w.Write(new byte[4]);
        long pos = ms.Position;
        // Pads to a 16-byte boundary; at position 1000 the pad is 8, and at an already aligned
        // 1008 it is a full 16.
        int pad = (int)(((pos + 15L) & ~15L) - pos);
        if (pad == 0) pad = 16;
        w.Write(new byte[pad]);
        w.Write((uint)kVersion);
        w.Write(new byte[120]);
        w.Write(kEndMagic);
        w.Flush();
        return ms.ToArray();
    }

    static void WriteBinNode(BinaryWriter w, MemoryStream ms, FbxNode n)
    {
        // Writes a placeholder record header, then the name, properties and children, and finally
        // seeks back to fill in the absolute end offset and property byte length.
        long pos = ms.Position;
        w.Write((uint)0); w.Write((uint)n.props.Count); w.Write((uint)0);
        byte[] nm = Latin1(n.name);
        // The name length is a single byte, so names longer than 255 bytes do not fit.
        w.Write((byte)nm.Length); w.Write(nm);
        long propsStart = ms.Position;
        for (int i = 0; i < n.props.Count; i++) WriteBinProp(w, n.props[i]);
        uint propLen = (uint)(ms.Position - propsStart);
        if (n.kids.Count > 0)
        {
            for (int i = 0; i < n.kids.Count; i++) WriteBinNode(w, ms, n.kids[i]);
            // Only nodes with children get the 13-byte terminator.
            w.Write(new byte[13]);  // node terminator
        }
        long end = ms.Position;
        // The end offset is absolute from the file start and stored as uint.
        ms.Position = pos;
        w.Write((uint)end); w.Write((uint)n.props.Count); w.Write(propLen);
        ms.Position = end;
    }

    static void WriteBinProp(BinaryWriter w, FbxProp p)
    {
        switch (p.t)
        {
            case 'I':
                w.Write((byte)'I');
                // The 'I' type is written as a 32-bit int taken from the long field.
                w.Write((int)p.l);
                break;
            case 'L':
                w.Write((byte)'L');
                w.Write((long)p.l);
                break;
            case 'D':
                w.Write((byte)'D');
                w.Write(p.d);
                break;
            case 'S':
                w.Write((byte)'S');
                byte[] sb = Latin1(p.s);
                // Strings carry a uint length prefix and no terminator, which keeps the zero byte
                // inside object names.
                w.Write((uint)sb.Length);
                w.Write(sb);
                break;
            case 'd':
                w.Write((byte)'d');
                w.Write((uint)p.da.Length);
                w.Write((uint)0);
                // Arrays are written uncompressed (encoding 0), with the byte length count × 8 for
                // doubles and count × 4 for ints.
                w.Write((uint)(p.da.Length * 8));
                for (int i = 0; i < p.da.Length; i++) w.Write(p.da[i]);
                break;
            case 'i':
                w.Write((byte)'i');
                w.Write((uint)p.ia.Length);
                w.Write((uint)0);
                w.Write((uint)(p.ia.Length * 4));
                for (int i = 0; i < p.ia.Length; i++) w.Write(p.ia[i]);
                break;
        }
    }

    static byte[] Latin1(string s)
    {
        byte[] d = new byte[s.Length];
        // Each char keeps only its low byte; the zero and 0x01 separators in object names pass
        // through unchanged.
        for (int i = 0; i < s.Length; i++) d[i] = (byte)s[i];
        return d;
    }

    // ---------------- overlay chunk + redundant-pass queue ----------------

    void QueueChunked(string b64)
    {
        QueueChunked(b64, kFileName);
    }

    void QueueChunked(string b64, string fileName)
    {
        // Ceiling division; an empty payload still produces one chunk with empty data.
        int total = (b64.Length + kChunk - 1) / kChunk;
        if (total < 1) total = 1;
        // A new generation number and a cleared queue drop any unsent chunks from the previous
        // export.
        m_gen++;
        m_queue.Clear();
        for (int pass = 0; pass < kPasses; pass++)
            for (int i = 0; i < total; i++)
            {
                int off = i * kChunk;
                string part = b64.Substring(off, Mathf.Min(kChunk, b64.Length - off));
                // The second argument reads name|index|total|generation|data, for example
                // "OwnAvatar|2|5|3|..." for the third of five chunks in generation 3.
                m_queue.Add(new string[] { kSentinel, fileName + "|" + i + "|" + total + "|" + m_gen + "|" + part, "fbx" });
            }
        // Equals total × kPasses.
        m_total = m_queue.Count;
    }

    // ---------------- FBX property/node model ----------------

    sealed class FbxProp
    {
        public char t;            // I i L d D S
        public long l; public double d; public string s;
        public double[] da; public int[] ia;
    }

    sealed class FbxNode
    {
        public readonly string name;
        public readonly List<FbxProp> props = new List<FbxProp>();
        public readonly List<FbxNode> kids = new List<FbxNode>();
        public FbxNode(string n) { name = n; }
        /// <summary>
        /// Kid returns the new child for nesting, while the property adders return this for
        /// chaining.
        /// </summary>
        public FbxNode Kid(string n) { FbxNode k = new FbxNode(n); kids.Add(k); return k; }
        public FbxNode I(int v) { props.Add(new FbxProp { t = 'I', l = v }); return this; }
        public FbxNode L(long v) { props.Add(new FbxProp { t = 'L', l = v }); return this; }
        public FbxNode D(double v) { props.Add(new FbxProp { t = 'D', d = v }); return this; }
        /// <summary>
        /// A null string is stored as empty.
        /// </summary>
        public FbxNode S(string v) { props.Add(new FbxProp { t = 'S', s = v ?? "" }); return this; }
        public FbxNode DA(double[] v) { props.Add(new FbxProp { t = 'd', da = v }); return this; }
        public FbxNode IA(int[] v) { props.Add(new FbxProp { t = 'i', ia = v }); return this; }
    }
}
