/*
 * At Start, hands its SpectrumFlow to the target component if that component implements
 * ISpectrumObserver. Any other target is left as it is.
 */
using MusicRacer.Characters;


using UnityEngine;

using SoundUtils;
using System.Reflection.Emit;

namespace MusicRacer.Effects
{
    public class SpectrumFlowBind : MonoBehaviour
    {
        public SpectrumFlow SpectrumFlow;
        public MonoBehaviour target;

        private void Start()
        {
            ISpectrumObserver _observer = target as ISpectrumObserver;
            if (_observer != null)
            {
                _observer.SpectrumFlowMonoBeh = SpectrumFlow;
            }
        }
    }
}
