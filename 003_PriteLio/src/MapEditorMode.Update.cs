using UnityEngine;

/// <summary>
/// Map-editor mode: the frame. Runs what the other parts leave for each
/// frame (streaming pumps, previews, the save queue, NPCs, test play), the
/// free camera, viewport picking and gizmo drags, and the hotkeys the help
/// line names.
/// </summary>
public partial class MapEditorMode : CnBehaviour
{
    public override void Update()
    {
        m_updateCount++;
        m_lastDt = Time.deltaTime;
        // The proxy runs Start 0.1 s after the first frames: until then there is no editor camera.
        if (m_cam == null) return;
        // The login screen can come back on after Start, so it is hidden for a while longer.
        if (m_hideLoginFrames > 0) { m_hideLoginFrames--; HideLoginUI(); }
        if (m_forceRenderFrames > 0) { m_forceRenderFrames--; ForceShowDongRenderers(); }
        DisableOtherCameras();
        UpdateEditorSkyFog();
        PumpCatalog();
        ProcessPreviewQueue();
        ProcessCatPreviewQueue();
        UpdateFxHoverPreview();
        PumpSendQueue();
        PumpNpc();
        CullNpcs();
        if (m_testPlay) { HandleTestPlay(); return; }
        FlyCamera();
        if (!m_textFocused) HandleHotkeys();
        HandleViewportMouse();
        HandleManipulation();
        // A nudge moves the prop itself: its lock follows, or LateUpdate would put it back.
        if (m_nudging) LockMovedSelection();
    }

    // RMB look, WASD/QE fly (Shift faster).
    private void FlyCamera()
    {
        if (Input.GetMouseButton(1))
        {
            float sens = m_lookSpeed * m_lookSpeedMul;
            m_yaw += Input.GetAxis("Mouse X") * sens;
            m_pitch = Mathf.Clamp(m_pitch - Input.GetAxis("Mouse Y") * sens, -89f, 89f);
            m_cam.transform.rotation = Quaternion.Euler(m_pitch, m_yaw, 0f);
        }
        // WASD/QE fly, except with Ctrl held (Ctrl+S, Ctrl+D) or while typing.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || m_textFocused) return;
        Vector3 move = Vector3.zero;
        if (Input.GetKey(KeyCode.W)) move += m_cam.transform.forward;
        if (Input.GetKey(KeyCode.S)) move -= m_cam.transform.forward;
        if (Input.GetKey(KeyCode.D)) move += m_cam.transform.right;
        if (Input.GetKey(KeyCode.A)) move -= m_cam.transform.right;
        if (Input.GetKey(KeyCode.E)) move += Vector3.up;
        if (Input.GetKey(KeyCode.Q)) move -= Vector3.up;
        float speed = m_moveSpeed * (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? 3f : 1f);
        m_cam.transform.position += move * speed * Time.deltaTime;
    }

    private void HandleHotkeys()
    {
        bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        if (ctrl)
        {
            if (Input.GetKeyDown(KeyCode.Z)) Undo();
            if (Input.GetKeyDown(KeyCode.Y)) Redo();
            if (Input.GetKeyDown(KeyCode.D)) CloneSelected();
            if (Input.GetKeyDown(KeyCode.S)) Save();
            return;
        }
        if (Input.GetKeyDown(KeyCode.Delete)) DeleteSelected();
        if (Input.GetKeyDown(KeyCode.F)) FrameSelected();
        if (Input.GetKeyDown(KeyCode.G)) m_gizmoMode = 0;
        if (Input.GetKeyDown(KeyCode.R)) m_gizmoMode = 1;
        if (Input.GetKeyDown(KeyCode.X)) m_localSpace = !m_localSpace;
        if (Input.GetKeyDown(KeyCode.C)) ToggleCollisionMode();
        if (Input.GetKeyDown(KeyCode.H)) TogglePropsHidden();
    }

    // LMB in the viewport: on a gizmo handle it starts a drag, elsewhere it picks.
    private void HandleViewportMouse()
    {
        if (m_palDragging) return;
        Vector3 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) && !Input.GetKey(KeyCode.LeftAlt) && !MouseOverUI(mouse))
        {
            int axis = PickHandle(mouse);
            if (axis >= 0)
            {
                PushUndoTransforms(m_selection);
                m_dragAxis = axis;
                m_dragOrigin = GizmoCenter();
                m_dragStartS = AxisParamFromRay(axis, mouse, m_dragOrigin);
                m_rotLastAngle = ScreenAngle(mouse);
            }
            else HandleSelection();
            return;
        }
        if (m_dragAxis < 0) return;
        if (!Input.GetMouseButton(0))
        {
            m_dragAxis = -1;
            LockMovedSelection();
            RecomputeSelectionBounds();
            return;
        }
        Vector3 axisDir = GizmoAxis(m_dragAxis);
        if (m_gizmoMode == 1)
        {
            float a = ScreenAngle(mouse);
            foreach (Transform t in m_selection)
                if (t != null) t.RotateAround(m_dragOrigin, axisDir, a - m_rotLastAngle);
            m_rotLastAngle = a;
        }
        else
        {
            float s = AxisParamFromRay(m_dragAxis, mouse, m_dragOrigin);
            float ds = s - m_dragStartS;
            m_dragStartS = s;
            foreach (Transform t in m_selection)
            {
                if (t == null) continue;
                if (m_gizmoMode == 0) t.position += axisDir * ds;
                else
                {
                    // Scale grows along the handle's axis by the dragged length over the gizmo's.
                    Vector3 ls = t.localScale;
                    ls[m_dragAxis] = Mathf.Max(0.01f, ls[m_dragAxis] * (1f + ds / GizmoLength()));
                    t.localScale = ls;
                }
            }
            m_dragOrigin += m_gizmoMode == 0 ? axisDir * ds : Vector3.zero;
        }
        foreach (Transform t in m_selection) if (t != null) MarkEdited(t);
    }

    // Screen angle of the mouse around the gizmo centre, in degrees.
    private float ScreenAngle(Vector3 mouse)
    {
        Vector3 c = m_cam.WorldToScreenPoint(GizmoCenter());
        return Mathf.Atan2(mouse.y - c.y, mouse.x - c.x) * Mathf.Rad2Deg;
    }

    // The selection's new poses become the ones LateUpdate holds them to.
    private void LockMovedSelection()
    {
        foreach (Transform t in m_selection)
            if (t != null && m_lockPose.ContainsKey(t)) LockPoseNow(t);
    }
}
