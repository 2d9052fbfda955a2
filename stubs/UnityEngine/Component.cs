// Stand-in for the Unity engine: Component (the part of a GameObject; lookups go through its GameObject).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(string type) => m_gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public Component GetComponentInChildren(Type t) => m_gameObject.GetComponentInChildren(t);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }
}
