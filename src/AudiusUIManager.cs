/*
 * Drives a menu that browses Audius tracks: trending lists by genre and text search results, each
 * shown four tracks per page with downloaded cover art, plus a loading screen while a chosen track
 * is fetched. Start wires the buttons, and after 1.5 seconds LoadStateTrends restores the saved
 * genre and asks RequestAudius for data. Results come back through TrendsCallback and
 * SearchCallback, which copy them into lists that FormTrendingList and FormSearchList page
 * through. Play starts a fetch and Update shows its progress. PlayCallback then passes the track
 * to uIModule and hides Root. The genre index is kept in a small JSON file under the persistent
 * data path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;
using MusicRacer.UI;

public class AudiusUIManager : MonoBehaviour
{
    #region Non serializable values
    /// <summary>
    /// TrendsCallback takes no argument and reads Data from this field, so the field has to be
    /// assigned before that call.
    /// </summary>
    public AudiusDataModel AudiusTrendingData;
    /// <summary>
    /// Set by SearchCallback from its argument; its Data is then copied entry by entry into
    /// AudiusTrackDataSearch.
    /// </summary>
    public AudiusDataModel AudiusSearchData;
    /// <summary>
    /// Receives the chosen track in PlayCallback, which also asks it to move the camera to the mode
    /// menu.
    /// </summary>
    public StartMenuUIModule uIModule;

    /// <summary>
    /// Copy of the current trending Data that startPosition pages through. It is replaced by a new
    /// list on each non-empty trends result.
    /// </summary>
    private List<Datum> AudiusTrackDataTrends; //Данные чартов
    /// <summary>
    /// Stays null until the first search result arrives, which is why both search paging methods
    /// check for null before using it.
    /// </summary>
    private List<Datum> AudiusTrackDataSearch;

    /// <summary>
    /// Hidden by PlayCallback once a track has been handed to the start menu.
    /// </summary>
    public GameObject Root;

    /// <summary>
    /// Used for every web call made here; Update also reads its loadingRequest to show download
    /// progress.
    /// </summary>
    public WebRequestAudius RequestAudius;
    #endregion

    #region Serializable values

    [Header("LoadingScreen Settings")]
    [SerializeField]
    private GameObject loadingScreen;
    [SerializeField]
    private Text loadingScreenText;

    [Header("Search menu settings")]
    [SerializeField]
    private string nameWeSearch;
    [SerializeField]
    private Button searchButton;
    [SerializeField]
    private InputField inputField;
    //-------------//
    [SerializeField]
    private List<GameObject> TrendingElementsObjects;
    /// <summary>
    /// TrendingElementsObjects above holds the slot objects in display order. Start rebuilds this
    /// list from them, so list index and slot index match. FormTrendingList binds slots 0 to 3
    /// directly, so at least four are needed.
    /// </summary>
    [SerializeField]
    private List<TrendingAudiusElement> TrendingAudiusElements;
    [SerializeField]
    private List<GameObject> SearchElementsObjects;
    [SerializeField]
    private List<TrendingAudiusElement> SearchAudiusElements;
    /// <summary>
    /// One loading image per search slot, indexed like SearchAudiusElements; it is shown while a
    /// slot has no artwork.
    /// </summary>
    [SerializeField]
    private List<Image> SearchLoads;
    /// <summary>
    /// Same role as SearchLoads, for the trending slots.
    /// </summary>
    [SerializeField]
    private List<Image> TrendLoads;
    [SerializeField]
    private Button left;
    [SerializeField]
    private Button right;
    [SerializeField]
    private Button leftSearch;
    [SerializeField]
    private Button rightSearch;
    [SerializeField]
    private Button leftGenre;
    [SerializeField]
    private Button rightGenre;
    [SerializeField]
    private Text genreText;

    [SerializeField] private GameObject searchBlock;
    [SerializeField] private GameObject logotip;
    [SerializeField] private GameObject backButton;

    /// <summary>
    /// Each anchor below only supplies a world position, which LandscapeChange copies onto the
    /// matching element.
    /// </summary>
    [Header("Landscape UI options")]
    //-------- РАСКЛАДКА ДЛЯ ЛАНДШАФТНОЙ ОРИЕНТАЦИИ
    [SerializeField] private RectTransform LeftSearchButtonLandscape;
    [SerializeField] private RectTransform RightSearchButtonLandscape;
    [SerializeField] private RectTransform LeftTrendButtonLandscape;
    [SerializeField] private RectTransform RightTrendButtonLandscape;
    [SerializeField] private RectTransform GenreLandscape;
    [SerializeField] private RectTransform Trend3Landscape;
    [SerializeField] private RectTransform Trend4Landscape;
    [SerializeField] private RectTransform Search3Landscape;
    [SerializeField] private RectTransform Search4Landscape;
    [SerializeField] private RectTransform SearchBlockLandscape;
    [SerializeField] private RectTransform LogoLandscape;
    [SerializeField] private RectTransform BackLandscape;
    /// <summary>
    /// Anchors read the same way by PortraitChange.
    /// </summary>
    [Header("Portrait UI options")]
    //-------- РАСКЛАДКА ДЛЯ ПОРТРЕТНОЙ ОРИЕНТАЦИИ

    [SerializeField] private RectTransform LeftSearchButtonPortrait;
    [SerializeField] private RectTransform RightSearchButtonPortrait;
    [SerializeField] private RectTransform LeftTrendButtonPortrait;
    [SerializeField] private RectTransform RightTrendButtonPortrait;
    [SerializeField] private RectTransform GenrePortrait;
    [SerializeField] private RectTransform Trend3Portrait;
    [SerializeField] private RectTransform Trend4Portrait;
    [SerializeField] private RectTransform Search3Portrait;
    [SerializeField] private RectTransform Search4Portrait;
    [SerializeField] private RectTransform SearchBlockPortrait;
    [SerializeField] private RectTransform LogoPortrait;
    [SerializeField] private RectTransform BackPortrait;
    #endregion

    /// <summary>
    /// Genre index: 0 means all genres, and 1 to 46 select a case in the genre switch. The step
    /// methods keep it in 0..46, and it is written to the save file.
    /// </summary>
    public int GENRE;
    /// <summary>
    /// Value of GENRE before the last step. TrendsCallback compares it with GENRE to tell which way
    /// to keep stepping after an empty result.
    /// </summary>
    private int PREV_GENRE;
    /// <summary>
    /// Set in Start, so LoadStateTrends and SaveStateTrends depend on Start having run first.
    /// </summary>
    private string pathSave;

    /// <summary>
    /// Data index of the track shown in the first trending slot; it moves in steps of four from 0.
    /// </summary>
    private int startPosition;
    private int startPositionSearch;

    public static AudiusUIManager instance;
    /// <summary>
    /// Path handed to PlayCallback for the last track sent to the start menu.
    /// </summary>
    public string LastPath;

    #region Initialization

    /// <summary>
    /// Sets up the layout, save path, button listeners and slot lists, then defers the first trends
    /// load. Each RemoveAllListeners before AddListener keeps a handler from being wired twice if
    /// Start runs again.
    /// </summary>
    public void Start()
    {
        // Only these two orientation values choose a layout here; for any other value the scene
        // layout stays as placed.
        if (Screen.orientation == ScreenOrientation.Landscape) LandscapeChange();
        if (Screen.orientation == ScreenOrientation.Portrait) PortraitChange();
        pathSave = Application.persistentDataPath + "/saveGenre.json";
        startPosition = 0;
        searchButton.onClick.RemoveAllListeners();
        searchButton.onClick.AddListener(Search);

        // Replaces the serialized lists so they are rebuilt below from the slot objects, in the
        // same order.
        TrendingAudiusElements = new List<TrendingAudiusElement>();
        SearchAudiusElements = new List<TrendingAudiusElement>();

        AudiusTrackDataTrends = new List<Datum>();

        leftGenre.onClick.RemoveAllListeners();
        rightGenre.onClick.RemoveAllListeners();
        leftGenre.onClick.AddListener(NextJeanreLeft);
        rightGenre.onClick.AddListener(NextJeanreRight);

        // Order is kept, so display slot n is object n of the serialized list.
        foreach(GameObject g in TrendingElementsObjects)
        {
            TrendingAudiusElements.Add(g.GetComponent<TrendingAudiusElement>());
        }

        foreach (GameObject g in SearchElementsObjects)
        {
            SearchAudiusElements.Add(g.GetComponent<TrendingAudiusElement>());
        }
         
        // Search slots start with no thumbnail and no text, and their loading images stay visible
        // until a search result fills them.
        foreach(TrendingAudiusElement t in SearchAudiusElements)
        {
            t.TrackTumbnail.enabled = false;
            t.Text.text = "";
        }

        foreach(Image g in SearchLoads)
        {
            g.enabled = true;
        }

        right.onClick.RemoveAllListeners();
        left.onClick.RemoveAllListeners();

        // The trending page buttons step startPosition by four; the search buttons below do the
        // same for startPositionSearch.
        right.onClick.AddListener(NextRight);
        left.onClick.AddListener(NextLeft);

        rightSearch.onClick.RemoveAllListeners();
        leftSearch.onClick.RemoveAllListeners();

        rightSearch.onClick.AddListener(NextRightSearch);
        leftSearch.onClick.AddListener(NextLeftSearch);

        // Invoke looks up LoadStateTrends by name, so renaming that method stops this call without
        // any compile error.
        Invoke("LoadStateTrends", 1.5f);
        
    }

    /// <summary>
    /// Picks the layout from the saved "Orientation" preference rather than from the screen. A
    /// missing key reads as 1 and gives portrait; any other value gives landscape.
    /// </summary>
    public void CheckOrientation()
    {
        Debug.Log(Screen.orientation);
        if (PlayerPrefs.GetInt("Orientation", 1) != 1)
        {
            LandscapeChange();
        }
        else
        {
            PortraitChange();
        }
    }
    #endregion

    #region Landscape UI Setup

    /// <summary>
    /// Moves each listed element to the world position of its landscape anchor; unlisted elements
    /// keep their place. PortraitChange does the same with the portrait anchors, so a new element
    /// needs an anchor in both.
    /// </summary>
    public void LandscapeChange()
    {
        genreText.GetComponent<RectTransform>().position = GenreLandscape.position;
        TrendingElementsObjects[0].GetComponent<RectTransform>().position = Trend3Landscape.position;
        TrendingElementsObjects[1].GetComponent<RectTransform>().position = Trend4Landscape.position;
        SearchElementsObjects[2].GetComponent<RectTransform>().position = Search3Landscape.position;
        SearchElementsObjects[3].GetComponent<RectTransform>().position = Search4Landscape.position;

        left.GetComponent<RectTransform>().position = LeftTrendButtonLandscape.position;
        right.GetComponent<RectTransform>().position = RightTrendButtonLandscape.position;
        leftSearch.GetComponent<RectTransform>().position = LeftSearchButtonLandscape.position;
        rightSearch.GetComponent<RectTransform>().position = RightSearchButtonLandscape.position;

        searchBlock.GetComponent<RectTransform>().position = SearchBlockLandscape.position;
        logotip.GetComponent<RectTransform>().position = LogoLandscape.position;
        backButton.GetComponent<RectTransform>().position = BackLandscape.position;
    }


    public void PortraitChange()
    {
        genreText.GetComponent<RectTransform>().position = GenrePortrait.position;
        TrendingElementsObjects[0].GetComponent<RectTransform>().position = Trend3Portrait.position;
        TrendingElementsObjects[1].GetComponent<RectTransform>().position = Trend4Portrait.position;
        SearchElementsObjects[2].GetComponent<RectTransform>().position = Search3Portrait.position;
        SearchElementsObjects[3].GetComponent<RectTransform>().position = Search4Portrait.position;

        left.GetComponent<RectTransform>().position = LeftTrendButtonPortrait.position;
        right.GetComponent<RectTransform>().position = RightTrendButtonPortrait.position;
        leftSearch.GetComponent<RectTransform>().position = LeftSearchButtonPortrait.position;
        rightSearch.GetComponent<RectTransform>().position = RightSearchButtonPortrait.position;

        searchBlock.GetComponent<RectTransform>().position = SearchBlockPortrait.position;
        logotip.GetComponent<RectTransform>().position = LogoPortrait.position;
        backButton.GetComponent<RectTransform>().position = BackPortrait.position;
    }
    #endregion

    /// <summary>
    /// Hides the loading screen without the track handover that PlayCallback does.
    /// </summary>
    public void CloseLoadingScreen()
    {
        loadingScreen.SetActive(false);
    }

    /// <summary>
    /// With no save file, the all-genres list is requested. Otherwise the saved index is read,
    /// lowered by one and stepped right, so NextJeanreRight both restores it and sends the matching
    /// request. Example: a saved 12 becomes 11, then 12 again, and "Jazz" is requested. This also
    /// leaves PREV_GENRE below GENRE, so an empty result keeps moving right.
    /// </summary>
    public void LoadStateTrends()
    {
        if (File.Exists(pathSave) == false)
        {
            RequestAudius.StarterTrendsAll();
        }
        else
        {
            // The file is read whole and parsed as a string-to-int dictionary.
            StreamReader sr = new StreamReader(pathSave);
            string text = sr.ReadToEnd();
            sr.Close();
            var values = JsonConvert.DeserializeObject<Dictionary<string, int>>(text);
            // If the key is missing, TryGetValue leaves GENRE at 0. After the decrement and the
            // step right it is 0 again, and all genres are loaded.
            values.TryGetValue("genre", out GENRE);
            GENRE--;
            NextJeanreRight();
        }
    }

    /// <summary>
    /// Overwrites the file with one JSON object such as {"genre":12}, the shape LoadStateTrends
    /// reads back. It runs only from TrendsCallback after a non-empty result, so the saved index is
    /// one that returned tracks.
    /// </summary>
    public void SaveStateTrends()
    {
        StreamWriter sw = new StreamWriter(pathSave, false);
        // genre
        sw.WriteLine("{" + '"' + "genre" + '"' + ":"+GENRE+"}");
        sw.Close();
    }

    #region Audius Actions

    //НАЖАТИЕ НА КНОПКУ ПОИСКА
    public void Search()
    {
        // Empty input returns before any request, so pressing Enter in Update with an empty field
        // does nothing. Otherwise every search loading image is shown until results arrive.
        if (inputField.text == "") return;
        Debug.Log("AUDIUS SEARCH");
        nameWeSearch = inputField.text;
        RequestAudius.SearchResults(nameWeSearch);

        foreach (Image image in SearchLoads)
        {
            image.enabled = true;
        }
    }

    /// <summary>
    /// Sends a track id to RequestAudius and shows the trending loading images, not the search
    /// ones.
    /// </summary>
    public void TrackSearch(string id)
    {
        Debug.Log("AUDIUS TRACK SEARCH");
        RequestAudius.SearchTrack(id);
        foreach (Image image in TrendLoads)
        {
            image.enabled = true;
        }
    }

    public void SearchCallback(AudiusDataModel dataModel)
    {
        // A new list replaces the previous results and is shown from its first result.
        startPositionSearch = 0;
        AudiusTrackDataSearch = new List<Datum>();
        AudiusSearchData = dataModel;
        // Paging later works on this fresh copy rather than on the model's own list.
        foreach(Datum d in AudiusSearchData.Data)
        {
            AudiusTrackDataSearch.Add(d);
        }
        Debug.Log(AudiusTrackDataSearch.Count);
        // All four search thumbnails are switched on; FormSearchList then hides the ones whose
        // entry has no artwork.
        foreach (TrendingAudiusElement trending in SearchAudiusElements)
        {
            trending.TrackTumbnail.enabled = true;
        }
        FormSearchList();
    }

    //КОЛЛБЕК НА ЧАРТЫ
    public void TrendsCallback()
    {
        // An empty result is not shown: the genre keeps stepping in the direction of the last
        // move, and a new request goes out. Example: stepping right from 20 to 21 with no tracks
        // gives PREV_GENRE 20 < 21, so 22 is requested. If the two are equal, the call just
        // returns. At either end the step methods clamp without a request, which ends the chain.
        if (AudiusTrendingData.Data.Count == 0)
        {
            if (PREV_GENRE > GENRE)
            {
                NextJeanreLeft();
                return;
            }
            if (PREV_GENRE < GENRE)
            {
                NextJeanreRight();
            }
            return;
        }
        // Saved before the lists are rebuilt, and only for a result that had tracks.
        SaveStateTrends();
        startPosition = 0;
        AudiusTrackDataTrends = new List<Datum>();
        foreach (Datum d in AudiusTrendingData.Data)
        {
            AudiusTrackDataTrends.Add(d);
        }
        FormTrendingList();

        foreach (TrendingAudiusElement trending in TrendingAudiusElements)
        {
            trending.TrackTumbnail.enabled = true;
        }
    }

    /// <summary>
    /// Shows the integer with a percent sign, e.g. 37 gives "37 %"; Update calls it while the
    /// loading screen is active.
    /// </summary>
    public void SetPErcentLoading(int percent)
    {
        loadingScreenText.text = percent.ToString() + " %";
    }

    //ПЕРВАЯ ГРУППА
    public void Play(string name, string duration)
    {
        // Sends the track id passed as name to RequestAudius.GetDuration, then resets the text to
        // 0 % and opens the loading screen. PlayCallback or CloseLoadingScreen closes it again.
        RequestAudius.GetDuration(name);
        SetPErcentLoading(0);
        loadingScreen.SetActive(true);
    }


    /// <summary>
    /// Builds track info with the time converted to a string and selects it in uIModule. It then
    /// clears and hides the loading screen, records the path and hides Root.
    /// </summary>
    public void PlayCallback(string path, string title, string artist, int time)
    {
        SoundUtils.AudioTrackInfo songInfo = new SoundUtils.AudioTrackInfo(path, title, artist, time.ToString());
        uIModule.SelectTrack(songInfo);
        uIModule.MoveCameraToModeMenu();
        loadingScreenText.text = "";
        loadingScreen.SetActive(false);
        LastPath = path;
        Root.SetActive(false);
    }


    /// <summary>
    /// Steps one genre left. PREV_GENRE is set first so TrendsCallback knows the direction. Going
    /// left from 1 reaches 0 and requests all genres.
    /// </summary>
    public void NextJeanreLeft()
    {
        PREV_GENRE = GENRE;
        GENRE--;
        // From 0 the index would become -1. It is put back to 0 and nothing is requested, which
        // also ends a leftward chain started by TrendsCallback.
        if (GENRE < 0)
        {
            GENRE = 0;
            return;
        }
        if(GENRE == 0)
        {
            RequestAudius.StarterTrendsAll();
            genreText.text = "ALL GENRES";
            return;
        }
        // genre is the query form sent to RequestGenre, with URL escapes for space (+), slash
        // (%2F) and ampersand (%26); gen is the label shown to the user. Example: case 15 sends
        // "R%26B%2FSoul" and shows "R&B/Soul". NextJeanreRight holds the same table, so the two
        // must be changed together.
        string genre = "rock";
        string gen = "rock";
        switch (GENRE)
        {
            case 1:
                genre = "Electronic";
                gen = genre;
                break;
            case 2:
                genre = "Hip-Hop%2FRap";
                gen = "Hip-Hop/Rap";
                break;
            case 3:
                genre = "Metal";
                gen= genre;
                break;
            case 4:
                genre = "Rock";
                gen = genre;
                break;
            case 5:
                genre = "Alternative";
                gen = genre;
                break;
            case 6:
                genre = "Experimental";
                gen = genre;
                break;
            case 7:
                genre = "Punk";
                gen = genre;
                break;
            case 8:
                genre = "Folk";
                gen = genre;
                break;
            case 9:
                genre = "Pop";
                gen = genre;
                break;
            case 10:
                genre = "Ambient";
                gen = genre;
                break;
            case 11:
                genre = "World";
                gen = genre;
                break;
            case 12:
                genre = "Jazz";
                gen = genre;
                break;
            case 13:
                genre = "Acoustic";
                gen = genre;
                break;
            case 14:
                genre = "Funk";
                gen = genre;
                break;
            case 15:
                genre = "R%26B%2FSoul";
                gen = "R&B/Soul";
                break;
            case 16:
                genre = "Devotional";
                gen = genre;
                break;
            case 17:
                genre = "Classical";
                gen= genre;
                break;
            case 18:
                genre = "Reggae";
                gen = genre;
                break;
            case 19:
                genre = "Podcasts";
                gen = genre;
                break;
            case 20:
                genre = "Country";
                gen = genre;
                break;
            case 21:
                genre = "Spoken+World";
                gen = "Spoken World";
                break;
            case 22:
                genre = "Comedy";
                gen = genre;
                break;
            case 23:
                genre = "Blues";
                gen = genre;
                break;
            case 24:
                genre = "Kids";
                gen = genre;
                break;
            case 25:
                genre = "Audiobooks";
                gen = genre;
                break;
            case 26:
                genre = "Latin";
                gen = genre;
                break;
            case 27:
                genre = "Techno";
                gen = genre;
                break;
            case 28:
                genre = "Trap";
                gen = genre;
                break;
            case 29:
                genre = "House";
                gen = genre;
                break;
            case 30:
                genre = "Deep+House";
                gen = "Deep House";
                break;
            case 31:
                genre = "Disco";
                gen = genre;
                break;
            case 32:
                genre = "Electro";
                gen = genre;
                break;
            case 33:
                genre = "Jungle";
                gen = genre;
                break;
            case 34:
                genre = "Progressive+House";
                gen = "Progressive House";
                break;
            case 35:
                genre = "Tech+House";
                gen = "Tech House";
                break;
            case 36:
                genre = "Hardstyle";
                gen = genre;
                break;
            case 37:
                genre = "Glitch+Hop";
                gen = "Glitch Hop";
                break;
            case 38:
                genre = "Trance";
                gen = genre;
                break;
            case 39:
                genre = "Future+Bass";
                gen = "Future Bass";
                break;
            case 40:
                genre = "Future+House";
                gen = "Future House";
                break;
            case 41:
                genre = "Tropical+House";
                gen = "Tropical House";
                break;
            case 42:
                genre = "Downtempo";
                gen = genre;
                break;
            case 43:
                genre = "Drum+%26+Bass";
                gen = "Drum & Bass";
                break;
            case 44:
                genre = "Dubstep";
                gen = genre;
                break;
            case 45:
                genre = "Vaporwave";
                gen = genre;
                break;
            case 46:
                genre = "Jersey+Club";
                gen = "Jersey Club";
                break;
        }
        RequestAudius.RequestGenre(genre);
        genreText.text = gen;
    }

    /// <summary>
    /// Steps one genre right, with 46, the last case in the switch, as the top end. It is also
    /// called by LoadStateTrends and TrendsCallback.
    /// </summary>
    public void NextJeanreRight()
    {
        PREV_GENRE = GENRE;
        GENRE++;
        // From 46 the index would become 47. It is put back with no request, which ends a
        // rightward chain of empty results.
        if (GENRE > 46)
        {
            GENRE = 46;
            return;
        }
        // Also reached from -1, when LoadStateTrends restores a saved 0 or a missing key.
        if (GENRE == 0)
        {
            RequestAudius.StarterTrendsAll();
            genreText.text = "ALL GENRES";
            return;
        }
        // Same query/label pairs as in NextJeanreLeft.
        string genre = "rock";
        string gen = "rock";
        switch (GENRE)
        {
            case 1:
                genre = "Electronic";
                gen = genre;
                break;
            case 2:
                genre = "Hip-Hop%2FRap";
                gen = "Hip-Hop/Rap";
                break;
            case 3:
                genre = "Metal";
                gen = genre;
                break;
            case 4:
                genre = "Rock";
                gen = genre;
                break;
            case 5:
                genre = "Alternative";
                gen = genre;
                break;
            case 6:
                genre = "Experimental";
                gen = genre;
                break;
            case 7:
                genre = "Punk";
                gen = genre;
                break;
            case 8:
                genre = "Folk";
                gen = genre;
                break;
            case 9:
                genre = "Pop";
                gen = genre;
                break;
            case 10:
                genre = "Ambient";
                gen = genre;
                break;
            case 11:
                genre = "World";
                gen = genre;
                break;
            case 12:
                genre = "Jazz";
                gen = genre;
                break;
            case 13:
                genre = "Acoustic";
                gen = genre;
                break;
            case 14:
                genre = "Funk";
                gen = genre;
                break;
            case 15:
                genre = "R%26B%2FSoul";
                gen = "R&B/Soul";
                break;
            case 16:
                genre = "Devotional";
                gen = genre;
                break;
            case 17:
                genre = "Classical";
                gen = genre;
                break;
            case 18:
                genre = "Reggae";
                gen = genre;
                break;
            case 19:
                genre = "Podcasts";
                gen = genre;
                break;
            case 20:
                genre = "Country";
                gen = genre;
                break;
            case 21:
                genre = "Spoken+World";
                gen = "Spoken World";
                break;
            case 22:
                genre = "Comedy";
                gen = genre;
                break;
            case 23:
                genre = "Blues";
                gen = genre;
                break;
            case 24:
                genre = "Kids";
                gen = genre;
                break;
            case 25:
                genre = "Audiobooks";
                gen = genre;
                break;
            case 26:
                genre = "Latin";
                gen = genre;
                break;
            case 27:
                genre = "Techno";
                gen = genre;
                break;
            case 28:
                genre = "Trap";
                gen = genre;
                break;
            case 29:
                genre = "House";
                gen = genre;
                break;
            case 30:
                genre = "Deep+House";
                gen = "Deep House";
                break;
            case 31:
                genre = "Disco";
                gen = genre;
                break;
            case 32:
                genre = "Electro";
                gen = genre;
                break;
            case 33:
                genre = "Jungle";
                gen = genre;
                break;
            case 34:
                genre = "Progressive+House";
                gen = "Progressive House";
                break;
            case 35:
                genre = "Tech+House";
                gen = "Tech House";
                break;
            case 36:
                genre = "Hardstyle";
                gen = genre;
                break;
            case 37:
                genre = "Glitch+Hop";
                gen = "Glitch Hop";
                break;
            case 38:
                genre = "Trance";
                gen = genre;
                break;
            case 39:
                genre = "Future+Bass";
                gen = "Future Bass";
                break;
            case 40:
                genre = "Future+House";
                gen = "Future House";
                break;
            case 41:
                genre = "Tropical+House";
                gen = "Tropical House";
                break;
            case 42:
                genre = "Downtempo";
                gen = genre;
                break;
            case 43:
                genre = "Drum+%26+Bass";
                gen = "Drum & Bass";
                break;
            case 44:
                genre = "Dubstep";
                gen = genre;
                break;
            case 45:
                genre = "Vaporwave";
                gen = genre;
                break;
            case 46:
                genre = "Jersey+Club";
                gen = "Jersey Club";
                break;
        }
        RequestAudius.RequestGenre(genre);
        genreText.text = gen;
    }

    public void NextRight()
    {
        startPosition += 4;
        foreach (Image image in TrendLoads)
        {
            image.enabled = true;
        }
        // Pages move four tracks at a time. A step past the last track is taken back and the slots
        // are not redrawn. With 20 tracks the pages start at 0, 4, 8, 12 and 16.
        if (startPosition >= AudiusTrackDataTrends.Count)
        {
            foreach (Image image in TrendLoads)
            {
                image.enabled = false;
            }
            startPosition -= 4;
            return;
        }
        // Thumbnails are hidden before the redraw; GetTexture turns each one back on when its
        // artwork arrives.
        foreach (TrendingAudiusElement trending in TrendingAudiusElements)
        {
            trending.TrackTumbnail.enabled = false;
        }
        FormTrendingList();
    }

    /// <summary>
    /// Steps back four tracks. Below 0 the position is set back to 0, the loading images are hidden
    /// again and the slots keep what they show.
    /// </summary>
    public void NextLeft()
    {
        startPosition -= 4;
        foreach (Image image in TrendLoads)
        {
            image.enabled = true;
        }
        if (startPosition < 0)
        {
            foreach (Image image in TrendLoads)
            {
                image.enabled = false;
            }
            startPosition = 0;
            return;
        }
        foreach (TrendingAudiusElement trending in TrendingAudiusElements)
        {
            trending.TrackTumbnail.enabled = false;
        }
        FormTrendingList();
    }


    /// <summary>
    /// A null list and an empty list are both ignored, so these buttons do nothing before the first
    /// search result.
    /// </summary>
    public void NextRightSearch()
    {
        if (AudiusTrackDataSearch == null) return;
        if (AudiusTrackDataSearch.Count == 0)      return;
        startPositionSearch += 4;
        // Same four-result step as the trending pages: a step past the last result is taken back
        // without a redraw.
        if (startPositionSearch >= AudiusTrackDataSearch.Count)
        {
            startPositionSearch -= 4;
            return;
        }
        FormSearchList();
    }

    /// <summary>
    /// Steps back four results, floored at 0, without a redraw when the floor is hit.
    /// </summary>
    public void NextLeftSearch()
    {
        if (AudiusTrackDataSearch == null) return;
        if (AudiusTrackDataSearch.Count == 0) return;
        startPositionSearch -= 4;
        if (startPositionSearch < 0)
        {
            startPositionSearch = 0;
            return;
        }
        FormSearchList();
    }
    #endregion

    #region FormThings

    public void FormTrendingList()
    {
        // Fills up to four slots. The slot index is i - startPosition, so with startPosition 8,
        // data entry 8 goes to slot 0.
        for (int i = startPosition; i < startPosition + 4 && i < AudiusTrackDataTrends.Count; i++)
        {
            // A null entry is skipped, and its slot keeps whatever it showed before.
            if (AudiusTrackDataTrends.Count > 0 && AudiusTrackDataTrends[i] != null)
            {
                // The Id and Duration stored on the slot are what its Play listener reads when the
                // button is clicked.
                TrendingAudiusElements[i - startPosition].Id = AudiusTrackDataTrends[i].Id;
                // Without artwork, the slot shows its loading image instead of a thumbnail.
                if (AudiusTrackDataTrends[i].Artwork != null)
                {
                   // Starts one coroutine per slot; it fills the thumbnail at index i -
                   // startPosition when its download ends.
                   StartCoroutine(GetTexture(AudiusTrackDataTrends[i].Artwork.smallArtwork, i - startPosition));
                }
                else
                {
                    TrendLoads[i - startPosition].enabled = true;
                    TrendingAudiusElements[i - startPosition].TrackTumbnail.enabled = false;
                }
                TrendingAudiusElements[i - startPosition].Text.text = AudiusTrackDataTrends[i].User.Name;
                TrendingAudiusElements[i - startPosition].Duration = AudiusTrackDataTrends[i].Duration;
                TrendingAudiusElements[i - startPosition].durationText.text = IntToTime(AudiusTrackDataTrends[i].Duration);
            }
        }
        // Each lambda reads the slot's Id and Duration at click time, not when it is bound, so it
        // follows whatever the last fill wrote. RemoveAllListeners first keeps one listener per
        // button across redraws.
        TrendingAudiusElements[0].Play.onClick.RemoveAllListeners();
        TrendingAudiusElements[0].Play.onClick.AddListener(() => Play(TrendingAudiusElements[0].Id, TrendingAudiusElements[0].Duration.ToString()));
        TrendingAudiusElements[1].Play.onClick.RemoveAllListeners();
        TrendingAudiusElements[1].Play.onClick.AddListener(() => Play(TrendingAudiusElements[1].Id, TrendingAudiusElements[1].Duration.ToString()));
        TrendingAudiusElements[2].Play.onClick.RemoveAllListeners();
        TrendingAudiusElements[2].Play.onClick.AddListener(() => Play(TrendingAudiusElements[2].Id, TrendingAudiusElements[2].Duration.ToString()));
        TrendingAudiusElements[3].Play.onClick.RemoveAllListeners();
        TrendingAudiusElements[3].Play.onClick.AddListener(() => Play(TrendingAudiusElements[3].Id, TrendingAudiusElements[3].Duration.ToString()));
    }

    /// <summary>
    /// Turns seconds into "mm : ss", or "hh : mm : ss" from one hour up. Example: 125 gives 0 h, 2
    /// min and 5 s, shown as "02 : 05". 3725 gives 1 h, 62 - 60 = 2 min and 3725 - 120 - 3600 = 5
    /// s, shown as "01 : 02 : 05".
    /// </summary>
    private string IntToTime(int amount)
    {
        int hours = amount / 3600;
        int minutes = amount / 60 - hours * 60;
        int seconds;
        if (hours < 1)
        {
            seconds = amount - minutes * 60;
        }
        else
        {
            seconds = amount - minutes * 60 - hours * 3600;
        }

        if (hours >= 1)
        {
            return string.Format("{0:00} : {1:00} : {2:00}", hours, minutes, seconds);
        }
        return string.Format("{0:00} : {1:00}", minutes, seconds);
    }

    //ФОРМИРОВАНИЕ ПРЕВЬЮ
    IEnumerator GetTexture(string url, int idInArray)
    {
        // Downloads one artwork image for trending slot idInArray. On a network or HTTP error, the
        // slot hides its thumbnail and shows its loading image. On success, the texture becomes a
        // centred sprite at 100 pixels per unit and replaces the loading image.
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            TrendingAudiusElements[idInArray].TrackTumbnail.enabled = false;
            TrendLoads[idInArray].enabled = true;
        }
        else
        {
            Texture myTexture = DownloadHandlerTexture.GetContent(www);
            Debug.Log(myTexture);
            Sprite sprite = Sprite.Create(myTexture as Texture2D, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
            TrendLoads[idInArray].enabled = false;
            TrendingAudiusElements[idInArray].TrackTumbnail.sprite = sprite;
            TrendingAudiusElements[idInArray].TrackTumbnail.enabled = true;
        }
        // Disposed after either branch so the request's resources are released.
        www.Dispose();
    }

    /// <summary>
    /// Same download for a search slot. The difference is that a success also turns on every search
    /// thumbnail before setting its own sprite.
    /// </summary>
    IEnumerator GetTextureForSearchList(string url, int idInArray)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            SearchAudiusElements[idInArray].TrackTumbnail.enabled = false;
            SearchLoads[idInArray].enabled = true;
        }
        else
        {
            Texture myTexture = DownloadHandlerTexture.GetContent(www);
            Debug.Log(myTexture);
            Sprite sprite = Sprite.Create(myTexture as Texture2D, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
            foreach(TrendingAudiusElement t in SearchAudiusElements)
            {
                t.TrackTumbnail.enabled = true;
            }
            SearchLoads[idInArray].enabled = false;
            SearchAudiusElements[idInArray].TrackTumbnail.sprite = sprite;
            SearchAudiusElements[idInArray].TrackTumbnail.enabled = true;
        }
        www.Dispose();
    }

    private void FormSearchList()
    {
        // Same four-slot rule as the trending list.
        for (int i = startPositionSearch; i < startPositionSearch + 4 && i < AudiusTrackDataSearch.Count; i++)
        {
            SearchAudiusElements[i - startPositionSearch].Id = AudiusTrackDataSearch[i].Id;
            // The null-conditional treats a missing Artwork object and a missing small URL alike:
            // both show the loading image.
            if (AudiusTrackDataSearch[i].Artwork?.smallArtwork != null)
            {
                StartCoroutine(GetTextureForSearchList(AudiusTrackDataSearch[i].Artwork.smallArtwork, i - startPositionSearch));
            }
            else
            {
                SearchLoads[i - startPositionSearch].enabled = true;
                SearchAudiusElements[i - startPositionSearch].TrackTumbnail.enabled = false;
            }
            SearchAudiusElements[i - startPositionSearch].Text.text = AudiusTrackDataSearch[i].User.Name;
            SearchAudiusElements[i - startPositionSearch].durationText.text = IntToTime(AudiusTrackDataSearch[i].Duration);
        }
        // As in FormTrendingList, the listeners read the slot at click time and are reset on each
        // redraw.
        SearchAudiusElements[0].Play.onClick.RemoveAllListeners();
        SearchAudiusElements[0].Play.onClick.AddListener(() => Play(SearchAudiusElements[0].Id, SearchAudiusElements[0].Duration.ToString()));
        SearchAudiusElements[1].Play.onClick.RemoveAllListeners();
        SearchAudiusElements[1].Play.onClick.AddListener(() => Play(SearchAudiusElements[1].Id, SearchAudiusElements[1].Duration.ToString()));
        SearchAudiusElements[2].Play.onClick.RemoveAllListeners();
        SearchAudiusElements[2].Play.onClick.AddListener(() => Play(SearchAudiusElements[2].Id, SearchAudiusElements[2].Duration.ToString()));
        SearchAudiusElements[3].Play.onClick.RemoveAllListeners();
        SearchAudiusElements[3].Play.onClick.AddListener(() => Play(SearchAudiusElements[3].Id, SearchAudiusElements[3].Duration.ToString()));
    }
    #endregion
    /// <summary>
    /// Runs every frame. Enter or keypad Enter triggers Search, which ignores an empty field. While
    /// RequestAudius has a request and the loading screen is active, the percentage is refreshed.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            Search();
        }
        if (RequestAudius.loadingRequest != null)
        {
            if (loadingScreen.activeInHierarchy)
            {
                // downloadProgress runs from 0 to 1, and the cast truncates, so 0.375 shows "37
                // %".
                SetPErcentLoading((int)(RequestAudius.loadingRequest.downloadProgress * 100));
            }
        }
    }
}
