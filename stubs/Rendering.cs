// Stand-in for the engine's rendering, animation and immediate-mode GUI: drawing is only data here.
// Camera projects with a fixed field of view onto Screen.width by Screen.height; GUI records what
// it draws and a button is pressed by a click the host placed in its rect.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Screen reports a fixed 1280 by 720 whatever the window size, unlike the engine. The camera,
    /// material, animator and GUI classes keep state that can be read back instead of drawing.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>x and y from 0 to 1 across the view, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (2 * halfWidth), 0.5f + local.y / (2 * halfHeight), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public class Shader : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        T Get<T>(string name) { object value; return properties.TryGetValue(name, out value) ? (T)value : default(T); }

        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Vector4 GetVector(string name) { return Get<Vector4>(name); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
    }

    public static class Graphics
    {
        /// <summary>Nothing is drawn; the stand-in only passes the image on.</summary>
        public static void Blit(Texture source, RenderTexture destination, Material material) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] Material instance;

        /// <summary>One material instance per renderer.</summary>
        public Material material
        {
            // The new instance has a null shader and no properties, unlike the engine, which
            // copies the renderer's shared material.
            get { return instance ?? (instance = new Material(null) { name = name + " (Instance)" }); }
            set { instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
        public int maxParticles = 1000;
        public float emissionRate = 10f;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName) { this.stateName = stateName; }

        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>Keeps triggers and bools; the host may set the name of the current state.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public string currentStateName = "";

        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { bool value; return parameters.TryGetValue(name, out value) && value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(currentStateName); }
    }

    public class Animation : Behaviour
    {
        public string lastPlayed { get; private set; }

        public bool Play() { lastPlayed = name; return true; }
        public bool Play(string animation) { lastPlayed = animation; return true; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        /// <summary>What OnGUI drew during the last frame.</summary>
        public static readonly List<string> drawn = new List<string>();
        internal static Vector2? click;

        internal static void Clear() { drawn.Clear(); }

        public static void Label(Rect position, string text) { drawn.Add("Label: " + text); }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("Button: " + text);
            bool pressed = click.HasValue && position.Contains(click.Value);
            if (pressed) click = null;
            return pressed;
        }

        /// <summary>
        /// Toggle hands back the value unchanged and ignores clicks, unlike the engine, where a
        /// click in the rect flips it.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text) { drawn.Add("Toggle: " + text); return value; }

        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue)
        {
            drawn.Add("VerticalScrollbar: " + value);
            return value;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.drawn.Add("Label: " + text); }
    }
}
