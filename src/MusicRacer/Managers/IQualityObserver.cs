/*
 * Contract with one callback, OnQualityChange, taking no arguments.
 */
namespace MusicRacer.Managers
{
    public interface IQualityObserver
    {
        void OnQualityChange();
    }
}
