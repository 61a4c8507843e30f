// Stand-in for the Unity engine: the camera's view, animators and materials; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    // Orthographic, over the whole screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The active camera tagged MainCamera.
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Ignores the camera's rotation and viewport rect, unlike Unity, which maps through
            // the camera's full transform and rect.
            return new Vector3(c.x + (p.x - 0.5f) * 2f * HalfWidth, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * HalfWidth) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;
    }

    // Keeps the bools that the scripts set; no animation plays.
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        internal override void Cloned() => bools = new Dictionary<string, bool>(bools);
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain shared field here; in Unity, reading Renderer.material clones the shared
        /// material for that renderer on first access.
        /// </summary>
        public Material material = new Material();
    }

    // Texture offset and scale by property name.
    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out Vector2 v) ? v : new Vector2(1f, 1f);
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
    }
}
