/*
 * Runs an in-game prop editor for a Unity scene: a free-fly camera, mouse picking of renderers,
 * and moving the picked object by axis gizmo, box drag, scroll wheel or keys. Update calls the
 * camera, selection, drag and keyboard handlers in that order each frame, so a click that selects
 * an object can also start a drag in the same frame. The fields selected and selectedRenderer
 * carry the current pick between these handlers and OnRenderObject, which draws a red, green and
 * blue world-axis gizmo and a yellow bounds frame around it. The gizmo geometry, 0.6-unit axes
 * from the renderer's bounds center, is repeated in the hit tests and in the drawing, so all of
 * them must stay in step.
 */
using UnityEngine;
using UObject = UnityEngine.Object;

public class MapPropEditor : CnBehaviour
{
    private Camera cam;
    /// <summary>
    /// Root of the picked object as found by GetRoot; this is the transform that gets moved. Null
    /// means nothing is selected, and the drag, keyboard and drawing code then skip their work.
    /// </summary>
    private Transform selected;
    private Vector3 lastMousePos;
    private bool dragging = false;
    private float dragSpeed = 0.01f;

    private bool active = true;

    private float moveSpeed = 10f;
    private float lookSpeed = 3f;
    private float shiftBoost = 2f;

    private float yaw;
    private float pitch;

    /// <summary>
    /// Pitch is clamped just short of ±90 degrees so the Euler rotation never flips the camera over
    /// the pole.
    /// </summary>
    private float minPitch = -89f;
    private float maxPitch = 89f;

    private Material glMat;
    /// <summary>
    /// Transform of the renderer actually clicked, which may be a child of selected; its Renderer
    /// supplies the bounds for the gizmo origin, the hit tests and the drawing. It is set and
    /// cleared together with selected.
    /// </summary>
    private Transform selectedRenderer;
    /// <summary>
    /// Axis grabbed by the current drag; zero means either a whole-box drag in the camera plane or
    /// no drag at all.
    /// </summary>
    private Vector3 activeAxis = Vector3.zero;

    public override void Start()
    {
        cam = Camera.main;

        if (cam != null)
        {
            // Starting yaw and pitch come from the camera's current orientation, so the first
            // right-drag turns from where it already points instead of snapping.
            Vector3 euler = cam.transform.eulerAngles;
            yaw = euler.y;
            pitch = euler.x;
        }

        // Builds a material from inline shader source with alpha blending, no depth writes and no
        // culling, and binds vertex colors so GL.Color calls tint the gizmo lines.
        glMat = new Material(
            "Shader \"Lines/Colored Blended\" {" +
            "SubShader { Pass { " +
            "Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } " +
            "BindChannels { Bind \"Color\",color Bind \"Vertex\",vertex } } } }"
        );
        Screen.lockCursor = false;
    }

    public override void Update()
    {
        // F1 is checked before the inactive early return, so it can turn the editor both off and on.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            active = !active;
        }

        // Every handler below needs the camera, so nothing runs when the scene has no main camera.
        if (!active || cam == null)
        {
            return;
        }

