namespace CoordinatesAnchor
{
    /// <summary>
    /// Marks an object placed in a CoordsSystem.
    /// </summary>
    public interface ICoordsObj
    {
    }
}
