namespace MusicRacer.UI.Modules.SplineCarModules
{
    /// <summary>
    /// A steering control: the sideways offset it asks the car to slide to.
    /// </summary>
    public interface ISlideInput
    {
        float CurrSlideOffset { get; }
    }
}
