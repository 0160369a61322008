/*
 * One row of a track list, bound by index to either a local or a cloud library. It shows one of
 * several button states (download, progress, ad, buy, play), and the menu switches between them as
 * callbacks arrive. A cloud track is unlocked by spending coins or by watching a rewarded ad. Both
 * paths store the "showad" marker in PlayerPrefs under the track title, and the state methods
 * later read that marker to choose between the play button and the locked buttons.
 */
using MusicRacer.PlayerInfo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LibraryElement : MonoBehaviour, IMenuElement
{
    public enum LibraryTypeEnum
    {
        Local,
        Cloud
    }

    /// <summary>
    /// Stays -1 until Init is called; after that it is the index into the bound library's list.
    /// </summary>
    public int id = -1;

    /// <summary>
    /// Set in the inspector. It decides which library ClickPlay uses and whether ClickDownload acts
    /// at all.
    /// </summary>
    [SerializeField] LibraryTypeEnum libraryType;

    CloudMusicLibrary cloudMusicLibrary;

    LocalMusicLibrary localMusicLibrary;

    [SerializeField]
    Text titleText;

    [SerializeField]
    GameObject loadingUI;
    [SerializeField]
    GameObject playUI;
    [SerializeField]
    GameObject loadingProgressUI;

    [SerializeField]
    GameObject AdButton;
    [SerializeField]
    GameObject buyBtn;

    [SerializeField]
    GameObject hotIcon;

    [SerializeField]
    Text loadingProgressTxt;

    /// <summary>
    /// Only the overload that matches libraryType leaves a usable library; the other library field
    /// stays null.
    /// </summary>
    public void Init(int _id, CloudMusicLibrary library)
    {
        id = _id;
        cloudMusicLibrary = library;
    }

    public void Init(int _id, LocalMusicLibrary library)
    {
        id = _id;
        localMusicLibrary = library;
    }

    public void ClickPlay()
    {
        switch (libraryType)
        {
            case LibraryTypeEnum.Local:
                localMusicLibrary.SelectMusicElement(id);//播放
                Debug.Log("播放歌曲Id："+id);
                // The event name is one-based, so id 0 sends "Music_1".
                MarReceive.instance.UmCustomEvent("Music_" + (id + 1).ToString());
                break;
            case LibraryTypeEnum.Cloud:
                cloudMusicLibrary.SelectMusicElementAndOpenType(id);
                Debug.Log("播放歌曲Id：" + id);
                MarReceive.instance.UmCustomEvent("Music_" + (id + 1).ToString());
                break;
        }
    }

    //购买曲目
    public void BuySong()
    {
        // If the player has enough coins, this deducts the price and records the title both as a
        // PlayerPrefs marker and in unlockedCloudMusic. It then swaps the buy button for play and
        // saves both stores.
        if (PlayerStorage.CurrData.coins < cloudMusicLibrary.cloudMusicLibrary[id].GoldNum)
        {
            EventManager.Instance.DispatchClientEvent(ClientEventType.ShowCoinNotEnouthyTip);
        }
        else
        {
            PlayerStorage.CurrData.coins -= cloudMusicLibrary.cloudMusicLibrary[id].GoldNum;
            PlayerPrefs.SetString(cloudMusicLibrary.cloudMusicLibrary[id].title, "showad");
            PlayerStorage.CurrData.unlockedCloudMusic.Add(cloudMusicLibrary.cloudMusicLibrary[id].title);
            buyBtn.SetActive(false);
            playUI.SetActive(true);
            PlayerStorage.SaveLocal();
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Picks the ad placement by exact title match; any other title uses the third placement.
    /// </summary>
    public void ClickShowAD()
    {
        if (cloudMusicLibrary.cloudMusicLibrary[id].title == "DownForTheLongRun")
        {
            showAD("YOUR_AD_PLACEMENT_ID_1");
            return;
        }
        if (cloudMusicLibrary.cloudMusicLibrary[id].title == "CrazyForLove")
        {
            showAD("YOUR_AD_PLACEMENT_ID_2");
            return;
        }
        showAD("YOUR_AD_PLACEMENT_ID_3");
    }

    public void showAD(string ID)
    {
        // The unlock marker is written inside the callback passed to ShowVideo, not when the ad is
        // requested.
        ADmangaer.instance.ShowVideo(ADmangaer.EventType.ShowReward, ID, () =>
        {
            PlayerPrefs.SetString(cloudMusicLibrary.cloudMusicLibrary[id].title, "showad");
            AdButton.SetActive(false);
            playUI.SetActive(true);
        });
    }

    /// <summary>
    /// Local rows ignore the download button.
    /// </summary>
    public void ClickDownload()
    {
        if (libraryType == LibraryTypeEnum.Cloud)
        {
            cloudMusicLibrary.LoadMusicCloudFile(id);//下载
        }
    }

    public void SetTitle(string text)
    {
        // Unity overloads == so that this is true once the object has been destroyed; late
        // callbacks to a removed row then do nothing.
        if (this == null)
            return;
        titleText.text = text;
    }

    //下载界面
    public void SwitchToLoadingUI()
    {
        if (this == null)
            return;
        AdButton.SetActive(false);
        loadingUI.SetActive(true);
        loadingProgressUI.SetActive(false);
        playUI.SetActive(false);
    }

    public void SwitchToHotIcon()
    {
        if (this == null)
            return;
        hotIcon.SetActive(true);
    }

    //购买界面
    public void SwitchToBuyUI()
    {
        if (this == null)
            return;
        // A track counts as unlocked if its PlayerPrefs marker is "showad" or PlayerStore reports
        // the title. Unlocked rows show play, and all others show the buy button.
        if(PlayerPrefs.GetString(cloudMusicLibrary.cloudMusicLibrary[id].title) == "showad" 
            || PlayerStore.Instance!=null && PlayerStore.Instance.CheckMusic(cloudMusicLibrary.cloudMusicLibrary[id].title))
        {
            AdButton.SetActive(false);
            loadingUI.SetActive(false);
            loadingProgressUI.SetActive(false);
            playUI.SetActive(true);
            buyBtn.SetActive(false);
        }
        else
        {
            AdButton.SetActive(false);
            loadingUI.SetActive(false);
            loadingProgressUI.SetActive(false);
            playUI.SetActive(false);
            buyBtn.SetActive(true);
        }
    }

    //下载进度界面
    public void SwitchToLoadingProgressUI()
    {
        if (this == null)
            return;
        AdButton.SetActive(false);
        loadingUI.SetActive(false);
        loadingProgressUI.SetActive(true);
        playUI.SetActive(false);
    }

    //可以直接点击播放界面
    public void SwitchToPlayUI()
    {
        if (this == null)
            return;
        loadingUI.SetActive(false);
        loadingProgressUI.SetActive(false);
        // Unlike SwitchToBuyUI, this leaves buyBtn alone and shows the ad button for locked
        // tracks.
        if (PlayerPrefs.GetString(cloudMusicLibrary.cloudMusicLibrary[id].title) == "showad" 
            || PlayerStore.Instance != null && PlayerStore.Instance.CheckMusic(cloudMusicLibrary.cloudMusicLibrary[id].title) )
            playUI.SetActive(true);
        else
            AdButton.SetActive(true);
    }

    public void Destroy()
    {
        if (this == null)
            return;
        Destroy(gameObject);
    }

    public void SetLoadingProgress(string progress)
    {
        if (this == null)
            return;
        loadingProgressTxt.text = progress;
    }

    public void SetBuySongPrice(int num)
    {
        // Expects a Text component on the buy button object itself.
        buyBtn.GetComponent<Text>().text = num.ToString();
    }
}
