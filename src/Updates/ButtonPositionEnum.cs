/*
 * Button placement: top or bottom.
 */
namespace Updates
{
    public enum ButtonPositionEnum
    {
        Top,
        Bottom
    }
}
