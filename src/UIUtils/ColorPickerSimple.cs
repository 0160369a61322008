/*
 * A two-slider color picker quantized into ColorsCount steps. The hue slider picks a hue band,
 * where step 0 means grey, and the value slider picks a brightness step; CalcColor turns the two
 * positions into Color at full saturation. Start builds the banded sprites behind the sliders and
 * sets each slider's maxValue to ColorsCount, which all the position math assumes. A slider move
 * goes through its handler to UpdateColor, which raises OnColorChanged. SetColor works the other
 * way: it positions the sliders from a color with callbacks blocked, so the event does not fire.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UIUtils
{
    public class ColorPickerSimple : MonoBehaviour
    {
        public Color Color { get; private set; }
        public Action<Color> OnColorChanged;

        public Image HueImage, ValueImage;
        public Slider HueSlider, ValueSlider;
        public float ColorsCount = 16;
        /// <summary>
        /// True only while SetColor runs, so its slider changes do not raise OnColorChanged.
        /// </summary>
        bool blockCallbacks = false;
        TransformScaler scaler;

        public void OnHueSliderChanged(float f)
        {
            // Caps the position at ColorsCount - 1, one below maxValue, so dividing by maxValue -
            // 1 stays within 0..1. For example, with 16 steps the positions run 0..15, and 15/15 =
            // 1.
            HueSlider.value = Mathf.Min(ColorsCount - 1, HueSlider.value);
            if (!blockCallbacks)
            {
                UpdateColor();
            }
        }
        public void OnValueSliderChanged(float f)
        {
            ValueSlider.value = Mathf.Min(ColorsCount - 1, ValueSlider.value);
            if (!blockCallbacks)
            {
                UpdateColor();
            }
        }

        public void SetColorFromHex(string hex)
        {
            Color col;
            // The "#" is added here, so hex is passed without it, for example "FF8000". Input that
            // does not parse is ignored and the color stays as it was.
            if (ColorUtility.TryParseHtmlString("#" + hex, out col))
            {
                SetColor(col);
            }
        }

        public void SetColor(Color col)
        {
            Color = col;
            float hue, saturation, b;
            // Saturation is not used; the picker has only hue and brightness, and CalcColor always
            // rebuilds at saturation 1.
            Color.RGBToHSV(Color, out hue, out saturation, out b);
            blockCallbacks = true;
            // Relies on maxValue, which Start sets to ColorsCount; the sliders run to maxValue - 1.
            HueSlider.value = hue * (HueSlider.maxValue - 1);
            ValueSlider.value = b * (ValueSlider.maxValue - 1);
            // Color is recomputed from the slider positions, so it ends up as what the sliders
            // show rather than col itself.
            CalcColor();
            blockCallbacks = false;
        }

        public void UpdateColor()
        {
            CalcColor();
            // Raised on every recompute that a slider triggers, with no check that the color
            // actually changed.
            OnColorChanged?.Invoke(Color);
        }
        void CalcColor()
        {
            // Each position is normalized by maxValue - 1. For example, with ColorsCount 16, hue
            // position 8 gives hue 8/15 ≈ 0.53.
            Color = Color.HSVToRGB(HueSlider.value / (HueSlider.maxValue - 1), 1f, ValueSlider.value / (ValueSlider.maxValue - 1));
            // Hue step 0 stands for grey: an opaque grey of the brightness step, matching the white
            // band in the hue sprite.
            if (HueSlider.value == 0)
            {
                Color = Color.HSVToRGB(0f, 0f, ValueSlider.value / (ValueSlider.maxValue - 1));
            }
        }

        public void Show()
        {
            // scaler is looked up in Start, so Show and Hide rely on Start having run.
            scaler.ToMax();
        }
        public void Hide()
        {
            scaler.ToMin();
        }

        // Start is called before the first frame update
        void Start()
        {
            scaler = GetComponent<TransformScaler>();
            // The textures are 512×1 with point filtering, so band edges stay hard when stretched
            // across the slider images.
            HueImage.sprite = CreateHueSplite(512, 1);
            ValueImage.sprite = CreateValueSplite(512, 1);
            HueSlider.maxValue = ColorsCount;
            ValueSlider.maxValue = ColorsCount;
        }

        private Sprite CreateHueSplite(int width, int height)
        {
            Texture2D texture2D = new Texture2D(width, height);
            texture2D.filterMode = FilterMode.Point;
            Color[] colors = new Color[width * height];
            int index = 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Maps a pixel column to a band from 0 to ColorsCount. With width 512 and 16
                    // bands, column 255 gives (255/511)×16 ≈ 7.98, which is band 7. Only the last
                    // column reaches band 16, hue 1.0, which is red again.
                    float band = (int)(((float)j / (width - 1)) * ColorsCount);
                    var color = Color.HSVToRGB(band / ColorsCount, 1, 1);
                    if (band == 0)
                    {
                        // Band 0 is drawn white to match the grey meaning of hue step 0 in
                        // CalcColor.
                        color = Color.white;
                    }
                    colors[index].r = color.r;
                    colors[index].g = color.g;
                    colors[index].b = color.b;
                    colors[index].a = 1;
                    index++;
                }
            }
            texture2D.SetPixels(colors);
            texture2D.Apply();
            return Sprite.Create(texture2D, new Rect(Vector2.zero, new Vector2(width, height)), Vector2.zero);
        }
        private Sprite CreateValueSplite(int width, int height)
        {
            Texture2D texture2D = new Texture2D(width, height);
            texture2D.filterMode = FilterMode.Point;
            Color[] colors = new Color[width * height];
            int index = 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    float brightness = (float)j / (width - 1);
                    // Floors brightness to ColorsCount steps. For example, column 100 of 512 gives
                    // 100/511 ≈ 0.196; ×16 = 3.13, floored to 3, and 3/16 = 0.1875.
                    brightness = (int)(brightness * ColorsCount) / ColorsCount;
                    colors[index].r = brightness;
                    colors[index].g = brightness;
                    colors[index].b = brightness;
                    colors[index].a = 1;
                    index++;
                }
            }
            texture2D.SetPixels(colors);
            texture2D.Apply();
            return Sprite.Create(texture2D, new Rect(Vector2.zero, new Vector2(width, height)), Vector2.zero);
        }


    } 

}
