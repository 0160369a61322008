/*
 * Holds the tracks shipped under StreamingAssets/GameMusic and hands the chosen one to
 * selectLibraryTrackUI. If the path is a URL (it contains "://"), the file is read with WWW and
 * copied into persistent storage, so a plain file path can be passed on. Otherwise the
 * StreamingAssets path is used directly. The start flag, set by the two public selectors, decides
 * at the end of loading whether level and mode are also chosen and ads are shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DebugOnScreen;
using UnityEngine;

public class LocalMusicLibrary : MonoBehaviour
{
    [System.Serializable]
    public class FileMusicElementClass
    {
        public string title;
        public string artist;
        public string audioFileName;
        public string soundLength;
    }

    public List<FileMusicElementClass> gameMusicLibraryFiles = new List<FileMusicElementClass>();

    /// <summary>
    /// Labels come in list order as "artist - title", so they match the IDs passed to the select
    /// methods.
    /// </summary>
    public List<string> GetElements
    {
        get
        {
            List<string> elements = new List<string>();

            for (int i = 0; i < gameMusicLibraryFiles.Count; i++)
            {
                elements.Add(gameMusicLibraryFiles[i].artist + " - " + gameMusicLibraryFiles[i].title);
            }

            return elements;
        }
    }

    [SerializeField] public SelectLocalLibraryTrackUI selectLibraryTrackUI = null;

    /// <summary>
    /// Each selector sets this flag just before starting LoadFile, and the coroutine reads it only
    /// after its load completes.
    /// </summary>
    bool start = false;
    public void SelectMusicElement(int ID)
    {
        start = false;
        StartCoroutine(LoadFile(gameMusicLibraryFiles[ID].title, gameMusicLibraryFiles[ID].artist, gameMusicLibraryFiles[ID].audioFileName, gameMusicLibraryFiles[ID].soundLength));
    }

    public void SelectMusicElementAndStart(int ID)
    {
        start = true;
        StartCoroutine(LoadFile(gameMusicLibraryFiles[ID].title, gameMusicLibraryFiles[ID].artist, gameMusicLibraryFiles[ID].audioFileName, gameMusicLibraryFiles[ID].soundLength));
    }

    /// <summary>
    /// On a read error it logs and stops without selecting a track.
    /// </summary>
    private IEnumerator LoadFile(string title, string artist, string filename, string soundLength)
    {
        string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "GameMusic/"), filename);
        if (path.Contains("://"))
        {
            var www = new WWW(path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.LogError("Can't read");
                www.Dispose();
                yield break;
            }
            selectLibraryTrackUI.SelectTrack(title, artist, CreateFileCopy(www.bytes, filename), soundLength);
            www.Dispose();
        }
        else
        {
            selectLibraryTrackUI.SelectTrack(title, artist, path, soundLength);
        }
        // These steps run only for SelectMusicElementAndStart: previous level, standard mode, then
        // banner and interstitial ads.
        if (start)
        {
            SingletonMonoBeh<MusicRacer.UI.SelectLevelUI>.Instance.SelectPreviousLevel();
            SingletonMonoBeh<MusicRacer.UI.SelectModeUI>.Instance.SelectMode("LevelMode_Standard");

            ADmangaer.instance.ShowBanner();
            ADmangaer.instance.ShowIntertitial();
        }
    }

    /// <summary>
    /// Copies to the root of persistent data under the same file name. An existing file is returned
    /// unchanged, so the copy is written only once.
    /// </summary>
    private string CreateFileCopy(byte[] file, string filename)
    {
        string rootPath = Application.persistentDataPath.Replace("base.apk/", "");
        string path = Path.Combine(rootPath, filename);
        Debuger.Log(path);
        if (File.Exists(path)) return path;

        File.WriteAllBytes(path, file);
        return path;
    }

    /// <summary>
    /// Starts one coroutine per entry; the results are only logged.
    /// </summary>
    public void CheckLibraryAvailability()
    {
        for (int i = 0; i < gameMusicLibraryFiles.Count; i++)
        {
            string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "GameMusic/"), gameMusicLibraryFiles[i].audioFileName);
            StartCoroutine(CheckIsTrackAvailable(path, gameMusicLibraryFiles[i].title));
        }
    }

    /// <summary>
    /// Uses the same URL-versus-file split as LoadFile. For URLs, the whole file is fetched just to
    /// test whether it exists.
    /// </summary>
    private IEnumerator CheckIsTrackAvailable(string filepath, string title)
    {
        if (filepath.Contains("://"))
        {
            var www = new WWW(filepath);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.LogError("[WWW] File not found! (" + title + ")");
                www.Dispose();
                yield break;
            }
            else
            {
                Debuger.Log("[WWW] File found! (" + title + ")");
                www.Dispose();
            }
        }
        else if (File.Exists(filepath))
        {
            Debuger.Log("[IO] File found! (" + title + ")");
        }
        else
        {
            Debuger.LogError("[IO] File not found! (" + title + ")");
        }
    }
}
