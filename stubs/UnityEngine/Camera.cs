// Stand-in for Unity: Camera (a plain top-down view: screen x,y map to world x,z) and UnityEngine.AI.NavMeshAgent
// (moves straight toward its destination, no NavMesh). Plain code, not Unity's.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        static Camera cached;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                if (IsMain(cached)) return cached;
                return cached = Host.Live<Camera>().FirstOrDefault(IsMain);
            }
        }
        static bool IsMain(Camera c) => c != null && c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy;

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, transform.position.y, pos.y), Vector3.down);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.z, transform.position.y - position.y);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        Vector3 m_Destination;
        bool hasDestination;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public bool isStopped { get; set; }
        public Vector3 destination
        {
            get => hasDestination ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            hasDestination = true;
            return true;
        }

        // Called by the physics step for an enabled agent on an active object.
        internal void Move(float dt)
        {
            if (!hasDestination || isStopped) return;
            transform.position = Vector3.MoveTowards(transform.position, m_Destination, m_Speed * dt);
        }
    }
}
