/*
 * Builds the Menu scene's service objects from code. BuildServices keeps one news server per data
 * folder and copies its address into static fields on SendData and GetIPData. It then creates
 * cloud save and achievements, an updates controller with a Page prefab generated by BuildPage,
 * and two initialiser components. Every reference goes through Wire.Set by field name, so each
 * string must match a field declared on the component or one of its base classes; otherwise a
 * MissingFieldException stops the build.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalsaLor.Modules.CodeUtils;
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;
using MusicRacer.UI;
using NewsStandIn;
using Updates;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The Menu scene's services: cloud save, achievements, the news pop-up with its Page prefab and
    /// the SDK initialisers; starts the stand-in news server on the data folder's NewsServer/.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Static, so it outlives a single BuildServices call and is reused when the scene is built
        /// again with the same data folder.
        /// </summary>
        static NewsServer news;

        static partial void BuildServices()
        {
            string newsRoot = Path.Combine(Application.persistentDataPath, "NewsServer");
            // A new server starts only when none exists or the data folder changed, and the old
            // one is disposed first, so two servers are never left running side by side.
            if (news == null || news.Folder != newsRoot)
            {
                news?.Dispose();
                news = new NewsServer(newsRoot);
            }
            // Written on every call, even when the server is reused, so these addresses always
            // follow the current server's URL and port.
            SendData.serverIpUrl = news.Url + "/serverIp.txt";
            SendData.serverPort = news.Port;
            GetIPData.ipEchoUrl = news.Url + "/ip";

            BuildCloudSave();
            BuildAchievements();

            var updates = Wire.Add<UpdatesController>("UpdatesController");
            Wire.Set(updates, "dataUrl", news.Url + "/updates/data.txt");
            // CreatePrefab passes the new root object to BuildPage, and GetComponent<Page> finds
            // the Page because BuildPage adds it to that root rather than to a child.
            Wire.Set(updates, "pagePrefab", Engine.CreatePrefab("Page", BuildPage).GetComponent<Page>());

            Wire.Add<reyvInit>("reyvInit");
            Wire.Add<AmanotesContentmanager>("AmanotesContentmanager");
        }

        static void BuildCloudSave()
        {
            var cloud = Wire.Add<CloudSaveUI>("CloudSaveUI");
            var group = Wire.Add<CanvasGroup>("LoaderSpinner", cloud.transform);
            var spinner = group.gameObject.AddComponent<CanvasGroupASetter>();
            spinner.group = group;
            spinner.min = 0f;
            spinner.max = 1f;
            spinner.lerpSpeed = 10f;
            var buttons = new GameObject("CloudButtons");
            buttons.transform.SetParent(cloud.transform, false);
            // Both buttons sit under one CloudButtons object, and that object is what the cloud
            // UI's buttons field receives.
            Wire.Add<Button>("SaveToCloudButton", buttons.transform).onClick.AddListener(cloud.SaveToCloud);
            Wire.Add<Button>("LoadFromCloudButton", buttons.transform).onClick.AddListener(cloud.LoadFromCloud);
            Wire.Set(cloud, "loaderSpinner", spinner);
            Wire.Set(cloud, "buttons", buttons);
        }

        static void BuildAchievements()
        {
            var achievements = Wire.Add<AchievementsManager>("AchievementsManager");
            // Without a gallery in the scene, the lookup yields null and the list falls back to
            // empty, so both lists are never null. A gallery created after this point is not seen.
            achievements.allCharacters = Object.FindObjectOfType<CharactersGallery>()?.items.Select(i => i.PriceItemObj).ToList() ?? new List<PriceItem>();
            achievements.allLevels = Object.FindObjectOfType<LevelsGallery>()?.items.Select(i => i.PriceItemObj).ToList() ?? new List<PriceItem>();

            var ui = Wire.Add<AchievementsUI>("AchievementsUI");
            var button = Wire.Add<Button>("AchievementsButton", ui.transform);
            button.onClick.AddListener(ui.OnClick);
            Wire.Set(ui, "button", button.gameObject);
        }

        static void BuildPage(GameObject page)
        {
            var field = new GameObject("PageField");
            field.transform.SetParent(page.transform, false);
            var component = page.AddComponent<Page>();
            Wire.Set(component, "field", field);
            Wire.Set(component, "fieldAnimator", field.AddComponent<Animator>());
            Wire.Set(component, "title", Wire.Add<Text>("PageTitle", field.transform));
            Wire.Set(component, "description", Wire.Add<Text>("PageDescription", field.transform));
            Wire.Set(component, "image", Wire.Add<Image>("PageImage", field.transform));
            // These strings serve both as object names and as Page field names, so each must match
            // Page's declared field exactly, cancelBottmBtn included.
            foreach (var name in new[] { "confirmTopBtn", "confirmBottomBtn", "cancelTopBtn", "cancelBottmBtn" })
            {
                var button = Wire.Add<Button>(name, field.transform);
                Wire.Add<Text>(name + "Text", button.transform);
                // Each button starts inactive, and the whole field is deactivated below as well.
                button.gameObject.SetActive(false);
                Wire.Set(component, name, button);
            }
            field.SetActive(false);
        }
    }
}
