// Stand-in for Unity: Renderer and MeshRenderer (with per-renderer material instances), Material, Shader,
// ParticleSystem (timing and a play count, nothing drawn), Gizmos (draw nothing) and the post-processing
// package's GraphicsUtils. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> registered = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>A shader the host registered with Host.AddShader, else null.</summary>
        public static Shader Find(string name) => name != null && registered.TryGetValue(name, out var s) ? s : null;

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        internal static Shader Register(string name)
        {
            if (!registered.TryGetValue(name, out var s)) registered[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        [SerializeField] Shader m_Shader;
        // Lists of value pairs, so Instantiate's field copy copies the values too.
        [SerializeField] List<KeyValuePair<int, float>> m_Floats = new List<KeyValuePair<int, float>>();
        [SerializeField] List<KeyValuePair<int, Color>> m_Colors = new List<KeyValuePair<int, Color>>();

        Material() { }
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Floats.AddRange(source.m_Floats);
            m_Colors.AddRange(source.m_Colors);
        }

        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public Color color { get => Get(m_Colors, ColorId, Color.white); set => Set(m_Colors, ColorId, value); }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => Set(m_Floats, nameID, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => Get(m_Floats, nameID, 0f);

        static T Get<T>(List<KeyValuePair<int, T>> list, int id, T fallback)
        {
            foreach (var p in list) if (p.Key == id) return p.Value;
            return fallback;
        }
        static void Set<T>(List<KeyValuePair<int, T>> list, int id, T value)
        {
            int i = list.FindIndex(p => p.Key == id);
            if (i >= 0) list[i] = new KeyValuePair<int, T>(id, value); else list.Add(new KeyValuePair<int, T>(id, value));
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        Material instance; // the copy this renderer made for itself; a clone makes its own

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }

        /// <summary>This renderer's own material: on first use a shared material is replaced by a copy.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, instance))
                    m_Material = instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return m_Material;
            }
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        bool playing;
        double endTime;
        internal int plays;

        /// <summary>Seconds of scaled time one play lasts (Unity keeps this in the main module).</summary>
        public float duration { get => m_Duration; set => m_Duration = value; }
        public bool isPlaying => playing && Time.now < endTime;

        public void Play()
        {
            plays++;
            if (isPlaying) return; // as in Unity, Play on a playing system does not restart it
            playing = true;
            endTime = Time.now + m_Duration;
        }
        public void Stop() => playing = false;
    }

    /// <summary>Editor drawing: does nothing in a player, so nothing here either.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Ray r) { }
    }

    public static partial class Host
    {
        /// <summary>Registers a shader so Shader.Find finds it by name.</summary>
        public static Shader AddShader(string name) => Shader.Register(name);

        /// <summary>How many times Play was called on the particle system.</summary>
        public static int Plays(ParticleSystem particles) => particles.plays;
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
