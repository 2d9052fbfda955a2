// Stand-in for the Unity engine: AudioSource (holds its clip and volume; makes no sound).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { }
    }
}
