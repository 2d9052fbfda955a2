// Stand-in for the Unity engine: Behaviour (a component that can be enabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }
}
