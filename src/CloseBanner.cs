/*
 * Closebanner acts only on the GameObject named "Middle_music": it raises a custom event, then
 * calls ShowBanner and ShowIntertitial on ADmangaer.instance.
 */
using UnityEngine;

public class CloseBanner : MonoBehaviour
{
    public void Closebanner()
    {
        if(gameObject.name == "Middle_music")
        {
            MarReceive.instance.UmCustomEvent("MusicChooseUI_Show");
            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
        }
    }


    public void ShowBanner()
    {

    }
}
