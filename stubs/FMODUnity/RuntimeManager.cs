// Stand-in for FMOD for Unity's RuntimeManager: the one instance holding the core and Studio systems.
namespace FMODUnity
{
    public class RuntimeManager
    {
        public static RuntimeManager Instance { get; } = new RuntimeManager();

        public FMOD.System coreSystem;
        public FMOD.Studio.System studioSystem;
    }
}
