using MusicRacer.PlayerInfo;
using UnityEngine;
using UnityEngine.UI;

public class DonateUI : MonoBehaviour
{
    private static DonateUI _instance;

    /// <summary>
    /// Lazy lookup of the scene instance.
    /// </summary>
    public static DonateUI instance
    {
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DonateUI>();
            }
            return _instance; }
    }

    public GameObject Getmoney;
    public Text[] priceText;
    public GameObject windowPanel;

    #region UI
    public void OpenUI()
    {
        windowPanel.SetActive(true);
        ADmangaer.instance.ShowBanner();
        ADmangaer.instance.ShowIntertitial();
    }

    public void CloseUI()
    {
        windowPanel.SetActive(false);
        ADmangaer.instance.ShowBanner();
        ADmangaer.instance.ShowIntertitial();
    }
    #endregion
    public void ShowRewardedAd(int Count)
    {
        // Coins are added only when the ad reports the reward, and saved right away.
        void rewardCallback()
        {
            MarReceive.instance.UmCustomEvent("CoinUI_MoreCoin_Vclick");
            Getmoney.SetActive(true);
            PlayerStorage.CurrData.coins += Count;
            PlayerStorage.SaveLocal();
        }
        ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, "AD_PLACEMENT_ID", rewardCallback);
    }

    public void ClickOnDonate(int ID)
    {
    }

    public void Restore()
    {
    }
}
