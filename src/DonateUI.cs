/*
 * Runs donation purchases and ad coin rewards. It registers itself with MarReceive as the payment
 * listener, turns a donation ID into a priced Pay request, and on a successful PayResult delivers
 * the matching gallery character and confirms the order. Rewarded ads add coins through a
 * callback.
 */
using System;
using System.Globalization;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using UnityEngine;
using UnityEngine.UI;

public class DonateUI : PayListener
{
    private static DonateUI _instance;

    public static DonateUI instance
    {
        get {
            // Found in the scene on first access and cached afterwards.
            if (_instance == null)
            {
                _instance = FindObjectOfType<DonateUI>();
            }
            return _instance; }
    }

    public GameObject Getmoney;
    public Text[] priceText;
    public GameObject windowPanel;

    private void Awake()
    {
        MarReceive.instance.initPayListener(this);
    }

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
        // Passed only to ShowVideo, so the coins are added and saved when the ad manager invokes
        // the reward, not when the video is requested.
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
        var item = DonationCar(ID.ToString());
        // The price goes to the billing in cents: "2.99$" asks 299.
        int price = (int)Math.Round(decimal.Parse(item.DonationItem.priceText.Trim('$'), CultureInfo.InvariantCulture) * 100);
        MarReceive.instance.Pay(price, ID.ToString(), item.PriceItemObj.itemAlias, item.PriceItemObj.itemName);
    }

    public override void PayResult(int code, string productId, string orderId)
    {
        var item = DonationCar(productId);
        // Any code other than payOK, or a productId that matches no donation item in the gallery,
        // returns without delivering or confirming the order.
        if (code != MarReceive.SendAndroid.payOK || item == null)
        {
            return;
        }
        PlayerStore.Instance.TryshowAdCharacter(item.PriceItemObj);
        MarReceive.instance.setPropDeliveredComplete(orderId);
        SelectCharacterUI.Instance.UpdateCharacterStoreInfo();
    }

    private static CharacterGalleryItem DonationCar(string productId)
    {
        // Compares DonateID as a string with the product ID, so "4" matches DonateID 4; List.Find
        // gives null when nothing matches.
        return CharactersGallery.Instance.items.Find(i => i.IsDonationItem && i.DonationItem.DonateID.ToString() == productId);
    }

    public void Restore()
    {
    }
}
