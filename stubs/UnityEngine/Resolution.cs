// Stand-in for UnityEngine's Resolution: a screen size.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString() => $"{width} x {height}";
    }
}
