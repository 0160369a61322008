/*
 * Shows the no-ads button and its glow only while PlayerStorage.CurrData.noAds is false.
 * CheckAdsAsync rechecks every 0.2 s of real time, so a purchase hides them within that interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MusicRacer.PlayerInfo;

namespace MusicRacer.UI
{
    public class NoAdsUI : MonoBehaviour
    {
        [SerializeField]
        GameObject button;
        [SerializeField]
        GameObject glow;

        public void OnNoAdsClick()
        {
            StartCoroutine(CheckAdsAsync());
        }

        void Start()
        {
            StartCoroutine(CheckAdsAsync());
        }
        IEnumerator CheckAdsAsync()
        {
            button.SetActive(!PlayerStorage.CurrData.noAds);
            glow.SetActive(!PlayerStorage.CurrData.noAds);
            yield return new WaitForSecondsRealtime(0.2f);
            // Each pass starts a fresh coroutine after its wait. Every OnNoAdsClick adds another
            // chain that runs beside the one begun in Start.
            StartCoroutine(CheckAdsAsync());
        }
    }
}
