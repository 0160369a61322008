/*
 * Contract for objects that hold a settable SpectrumFlow reference.
 */
namespace SoundUtils
{
    public interface ISpectrumObserver
    {
        SpectrumFlow SpectrumFlowMonoBeh { get; set; }
    }
}
