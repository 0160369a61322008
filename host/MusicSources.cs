/*
 * Builds the Menu scene's track-source screens under the start menu's trackSelectMode and
 * main-menu transforms, along with the prefabs their lists take rows from. BuildMusicSources first
 * points the streaming-assets path, the YouTube catalogue folder and the two file servers at
 * subfolders of MusicFolder. It then calls one builder per source, so every builder sees those
 * paths and server URLs already set. Each builder adds components with Wire.Add and fills their
 * fields by name with Wire.Set. It also adds a menu button through Opens that reveals the screen,
 * which stays inactive until then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AudiusApi;
using CloudFiles;
using GalsaLor.Modules.YouTube;
using MusicRacer.UI;
using UIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The Menu scene's music sources: the phone's tracks, the bundled library, the cloud library,
    /// Audius and YouTube, with the stand-in servers they download from.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// What the sources read outside the phone: StreamingAssets/GameMusic (the bundled tracks),
        /// Cloud (the cloud server's files), Audius (its catalogue.json and audio), YouTube (its
        /// catalogue.json and videos).
        /// </summary>
        public static string MusicFolder { get; set; } = Path.Combine(Environment.CurrentDirectory, "host-music");

        // title, artist, length in ms, unlocked by a rewarded video, price in coins (0: free), hot
        static readonly (string title, string artist, string length, bool video, int gold, bool hot)[] CloudTracks =
        {
            ("GoldenHour", "Cloud Artist", "210000", false, 500, false),
            ("DownForTheLongRun", "Cloud Artist", "180000", true, 0, true),
            ("CrazyForLove", "Cloud Artist", "200000", true, 0, false),
        };

        /// <summary>
        /// Created on the first Menu build by the ??= in BuildMusicSources and kept for later
        /// builds, which only repoint Folder.
        /// </summary>
        static AudiusServer audiusServer;
        static FileServer cloudServer;

        /// <summary>
        /// The order matters here. BuildBundledLibrary lists files under
        /// Engine.StreamingAssetsPath, and BuildCloudLibrary and BuildAudius read the servers' Url.
        /// All of these are set before the first builder runs.
        /// </summary>
        static partial void BuildMusicSources()
        {
            // BuildMenu calls this after BuildMenuScreens and BuildSettings. Every builder hangs
            // its objects under this module's transforms, so a StartMenuUIModule has to be in the
            // scene by now.
            var menu = UnityEngine.Object.FindObjectOfType<StartMenuUIModule>();
            Engine.StreamingAssetsPath = Path.Combine(MusicFolder, "StreamingAssets");
            VideoLibrary.YouTube.CatalogueFolder = Path.Combine(MusicFolder, "YouTube");
            // The Folder assignment after each ??= runs on every build, so a MusicFolder changed
            // between builds reaches the reused servers.
            audiusServer ??= new AudiusServer();
            audiusServer.Folder = Path.Combine(MusicFolder, "Audius");
            cloudServer ??= new FileServer();
            cloudServer.Folder = Path.Combine(MusicFolder, "Cloud");

            BuildPhoneTracks(menu);
            BuildBundledLibrary(menu);
            BuildCloudLibrary(menu);
            BuildAudius(menu);
            BuildYouTube(menu);
        }

        static void BuildPhoneTracks(StartMenuUIModule menu)
        {
            // The row is configured inside the callback. Its favImg is a colour-lerping Image from
            // ColorSetter, and Wire.Blanks runs after the fields above are set.
            var row = Engine.CreatePrefab("TrackListElem", go =>
            {
                var elem = go.AddComponent<TrackListElem>();
                elem.button = go.AddComponent<Button>();
                elem.favImg = ColorSetter("Fav", go.transform);
                Wire.Blanks(elem);
            });
            // The screen starts inactive; only the PhoneTracksButton handler below calls ui.Enable
            // on it.
            var screen = Inactive("PhoneTracks", menu.trackSelectMode);
            var view = Wire.Add<PageView>("PageView", screen);
            view.viewRect = Wire.Add<RectTransform>("View", view.transform);
            view.viewRect.sizeDelta = new Vector2(400, 250);
            view.Height = 40;
            view.Spacing = 10;
            Wire.Blanks(view);
            var ui = screen.gameObject.AddComponent<SelectLocalTrackUI>();
            Wire.Set(ui, "uiModule", menu);
            Wire.Set(ui, "trackListElem_prefab", row.GetComponent<TrackListElem>());
            Wire.Set(ui, "pageView", view);
            Wire.Set(ui, "shuffleImage", ColorSetter("Shuffle", screen));
            Wire.Set(ui, "favImage", ColorSetter("Favourites", screen));
            Wire.Set(ui, "searchField", Wire.Add<InputField>("TrackSearchField", screen));
            Wire.Blanks(ui);
            // The emptyLabel field is read after Wire.Blanks(ui) and cast to GameObject. Nothing
            // in this method sets it, so it has to hold a GameObject by this point. The label is
            // then created under it.
            Wire.Add<Text>("NoTracks", ((GameObject)Wire.Get(ui, "emptyLabel")).transform).text = "No music found";
            // The camera is moved to the local-tracks view before the UI is enabled.
            Opens("PhoneTracksButton", menu, () =>
            {
                menu.MoveCameraToLocalTracksMenu();
                ui.Enable();
            });
        }

        /// <summary>
        /// Builds the bundled library from the files in StreamingAssets/GameMusic. Each file is
        /// titled by its name without extension and credited to "Music Racer". The method then
        /// builds the canvas screen whose buttons play the tracks.
        /// </summary>
        static void BuildBundledLibrary(StartMenuUIModule menu)
        {
            var library = Wire.Add<LocalMusicLibrary>("LocalMusicLibrary", menu.trackSelectMode);
            string folder = Path.Combine(Engine.StreamingAssetsPath, "GameMusic");
            // The file paths are sorted ordinally, so the order does not depend on the file system
            // or culture. In ordinal order "Zed.mp3" comes before "abc.mp3", because 'Z' (90) is
            // below 'a' (97). A missing folder gives an empty list instead of an exception. A file
            // Song.ogg becomes title Song with audio file name Song.ogg, and its sound length is
            // left empty.
            library.gameMusicLibraryFiles = (Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>())
                .Select(f => new LocalMusicLibrary.FileMusicElementClass { title = Path.GetFileNameWithoutExtension(f), artist = "Music Racer", audioFileName = Path.GetFileName(f), soundLength = "" })
                .ToList();
            // The Canvas sits on an inactive RectTransform, and the BundledLibraryButton handler
            // activates it.
            var canvas = Inactive("BundledLibrary", menu.trackSelectMode).gameObject.AddComponent<Canvas>();
            var button = Engine.CreatePrefab("LibraryButton", go =>
            {
                Wire.Add<Text>("Label", go.transform);
                // The persistent listener points at this prefab's own LibraryElement, so every
                // button cloned from it plays through its own element.
                Clicks(go.AddComponent<Button>().gameObject, go.AddComponent<LibraryElement>().ClickPlay);
            });
            var ui = canvas.gameObject.AddComponent<SelectLocalLibraryTrackUI>();
            ui.uiModule = menu;
            ui.canvas = canvas;
            // The link runs both ways: the library holds the UI directly, and the UI gets the
            // library through its localMusicLibrary field below.
            library.selectLibraryTrackUI = ui;
            Wire.Set(ui, "localMusicLibrary", library);
            Wire.Set(ui, "elementsTransformParent", Wire.Add<RectTransform>("Elements", canvas.transform));
            Wire.Set(ui, "elementInstance", button.GetComponent<Button>());
            Wire.Set(ui, "backBtn", Wire.Add<Button>("LibraryBack", canvas.transform));
            Opens("BundledLibraryButton", menu, () => canvas.gameObject.SetActive(true));
        }

        /// <summary>
        /// Turns CloudTracks into the cloud library's entries, each pointing at an .mp3 on the
        /// cloud server. It then builds the main-menu list that shows them with waiting, progress,
        /// play, watch-video, buy and hot controls.
        /// </summary>
        static void BuildCloudLibrary(StartMenuUIModule menu)
        {
            var cloud = Wire.Add<CloudMusicLibrary>("CloudMusicLibrary");
            cloud.uiModule = menu;
            // The URL is built from the server Url, a slash, the escaped title and ".mp3", so
            // GoldenHour gives Url + "/GoldenHour.mp3". A title with a space would carry %20 in
            // its URL. The filename itself has no extension. IsGold is true only when the price is
            // above 0, so GoldenHour (500) is bought. The two priced at 0 are marked IsAD and
            // unlocked by video.
            cloud.cloudMusicLibrary = CloudTracks.Select(t => new CloudMusicLibrary.CloudMusicClass
            {
                url = cloudServer.Url + "/" + Uri.EscapeDataString(t.title) + ".mp3", filename = t.title, title = t.title, artist = t.artist,
                soundLength = t.length, IsAD = t.video, IsGold = t.gold > 0, GoldNum = t.gold, IsHot = t.hot,
            }).ToList();

            var row = Engine.CreatePrefab("CloudTrack", go =>
            {
                var element = go.AddComponent<LibraryElement>();
                // Marks the row as a cloud entry. Of the controls created below, only the Waiting
                // label starts active.
                Wire.Set(element, "libraryType", LibraryElement.LibraryTypeEnum.Cloud);
                Wire.Set(element, "titleText", Wire.Add<Text>("CloudTitle", go.transform));
                Wire.Set(element, "loadingUI", Labelled("Waiting", "Waiting...", go.transform, true));
                Wire.Set(element, "loadingProgressUI", Labelled("Progress", "", go.transform, false));
                // This reads back the GameObject stored in loadingProgressUI on the previous line
                // and takes its Text, so those two lines must stay in this order.
                Wire.Set(element, "loadingProgressTxt", ((GameObject)Wire.Get(element, "loadingProgressUI")).GetComponent<Text>());
                // Clicks registers on the Button that Labelled adds to each label, targeting this
                // prefab's element. It returns the label's GameObject, which is stored in the
                // field.
                Wire.Set(element, "playUI", Clicks(Labelled("Play", "Play", go.transform, false), element.ClickPlay));
                Wire.Set(element, "AdButton", Clicks(Labelled("WatchVideo", "Watch a video", go.transform, false), element.ClickShowAD));
                Wire.Set(element, "buyBtn", Clicks(Labelled("Buy", "", go.transform, false), element.BuySong));
                Wire.Set(element, "hotIcon", Labelled("Hot", "HOT", go.transform, false));
            });
            // This list lives under the main menu rather than trackSelectMode. It receives the row
            // prefab as elementInstance and CloudRows inside CloudList as elementsTransformParent.
            var main = Wire.Add<MainMenuUI>("MainMenuUI", menu.mainMenuTransform);
            var list = Wire.Add<RectTransform>("CloudList", main.transform);
            Wire.Set(main, "uiModule", menu);
            Wire.Set(main, "cloudMusicLibrary", cloud);
            Wire.Set(main, "elementsTransformParent", Wire.Add<RectTransform>("CloudRows", list));
            Wire.Set(main, "elementInstance", row);
            Wire.Set(main, "tipPrefab", Engine.CreatePrefab("MoreSoon", go => Wire.Add<Text>("MoreSoonText", go.transform).text = "More tracks soon"));
            Wire.Set(main, "scroll", Wire.Add<ScrollRect>("CloudScroll", list));
            Wire.Blanks(main);
            // As with emptyLabel for the phone tracks, CodeNotEnough is read as a GameObject only
            // after Wire.Blanks(main) has run.
            Wire.Add<Text>("NotEnoughCoins", ((GameObject)Wire.Get(main, "CodeNotEnough")).transform).text = "Not enough coins";
        }

        /// <summary>
        /// Builds the Audius screen from three parts. A WebRequestAudius client sends trending and
        /// track requests. An AudiusUIManager drives it. Two lists of four result slots, Trend and
        /// Search, show the results.
        /// </summary>
        static void BuildAudius(StartMenuUIModule menu)
        {
            var root = Inactive("Audius", menu.trackSelectMode);
            var web = root.gameObject.AddComponent<WebRequestAudius>();
            // Both server fields get the same Url, so trending and track requests go to the one
            // AudiusServer built in BuildMusicSources.
            web.trendingServer = audiusServer.Url;
            web.tracksServer = audiusServer.Url;
            var ui = root.gameObject.AddComponent<AudiusUIManager>();
            ui.uIModule = menu;
            ui.Root = root.gameObject;
            ui.RequestAudius = web;
            // The client and the manager hold each other. The manager's RequestAudius is set
            // above, and the client's audiusUIManager is set here.
            Wire.Set(web, "audiusUIManager", ui);
            var loading = Wire.Add<Text>("AudiusLoading", root);
            // The loading text starts hidden and is shared: the client's LoadScreen and the
            // manager's loadingScreen are the same GameObject.
            loading.gameObject.SetActive(false);
            web.LoadScreen = loading.gameObject;
            Wire.Set(ui, "loadingScreen", loading.gameObject);
            Wire.Set(ui, "loadingScreenText", loading);
            Wire.Set(ui, "inputField", Wire.Add<InputField>("AudiusSearchField", root));
            Wire.Set(ui, "genreText", Ui<Text>("Genre", root));
            // Each object is named "Audius_" plus its field name, for example searchButton becomes
            // Audius_searchButton.
            foreach (var name in new[] { "searchButton", "left", "right", "leftSearch", "rightSearch", "leftGenre", "rightGenre" })
                Wire.Set(ui, name, Ui<Button>("Audius_" + name, root));
            // These fields receive the GameObject, not the Transform that Ui returns.
            foreach (var name in new[] { "searchBlock", "logotip", "backButton" })
                Wire.Set(ui, name, Ui<Transform>("Audius_" + name, root).gameObject);
            // Each list gets slots named Trend0 to Trend3 or Search0 to Search3. Every slot has a
            // thumbnail, play button, artist text and time text, plus a Loading image added when
            // the lists are handed over. The slot objects and the loading images are listed in the
            // same order, so index i in both lists is the same slot.
            foreach (var list in new[] { "Trend", "Search" })
            {
                var slots = Enumerable.Range(0, 4).Select(i =>
                {
                    var slot = Ui<TrendingAudiusElement>(list + i, root);
                    slot.TrackTumbnail = Wire.Add<Image>(list + "Thumbnail" + i, slot.transform);
                    slot.Play = Wire.Add<Button>(list + "Play" + i, slot.transform);
                    slot.Text = Wire.Add<Text>(list + "Artist" + i, slot.transform);
                    slot.durationText = Wire.Add<Text>(list + "Time" + i, slot.transform);
                    return slot;
                }).ToList();
                Wire.Set(ui, list == "Trend" ? "TrendingElementsObjects" : "SearchElementsObjects", slots.Select(s => s.gameObject).ToList());
                Wire.Set(ui, list == "Trend" ? "TrendLoads" : "SearchLoads", slots.Select(s => Wire.Add<Image>("Loading", s.transform)).ToList());
            }
            Wire.Blanks(ui);
            Opens("AudiusButton", menu, () => root.gameObject.SetActive(true));
        }

        /// <summary>
        /// Builds the YouTube screen in three parts. First comes a search-service object carrying a
        /// YouTubeLoader. Then an inactive group holds the search field, the popular page and the
        /// search page. Last is the SelectYouTubeTrackUI that the YouTubeButton enables.
        /// </summary>
        static void BuildYouTube(StartMenuUIModule menu)
        {
            var service = Wire.Add<YouTubeSearchAndCollect>("YouTubeSearch");
            service.gameObject.AddComponent<YouTubeLoader>();

            var screen = Inactive("YouTube", menu.trackSelectMode);
            var objects = Inactive("YouTubeObjects", screen);
            var field = Wire.Add<InputField>("YouTubeSearchField", objects);
            var popular = Inactive("PopularPage", objects).gameObject.AddComponent<YouTubePopularPage>();
            var page = Inactive("SearchPage", objects);
            // Wire.Blanks hands back the component it receives, so it can wrap the AddComponent
            // call. The YouTubeUI added next sits on the same SearchPage object.
            var search = Wire.Blanks(page.gameObject.AddComponent<YouTubeSearchPage>());
            var youTube = page.gameObject.AddComponent<YouTubeUI>();
            var searchText = Wire.Add<Text>("YouTubeQuery", page);
            // Every change to the field's text is copied into the query label that YouTubeUI gets
            // as searchText.
            field.onValueChanged.AddListener(text => searchText.text = text);
            Wire.Set(youTube, "searchText", searchText);
            Wire.Set(youTube, "cellParent", Wire.Add<RectTransform>("Cells", page));
            var loading = Labelled("YouTubeLoading", "", page, false);
            Wire.Set(youTube, "loadingScreenObject", loading);
            Wire.Set(youTube, "loadingScreenText", loading.GetComponent<Text>());
            Wire.Set(youTube, "pageCell", Engine.CreatePrefab("YouTubeCell", go =>
            {
                // The cell's button gets a persistent listener to the cell's own OnClick, so every
                // clone answers with its own cell.
                Clicks(go.AddComponent<Button>().gameObject, Wire.Blanks(go.AddComponent<YouTubeCell>()).OnClick);
            }).GetComponent<YouTubeCell>());

            var ui = screen.gameObject.AddComponent<SelectYouTubeTrackUI>();
            ui.UIModule = menu;
            ui.selectYoutubeObjects = objects.gameObject;
            Wire.Set(ui, "popularPage", popular);
            Wire.Set(ui, "searchPage", search);
            Wire.Set(ui, "inputField", field);
            Wire.Set(ui, "loadingWindow", Labelled("YouTubeWindow", "Loading...", objects, false));
            Opens("YouTubeButton", menu, ui.Enable);
        }

        /// <summary>
        /// Children added later under this object are inactive in the hierarchy until it is
        /// activated.
        /// </summary>
        static Transform Inactive(string name, Transform parent)
        {
            var t = Wire.Add<RectTransform>(name, parent);
            t.gameObject.SetActive(false);
            return t;
        }

        /// <summary>
        /// Returns the component the new object already has, or adds T when it has none. Since
        /// RectTransform derives from Transform, Ui&lt;Transform&gt; returns the RectTransform
        /// itself. Ui&lt;Button&gt; adds a new Button.
        /// </summary>
        static T Ui<T>(string name, Transform parent) where T : Component
        {
            var go = Wire.Add<RectTransform>(name, parent).gameObject;
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Used for the favourite-row, shuffle and favourites icons.
        /// </summary>
        static ImageColorSetter ColorSetter(string name, Transform parent)
        {
            var setter = Wire.Add<Image>(name, parent).gameObject.AddComponent<ImageColorSetter>();
            setter.max = Color.white;
            setter.lerpSpeed = 10;
            return setter;
        }

        /// <summary>
        /// Every label also gets a Button, and Clicks depends on it: Clicks fetches it with
        /// GetComponent&lt;Button&gt;() to register the listener. The active flag decides whether
        /// the label shows at once.
        /// </summary>
        static GameObject Labelled(string name, string text, Transform parent, bool active)
        {
            var label = Wire.Add<Text>(name, parent);
            label.text = text;
            label.gameObject.AddComponent<Button>();
            label.gameObject.SetActive(active);
            return label.gameObject;
        }

        /// <summary>
        /// The editor's wiring of a prefab's button: a persistent listener, which Instantiate points at the clone.
        /// </summary>
        static GameObject Clicks(GameObject button, UnityEngine.Events.UnityAction click)
        {
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.GetComponent<Button>().onClick, click);
            return button;
        }

        /// <summary>
        /// A button of the tracks menu that opens a source's screen.
        /// </summary>
        static void Opens(string name, StartMenuUIModule menu, Action open)
        {
            // onClick takes a UnityAction, so the Action is wrapped in a lambda. Each call adds
            // another button under trackSelectMode.
            Wire.Add<Button>(name, menu.trackSelectMode).onClick.AddListener(() => open());
        }
    }
}
