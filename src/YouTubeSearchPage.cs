/*
 * Shows and hides a search-result page. When defaultSearch is set, Show runs PerformSearch with it
 * on every call; otherwise it builds the default previews only once, tracked by defaultLoaded.
 */
using MusicRacer.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YouTubeSearch;

[System.Serializable]
public class ResultClass
{
    public string desription;
    public string url;
    public string diration;
    public Sprite preview;
}
public class YouTubeSearchPage : MonoBehaviour
{
    private string inputPath, outputPath;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private Text LoadingText;

    private bool defaultLoaded;

    private List<GameObject> previews = new List<GameObject>();

    public List<ResultClass> defaultResults = new List<ResultClass>();

    public string defaultSearch;

    static bool inited;

    public void Show()
    {
        gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(defaultSearch))
            PerformSearch(defaultSearch);
        else
        if (!defaultLoaded)
        {
            // defaultLoaded is set before building, so later Shows skip this branch.
            defaultLoaded = true;
            defaultPreviews();
            generatePreviews();
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void defaultPreviews()
    {
    }
    public void PerformSearch(string request)
    {
    }
    private void generatePreviews()
    {
    }

    public void DownloadAndSelectTrack()
    {
    }

    void Awake()
    {
    }

    private void OnFFmpegFinish()
    {
    }

    private void DestroyPreviews()
    {
    }
}
