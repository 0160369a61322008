/*
 * Copies the coin count from PlayerStorage.CurrData into coinsLabel every frame, so the label
 * follows any change.
 */
using UnityEngine;
using UnityEngine.UI;
using MusicRacer.PlayerInfo;

namespace MusicRacer.UI
{
    public class InfoUI : MonoBehaviour
    {
        [SerializeField]
        private Text coinsLabel;
        private void Update()
        {
            coinsLabel.text = PlayerStorage.CurrData.coins.ToString();
        }


    }
}
