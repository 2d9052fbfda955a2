// Stand-in for the Unity engine: the legacy Animation component (records the clip it is told to play).
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
    }
}
