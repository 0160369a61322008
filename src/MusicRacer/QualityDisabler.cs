/*
 * Hides its GameObject while QualityManager.CurrQuality equals any entry in targetQuality, and
 * shows it otherwise. Awake registers it with QualityManager and keeps the returned list node so
 * OnDestroy can unregister it. Start applies the current level once.
 */
using System.Collections.Generic;
using UnityEngine;
using MusicRacer.Managers;

namespace MusicRacer
{
    public class QualityDisabler : MonoBehaviour,IQualityObserver
    {
        public string[] targetQuality;
        System.Collections.Generic.LinkedListNode<MusicRacer.Managers.IQualityObserver> node;
        public void OnQualityChange()
        {
            var currQuality = QualityManager.CurrQuality;
            // Reactivating first means that when the level moves to one not in the list, an object
            // hidden by an earlier change comes back.
            gameObject.SetActive(true);
            for (int i = 0; i < targetQuality.Length; i++)
            {
                if(targetQuality[i] == currQuality)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
        private void Awake()
        {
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
