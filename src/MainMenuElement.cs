/*
 * A simpler, cloud-only row for the main menu. Play starts the race directly through
 * SelectMusicElementAndStart, download fetches one file, and the state methods toggle the loading,
 * progress, play and buy objects. The hot-icon and price methods are called through IMenuElement
 * by the menu and do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuElement : MonoBehaviour, IMenuElement
{
    public int id = -1;
    CloudMusicLibrary cloudMusicLibrary;
    [SerializeField] Text titleText;
    [SerializeField] GameObject loadingUI;
    [SerializeField] GameObject playUI;
    [SerializeField] GameObject loadingProgressUI;
    [SerializeField] GameObject buyBtn;
    [SerializeField] Text loadingProgressTxt;
    public void Init(int _id, CloudMusicLibrary library)
    {
        id = _id;
        cloudMusicLibrary = library;
    }

    public void ClickPlay()
    {
        cloudMusicLibrary.SelectMusicElementAndStart(id);
    }

    public void ClickDownload()
    {
        cloudMusicLibrary.LoadMusicCloudFile(id);
    }

    public void SetTitle(string text)
    {
        // Unity's == reports a destroyed object as null, so calls that arrive after Destroy are
        // ignored.
        if (this == null)
            return;
        titleText.text = text;
    }

    public void SwitchToLoadingUI()
    {
        if (this == null)
            return;
        loadingUI.SetActive(true);
        loadingProgressUI.SetActive(false);
        playUI.SetActive(false);
    }

    public void SwitchToBuyUI()
    {
        if (this == null)
            return;
        // This is the only method here that shows buyBtn, and no method here hides it again.
        loadingUI.SetActive(false);
        loadingProgressUI.SetActive(false);
        playUI.SetActive(false);
        buyBtn.SetActive(true);
    }

    public void SwitchToLoadingProgressUI()
    {
        if (this == null)
            return;
        loadingUI.SetActive(false);
        loadingProgressUI.SetActive(true);
        playUI.SetActive(false);
    }

    public void SwitchToPlayUI()
    {
        if (this == null)
            return;
        loadingUI.SetActive(false);
        loadingProgressUI.SetActive(false);
        playUI.SetActive(true);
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

    public void SwitchToHotIcon()
    {
    }

    public void SetBuySongPrice(int num)
    {
    }
}
