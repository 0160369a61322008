// Stand-in for FMOD Studio's System: the game only clears its handle.
namespace FMOD.Studio
{
    public struct System
    {
        public void clearHandle()
        {
            this = default;
        }
    }
}
