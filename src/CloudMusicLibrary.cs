/*
 * Keeps a list of downloadable tracks, stores each one as an .mp3 in a CloudMusic folder under
 * persistent storage, and reports state changes to listeners through Action callbacks keyed by
 * list index. Start first reports files already on disk. It then walks the list from index 0,
 * downloading missing files one at a time with WebClient and moving to the next index when each
 * download ends, whether it failed or succeeded. Download progress is written into the shared
 * entries, where other code polls it. The selection methods act only on entries marked loaded, and
 * they pass the saved file path to the start-menu UI module.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Events;

public class CloudMusicLibrary : SingletonMonoBeh<CloudMusicLibrary>
{
    /// <summary>
    /// Per-track record. isLoaded, isLoadingInProgress and loadingProgress are runtime state
    /// written by the download chain; the other fields describe the track and how it is unlocked.
    /// </summary>
    [Serializable]
    public class CloudMusicClass
    {
        public string url;
        public string filename;
        public string title;
        public string artist;
        public string soundLength;

        public bool isLoaded;
        public bool isLoadingInProgress;
        public int loadingProgress;

        public bool IsAD;
        public bool IsGold;
        public int GoldNum;
        public bool IsHot;
    }

    /// <summary>
    /// Builds labels in list order as "artist - title", so label i belongs to entry i. For example,
    /// artist "A" and title "B" give "A - B".
    /// </summary>
    public List<string> GetElements
    {
        get
        {
            List<string> elements = new List<string>();

            for (int i = 0; i < cloudMusicLibrary.Count; i++)
            {
                elements.Add(cloudMusicLibrary[i].artist + " - " + cloudMusicLibrary[i].title);
            }

            return elements;
        }
    }

    /// <summary>
    /// Outside the editor this returns a jar URL into the app package's assets folder; in the
    /// editor it returns null.
    /// </summary>
    public string GetPreloadedTrackPath
    {
        get
        {
            if (!Application.isEditor)
            {
                return "jar:file://" + Application.dataPath + "!/" + "assets/" + "Itro & Tobu - Cloud 9.ogg";
            }

            return null;
        }
    }

    public MusicRacer.UI.StartMenuUIModule uiModule;

    public List<CloudMusicClass> cloudMusicLibrary = new List<CloudMusicClass>();

    public Action<int> OnCloudMusicLoadingError;
    public Action<int> OnCloundMusicLoaded;
    public Action<int> OnBeginLoadingCloudMusic;
    public Action<int> OnCloundMusicComplete;
    public Action<int> OnCloundMusicHotIcon;
    public Action<int, int> OnCloundMusicBuy;

    string folderPath;
    /// <summary>
    /// Index of the most recently started download; the progress handler writes into this entry.
    /// </summary>
    int lastCloudLoadingId;
    /// <summary>
    /// While this is true, each finished or failed download starts the next index.
    /// LoadMusicCloudFile clears it once the index passes the end of the list.
    /// </summary>
    bool downloadAll = true;
    private void Awake()
    {
        // Strips any "base.apk/" segment from the persistent path and creates the folder on first
        // run, so downloads have a target.
        string root = Application.persistentDataPath.Replace("base.apk/", "");

        folderPath = Path.Combine(root, "CloudMusic/");
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        Debug.Log("Cloud Music Path: " + folderPath);
    }

    private void Start()
    {
        // The permission request runs from the popup's callback; the music checks below run
        // whatever the answer.
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            PopUp.ShowInfoPopUp(Lean.Localization.LeanLocalization.GetTranslation("LEVELS WILL BE CREATED ON THE BASIS OF YOUR MUSIC, THE GAME NEEDS ACCESS TO VIEWING MUSIC ON THE DEVICE").Text, AskWritePermission);
        }
        CheckLoadedMusic();
        LoadAllCloudMusic();
    }

    public static void AskWritePermission()
    {
        Permission.RequestUserPermission(Permission.ExternalStorageWrite);
    }

    public static void AskReadPermission()
    {
        Permission.RequestUserPermission(Permission.ExternalStorageRead);
    }

    /// <summary>
    /// For each entry whose file exists, fires loaded, then complete and price for gold tracks,
    /// then the hot callback, in the same order the download paths use.
    /// </summary>
    void CheckLoadedMusic()
    {
        for (int i = 0; i < cloudMusicLibrary.Count; i++)
        {
            if (isCloudMusicLoaded(i))
            {
                OnCloundMusicLoaded(i);
                cloudMusicLibrary[i].isLoaded = true;
                cloudMusicLibrary[i].isLoadingInProgress = false;
                if (cloudMusicLibrary[i].IsGold)
                {
                    OnCloundMusicComplete(i);
                    OnCloundMusicBuy(i, cloudMusicLibrary[i].GoldNum);
                }
                if (cloudMusicLibrary[i].IsHot)
                    OnCloundMusicHotIcon(i);
            }
        }
    }

    public void LoadAllCloudMusic()
    {
        downloadAll = true;
        LoadMusicCloudFile(0);
    }

    /// <summary>
    /// An id at or beyond Count ends the chain. An entry already on disk is reported and skipped by
    /// recursing to id + 1, so a run of present files is handled in one call. Otherwise one async
    /// download starts, and the chain resumes from its completion handler. Example: with 3 entries
    /// where 0 and 1 exist, this reports 0 and 1, then starts downloading 2. A direct call made
    /// after the chain has ended fetches only that one file, because downloadAll is then false.
    /// </summary>
    public void LoadMusicCloudFile(int id)
    {
        if (cloudMusicLibrary.Count <= id)
        {
            downloadAll = false;
            return;
        }
        if (isCloudMusicLoaded(id))
        {
            OnCloundMusicLoaded(id);
            cloudMusicLibrary[id].isLoaded = true;
            cloudMusicLibrary[id].isLoadingInProgress = false;
            if (cloudMusicLibrary[id].IsGold)
            {
                OnCloundMusicComplete(id);
                OnCloundMusicBuy(id, cloudMusicLibrary[id].GoldNum);
            }      
            if (cloudMusicLibrary[id].IsHot)
                OnCloundMusicHotIcon(id);
            LoadMusicCloudFile(id + 1);
            return;
        }

        string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
        Uri url = new Uri(cloudMusicLibrary[id].url);
        WebClient client = new WebClient();
        // Each download gets its own handler built from the filename, so completion finds its
        // index without reading lastCloudLoadingId.
        client.DownloadFileCompleted += LoadingCloudMusicComplete(cloudMusicLibrary[id].filename);
        client.DownloadProgressChanged += LoadingCloudMusicProgress;
        client.DownloadFileAsync(url, path);

        lastCloudLoadingId = id;
        cloudMusicLibrary[id].isLoadingInProgress = true;
        OnBeginLoadingCloudMusic(id);
    }

    /// <summary>
    /// Writes into the entry at lastCloudLoadingId rather than looking at the sender.
    /// </summary>
    void LoadingCloudMusicProgress(object sender, DownloadProgressChangedEventArgs e)
    {
        cloudMusicLibrary[lastCloudLoadingId].loadingProgress = e.ProgressPercentage;
    }

    /// <summary>
    /// Resolves the index once, when the handler is created. On error it deletes any partial file,
    /// so isCloudMusicLoaded will not count it as downloaded, then reports the error and continues
    /// the chain. On success it fires the same callbacks as CheckLoadedMusic and continues.
    /// </summary>
    AsyncCompletedEventHandler LoadingCloudMusicComplete(string filename)
    {
        int id = GetIdByFile(filename);
        return (sender, e) =>
        {
            if (e.Error != null)
            {
                Debug.LogError("Cloud Music Loading Error: " + e.Error.Message);
                string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
                if (File.Exists(path))
                    File.Delete(path);
                OnCloudMusicLoadingError(id);
                if (downloadAll)
                    LoadMusicCloudFile(id + 1);
                return;
            }

            OnCloundMusicLoaded(id);
            cloudMusicLibrary[id].isLoadingInProgress = false;
            cloudMusicLibrary[id].isLoaded = true;
            if (cloudMusicLibrary[id].IsGold)
            {
                OnCloundMusicComplete(id);
                OnCloundMusicBuy(id, cloudMusicLibrary[id].GoldNum);
            }
            if (cloudMusicLibrary[id].IsHot)
                OnCloundMusicHotIcon(id);
            if (downloadAll)
                LoadMusicCloudFile(id + 1);
        };
    }

    private int GetIdByFile(string filename)
    {
        for (int i = 0; i < cloudMusicLibrary.Count; i++)
        {
            if (cloudMusicLibrary[i].filename == filename)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Loaded only means that filename + ".mp3" exists in folderPath; the size and content are not
    /// checked.
    /// </summary>
    public bool isCloudMusicLoaded(int id)
    {
        string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
        return File.Exists(path);
    }

    public void ClickMusicElement(int id)
    {
        if (!cloudMusicLibrary[id].isLoaded)
            return;
        string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
        SoundUtils.AudioTrackInfo info =
            new SoundUtils.AudioTrackInfo(path, cloudMusicLibrary[id].title, cloudMusicLibrary[id].artist, cloudMusicLibrary[id].soundLength);
        uiModule.SelectTrack(info);
    }

    /// <summary>
    /// In order, this selects the track, picks the previous level and the "LevelMode_Standard"
    /// mode, and then starts the race.
    /// </summary>
    public void SelectMusicElementAndStart(int id)
    {
        if (!cloudMusicLibrary[id].isLoaded)
            return;
        string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
        SoundUtils.AudioTrackInfo info =
            new SoundUtils.AudioTrackInfo(path, cloudMusicLibrary[id].title, cloudMusicLibrary[id].artist, cloudMusicLibrary[id].soundLength);
        uiModule.SelectTrack(info);

        SingletonMonoBeh<MusicRacer.UI.SelectLevelUI>.Instance.SelectPreviousLevel();
        SingletonMonoBeh<MusicRacer.UI.SelectModeUI>.Instance.SelectMode("LevelMode_Standard");

        uiModule.RunRace();
    }

    //调到关卡选择界面
    public void SelectMusicElementAndOpenType(int id)
    {
        // Does nothing for unloaded entries. Otherwise it selects the track, hides the main menu's
        // first child, moves the camera to the mode menu, and reports the title under the key
        // "music_1".
        if (!cloudMusicLibrary[id].isLoaded)
            return;
        string path = Path.Combine(folderPath, cloudMusicLibrary[id].filename + ".mp3");
        SoundUtils.AudioTrackInfo info =
            new SoundUtils.AudioTrackInfo(path, cloudMusicLibrary[id].title, cloudMusicLibrary[id].artist, cloudMusicLibrary[id].soundLength);
        uiModule.SelectTrack(info);
        SingletonMonoBeh<MainMenuUI>.Instance.transform.GetChild(0).gameObject.SetActive(false);
        uiModule.MoveCameraToModeMenu();

        UmengAdd.instance.UmengSet("music_1", cloudMusicLibrary[id].title);
    }

    //选择下载的随机曲目
    public void SelectRandomTrack()
    {
        // Gathers the indices of loaded entries and opens one of them picked at random. For
        // example, loaded entries 1, 4 and 7 give a randomIndex of 0, 1 or 2.
        var songSet = new HashSet<int>();
        for (int i = 0; i < cloudMusicLibrary.Count; i++)
        {
            if (cloudMusicLibrary[i].isLoaded)
                songSet.Add(i);
        }
        if (songSet.Count > 0)
        {
            int randomIndex;
            randomIndex = UnityEngine.Random.Range(0, songSet.Count);
            // Random.Range with int bounds excludes the maximum, so randomIndex always falls between
            // 0 and songSet.Count - 1.
            SelectMusicElementAndOpenType(new List<int>(songSet)[randomIndex]);
            return;
        }
        // Used when nothing is loaded. It selects the packaged track without a mode switch, and
        // the path is null in the editor.
        SoundUtils.AudioTrackInfo info =
           new SoundUtils.AudioTrackInfo(GetPreloadedTrackPath, "Itro & Tobu - Cloud 9", "", "");
        uiModule.SelectTrack(info);
    }
}
