/*
 * Keeps an undo/redo history of map edits and handles picking and moving props with the keyboard,
 * mouse and an on-screen gizmo. Each UndoStep can hold local poses, an activation change, deleted
 * ids, added props and a group. ApplyStep applies a step and returns its inverse, and Undo and
 * Redo move steps between m_undo and m_redo. Moves, undo and clone refresh m_lockPose so that
 * LateUpdate holds each locked prop at its recorded pose. Gizmo size and handle picking use
 * m_gizmoCenter and m_gizmoRadius, which RecomputeSelectionBounds derives from m_boundsCache
 * snapshots of the selection's local extents.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MapEditorMode : CnBehaviour
{
    /// <summary>
    /// Before overwriting anything, each section records the current state into inv, so applying
    /// inv later restores exactly what this call replaced. For example, a delete step with active
    /// true reactivates its props, and its inverse has active false, which deactivates them again
    /// on redo.
    /// </summary>
    UndoStep ApplyStep(UndoStep u)
    {
        UndoStep inv = new UndoStep();
        if (u.t != null)
        {
            int n = u.t.Length;
            inv.t = new Transform[n];
            inv.p = new Vector3[n];
            inv.r = new Quaternion[n];
            inv.s = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                Transform tr = u.t[i];
                inv.t[i] = tr;
                // A null entry keeps its slot, so inv.t stays index-aligned with u.p, u.r and u.s;
                // its pose slots in inv keep their defaults.
                if (tr == null) continue;
                inv.p[i] = tr.localPosition;
                inv.r[i] = tr.localRotation;
                inv.s[i] = tr.localScale;
                // The world position is taken before the pose is written so that ShadowAfterMove
                // receives the spot the prop is leaving.
                Vector3 worldBefore = tr.position;
                // Position and scale count as changed only past a squared distance of 1e-6, which
                // is 0.001 units, so a prop that is already in place does not get its shadow
                // redone.
                bool changed =
                    (tr.localPosition - u.p[i]).sqrMagnitude > 1e-6f
                    || tr.localRotation != u.r[i]
                    || (tr.localScale - u.s[i]).sqrMagnitude > 1e-6f;
                tr.localPosition = u.p[i];
                tr.localRotation = u.r[i];
                tr.localScale = u.s[i];
                // The lock must follow the restored pose, or LateUpdate would snap the prop back
                // to where it was before the undo.
                LockPoseNow(tr);
                if (changed) ShadowAfterMove(tr, worldBefore);
            }
        }
        if (u.act != null)
        {
            for (int i = 0; i < u.act.Length; i++)
            {
                Transform tr = u.act[i];
                if (tr == null) continue;
                // The ground shadow is removed while deactivating, because hiding a prop does not
                // clear its shadow from the terrain.
                if (!u.active) RemovePropShadowNow(tr);
                tr.gameObject.SetActiveRecursively(u.active);
                // On reactivation the shadow is repainted unless it is suppressed or the prop is a
                // spawned NPC in NPC mode, and m_shadowPainted records the paint.
                if (u.active && !ShadowSuppressed(tr)
                    && !(m_npcMode && m_npcSpawned.Contains(tr)))
                {
                    Terrain terr = TerrainUnder(tr.position);
                    if (terr != null) { LightmapShadows.PaintShadow(terr, tr); m_shadowPainted[tr] = true; }
                }
            }
            // The inverse reuses the same array and only flips the flag, so the same props toggle
            // back and forth across undo and redo.
            inv.act = u.act;
            inv.active = !u.active;
        }
        if (u.delIds != null)
        {
            for (int i = 0; i < u.delIds.Length; i++)
            {
                string id = u.delIds[i];
                if (id == null) continue;
                // delAdd true adds ids without creating duplicates, and false removes them; the
                // inverse flips delAdd to undo whichever of these ran.
                if (u.delAdd)
                {
                    if (!m_deletedIds.Contains(id)) m_deletedIds.Add(id);
                }
                else
                {
                    m_deletedIds.Remove(id);
                }
            }
            inv.delIds = u.delIds;
            inv.delAdd = !u.delAdd;
        }
        if (u.addProps != null)
        {
            for (int i = 0; i < u.addProps.Length; i++)
            {
                AddedProp ap = u.addProps[i];
                if (ap == null) continue;
                if (u.addAdd)
                {
                    if (!m_added.Contains(ap)) m_added.Add(ap);
                }
                else
                {
                    m_added.Remove(ap);
                }
            }
            inv.addProps = u.addProps;
            inv.addAdd = !u.addAdd;
        }
        if (u.group != null)
        {
            // The group is added to m_groups or removed from it by the same add/remove rule, and
            // the flag is flipped for the inverse.
            if (u.groupAdd) { if (!m_groups.Contains(u.group)) m_groups.Add(u.group); }
            else            { m_groups.Remove(u.group); }
            inv.group = u.group;
            inv.groupAdd = !u.groupAdd;
        }
        return inv;
    }

    void Undo()
    {
        if (m_undo.Count == 0) return;
        // Takes the most recent step. Its inverse goes onto the redo stack, so a later Redo
        // replays what this undo reverted.
        UndoStep u = m_undo[m_undo.Count - 1];
        m_undo.RemoveAt(m_undo.Count - 1);
        m_redo.Add(ApplyStep(u));
        AfterUndoRedo();
    }

    void Redo()
    {
        // This mirrors Undo: the inverse of a redone step goes back onto m_undo.
        if (m_redo.Count == 0) return;
        UndoStep u = m_redo[m_redo.Count - 1];
        m_redo.RemoveAt(m_redo.Count - 1);
        m_undo.Add(ApplyStep(u));
        AfterUndoRedo();
    }

    /// <summary>
    /// The first call on a node creates its lock entry and also locks its "(Clone)"-named
    /// descendants once. Later calls only refresh the node's own pose.
    /// </summary>
    void LockPoseNow(Transform t)
    {
        if (t == null) return;
        LockPose lp;
        if (!m_lockPose.TryGetValue(t, out lp))
        {
            lp = new LockPose();
            m_lockPose[t] = lp;
            // First lock on this node: also lock its spawned "(Clone)"
            // descendants at their current local pose.
            Component[] kids = t.GetComponentsInChildren(typeof(Transform), true);
            for (int i = 0; i < kids.Length; i++)
            {
                Transform kid = kids[i] as Transform;
                if (kid == null || kid == t) continue;
                // Descendants that already have a lock are skipped, so that lock is not
                // overwritten with their current pose.
                if (m_lockPose.ContainsKey(kid)) continue;
                if (kid.name == null || kid.name.IndexOf("(Clone)") < 0) continue;
                LockPose plp = new LockPose();
                plp.p = kid.localPosition;
                plp.r = kid.localRotation;
                plp.s = kid.localScale;
                m_lockPose[kid] = plp;
            }
        }
        lp.p = t.localPosition;
        lp.r = t.localRotation;
        lp.s = t.localScale;
    }

    // Locked props must end the frame exactly where the lock says, no matter
    // what their Update() did this frame. LateUpdate runs after all Update()s,
    // so snapping back here means a locked prop is where the user left it.
    // Skipped while dragging with the gizmo, so the snap doesn't fight the drag.
    public override void LateUpdate()
    {
        if (m_dragAxis >= 0) return;
        if (m_lockPose.Count == 0) return;
        foreach (KeyValuePair<Transform, LockPose> kv in m_lockPose)
        {
            Transform t = kv.Key;
            // Destroyed transforms compare equal to null in Unity and are skipped here, but their
            // dictionary entries stay. Inactive props are not held.
            if (t == null || !t.gameObject.active) continue;
            LockPose lp = kv.Value;
            if (t.localPosition != lp.p) t.localPosition = lp.p;
            if (t.localRotation != lp.r) t.localRotation = lp.r;
            if (t.localScale != lp.s) t.localScale = lp.s;
        }
    }

    /// <summary>
    /// Undo can destroy or hide selected objects: null or inactive entries are dropped, and the primary
    /// selection falls back to the last remaining one or null.
    /// </summary>
    void AfterUndoRedo()
    {
        // The loop runs backwards so RemoveAt does not shift the entries it still has to visit.
        for (int i = m_selection.Count - 1; i >= 0; i--)
            if (m_selection[i] == null || !m_selection[i].gameObject.active) m_selection.RemoveAt(i);
        if (m_selected == null || !m_selection.Contains(m_selected))
            m_selected = m_selection.Count > 0 ? m_selection[m_selection.Count - 1] : null;
        m_dragAxis = -1;
        // The extent snapshots are dropped so StableBounds takes new ones, since undo may have
        // changed the props.
        m_boundsCache.Clear();
        RecomputeSelectionBounds();
    }


    /// <summary>
    /// Resolution order: the highest ancestor below the map root that has an Animation, then the
    /// parent of a submesh piece, then the first non-"(Clone)" ancestor of a clone chain, and
    /// otherwise the clicked node. For example, with root/Rock/Rock(Clone)/Leaf(Clone) and no
    /// Animation, clicking Leaf(Clone) returns Rock.
    /// </summary>
    Transform ResolveManipRoot(Transform clicked)
    {
        if (clicked == null) return null;
        Transform dongRoot = CurrentDongRoot();

        // Walk up to the map root: the highest ancestor carrying an
        // Animation component is the prop to manipulate.
        Transform t = clicked;
        Transform candSpawned = null;
        // candSpawned is overwritten at each match, so it ends as the topmost match. If dongRoot
        // is null or not an ancestor, the walk goes on to the scene root.
        while (t != null && t != dongRoot)
        {
            if (t.GetComponent(typeof(Animation)) != null)
                candSpawned = t;
            t = t.parent;
        }
        if (candSpawned != null) return candSpawned;
        // A submesh piece ("name:N") is manipulated through its parent,
        // unless that parent is the map root itself.
        if (IsSubmeshPiece(clicked.name) && clicked.parent != null && clicked.parent != dongRoot)
            return clicked.parent;
        if (clicked.name != null && clicked.name.IndexOf("(Clone)") >= 0)
        {
            Transform top = clicked.parent;
            while (top != null && top != dongRoot
                && top.name != null && top.name.IndexOf("(Clone)") >= 0)
                top = top.parent;
            // A chain that reaches the map root falls through, and the clicked node itself is
            // returned.
            if (top != null && top != dongRoot) return top;
        }
        return clicked;
    }

    // True for names ending in ":N" (digits only), except added props ("add:").
    static bool IsSubmeshPiece(string name)
    {
        // Examples: "rock:12" is true, while "rock:", "rock:1a", "rock" and "add:3" are false.
        if (string.IsNullOrEmpty(name)) return false;
        if (name.StartsWith("add:")) return false;
        int colon = name.LastIndexOf(':');
        if (colon < 0 || colon == name.Length - 1) return false;
        for (int i = colon + 1; i < name.Length; i++)
        {
            char c = name[i];
            if (c < '0' || c > '9') return false;
        }
        return true;
    }

    // Strip ":N" so "lav_rocks:0" and "lav_rocks:1" resolve to the same
    // picked root.
    static string PieceBase(string name)
    {
        // A name with no colon, or with the colon at index 0 (":5"), is returned unchanged. A null
        // name is not handled.
        int colon = name.LastIndexOf(':');
        return (colon <= 0) ? name : name.Substring(0, colon);
    }

    // ---------------------------------------------------------------
    // Pick: CPU triangle intersection against a mesh; returns the
    // nearest hit distance along the world-space ray.
    // ---------------------------------------------------------------
    static bool RaycastMesh(Transform t, Mesh mesh, Ray ray, out float worldDist)
    {
        worldDist = float.PositiveInfinity;
        Vector3[] verts = mesh.vertices;
        int[] tris = mesh.triangles;
        if (verts.Length == 0 || tris.Length < 3) return false;

        Vector3 lo = t.InverseTransformPoint(ray.origin);
        Vector3 ld = t.InverseTransformDirection(ray.direction);

        bool hit = false;
        float bestDist = float.PositiveInfinity;
        // The i + 2 bound drops a trailing partial triangle if the index count is not a multiple
        // of three.
        for (int i = 0; i + 2 < tris.Length; i += 3)
        {
            float dLocal;
            if (!RayTri(lo, ld, verts[tris[i]], verts[tris[i + 1]], verts[tris[i + 2]], out dLocal)) continue;
            Vector3 wp = t.TransformPoint(lo + ld * dLocal);
            float dWorld = Vector3.Dot(wp - ray.origin, ray.direction);
            if (dWorld > 0f && dWorld < bestDist) { bestDist = dWorld; hit = true; }
        }
        worldDist = bestDist;
        return hit;
    }

    /// <summary>
    /// Möller–Trumbore test: u and v are barycentric coordinates that must satisfy u ≥ 0, v ≥ 0 and
    /// u + v ≤ 1, and t is the distance in units of d. Here d is the local direction, which is not
    /// unit length under scale.
    /// </summary>
    static bool RayTri(Vector3 o, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, out float t)
    {
        t = 0f;
        Vector3 e1 = v1 - v0, e2 = v2 - v0;
        Vector3 p = Vector3.Cross(d, e2);
        float det = Vector3.Dot(e1, p);
        // A determinant near zero means the ray is parallel to the triangle's plane.
        if (det > -1e-7f && det < 1e-7f) return false;
        float inv = 1f / det;
        Vector3 tv = o - v0;
        float u = Vector3.Dot(tv, p) * inv;
        if (u < 0f || u > 1f) return false;
        Vector3 q = Vector3.Cross(tv, e1);
        float v = Vector3.Dot(d, q) * inv;
        if (v < 0f || u + v > 1f) return false;
        t = Vector3.Dot(e2, q) * inv;
        // Requiring t > 1e-5 rejects hits at or behind the origin.
        return t > 1e-5f;
    }

    // ---------------------------------------------------------------
    // Manipulation
    // ---------------------------------------------------------------

    void HandleManipulation()
    {
        // The arrow keys move along world axes: Left/Right along ±Z and Up/Down along ±X, and
        // PageUp/PageDown along ±Y. Each move is 0.2 per frame, or 0.8 with Shift. Alt+left-drag
        // moves in the camera plane, and the scroll wheel moves along the camera forward axis,
        // times 10.
        if (m_selected == null) return;
        Vector3 delta = Vector3.zero;
        float spd = (Input.GetKey(KeyCode.LeftShift) ? 4f : 1f) * 0.2f;
        if (Input.GetKey(KeyCode.LeftArrow))  delta += Vector3.forward  *  spd;
        if (Input.GetKey(KeyCode.RightArrow)) delta += Vector3.forward  * -spd;
        if (Input.GetKey(KeyCode.UpArrow))    delta += Vector3.right    *  spd;
        if (Input.GetKey(KeyCode.DownArrow))  delta += Vector3.right    * -spd;
        if (Input.GetKey(KeyCode.PageUp))     delta += Vector3.up       *  spd;
        if (Input.GetKey(KeyCode.PageDown))   delta += Vector3.up       * -spd;

        if (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftAlt))
        {
            float mx = Input.GetAxis("Mouse X"), my = Input.GetAxis("Mouse Y");
            delta += (m_cam.transform.right * mx + m_cam.transform.up * my) * 0.5f;
        }
        float sc = Input.GetAxis("Mouse ScrollWheel");
        if (sc != 0f) delta += m_cam.transform.forward * sc * 10f;

        if (delta != Vector3.zero)
        {
            // m_nudging makes one continuous motion a single undo step. For example, holding Up
            // for 30 frames pushes one step covering the whole 6-unit move. The flag resets on the
            // first frame without movement.
            if (!m_nudging) { PushUndoTransforms(m_selection); m_nudging = true; }
            for (int i = 0; i < m_selection.Count; i++)
            {
                Transform t = m_selection[i];
                if (t == null) continue;
                t.position += delta;
                // Locked props must have their lock refreshed, or LateUpdate would snap them back.
                if (m_lockPose.ContainsKey(t)) LockPoseNow(t);
                MarkEdited(t);
            }
        }
        else m_nudging = false;
    }

    static Vector3 AxisDir(int axis)
    {
        if (axis == 0) return Vector3.right;
        if (axis == 1) return Vector3.up;
        return Vector3.forward;
    }

    Vector3 GizmoAxis(int axis)
    {
        // Local axes are used when local space is on or when m_gizmoMode is 2. Otherwise the gizmo
        // uses world axes.
        if (m_selected != null && (m_localSpace || m_gizmoMode == 2))
        {
            if (axis == 0) return m_selected.right;
            if (axis == 1) return m_selected.up;
            return m_selected.forward;
        }
        return AxisDir(axis);
    }

    static void AxisPerps(Vector3 dir, out Vector3 p1, out Vector3 p2)
    {
        // The reference vector is switched when dir is nearly vertical, so the cross product never
        // collapses toward zero. For a unit dir, p1 and p2 together with dir form an orthonormal
        // set used to draw rings.
        p1 = Vector3.Cross(dir, Mathf.Abs(dir.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
        p2 = Vector3.Cross(dir, p1).normalized;
    }

    static bool CombinedBounds(Transform t, out Bounds b)
    {
        b = new Bounds(t != null ? t.position : Vector3.zero, Vector3.zero);
        if (t == null) return false;
        // Without the includeInactive argument, only renderers on active objects are found.
        // Disabled renderers are skipped as well.
        Component[] rends = t.GetComponentsInChildren(typeof(Renderer));
        bool any = false;
        for (int i = 0; i < rends.Length; i++)
        {
            Renderer r = rends[i] as Renderer;
            if (r == null || !r.enabled) continue;
            if (!any) { b = new Bounds(r.bounds.center, r.bounds.size); any = true; }
            else b.Encapsulate(r.bounds);
        }
        return any;
    }

    /// <summary>
    /// A near-zero scale is replaced by 1 so dividing the extents cannot produce infinity or NaN.
    /// </summary>
    static float NonZero(float v) { return Mathf.Abs(v) < 0.0001f ? 1f : v; }

    // Stable bounds: derive world bounds from a snapshot taken ONCE of the
    // prop's local-space extents, then re-project under the current scale.
    // Spawned NPCs get a fixed person-sized box.
    bool StableBounds(Transform t, out Bounds b)
    {
        b = new Bounds(t != null ? t.position : Vector3.zero, Vector3.zero);
        if (t == null) return false;
        // The NPC box is 1.2 × 1.9 × 1.2, centred 0.95 up so its bottom sits at the pivot.
        if (m_npcMode && m_npcSpawned.Contains(t))
        {
            b = new Bounds(t.position + Vector3.up * 0.95f, new Vector3(1.2f, 1.9f, 1.2f));
            return true;
        }
        BoundsCacheEntry e;
        if (!m_boundsCache.TryGetValue(t, out e))
        {
            Bounds snap;
            if (!CombinedBounds(t, out snap)) return false;
            e = new BoundsCacheEntry();
            e.localOffset = t.InverseTransformPoint(snap.center);
            Vector3 s0 = t.lossyScale;
            // Example: a snapshot of size (4,2,4) taken at lossy scale (2,1,2) stores (2,2,2). At
            // a later scale of (3,1,3) the size becomes (6,2,6), without rescanning renderers.
            e.localSize = new Vector3(snap.size.x / NonZero(s0.x), snap.size.y / NonZero(s0.y), snap.size.z / NonZero(s0.z));
            m_boundsCache[t] = e;
        }
        Vector3 s = t.lossyScale;
        Vector3 sz = new Vector3(e.localSize.x * Mathf.Abs(s.x), e.localSize.y * Mathf.Abs(s.y), e.localSize.z * Mathf.Abs(s.z));
        // The centre follows the prop's rotation through TransformPoint, while the size stays
        // axis-aligned from the scale alone.
        b = new Bounds(t.TransformPoint(e.localOffset), sz);
        return true;
    }

    // Encapsulated bounds over the whole selection.
    bool SelectedBounds(out Bounds b)
    {
        b = new Bounds(m_selected != null ? m_selected.position : Vector3.zero, Vector3.zero);
        bool any = false;
        for (int i = 0; i < m_selection.Count; i++)
        {
            Bounds sbb;
            if (!StableBounds(m_selection[i], out sbb)) continue;
            // The first valid box replaces the zero-size seed, so the selected object's pivot is
            // not pulled into the union.
            if (!any) { b = sbb; any = true; }
            else b.Encapsulate(sbb);
        }
        return any;
    }

    void RecomputeSelectionBounds()
    {
        Bounds b;
        if (SelectedBounds(out b))
        {
            m_gizmoCenter = b.center;
            // The radius is the largest half-extent. A box of size (2,6,4) gives 3.
            m_gizmoRadius = Mathf.Max(b.extents.x, Mathf.Max(b.extents.y, b.extents.z));
            return;
        }
        // With bounds unavailable, a radius of 2 is placed at the pivot. With no selection, the
        // previous centre and radius remain.
        if (m_selected != null)
        {
            m_gizmoCenter = m_selected.position; m_gizmoRadius = 2f;
        }
    }

    Vector3 GizmoCenter()
    {
        return m_gizmoCenter;
    }

    float SelectedRadius()
    {
        return m_gizmoRadius;
    }

    float GizmoLength()
    {
        if (m_selected == null || m_cam == null) return 1f;
        // Example: radius 2 gives 4.2; at a camera distance of 50 the floor is 6, so the arrows
        // are 6 long. The floor keeps the gizmo from shrinking to a few pixels when far away.
        float byBounds = m_gizmoRadius * 1.35f + 1.5f;
        // Floor by camera distance.
        float camFloor = Vector3.Distance(m_cam.transform.position, m_gizmoCenter) * 0.12f;
        return Mathf.Max(byBounds, camFloor);
    }

    int PickHandle(Vector3 mouse)
    {
        return (m_gizmoMode == 1) ? PickRing(mouse) : PickArrow(mouse);
    }

    /// <summary>
    /// The centre and each arrow tip are projected to the screen. The axis whose 2D segment lies
    /// closest to the mouse, within kTestGravity pixels, wins, and -1 means no handle. Tips behind
    /// the camera (z ≤ 0) are ignored.
    /// </summary>
    int PickArrow(Vector3 mouse)
    {
        if (m_selected == null) return -1;
        Vector3 o = GizmoCenter();
        Vector3 s0 = m_cam.WorldToScreenPoint(o);
        if (s0.z <= 0f) return -1;
        float len = GizmoLength();
        Vector2 m = new Vector2(mouse.x, mouse.y);
        int best = -1;
        float bd = kTestGravity;
        for (int i = 0; i < 3; i++)
        {
            Vector3 se = m_cam.WorldToScreenPoint(o + GizmoAxis(i) * len);
            if (se.z <= 0f) continue;
            float dd = DistPointToSegment2D(m, new Vector2(s0.x, s0.y), new Vector2(se.x, se.y));
            if (dd < bd) { bd = dd; best = i; }
        }
        return best;
    }

    /// <summary>
    /// Each axis ring is approximated by 24 screen segments at the same radius as the arrows, with
    /// a 15-pixel tolerance. Any segment that has an endpoint behind the camera is skipped by
    /// resetting ok.
    /// </summary>
    int PickRing(Vector3 mouse)
    {
        if (m_selected == null) return -1;
        Vector3 o = GizmoCenter();
        float len = GizmoLength();
        Vector2 m = new Vector2(mouse.x, mouse.y);
        int best = -1;
        float bd = 15f;
        const int N = 24;
        for (int i = 0; i < 3; i++)
        {
            Vector3 p1, p2;
            AxisPerps(GizmoAxis(i), out p1, out p2);
            Vector2 prev = Vector2.zero; bool ok = false;
            for (int k = 0; k <= N; k++)
            {
                float ang = (k / (float)N) * Mathf.PI * 2f;
                Vector3 wp = o + (p1 * Mathf.Cos(ang) + p2 * Mathf.Sin(ang)) * len;
                Vector3 s = m_cam.WorldToScreenPoint(wp);
                if (s.z <= 0f) { ok = false; continue; }
                Vector2 cur = new Vector2(s.x, s.y);
                if (ok)
                {
                    float dd = DistPointToSegment2D(m, prev, cur);
                    if (dd < bd) { bd = dd; best = i; }
                }
                prev = cur; ok = true;
            }
        }
        return best;
    }

    // World-space param of the world line through `anchor` along axis `axis`,
    // nearest to the mouse ray (closest point of two 3D lines).
    float AxisParamFromRay(int axis, Vector3 mouse, Vector3 anchor)
    {
        // Closest points of two lines with both a and c taken as 1, which holds because GizmoAxis
        // and Ray directions are unit length. The result s satisfies anchor + s*axis nearest the
        // mouse ray. Nearly parallel lines return 0.
        Ray ray = m_cam.ScreenPointToRay(mouse);
        Vector3 ax = GizmoAxis(axis), rd = ray.direction, w0 = anchor - ray.origin;
        float b = Vector3.Dot(ax, rd);
        float d = Vector3.Dot(ax, w0);
        float e = Vector3.Dot(rd, w0);
        float den = 1f - b * b;
        if (Mathf.Abs(den) < 1e-6f) return 0f;
        return (b * e - d) / den;
    }

    // ---------------------------------------------------------------
    // Misc helpers
    // ---------------------------------------------------------------

    static float DistPointToSegment2D(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float len2 = Vector2.Dot(ab, ab);
        // The projection is clamped to the segment. A zero-length segment measures the distance to
        // a.
        float t = len2 > 1e-6f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
        return Vector2.Distance(p, a + ab * t);
    }

    bool MouseOverUI(Vector3 mouse)
    {
        // Input.mousePosition has its origin at the bottom left, while the GUI rects use the top
        // left, so y is flipped.
        Vector2 m = new Vector2(mouse.x, Screen.height - mouse.y);
        if (m_toolbarRect.Contains(m))    return true;
        if (m_explorerOpen && m_explorerRect.Contains(m)) return true;
        if (m_paletteOpen && m_paletteRect.Contains(m)) return true;
        if (m_showGrid && m_mapsRect.Contains(m))   return true;
        if (m_showConfig && m_configRect.Contains(m)) return true;
        if (m_showEnv && m_envRect.Contains(m)) return true;
        if (m_terrainMode && m_brushRect.Contains(m))  return true;
        if (m_selected != null && m_selRect.Contains(m)) return true;
        return false;
    }

    /// <summary>
    /// Edited props are recorded at most once each. Added props return early and are never
    /// recorded.
    /// </summary>
    void MarkEdited(Transform t)
    {
        // Added props are kept in m_added and serialized separately,
        // so they are not recorded as edits.
        for (int i = 0; i < m_added.Count; i++)
            if (m_added[i].t == t) return;
        if (!m_edited.Contains(t)) m_edited.Add(t);
    }


    // Deactivating a prop doesn't remove its ground shadow from the terrain:
    // restore or heal the terrain under the prop right away.
        void RemovePropShadowNow(Transform prop)
    {
        // A prop that was painted has its terrain restored, and otherwise the area is healed.
        // FlushAll runs on every call, so batching many removals costs one flush each.
        if (prop == null) return;
        if (m_npcMode && m_npcSpawned.Contains(prop)) return;
        if (ShadowSuppressed(prop)) return;
        Terrain terr = TerrainUnder(prop.position);
        if (terr == null) return;
        if (PropShadowPainted(prop)) LightmapShadows.RestoreProp(terr, prop);
        else LightmapShadows.HealProp(terr, prop);
        LightmapShadows.FlushAll();
    }

    /// <summary>
    /// The recorded step is the opposite of what this method did. With active true, undo
    /// reactivates the props. With delAdd false, undo removes the ids that were added here, and
    /// with addAdd true it puts the added props back into m_added. Only ids newly added here are
    /// recorded, so undo leaves ids deleted earlier in place.
    /// </summary>
    void DeleteSelected()
    {
        if (m_selection.Count == 0) return;
        Transform root = CurrentDongRoot();
        Transform[] snap = m_selection.ToArray();
        List<Transform> trk = new List<Transform>();
        List<string> delRec = new List<string>();
        List<AddedProp> addRec = new List<AddedProp>();
        for (int i = 0; i < snap.Length; i++)
        {
            Transform t = snap[i];
            if (t == null) continue;
            RemovePropShadowNow(t);
            AddedProp removed = null;
            // A selected prop that is in m_added is dropped from that list instead of being given
            // a deleted id.
            for (int k = 0; k < m_added.Count; k++)
                if (m_added[k].t == t) { removed = m_added[k]; m_added.RemoveAt(k); break; }
            if (removed != null)
            {
                addRec.Add(removed);
            }
            else
            {
                string idp = MapOverlay.GetIdPath(t, root);
                if (idp != null && !m_deletedIds.Contains(idp))
                {
                    m_deletedIds.Add(idp);
                    delRec.Add(idp);
                }
                m_edited.Remove(t);
            }
            t.gameObject.SetActiveRecursively(false);
            trk.Add(t);
        }
        UndoStep step = new UndoStep();
        step.act = trk.ToArray();
        step.active = true;
        step.delIds = delRec.ToArray();
        step.delAdd = false;
        step.addProps = addRec.ToArray();
        step.addAdd = true;
        PushUndo(step);
        ClearSelection();
    }

    /// <summary>
    /// Only props that have an id path are cloned. Each clone is named "add:" plus the running
    /// counter, parented to the map root and given the source's world pose. The undo step
    /// deactivates the clones and removes them from m_added. The clones then replace the selection,
    /// are locked at their new pose, and any drag is cancelled.
    /// </summary>
    void CloneSelected()
    {
        if (m_selection.Count == 0) return;
        Transform root = CurrentDongRoot();
        Transform[] snap = m_selection.ToArray();
        List<Transform> made = new List<Transform>();
        List<AddedProp> rec = new List<AddedProp>();
        for (int i = 0; i < snap.Length; i++)
        {
            Transform t = snap[i];
            if (t == null) continue;
            string srcIdp = MapOverlay.GetIdPath(t, root);
            if (srcIdp == null) continue; // not a prop
            GameObject go = Object.Instantiate(t.gameObject) as GameObject;
            string nm = "add:" + m_addCounter;
            m_addCounter++;
            go.name = nm;
            if (root != null) go.transform.parent = root;
            go.transform.position = t.position;
            go.transform.rotation = t.rotation;
            go.transform.localScale = t.lossyScale;
            AddedProp ap = new AddedProp();
            ap.t = go.transform;
            ap.srcId = srcIdp;
            m_added.Add(ap);
            rec.Add(ap);
            made.Add(go.transform);
        }
        UndoStep step = new UndoStep();
        step.act = made.ToArray();
        step.active = false; // undo deactivates the clones
        step.addProps = rec.ToArray();
        step.addAdd = false;
        PushUndo(step);
        m_selection.Clear();
        for (int i = 0; i < made.Count; i++) m_selection.Add(made[i]);
        m_selected = made.Count > 0 ? made[made.Count - 1] : null;
        // The locks are taken after the pose is set, so LateUpdate holds the clones where they
        // were placed.
        for (int i = 0; i < made.Count; i++) LockPoseNow(made[i]);
        m_dragAxis = -1;
    }

    Transform CurrentDongRoot()
    {
        // The root is found by the name DongLoader builds from TargetX and TargetY. It is null
        // when no such object exists, and callers then treat the scene top as the limit.
        GameObject go = GameObject.Find(DongLoader.GetPrefix(TargetX, TargetY));
        return (go != null) ? go.transform : null;
    }
}
