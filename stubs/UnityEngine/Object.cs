// Stand-in for the Unity engine: UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity's serialization rules use the [Serializable] and [NonSerialized] flags

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's Object. A destroyed object equals null and reads as false, and Destroy queues
    /// it to go at the end of the frame. Instantiate deep-copies a whole GameObject tree through
    /// Cloner, points references inside the tree at the copies, then registers the new objects and
    /// behaviours with the host and wakes them.
    /// </summary>
    public class Object
    {
        internal string m_name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
            set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.m_name = value; else m_name = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other == null ? IsNull(this) : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of the current frame (a GameObject with its children and components).</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) EngineHost.destroyQueue.Add(obj); }

        public static Object Instantiate(Object original) => Cloner.Clone(original, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, true, position, rotation);
    }

    /// <summary>Instantiate's copy: the whole hierarchy, component fields as Unity serializes them, inner references remapped.</summary>
    static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly HashSet<Type> bookkeeping = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.m_gameObject;
            if (root == null)
            {
                // An asset such as a Mesh or Material is copied field by field here, so its
                // reference fields (a Mesh's vertex and triangle arrays) are shared with the
                // original, whereas Unity makes an independent copy.
                var copy = (Object)CloneShallow(original);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject clone = CopyTree(root, map, made);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            Transform t = clone.transform, s = root.transform;
            t.m_localPosition = place ? position : s.position;
            t.m_localRotation = place ? rotation : s.rotation;
            t.m_localScale = s.lossyScale;
            clone.m_name = root.m_name + "(Clone)";
            EngineHost.objects.AddRange(made);
            foreach (var go in made)
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
            foreach (var go in made) EngineHost.Wake(go, false);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(src.m_name, (Transform)Activator.CreateInstance(src.transform.GetType(), true));
            go.m_activeSelf = src.m_activeSelf;
            go.isStatic = src.isStatic;
            go.layer = src.layer;
            map[src] = go;
            made.Add(go);
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.m_gameObject, map, made);
                cc.transform.m_parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
            }
            for (Type k = src.GetType(); k != null && !bookkeeping.Contains(k); k = k.BaseType)
                CopyDeclared(k, src, dst, map, 0);
        }

        // Stand-in (UnityEngine) classes keep their whole state; project classes copy what Unity serializes.
        static void CopyDeclared(Type k, object src, object dst, Dictionary<object, object> map, int depth)
        {
            bool full = k.Assembly == typeof(Object).Assembly;
            foreach (var f in k.GetFields(Declared))
            {
                if (!full && !Serialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), full, map, depth));
            }
        }

        /// <summary>
        /// Only public fields are copied, so a private field marked [SerializeField] is left at its
        /// default here, although Unity would serialize and copy it.
        /// </summary>
        static bool Serialized(FieldInfo f) =>
            f.IsPublic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && SerializableType(f.FieldType, true);

        static bool SerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object CopyValue(object v, bool full, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done) && full) return done;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var one in d.GetInvocationList())
                    result = Delegate.Combine(result, one.Target != null && map.TryGetValue(one.Target, out var nt)
                        ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
                return result;
            }
            if (depth > 10) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), full, map, depth + 1), i);
                return na;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, full, map, depth + 1));
                return nl;
            }
            if (full && t.Assembly != typeof(Object).Assembly)
            {
                try { return v is IEnumerable ? Activator.CreateInstance(t, v) : v; } catch (Exception) { return v; }
            }
            object n = Activator.CreateInstance(t, true);
            if (full) map[v] = n;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType) CopyDeclared(k, v, n, map, depth + 1);
            return n;
        }

        static object CloneShallow(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
    }
}
