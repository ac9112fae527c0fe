// Stand-in for the engine's built-in components and small asset types (plain replacement, no
// rendering, no particles, no physics): Canvas, CanvasGroup, Animator, ParticleSystem,
// SpriteRenderer, Material, Shader, Physics2D, AnimationCurve and RectOffset. They hold state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A root canvas covers the screen: its rect is Screen.width x Screen.height, centred on
    // (width / 2, height / 2), as the engine lays out a screen-space canvas.
    public sealed class Canvas : Behaviour
    {
        private void Awake()
        {
            var rt = transform as RectTransform;
            if (rt == null || (object)rt.m_parent != null)
                return;
            rt.m_AnchorMin = Vector2.zero;
            rt.m_AnchorMax = Vector2.zero;
            rt.m_Pivot = new Vector2(0.5f, 0.5f);
            rt.m_SizeDelta = new Vector2(Screen.width, Screen.height);
            rt.m_AnchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    // Plays nothing.
    public sealed class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }
    }

    // Simulates nothing: Play/Stop set isPlaying, Emit counts, no particle is ever alive.
    public sealed class ParticleSystem : Component
    {
        private bool m_isPlaying;
        private int m_emitted;

        public struct MainModule
        {
            public int maxParticles
            {
                // Always 1000, which is Unity's default, and read-only here; in Unity the value
                // can be set.
                get { return 1000; }
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }

        public bool isPlaying
        {
            get { return m_isPlaying; }
        }

        public MainModule main
        {
            get { return new MainModule(); }
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                ps.m_isPlaying = true;
        }

        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.m_isPlaying = false;
        }

        public void Clear(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.m_emitted = 0;
        }

        public void Emit(int count)
        {
            m_emitted += count;
        }

        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        // Every name gives a placeholder shader of that name.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find gives null for a name it can't find; here a lookup never fails.
            Shader shader;
            if (!s_shaders.TryGetValue(name ?? string.Empty, out shader) || !IsAlive(shader))
            {
                shader = new Shader { name = name };
                s_shaders[name ?? string.Empty] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; private set; }
    }

    public static class Physics2D
    {
        // There are no colliders: nothing is ever hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }
    }

    // Piecewise linear between its keys (time, value), clamped outside them.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Vector2[] m_Keys = new Vector2[0];

        internal static AnimationCurve FromPairs(List<float[]> pairs)
        {
            var keys = new List<Vector2>();
            foreach (var p in pairs)
                keys.Add(new Vector2(p.Length > 0 ? p[0] : 0f, p.Length > 1 ? p[1] : 0f));
            keys.Sort((a, b) => a.x.CompareTo(b.x));
            return new AnimationCurve { m_Keys = keys.ToArray() };
        }

        /// <summary>
        /// Unity interpolates between keys using their tangents. This stub always draws straight
        /// lines, so curved keys give other values here.
        /// </summary>
        public float Evaluate(float time)
        {
            var keys = m_Keys;
            if (keys == null || keys.Length == 0)
                return 0f;
            if (time <= keys[0].x)
                return keys[0].y;
            for (var i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].x)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    var span = b.x - a.x;
                    return span <= 0f ? b.y : a.y + (b.y - a.y) * (time - a.x) / span;
                }
            }
            return keys[keys.Length - 1].y;
        }
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public int top
        {
            get { return m_Top; }
            set { m_Top = value; }
        }

        public int bottom
        {
            get { return m_Bottom; }
            set { m_Bottom = value; }
        }

        public int vertical
        {
            get { return m_Top + m_Bottom; }
        }
    }
}
