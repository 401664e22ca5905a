// Stand-in for the Unity engine (the host): Camera, keeping its settings and projecting points (nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public float[] layerCullDistances = new float[32];
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        /// <summary>
        /// projectionMatrix is a plain field that keeps whatever is set (identity by default), and
        /// none of the projections below read it; in Unity it is computed from fieldOfView, aspect
        /// and the clip planes unless a script sets it.
        /// </summary>
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        private float m_Aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }
        public static Camera current { get { return null; } }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1f; }
        public Rect pixelRect
        {
            get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public float pixelWidth { get { return rect.width * TargetWidth; } }
        public float pixelHeight { get { return rect.height * TargetHeight; } }
        private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// Render draws nothing in this stub; in Unity it renders the camera's view into its
        /// target.
        /// </summary>
        public void Render() { }

        // Viewport <-> camera space: x, y in 0..1, z the distance along the view.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            if (h == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * p;
        }
        public Vector3 ViewportToScreenPoint(Vector3 position) { Rect r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { Rect r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            // A perspective ray starts at the camera's own position in this stub, while Unity
            // starts screen and viewport rays on the near clip plane.
            Vector3 from = orthographic ? ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)) : transform.position;
            Vector3 to = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(from, orthographic ? transform.forward : to - from);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
