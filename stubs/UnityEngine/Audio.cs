// Stand-in for UnityEngine's AudioSource and AudioClip: values kept, nothing played (the game's music goes through FMOD).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool mute;
    }

    public class AudioClip : Object { }
}
