/// <summary>
/// A row of the cloud music list that MainMenuUI drives.
/// </summary>
public interface IMenuElement
{
    void Init(int id, CloudMusicLibrary library);
    void SetTitle(string text);
    void SwitchToLoadingUI();
    void SwitchToBuyUI();
    void SetBuySongPrice(int price);
    void SwitchToHotIcon();
    void SwitchToLoadingProgressUI();
    void SwitchToPlayUI();
    void SetLoadingProgress(string progress);
    void Destroy();
}
