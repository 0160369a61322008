/*
 * Gives each corner of a procedural image its own radius from the four components of radius,
 * ignoring the image rect.
 */
using UnityEngine.UI.ProceduralImage;

[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
    [UnityEngine.SerializeField]
    private UnityEngine.Vector4 radius;

    public UnityEngine.Vector4 Radius
    {
        get { return radius; }
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public override UnityEngine.Vector4 CalculateRadius(UnityEngine.Rect imageRect)
    {
        return radius;
    }

    /// <summary>
    /// Only inspector edits raise negative corners to zero; the Radius setter stores values as
    /// given and marks the vertices dirty so the mesh rebuilds.
    /// </summary>
    protected void OnValidate()
    {
        radius.x = UnityEngine.Mathf.Max(0, radius.x);
        radius.y = UnityEngine.Mathf.Max(0, radius.y);
        radius.z = UnityEngine.Mathf.Max(0, radius.z);
        radius.w = UnityEngine.Mathf.Max(0, radius.w);
    }
}
