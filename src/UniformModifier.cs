/*
 * Rounds all four corners with one stored radius regardless of image size; setting Radius marks
 * the vertices dirty so the mesh rebuilds.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
    [SerializeField]
    private float radius;

    public float Radius
    {
        get { return radius; }
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        float r = radius;
        return new Vector4(r, r, r, r);
    }
}
