// Stand-in for Unity: physics (placeholder while being written).
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static void Step() { }
    }
}
