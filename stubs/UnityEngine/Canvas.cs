// Stand-in for the Unity engine: Canvas (the root of a UI).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>The camera a screen-space-camera canvas is drawn by; null for an overlay canvas.</summary>
        public Camera worldCamera { get; set; }
    }
}
