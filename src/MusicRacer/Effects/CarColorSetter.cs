/*
 * Applies saved paint colours to a car. At Start it gathers the coloured parts from its children
 * and looks up the body and disk colours for the car's codename in player storage. It pushes those
 * colours through each part's MeshRendererColorSetter. It then derives an emission colour from the
 * first body's main colour and uses it to tint the engine particles and every child renderer's
 * back emission. SetBodyColor and SetDisksColor can also be called from outside, and IsInitialized
 * turns true only once Start has finished.
 */
using MusicRacer.Characters;
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;


using UnityEngine;

namespace MusicRacer.Effects
{
    public class CarColorSetter : MonoBehaviour
    {
        public SplineCar Car;
        public ColoredCarBody[] Bodies;
        public ColoredCarGlass[] Glasses;
        public ColoredCarSpoiler[] Spoilers;
        public ColoredCarWheelDisk[] Disks;
        public ColoredCarWheelTire[] Tires;
        public EngineParticle[] EngineParticles;
        public bool IsInitialized { get; private set; }

        public void SetBodyColor(Color col)
        {
            if (Bodies != null)
            {
                for (int i = 0; i < Bodies.Length; i++)
                {
                    Bodies[i].MeshRendererColorSetter.SetColor(col);
                }
            }

            // Besides the body parts, every child MeshRenderer, including glass, disks and tires,
            // gets the raw colour as its back emission. Reading .material gives each renderer its
            // own material instance, so other objects sharing the asset are not changed.
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                meshRenderer.material.SetColor("_BackEmissionCol", col);
            }
        }

        public void SetDisksColor(Color col)
        {
            if (Disks != null)
            {
                for (int i = 0; i < Disks.Length; i++)
                {
                    Disks[i].MeshRendererColorSetter.SetColor(col);
                }
            }
        }

        private void Start()
        {
            // Start refills these references and arrays from the children, replacing whatever was
            // assigned in the inspector.
            Car = GetComponent<SplineCar>();

            Bodies = gameObject.GetComponentsInChildren<ColoredCarBody>();
            Glasses = gameObject.GetComponentsInChildren<ColoredCarGlass>();
            Spoilers = gameObject.GetComponentsInChildren<ColoredCarSpoiler>();
            Disks = gameObject.GetComponentsInChildren<ColoredCarWheelDisk>();
            Tires = gameObject.GetComponentsInChildren<ColoredCarWheelTire>();

            // Saved colours must be applied before the next block reads _MainCol, so the emission
            // follows the saved body colour. With no saved colour, the material's authored colour
            // is used.
            LoadColors();

            // Change engine fire particles color
            if (Bodies != null && Bodies.Length > 0)
            {
                Color _lastColor = Bodies[0].MeshRendererColorSetter.MeshRenderer.material.GetColor("_MainCol");
                float _maxChannel = Mathf.Max(_lastColor.r, _lastColor.g, _lastColor.b);
                // Scales the colour so its brightest channel becomes 1. For example, (0.5, 0.25,
                // 0) becomes (1, 0.5, 0). A pure black body stays black.
                Color _emissionCol = _maxChannel > 0 ? _lastColor * (1.0f / _maxChannel) : _lastColor;
                // Multiplying a Color by a float also scales alpha, so alpha is reset to 1
                // afterwards.
                _emissionCol.a = 1;

                EngineParticles = gameObject.GetComponentsInChildren<EngineParticle>();
                for (int i = 0; i < EngineParticles.Length; i++)
                {
                    EngineParticles[i].SetColor("_MainCol", _lastColor);
                    EngineParticles[i].SetColor("_MainCol", _lastColor);
                    // Particles get 0.8 of the normalized colour for emission, while the renderers
                    // below get 0.9.
                    EngineParticles[i].SetColor("_EmissionCol", _emissionCol * 0.8f);
                }

                MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    // This overwrites the back emission that SetBodyColor wrote during LoadColors,
                    // replacing it with the brighter normalized colour.
                    meshRenderer.material.SetColor("_BackEmissionCol", _emissionCol * 0.9f);
                }
            }

            IsInitialized = true;
        }

        private void LoadColors()
        {
            UpdateBodyColors();
            UpdateDisksColors();
        }

        private void UpdateBodyColors()
        {
            // A missing key or a value that fails to parse leaves the authored body colour in
            // place.
            string _key = Car.Codename + "_bodyColor";
            string _colorHex;
            Color col;
            if (PlayerStorage.CurrData.charactersInfo.TryGetValue(_key, out _colorHex) && HexToColor(_colorHex, out col))
            {
                SetBodyColor(col);
            }
        }

        private void UpdateDisksColors()
        {
            string _key = Car.Codename + "_diskColor";
            string _colorHex;
            Color col;
            if (PlayerStorage.CurrData.charactersInfo.TryGetValue(_key, out _colorHex) && HexToColor(_colorHex, out col))
            {
                SetDisksColor(col);
            }
        }

        /// <summary>
        /// The stored value is hex without the leading hash, so FF8000 is parsed as #FF8000, which
        /// is orange.
        /// </summary>
        private bool HexToColor(string hex, out Color col)
        {
            if (ColorUtility.TryParseHtmlString("#" + hex, out col))
            {
                return true;
            }
            return false;
        }
    }
}
