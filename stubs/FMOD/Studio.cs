// Stand-in for FMOD Studio's System: the game only releases it.
namespace FMOD.Studio
{
    public struct System
    {
        public RESULT release()
        {
            return RESULT.OK;
        }
    }
}
