// Stand-in for Unity: Instantiate's copy. Clones a whole hierarchy, copies the serialized fields (public or
// [SerializeField]) and points references into the cloned hierarchy at the clones. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<System.Type, FieldInfo[]> fieldCache = new Dictionary<System.Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            // A null original reaches GetType and throws NullReferenceException, whereas Unity's
            // Instantiate throws ArgumentException.
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)System.Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var go = CloneTree(srcGo, map);
            go.name = srcGo.name + "(Clone)";
            var t = go.tr;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldSpace) { t.position = srcGo.tr.position; t.rotation = srcGo.tr.rotation; }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
                CopyFields(pair.Key, pair.Value, map);
            if (go.activeInHierarchy) Host.Activate(go);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            map[src] = go;
            map[src.tr] = go.tr;
            go.tr.m_LocalPosition = src.tr.m_LocalPosition;
            go.tr.m_LocalRotation = src.tr.m_LocalRotation;
            go.tr.m_LocalScale = src.tr.m_LocalScale;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)System.Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (var child in src.tr.children.ToArray())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.tr.SetParent(go.tr, false);
            }
            return go;
        }

        static FieldInfo[] Fields(System.Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsInitOnly && !x.IsDefined(typeof(System.NonSerializedAttribute)) && (x.IsPublic || x.IsDefined(typeof(SerializeField)))));
            return fieldCache[type] = list.ToArray();
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var v = Copy(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            // A null field of a [Serializable] class type stays null in this clone, unlike Unity,
            // whose serializer cannot store null there and gives the clone a default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is System.Array a)
            {
                var b = System.Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    var e = Copy(a.GetValue(i), map);
                    if (e != Skip) b.SetValue(e, i);
                }
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)System.Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    var c = Copy(e, map);
                    if (c != Skip) l.Add(c);
                }
                return l;
            }
            if (t.IsDefined(typeof(System.SerializableAttribute), false) && !typeof(System.Delegate).IsAssignableFrom(t))
            {
                var c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, c, map);
                return c;
            }
            return Skip;
        }
    }
}
