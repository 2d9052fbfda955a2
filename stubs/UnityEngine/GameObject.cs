// Stand-in for the Unity engine: GameObject (components, active state, hierarchy through its Transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool isPrefab;
        Transform m_transform;

        public GameObject(string name) : this(name, new Transform()) { EngineHost.objects.Add(this); }

        // Used by Instantiate: the object is registered by the caller.
        internal GameObject(string name, Transform transform)
        {
            m_name = name;
            m_transform = transform;
            transform.m_gameObject = this;
            components.Add(transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool isStatic { get; set; }
        /// <summary>Layer index (2 = Ignore Raycast).</summary>
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);

        /// <summary>
        /// Sends no OnEnable or OnDisable, unlike Unity. Becoming active only runs the Awakes still
        /// pending, and becoming inactive only drops coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(m_transform is RectTransform)) return BecomeRect();
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (!isPrefab) EngineHost.behaviours.Add(mb);
                // Only Awake is sent here. Unity also sends OnEnable right after it to an enabled
                // behaviour on an active object.
                if (!isPrefab && activeInHierarchy && EngineHost.deferAwake == 0) EngineHost.Awake(mb);
            }
            return c;
        }

        // Unity swaps the Transform for a RectTransform, keeping pose, parent and children.
        RectTransform BecomeRect()
        {
            Transform old = m_transform;
            var rt = new RectTransform { m_gameObject = this, m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale, m_parent = old.m_parent };
            rt.children.AddRange(old.children);
            foreach (var c in rt.children) c.m_parent = rt;
            if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
            m_transform = rt;
            return rt;
        }

        static bool NameMatches(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name) return true;
            return false;
        }

        internal Component Find(Func<Component, bool> match)
        {
            foreach (var c in components) if (!c.destroyed && match(c)) return c;
            return null;
        }

        internal void Collect<T>(List<T> into, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (!c.destroyed && c is T t) into.Add(t);
            if (children) foreach (var ch in m_transform.children) ch.m_gameObject.Collect(into, true, includeInactive);
        }

        public T GetComponent<T>() => (T)(object)Find(c => c is T);
        public Component GetComponent(Type type) => Find(type.IsInstanceOfType);
        public Component GetComponent(string type) => Find(c => NameMatches(c.GetType(), type));

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            Collect(l, false, true);
            return l.ToArray();
        }

        /// <summary>Skips inactive children, as Unity's overload without includeInactive does.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var l = new List<T>();
            Collect(l, true, false);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public Component GetComponentInChildren(Type type)
        {
            var l = new List<Component>();
            Collect(l, true, false);
            return l.Find(type.IsInstanceOfType);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy)
                {
                    var c = t.m_gameObject.Find(x => x is T);
                    if (c != null) return (T)(object)c;
                }
            return default;
        }
    }
}
