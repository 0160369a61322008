/*
 * Binds this body part's MeshRendererColorSetter to the part's own MeshRenderer in Awake.
 */
using UnityEngine;

namespace MusicRacer.Effects
{
    public class ColoredCarBody : MonoBehaviour
    {
        public MeshRendererColorSetter MeshRendererColorSetter;

        private void Awake()
        {
            MeshRendererColorSetter.Init(GetComponent<MeshRenderer>());
        }
    }
}
