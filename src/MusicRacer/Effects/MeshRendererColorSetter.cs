/*
 * Serializable helper that turns its parameter names into shader property IDs in Init. SetColor
 * then writes one colour to all of those properties on the bound renderer's material.
 */
using UnityEngine;

namespace MusicRacer.Effects
{
    [System.Serializable]
    public class MeshRendererColorSetter
    {
        public MeshRenderer MeshRenderer;
        public Color Color = new Color(1, 1, 1, 1);
        public string[] ParameterNames = new string[]
        {
            "_MainCol",
            "_BackEmissionCol"
        };

        /// <summary>
        /// SetColor needs Init to have run first, because Init fills this array.
        /// </summary>
        private int[] parameterHashes;

        public void SetColor(Color col)
        {
            Color = col;
            for (int i = 0; i < parameterHashes.Length; i++)
            {
                MeshRenderer.material.SetColor(parameterHashes[i], Color);
            }
        }

        public void Init(MeshRenderer meshRenderer)
        {
            MeshRenderer = meshRenderer;

            // Names are read only here, so later edits to ParameterNames have no effect until Init
            // runs again.
            parameterHashes = new int[ParameterNames.Length];
            for (int i = 0; i < parameterHashes.Length; i++)
            {
                parameterHashes[i] = Shader.PropertyToID(ParameterNames[i]);
            }
        }
    }
}
