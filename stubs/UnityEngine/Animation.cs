// Stand-in for the Unity engine: the legacy Animation component (no clip is played; Play succeeds as for a prefab's clip).
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool Play(string animation) => true;
    }
}
