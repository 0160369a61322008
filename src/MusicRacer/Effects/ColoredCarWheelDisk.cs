/*
 * Binds this wheel disk's MeshRendererColorSetter to the disk's own MeshRenderer in Awake.
 */
using UnityEngine;

namespace MusicRacer.Effects
{
    public class ColoredCarWheelDisk : MonoBehaviour
    {
        public MeshRendererColorSetter MeshRendererColorSetter;

        private void Awake()
        {
            MeshRendererColorSetter.Init(GetComponent<MeshRenderer>());
        }
    }
}
