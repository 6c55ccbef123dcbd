// Stand-in for the Unity engine's Camera, written from the callers: projection settings, world-to-screen
// projection onto Screen pixels, Camera.main by tag, and the per-frame render callbacks (OnPreCull, then
// OnRenderImage on each image effect) that the player loop runs; nothing is drawn.
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool orthographic;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        float _aspect = -1;

        public float aspect { get => _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; set => _aspect = value; }
        public static Camera main => Object.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var t = transform;
            var d = p - t.position;
            var q = t.rotation;
            float x = Vector3.Dot(d, q * Vector3.right), y = Vector3.Dot(d, q * Vector3.up), z = Vector3.Dot(d, q * Vector3.forward);
            float h = orthographic ? orthographicSize : z * System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((x / (h * aspect) + 1) * 0.5f * Screen.width, (y / h + 1) * 0.5f * Screen.height, z);
        }

        internal static void RenderAll()
        {
            foreach (var cam in Object.Live<Camera>().OrderBy(c => c.depth).ToList())
            {
                if (!cam || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
                cam.gameObject.SendMessage("OnPreCull", null, SendMessageOptions.DontRequireReceiver);
                var effects = cam.GetComponents<MonoBehaviour>()
                    .Select(m => (m, f: m.enabled ? Find(m.GetType()) : null)).Where(e => e.f != null).ToList();
                var src = RenderTexture.GetTemporary(Screen.width, Screen.height);
                for (int i = 0; i < effects.Count; i++)
                {
                    var dest = i == effects.Count - 1 ? cam.targetTexture : RenderTexture.GetTemporary(Screen.width, Screen.height);
                    try { effects[i].f.Invoke(effects[i].m, new object[] { src, dest }); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
                    RenderTexture.ReleaseTemporary(src);
                    src = dest;
                }
                if (effects.Count == 0) RenderTexture.ReleaseTemporary(src);
            }
        }

        static MethodInfo Find(System.Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (f != null) return f;
            }
            return null;
        }

        internal static void ResetStatics()
        {
            Shader.globals.Clear();
            RenderTexture.ResetStatics();
        }
    }
}
