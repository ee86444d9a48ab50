// Stand-in for UnityEngine.Camera: keeps its state and draws nothing; the point conversions are
// real projections from its transform, its viewport rect and the screen (or target texture) size.
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Screen points pass through the pixel rectangle to viewport coordinates, then to camera space
    /// built from the transform's position and rotation, with z carried as depth the whole way.
    /// Render only sets current for the call and raises the pre-cull, pre-render and post-render
    /// callbacks in that order.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public partial class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        public static Camera current { get; internal set; }
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray();

        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic, allowHDR = true, allowMSAA = true, useOcclusionCulling = true, forceIntoRenderTexture;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        float? m_aspect;

        public RenderTexture activeTexture => targetTexture;
        public float aspect { get => m_aspect ?? (pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f); set => m_aspect = value; }
        int pixelWidth => Mathf.RoundToInt(rect.width * (targetTexture != null ? targetTexture.width : Screen.width));
        int pixelHeight => Mathf.RoundToInt(rect.height * (targetTexture != null ? targetTexture.height : Screen.height));
        Rect pixelRect
        {
            get { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
        }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float w = orthographicSize * aspect;
                return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
        }
        // Nothing moves between rendered frames here, so the previous frame's matrix is the current one.
        public Matrix4x4 previousViewProjectionMatrix => projectionMatrix * worldToCameraMatrix;

        // Camera-space point (x right, y up, z forward) to viewport coordinates, z kept as depth.
        Vector3 LocalToViewport(Vector3 l)
        {
            if (orthographic)
                return new Vector3(0.5f + l.x / (2f * orthographicSize * aspect), 0.5f + l.y / (2f * orthographicSize), l.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + l.x / (2f * l.z * h * aspect), 0.5f + l.y / (2f * l.z * h), l.z);
        }

        Vector3 ViewportToLocal(Vector3 v)
        {
            float hh = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x - 0.5f) * 2f * hh * aspect, (v.y - 0.5f) * 2f * hh, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p) => LocalToViewport(Quaternion.Inverse(transform.rotation) * (p - transform.position));
        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation * ViewportToLocal(v);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : (origin - transform.position).normalized);
        }

        // Command buffers record nothing, so attaching one does nothing.
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { }
        public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer) { }

        // Rendering draws nothing, but the callbacks a render raises are raised: the static events,
        // and OnPreCull/OnPreRender/OnPostRender on the camera's own behaviours.
        public void Render()
        {
            var previous = current;
            current = this;
            var own = GetComponents<MonoBehaviour>();
            onPreCull?.Invoke(this);
            foreach (var b in own) if (b.isActiveAndEnabled) Messages.Call(b, "OnPreCull");
            onPreRender?.Invoke(this);
            foreach (var b in own) if (b.isActiveAndEnabled) Messages.Call(b, "OnPreRender");
            onPostRender?.Invoke(this);
            foreach (var b in own) if (b.isActiveAndEnabled) Messages.Call(b, "OnPostRender");
            current = previous;
        }

        // Renders every enabled camera in depth order, as a frame does after LateUpdate.
        internal static void RenderAll()
        {
            foreach (var c in allCameras) c.Render();
        }
        public void RenderWithShader(Shader shader, string replacementTag) => Render();
    }
}
