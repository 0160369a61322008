// Stand-in for Procedural UI Image's ProceduralImageModifier and ModifierIDAttribute: a corner-radius rule beside a Graphic.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModifierIDAttribute : Attribute
    {
        public ModifierIDAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        private Graphic graphic;

        protected Graphic _Graphic
        {
            get
            {
                if (graphic == null)
                {
                    graphic = GetComponent<Graphic>();
                }
                return graphic;
            }
        }

        public abstract Vector4 CalculateRadius(Rect imageRect);
    }
}
