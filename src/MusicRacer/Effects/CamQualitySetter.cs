/*
 * Registers with QualityManager as a quality observer so that OnQualityChange runs on quality
 * changes and once at Start. The node returned by registration is kept so OnDestroy can
 * unregister.
 */
using MusicRacer.Managers;

using Kino;

using System.Collections.Generic;

using UnityEngine;

namespace MusicRacer.Effects
{ 
    public class CamQualitySetter : MonoBehaviour, MusicRacer.Managers.IQualityObserver
    {
        public Bloom bloomEffect;
        public GaussianBlur gaussianBlurEffect;

        LinkedListNode<IQualityObserver> node;

        public void OnQualityChange()
        {
            string _quality = QualityManager.CurrQuality;

            if (bloomEffect != null)
            {
                // Whatever the current quality, bloom is switched out of full resolution on every
                // call.
                bloomEffect.fullRes = false;
            }
        }

        private void Awake()
        {
            // Registering in Awake puts the observer in place before Start calls OnQualityChange.
            node = QualityManager.AddObserver(this);
        }

        private void Start()
        {
            OnQualityChange();
        }

        private void OnDestroy()
        {
            if (node != null)
            {
                QualityManager.RemoveObserver(node);
            }
        }
    }
}