        // HandleSelection must run before HandleDragging: on the same mouse-down, a new pick is
        // already in place when the drag code tests its axes and bounds.
        HandleFreeCam();
        HandleSelection();
        HandleDragging();
        HandleKeyboardMovement();
    }

    private void HandleFreeCam()
    {
        // Holding the right mouse button locks the cursor and turns mouse motion into yaw and
        // pitch; releasing it unlocks the cursor.
        if (Input.GetMouseButton(1))
        {
            Screen.lockCursor = true;
            yaw += Input.GetAxis("Mouse X") * lookSpeed;
            pitch -= Input.GetAxis("Mouse Y") * lookSpeed;
            if (pitch > maxPitch)
            {
                pitch = maxPitch;
            }

            if (pitch < minPitch)
            {
                pitch = minPitch;
            }

            cam.transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
        }
        else
        {
            Screen.lockCursor = false;
        }

        // The camera moves in its own local space whether or not the right button is held;
        // LeftShift doubles the speed, e.g. from 10 to 20 units per second.
        float speed = moveSpeed;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            speed *= shiftBoost;
        }

        Vector3 move = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            move += Vector3.forward;
        }

        if (Input.GetKey(KeyCode.S))
        {
            move -= Vector3.forward;
        }

        if (Input.GetKey(KeyCode.A))
        {
            move -= Vector3.right;
        }

        if (Input.GetKey(KeyCode.D))
        {
            move += Vector3.right;
        }

        if (Input.GetKey(KeyCode.E))
        {
            move += Vector3.up;
        }

        if (Input.GetKey(KeyCode.Q))
        {
            move -= Vector3.up;
        }

        // Scaling by deltaTime keeps the speed independent of frame rate; opposite keys held
        // together cancel out.
        cam.transform.Translate(move * speed * Time.deltaTime, Space.Self);
    }

    /// <summary>
    /// Climbs from t toward the scene root and stops below the first ancestor whose name contains
    /// "Map_" (case-sensitive), returning the child just under it; with no such ancestor it returns
    /// the topmost ancestor. Example: clicking Mesh in Map_01/House/Door/Mesh returns House.
    /// </summary>
    private Transform GetRoot(Transform t)
    {
        Transform curr = t;
        for (Transform parent = t.parent; parent != null; parent = parent.parent)
        {
            if (parent.name.Contains("Map_"))
            {
                break;
            }

            curr = parent;
        }

        return curr;
    }

    /// <summary>
    /// Runs only on a left-button press. A click near the current selection's box edges, its box
    /// face or its axis gizmo keeps the selection; otherwise the nearest renderer under the cursor
    /// becomes the new pick, and a click on empty space clears it.
    /// </summary>
    private void HandleSelection()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        Vector3 mousePos = Input.mousePosition;
        Transform clickedTransform = null;
        float closestDist = float.PositiveInfinity;
        bool clickedOnSameObject = false;

        if (selected != null)
        {
            // Check bounding box first
            Renderer selectedRenderer = this.selectedRenderer != null ? this.selectedRenderer.GetComponent(typeof(Renderer)) as Renderer : selected.GetComponent(typeof(Renderer)) as Renderer;
            Vector3 localOrigin = selectedRenderer != null ? selectedRenderer.bounds.center : selected.position;
            float axisLength = 0.6f;

            // The 8-pixel edge tolerance matches the one HandleDragging uses, so a click that
            // keeps the selection here also starts a box drag there.
            if (selectedRenderer != null && ClickInsideBoundingBox(selectedRenderer, mousePos, 8f))
            {
                Debug.Log("Clicked bounding box of " + selected.name + " — keep selection");
                clickedOnSameObject = true;
            }

            // Then check axis gizmos
            Vector3 originScreen = cam.WorldToScreenPoint(localOrigin);
            Vector3 xEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.right * axisLength);
            Vector3 yEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.up * axisLength);
            Vector3 zEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.forward * axisLength);

            float distX = DistanceToLine(originScreen, xEndScreen, mousePos);
            float distY = DistanceToLine(originScreen, yEndScreen, mousePos);
            float distZ = DistanceToLine(originScreen, zEndScreen, mousePos);

            // The 10-pixel axis threshold likewise matches HandleDragging's threshold.
            if (distX < 10f || distY < 10f || distZ < 10f)
            {
                Debug.Log("Clicked axis of " + selected.name + " — keep selection");
                clickedOnSameObject = true;
            }

            if (clickedOnSameObject)
            {
                return;
            } // Keep selection
        }

        // Scans every renderer in the scene, skipping disabled ones and those whose lowercase
        // names mark arrows, terrain, ground, map containers or the main camera.
        Renderer[] renderers = (Renderer[])UObject.FindObjectsOfType(typeof(Renderer));
        foreach (var r in renderers)
        {
            if (r == null || !r.enabled)
            {
                continue;
            }

            string name = r.gameObject.name.ToLower();
            if (name.StartsWith("arrow") || name.Contains("terrain") || name.Contains("ground") || name.Contains("map_") || name.Contains("maincamera"))
            {
                continue;
            }

            Bounds b = r.bounds;
            Vector3 center = b.center;
            Vector3 extents = b.extents;

            Vector3 s = cam.WorldToScreenPoint(center);
            // A negative screen z means the bounds center is behind the camera.
            if (s.z < 0f)
            {
                continue;
            }

            // Only the min and max corners are projected, and the screen rectangle between them is
            // the hit area; among overlapping hits, the renderer whose center is nearest the
            // camera wins.
            Vector3 p1 = cam.WorldToScreenPoint(center - extents);
            Vector3 p2 = cam.WorldToScreenPoint(center + extents);

            float minX = Mathf.Min(p1.x, p2.x);
            float maxX = Mathf.Max(p1.x, p2.x);
            float minY = Mathf.Min(p1.y, p2.y);
            float maxY = Mathf.Max(p1.y, p2.y);

            if (mousePos.x < minX || mousePos.x > maxX || mousePos.y < minY || mousePos.y > maxY)
            {
                continue;
            }

            float dist = Vector3.Distance(cam.transform.position, center);
            if (dist < closestDist)
            {
                closestDist = dist;
                clickedTransform = r.transform;
            }
        }

        if (clickedTransform != null)
        {
            // The root, not the clicked renderer, is stored as the object to move; the clicked
            // transform is kept separately for bounds and gizmos.
            selected = GetRoot(clickedTransform);
            if (selected == null)
            {
                Logger.LogError("Selected: " + clickedTransform.name + " root null.");
            }
            else
            {
                if (selected.name.Contains("Map_"))
                {
                    Logger.LogError("Map selected, shouldnt be our root.");
                }

                Logger.LogWarning("Selected: " + clickedTransform.name + " Root: " + selected.name);
            }
            this.selectedRenderer = clickedTransform; // store clicked renderer for gizmos/bounds
            lastMousePos = mousePos;
        }
        else if (!clickedOnSameObject && selected != null)
        {
            Debug.Log("Deselected " + selected.name);
            selected = null;
            this.selectedRenderer = null;
        }
    }

    /// <summary>
    /// Arrow keys and PageUp/PageDown move the selection along world axes: Left/Right along ±Z,
    /// Up/Down along ±X, PageUp/PageDown along ±Y. The step is per frame and not scaled by
    /// deltaTime: 0.05 units, or 0.2 with LeftShift.
    /// </summary>
    private void HandleKeyboardMovement()
    {
        if (selected == null)
        {
            return;
        }

        float moveAmount = 0.05f;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            moveAmount *= 4f;
        }

        Vector3 move = Vector3.zero;
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            move += Vector3.forward * moveAmount;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            move -= Vector3.forward * moveAmount;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            move += Vector3.right * moveAmount;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            move -= Vector3.right * moveAmount;
        }

        if (Input.GetKey(KeyCode.PageUp))
        {
            move += Vector3.up * moveAmount;
        }

        if (Input.GetKey(KeyCode.PageDown))
        {
            move -= Vector3.up * moveAmount;
        }

        if (move != Vector3.zero)
        {
            selected.position += move;
        }
    }

    /// <summary>
    /// Projects all eight bounds corners to screen space and reports a hit when the mouse lies
    /// within tolerance pixels of any of the twelve box edges, or inside the projected bottom face
    /// formed by corners 0–3.
    /// </summary>
    private bool ClickInsideBoundingBox(Renderer r, Vector3 mousePos, float tolerance)
    {
        if (r == null || cam == null)
        {
            return false;
        }

        Bounds b = r.bounds;
        Vector3 center = b.center;
        Vector3 size = b.extents; // half the size

        Vector3[] corners = new Vector3[8];
        corners[0] = cam.WorldToScreenPoint(center + new Vector3(-size.x, -size.y, -size.z));
        corners[1] = cam.WorldToScreenPoint(center + new Vector3(size.x, -size.y, -size.z));
        corners[2] = cam.WorldToScreenPoint(center + new Vector3(size.x, -size.y, size.z));
        corners[3] = cam.WorldToScreenPoint(center + new Vector3(-size.x, -size.y, size.z));
        corners[4] = cam.WorldToScreenPoint(center + new Vector3(-size.x, size.y, -size.z));
        corners[5] = cam.WorldToScreenPoint(center + new Vector3(size.x, size.y, -size.z));
        corners[6] = cam.WorldToScreenPoint(center + new Vector3(size.x, size.y, size.z));
        corners[7] = cam.WorldToScreenPoint(center + new Vector3(-size.x, size.y, size.z));

        // Corners 0–3 are the bottom face and 4–7 the top face in the same order, so each pass
        // tests one bottom edge, the matching top edge and the vertical edge between them; e.g. i
        // = 3 tests 3–0, 7–4 and 3–7.
        for (int i = 0; i < 4; i++)
        {
            if (DistanceToLine(corners[i], corners[(i + 1) % 4], mousePos) < tolerance)
            {
                return true;
            }

            if (DistanceToLine(corners[i + 4], corners[((i + 1) % 4) + 4], mousePos) < tolerance)
            {
                return true;
            }

            if (DistanceToLine(corners[i], corners[i + 4], mousePos) < tolerance)
            {
                return true;
            }
        }

        Vector2[] poly = new Vector2[]
        {
            new Vector2(corners[0].x, corners[0].y),
            new Vector2(corners[1].x, corners[1].y),
            new Vector2(corners[2].x, corners[2].y),
            new Vector2(corners[3].x, corners[3].y)
        };
        if (PointInPolygon(poly, new Vector2(mousePos.x, mousePos.y)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses an even-odd ray cast: j trails i so each pass looks at edge j–i, and inside flips each
    /// time that edge crosses the horizontal line through point on its right. Edges with both ends
    /// on the same side of that line fail the first test, so the division never sees a zero height.
    /// </summary>
    private bool PointInPolygon(Vector2[] poly, Vector2 point)
    {
        bool inside = false;
        int j = poly.Length - 1;
        for (int i = 0; i < poly.Length; j = i++)
        {
            if ((poly[i].y > point.y) != (poly[j].y > point.y) && (point.x < (poly[j].x - poly[i].x) * (point.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x))
            {
                inside = !inside;
            }
        }

        return inside;
    }

    /// <summary>
    /// Returns the distance from p to the segment a–b, not to the infinite line: t is the
    /// projection of p onto ab, clamped to [0,1]. Example: a=(0,0,0), b=(10,0,0), p=(15,3,0) gives
    /// t=1.5, clamped to 1, closest point (10,0,0), distance √34 ≈ 5.83.
    /// </summary>
    private float DistanceToLine(Vector3 a, Vector3 b, Vector3 p)
    {
        Vector3 ap = p - a;
        Vector3 ab = b - a;
        float t = Mathf.Clamp(Vector3.Dot(ap, ab) / ab.sqrMagnitude, 0f, 1f);
        Vector3 closest = a + ab * t;
        return Vector3.Magnitude(p - closest);
    }

    /// <summary>
    /// On a left-button press it grabs the axis whose screen-space segment is nearest within 10
    /// pixels, or, failing that, starts a free drag if the click hits the box. While the button is
    /// held it applies mouse movement, and on release it ends the drag. The scroll wheel pushes the
    /// selection along the camera's forward direction by 5 units per scroll unit, whether or not a
    /// drag is active.
    /// </summary>
    private void HandleDragging()
    {
        if (selected == null || cam == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            Renderer selectedRenderer = this.selectedRenderer != null ? this.selectedRenderer.GetComponent(typeof(Renderer)) as Renderer : selected.GetComponent(typeof(Renderer)) as Renderer;
            Vector3 localOrigin = selectedRenderer != null ? selectedRenderer.bounds.center : selected.position;
            float axisLength = 0.6f;
            Vector3 mousePos = Input.mousePosition;

            Vector3 originScreen = cam.WorldToScreenPoint(localOrigin);
            Vector3 xEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.right * axisLength);
            Vector3 yEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.up * axisLength);
            Vector3 zEndScreen = cam.WorldToScreenPoint(localOrigin + Vector3.forward * axisLength);

            float distX = DistanceToLine(originScreen, xEndScreen, mousePos);
            float distY = DistanceToLine(originScreen, yEndScreen, mousePos);
            float distZ = DistanceToLine(originScreen, zEndScreen, mousePos);

            float threshold = 10f;

            activeAxis = Vector3.zero;
            float closest = threshold;

            // Axes are tested in X, Y, Z order and a later one wins only if strictly closer, so on
            // an exact tie the earlier axis is kept.
            if (distX < closest)
            {
                closest = distX;
                activeAxis = Vector3.right;
            }

            if (distY < closest)
            {
                closest = distY;
                activeAxis = Vector3.up;
            }

            if (distZ < closest)
            {
                closest = distZ;
                activeAxis = Vector3.forward;
            }

            if (activeAxis != Vector3.zero)
            {
                Debug.Log("Grabbed axis: " + activeAxis);
                dragging = true;
                lastMousePos = mousePos;
            }
            else if (ClickInsideBoundingBox(selectedRenderer, mousePos, 8f))
            {
                Debug.Log("Clicked bounding box of " + selected.name);
                dragging = true;
                lastMousePos = mousePos;
            }
        }

        if (Input.GetMouseButton(0) && dragging)
        {
            Vector3 currentMousePos = Input.mousePosition;
            // lastMousePos is updated every frame, so the delta is per frame, not measured from
            // the press point.
            Vector3 delta = currentMousePos - lastMousePos;
            lastMousePos = currentMousePos;

            float sensitivity = 0.002f;
            // The mouse delta is projected onto the on-screen direction of a one-unit step along
            // the axis. Example: a 50-pixel move to the right, along an axis that points right on
            // screen, gives dot 50 and moves the object 50 × 0.002 = 0.1 units.
            if (activeAxis != Vector3.zero)
            {
                Renderer selectedRenderer = this.selectedRenderer != null ? this.selectedRenderer.GetComponent(typeof(Renderer)) as Renderer : selected.GetComponent(typeof(Renderer)) as Renderer;
                Vector3 localOrigin = selectedRenderer != null ? selectedRenderer.bounds.center : selected.position;
                Vector3 offset = localOrigin + activeAxis;
                Vector3 screenOrigin = cam.WorldToScreenPoint(localOrigin);
                Vector3 screenOffset = cam.WorldToScreenPoint(offset);
                Vector3 axisScreenDir = (screenOffset - screenOrigin).normalized;
                float dot = Vector3.Dot(new Vector3(delta.x, delta.y, 0f), new Vector3(axisScreenDir.x, axisScreenDir.y, 0f));
                selected.position += activeAxis * dot * sensitivity;
            }
            else
            {
                // A free drag moves the object in the camera's right/up plane by the pixel delta
                // times sensitivity.
                Vector3 moveAmount = cam.transform.right * delta.x * sensitivity + cam.transform.up * delta.y * sensitivity;
                selected.position += moveAmount;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragging = false;
            activeAxis = Vector3.zero;
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0f)
        {
            selected.position += cam.transform.forward * scroll * 5f;
        }
    }

    /// <summary>
    /// Draws three parallel segments: a–b, plus two copies shifted by ±thickness along the
    /// direction perpendicular to both the line and the camera's forward axis, so the line looks
    /// wider on screen. It only emits vertex pairs and must be called between GL.Begin(GL.LINES)
    /// and GL.End.
    /// </summary>
    private void DrawThickLine(Vector3 a, Vector3 b, Color color, float thickness)
    {
        GL.Color(color);
        Vector3 perpendicular;
        Vector3 direction = b - a;
        direction = Vector3.Cross(direction.normalized, cam.transform.forward);
        perpendicular = direction.normalized * thickness;

        GL.Vertex(a);
        GL.Vertex(b);
        GL.Vertex(a + perpendicular);
        GL.Vertex(b + perpendicular);
        GL.Vertex(a - perpendicular);
        GL.Vertex(b - perpendicular);
    }

    // Bounding box frame drawing
    private void DrawBoundingBox(Transform t, Color color)
    {
        // Emits 24 vertices, one pair per box edge, for the caller's GL.LINES batch; size is half
        // the bounds size, which equals the extents. A transform without a Renderer draws nothing.
        Renderer r = t.GetComponent(typeof(Renderer)) as Renderer;
        if (r == null)
        {
            return;
        }

        Bounds b = r.bounds;
        Vector3 c = b.center;
        Vector3 size = b.size * 0.5f;

        Vector3[] corners = new Vector3[]
        {
            c + new Vector3(-size.x, -size.y, -size.z), // 0
            c + new Vector3(size.x, -size.y, -size.z),  // 1
            c + new Vector3(size.x, -size.y, size.z),   // 2
            c + new Vector3(-size.x, -size.y, size.z),  // 3
            c + new Vector3(-size.x, size.y, -size.z),  // 4
            c + new Vector3(size.x, size.y, -size.z),   // 5
            c + new Vector3(size.x, size.y, size.z),    // 6
            c + new Vector3(-size.x, size.y, size.z)    // 7
        };

        GL.Color(color);
        // bottom
        GL.Vertex(corners[0]);
        GL.Vertex(corners[1]);
        GL.Vertex(corners[1]);
        GL.Vertex(corners[2]);
        GL.Vertex(corners[2]);
        GL.Vertex(corners[3]);
        GL.Vertex(corners[3]);
        GL.Vertex(corners[0]);
        // top
        GL.Vertex(corners[4]);
        GL.Vertex(corners[5]);
        GL.Vertex(corners[5]);
        GL.Vertex(corners[6]);
        GL.Vertex(corners[6]);
        GL.Vertex(corners[7]);
        GL.Vertex(corners[7]);
        GL.Vertex(corners[4]);
        // sides
        GL.Vertex(corners[0]);
        GL.Vertex(corners[4]);
        GL.Vertex(corners[1]);
        GL.Vertex(corners[5]);
        GL.Vertex(corners[2]);
        GL.Vertex(corners[6]);
        GL.Vertex(corners[3]);
        GL.Vertex(corners[7]);
    }


    /// <summary>
    /// Runs after the scene renders and is skipped when there is no selection or material. The
    /// gizmo axes follow world X, Y and Z from the bounds center rather than the object's rotation,
    /// matching what the hit tests project.
    /// </summary>
    public override void OnRenderObject()
    {
        if (selected == null || glMat == null)
        {
            return;
        }

        Renderer selectedRenderer = this.selectedRenderer != null ? this.selectedRenderer.GetComponent(typeof(Renderer)) as Renderer : selected.GetComponent(typeof(Renderer)) as Renderer;
        if (selectedRenderer == null)
        {
            return;
        }

        Vector3 localOrigin = selectedRenderer.bounds.center;

        // SetPass activates the line material before any vertices are sent; everything between
        // Begin and End forms one GL.LINES batch, so every helper must add vertices in pairs.
        glMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);

        float axisLength = 0.6f;
        float thickness = 0.01f;

        DrawThickLine(localOrigin, localOrigin + Vector3.right * axisLength, Color.red, thickness);
        DrawThickLine(localOrigin, localOrigin + Vector3.up * axisLength, Color.green, thickness);
        DrawThickLine(localOrigin, localOrigin + Vector3.forward * axisLength, Color.blue, thickness);
        DrawBoundingBox(this.selectedRenderer, Color.yellow);

        GL.End();
        GL.PopMatrix();
    }
}
