// Stand-in for Unity: physics (LayerMask, Collider, BoxCollider, SphereCollider, Rigidbody, RaycastHit, Physics
// queries) and the per-frame step: bodies, NavMeshAgents, trigger enter/exit messages and OnMouse messages.
// Plain code written from Unity's documented behaviour; boxes are axis-aligned, nothing collides.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simple physics pass each frame. Step moves rigidbodies by their velocity unless an
    /// enabled NavMeshAgent on the same object moves them. It then finds trigger pairs by the
    /// overlap of their world shapes and sends enter and exit messages. Last, it raycasts from the
    /// main camera to send OnMouse messages. Queries test every enabled, live collider on the
    /// mask's layers one by one.
    /// </summary>
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    // A collider's world shape: an axis-aligned box (half extents) or a sphere (radius), with its bounds.
    internal struct Shape
    {
        internal bool sphere;
        internal Vector3 center, half, min, max;
        internal float radius;

        internal static Shape Box(Vector3 c, Vector3 h) => new Shape { center = c, half = h, min = c - h, max = c + h };
        internal static Shape Ball(Vector3 c, float r) => new Shape { sphere = true, center = c, radius = r, half = new Vector3(r, r, r), min = c - new Vector3(r, r, r), max = c + new Vector3(r, r, r) };

        internal Vector3 Closest(Vector3 p)
        {
            if (!sphere) return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            Vector3 d = p - center;
            float m = d.magnitude;
            return m <= radius ? p : center + d * (radius / m);
        }

        // Touching is not overlapping.
        internal bool Overlaps(Shape o)
        {
            if (!(min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z)) return false;
            if (!sphere && !o.sphere) return true;
            if (sphere && o.sphere) return (center - o.center).sqrMagnitude < (radius + o.radius) * (radius + o.radius);
            return sphere ? o.OverlapsSphere(center, radius) : OverlapsSphere(o.center, o.radius);
        }

        internal bool OverlapsSphere(Vector3 c, float r) => (Closest(c) - c).sqrMagnitude < r * r;

        // Where the ray enters the shape; a ray starting inside does not hit it, as in Unity.
        internal bool Raycast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            if (sphere)
            {
                Vector3 oc = o - center;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - radius * radius;
                if (c < 0) return false;
                float disc = b * b - c;
                if (disc < 0) return false;
                t = -b - Mathf.Sqrt(disc);
                if (t < 0) return false;
                normal = radius > 0 ? (o + d * t - center) / radius : -d;
                return true;
            }
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return false;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (di == 0)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            if (near < 0 || float.IsInfinity(near)) return false;
            t = near;
            float s = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0 ? -1f : 1f;
            normal = axis == 0 ? new Vector3(s, 0, 0) : axis == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
            return true;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => go == null ? null : go.GetComponentInParent<Rigidbody>();
        public Vector3 ClosestPoint(Vector3 position) => World().Closest(position);

        static int count;
        internal readonly int id = ++count;
        internal abstract Shape World();
        internal bool Live => !destroyed && m_Enabled && go != null && go.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Shape World()
        {
            Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
            return Shape.Box(transform.TransformPoint(m_Center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return Shape.Ball(transform.TransformPoint(m_Center), Mathf.Abs(m_Radius) * scale);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
        // Unity: the transform of the rigidbody hit, or of the collider if it has none.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_MaxAngularVelocity = 7f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public float maxAngularVelocity { get => m_MaxAngularVelocity; set => m_MaxAngularVelocity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }

        // The change of velocity a force gives; inertia is taken as the mass for torques too.
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = m_Mass > 0 ? m_Mass : 1e-7f;
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.deltaTime;
                case ForceMode.Acceleration: return f * Time.deltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic) velocity += Change(force, mode);
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!m_IsKinematic) angularVelocity += Change(torque, mode);
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);

        internal void Integrate(float dt)
        {
            if (m_IsKinematic || dt <= 0) return;
            Vector3 v = velocity;
            // Gravity is a fixed (0, -9.81, 0) here; Unity uses Physics.gravity, which has that
            // value only by default.
            if (m_UseGravity) v += new Vector3(0f, -9.81f, 0f) * dt;
            v *= Mathf.Clamp01(1f - m_Drag * dt);
            velocity = v;
            Vector3 w = angularVelocity * Mathf.Clamp01(1f - m_AngularDrag * dt);
            float speed = w.magnitude;
            if (speed > m_MaxAngularVelocity) { w *= m_MaxAngularVelocity / speed; speed = m_MaxAngularVelocity; }
            angularVelocity = w;
            var t = transform;
            t.position += v * dt;
            if (speed > 0) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
        }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var hit in Hits(ray, maxDistance, layerMask))
                if (!found || hit.m_Distance < hitInfo.m_Distance) { hitInfo = hit; found = true; }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var list = Hits(ray, maxDistance, layerMask);
            // Hits come sorted nearest first here; Unity's RaycastAll returns them in no set
            // order.
            list.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return list.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.World().OverlapsSphere(position, radius)) return true;
            return false;
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var list = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            if (d.sqrMagnitude == 0) return list;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.World().Raycast(o, d, out float t, out Vector3 n) && t <= maxDistance)
                    list.Add(new RaycastHit { m_Collider = c, m_Distance = t, m_Point = o + d * t, m_Normal = n });
            }
            return list;
        }

        // Enabled colliders on active, live objects.
        static List<Collider> Colliders() => Host.Live<Collider>().Where(c => c.enabled).ToList();

        // ---- the step ----

        struct Entry { internal Collider c; internal Rigidbody rb; internal Shape s; }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());
        static GameObject hovered;

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider, Collider) p) => p.Item1.id * 7919 + p.Item2.id;
        }

        internal static void Step()
        {
            // Bodies move by the frame's deltaTime each time Step runs; Unity runs physics in
            // fixed steps of Time.fixedDeltaTime, which can be several or none in a frame.
            float dt = Time.deltaTime;
            var bodies = Host.Live<Rigidbody>().ToList();
            var agents = Host.Live<NavMeshAgent>().Where(a => a.enabled).ToList();
            // An agent drives its object's position, so the body under it is not moved by physics.
            foreach (var rb in bodies)
            {
                var agent = rb.GetComponent<NavMeshAgent>();
                if (agent == null || !agent.enabled) rb.Integrate(dt);
            }
            foreach (var a in agents) a.Move(dt);
            Triggers();
            Mouse();
        }

        static void Triggers()
        {
            var entries = new List<Entry>();
            foreach (var c in Colliders()) entries.Add(new Entry { c = c, rb = c.attachedRigidbody, s = c.World() });

            var now = new List<(Collider, Collider)>();
            var nowSet = new HashSet<(Collider, Collider)>(new PairComparer());
            for (int i = 0; i < entries.Count; i++)
            {
                var a = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    var b = entries[j];
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if ((object)a.rb == null && (object)b.rb == null) continue;
                    if (ReferenceEquals(a.c.gameObject, b.c.gameObject) || ((object)a.rb != null && ReferenceEquals(a.rb, b.rb))) continue;
                    if (!a.s.Overlaps(b.s)) continue;
                    var key = Key(a.c, b.c);
                    now.Add(key);
                    nowSet.Add(key);
                }
            }

            var exits = new List<(Collider, Collider)>();
            foreach (var key in touching)
                if (!nowSet.Contains(key) && key.Item1.Live && key.Item2.Live) exits.Add(key);
            var enters = now.FindAll(k => !touching.Contains(k));
            touching.Clear();
            touching.UnionWith(now);

            // Only enter and exit messages are sent here; Unity also sends OnTriggerStay to both
            // sides while a pair keeps touching.
            foreach (var (a, b) in exits) { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
            foreach (var (a, b) in enters) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        // Unity sends a trigger message to the collider's object and to its rigidbody's object.
        static void Tell(Collider self, string message, Collider other)
        {
            var go = self.gameObject;
            if (!go.destroyed) go.Send(message, other);
            var rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && !rb.gameObject.destroyed) rb.gameObject.Send(message, other);
        }

        static void Mouse()
        {
            var cam = Camera.main;
            GameObject over = null;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)) over = hit.collider.gameObject;
            if (!ReferenceEquals(over, hovered))
            {
                if (hovered != null) SendStarted(hovered, "OnMouseExit");
                hovered = over;
                if (over != null) SendStarted(over, "OnMouseEnter");
            }
            if (over == null) return;
            SendStarted(over, "OnMouseOver");
            // Only OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseDown are sent here; Unity
            // also sends OnMouseDrag, OnMouseUp and OnMouseUpAsButton.
            if (Input.GetMouseButtonDown(0)) SendStarted(over, "OnMouseDown");
        }

        // Mouse messages go only to scripts that have started (a disabled script that never started gets none).
        static void SendStarted(GameObject go, string message)
        {
            foreach (var comp in go.components.ToArray())
                if (comp is Behaviour b && b.started && !b.destroyed) b.Send(message);
        }
    }
}
