/*
 * Keeps a local cache of YouTube videos, one folder per video under persistentDataPath/YouTube,
 * and turns a chosen video into an audio track. At startup Init strips media files and unsaved
 * folders, then shows the remaining folders as page cells. Search passes the query to
 * YouTubeSearchAndCollect and rebuilds the page from its results. Interact marks the video's
 * folder as saved. It then plays existing audio, or downloads through YouTubeLoader and converts
 * through VideoConverter before raising OnSelectTrack. Each step shows a loading message and
 * yields before it works.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalsaLor.Modules.CodeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaLor.Modules.YouTube
{
    public class YouTubeUI : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate so Invoke works even with no subscribers.
        /// </summary>
        public static System.Action<SoundUtils.AudioTrackInfo> OnSelectTrack = (a) => {};
        /// <summary>
        /// Set in Awake, so other code sees the last YouTubeUI to wake.
        /// </summary>
        public static YouTubeUI Instance;
        [SerializeField] private GameObject loadingScreenObject;
        [SerializeField] private Text loadingScreenText;
        
        [Space]
        [SerializeField] private YouTubeCell pageCell;
        [SerializeField] private Transform cellParent;
        [SerializeField] private List<YouTubeCell> activeContent;
        
        [Space]
        [SerializeField] private Text searchText;
        
        /// <summary>
        /// Cache root; each subfolder name is a video's url, sometimes prefixed with "[Saved] ",
        /// and holds Title, Length and ThumbnailUrl plus optional media files.
        /// </summary>
        private string GetYouTubeFolder => Application.persistentDataPath + "/YouTube/";

        private void Awake()
        {
            Instance = this;
            // Creates the root before Init lists it; this does nothing if the folder already
            // exists.
            Directory.CreateDirectory(GetYouTubeFolder);

            Init();
        }

        public void Init()
        {
            // One-time wipe: the first run without the DeleteOldFav preference deletes every
            // cached folder and records that it happened.
            if (PlayerPrefs.GetInt("DeleteOldFav", 0) == 0)
            {
                PlayerPrefs.SetInt("DeleteOldFav", 1);
                PlayerPrefs.Save();

                DeleteAll();
            }
            
            // Order matters: the first pass drops unsaved folders without audio, and
            // DeleteLoadedVideos then strips every media file. The second pass therefore removes
            // every folder whose path lacks "[Saved] ", so only saved metadata reaches BuildPage.
            DeleteEmptyVideos();
            DeleteLoadedVideos();
            
            DeleteEmptyVideos();
            
            BuildPage(GetLoadedVideos());
        }

        /// <summary>
        /// Each folder must hold Title, Length and ThumbnailUrl or ReadAllText throws; the folder
        /// name, minus the root, becomes the video's url.
        /// </summary>
        private List<VideoClass> GetLoadedVideos()
        {
            var videos = new List<VideoClass>();
            
            foreach (var directory in Directory.GetDirectories(GetYouTubeFolder))
            {
                var title = File.ReadAllText(directory + "/Title");
                var length = File.ReadAllText(directory + "/Length");
                var url = File.ReadAllText(directory + "/ThumbnailUrl");
                
                var video = new VideoClass(title, length, directory.Replace(GetYouTubeFolder, ""), url);
                
                videos.Add(video);
            }

            return videos;
        }

        public void DeleteLoadedVideos()
        {
            // The folder list is taken once and reused by both folder loops below.
            var directories = Directory.GetDirectories(GetYouTubeFolder);
            foreach (var directory in directories)
            {
                if (File.Exists(directory + "/videoFile.mp4"))
                {
                    File.Delete(directory + "/videoFile.mp4");
                }

                if (File.Exists(directory + "/audioFile.ogg"))
                {
                    File.Delete(directory + "/audioFile.ogg");
                }

                if (File.Exists(directory + "/Thumbnail.png"))
                {
                    File.Delete(directory  + "/Thumbnail.png");
                }
            }

            // Runs only after all file deletions, so a folder emptied above can go;
            // Directory.Delete here is not recursive.
            foreach (var directory in directories)
            {
                // A folder that still holds its metadata stays, to be listed by GetLoadedVideos.
                if (Directory.Exists(directory) && Directory.GetFileSystemEntries(directory).Length == 0)
                {
                    Directory.Delete(directory);
                }
            }

            // Scans the persistentDataPath root, not the cache, and deletes any file whose path
            // contains ".mp3" anywhere.
            var files = Directory.GetFiles(Application.persistentDataPath);
            foreach (var file in files)
            {
                Debug.Log(file);
                if (file.Contains(".mp3"))
                {
                    File.Delete(file);
                }
            }
        }

        private void DeleteEmptyVideos()
        {
            var directories = Directory.GetDirectories(GetYouTubeFolder);
            
            foreach (var directory in directories)
            {
                // Folders with audio, or with "[Saved] " anywhere in the path, stay. The known
                // files are removed one by one because Directory.Delete below is not recursive and
                // throws on a folder that still holds anything.
                if (!File.Exists(directory + "/audioFile.ogg") && !directory.Contains("[Saved] "))
                {
                    if (File.Exists(directory + "/videoFile.mp4"))
                    {
                        File.Delete(directory + "/videoFile.mp4");
                    }

                    if (File.Exists(directory + "/Title"))
                    {
                        File.Delete(directory  + "/Title");
                    }

                    if (File.Exists(directory + "/Length"))
                    {
                        File.Delete(directory + "/Length");
                    }
                
                    if (File.Exists(directory + "/ThumbnailUrl"))
                    {
                        File.Delete(directory + "/ThumbnailUrl");
                    }

                    if (File.Exists(directory + "/Thumbnail.png"))
                    {
                        File.Delete(directory + "/Thumbnail.png");
                    }
                    
                    Directory.Delete(directory);
                }
            }
        }

        private void DeleteAll()
        {
            // Unlike DeleteEmptyVideos, this also removes audio and ignores the saved mark; any
            // extra file still makes Directory.Delete throw.
            var directories = Directory.GetDirectories(GetYouTubeFolder);
            foreach (var directory in directories)
            {
                if (File.Exists(directory + "/audioFile.ogg"))
                {
                    File.Delete(directory + "/audioFile.ogg");
                }

                if (File.Exists(directory + "/videoFile.mp4"))
                {
                    File.Delete(directory + "/videoFile.mp4");
                }

                if (File.Exists(directory + "/Title"))
                {
                    File.Delete(directory  + "/Title");
                }

                if (File.Exists(directory + "/Length"))
                {
                    File.Delete(directory + "/Length");
                }
                
                if (File.Exists(directory + "/ThumbnailUrl"))
                {
                    File.Delete(directory + "/ThumbnailUrl");
                }

                if (File.Exists(directory + "/Thumbnail.png"))
                {
                    File.Delete(directory + "/Thumbnail.png");
                }
                
                Directory.Delete(directory);
            }
        }

        public void Search()
        {
            ShowLoadingScreen("Searching...");
            
            StartCoroutine(BeginSearch(searchText.text));
        }

        private IEnumerator BeginSearch(string text)
        {
            // Yielding lets the loading screen draw before the search starts; the same pattern
            // precedes page building, downloading and converting.
            yield return new WaitForSeconds(0.1f);

            // Unsubscribing first keeps exactly one OnSearchFinish handler after repeated
            // searches.
            YouTubeSearchAndCollect.Instance.OnSearchComplete -= OnSearchFinish;
            YouTubeSearchAndCollect.Instance.OnSearchComplete += OnSearchFinish;
            YouTubeSearchAndCollect.Instance.StartSearch(text);
        }
        
        
        private void OnSearchFinish()
        {
            StartCoroutine(SearchFinish());
        }

        private IEnumerator SearchFinish()
        {
            ShowLoadingScreen("Building Youtube Page...");
            
            yield return new WaitForSeconds(0.1f);

            BuildPage(YouTubeSearchAndCollect.videos);
            
            HideLoadingScreen();
        }

        private void BuildPage(List<VideoClass> videos)
        {
            // Destroy takes effect at frame end, so the list is cleared at once to stop it
            // pointing at dying cells.
            foreach (var cell in activeContent)
            {
                Destroy(cell.gameObject);
            }
            
            activeContent.Clear();

            for (var i = 0; i < videos.Count; i++)
            {
                // One cell per video, in list order, parented under cellParent; an empty list
                // leaves the page empty.
                activeContent.Add(Instantiate(pageCell));
                activeContent.Last().transform.SetParent(cellParent);
                activeContent.Last().Init(videos[i]);
            }
        }

        public void Interact(VideoClass video)
        {
            // Example: for url "abc" with YouTube/abc present and no YouTube/[Saved] abc, the
            // folder is renamed to "[Saved] abc". A url already containing "[Saved]" is left
            // alone.
            if (Directory.Exists(GetYouTubeFolder + video.url) && !video.url.Contains("[Saved]") && !Directory.Exists(GetYouTubeFolder + "[Saved] " + video.url))
            {
                Directory.Move(GetYouTubeFolder + video.url, GetYouTubeFolder + "[Saved] " + video.url);
            }

            // Three outcomes: existing audio plays at once, an existing .mp4 goes straight to
            // conversion, and otherwise the video is downloaded first.
            if (!File.Exists(video.GetAudioFilePath)) //	Music is undone
            {
                if (!File.Exists(video.GetVideoFilePath + ".mp4")) //	Video file not exists
                {
                    StartCoroutine(LoadVideoFromYouTube(video));
                }
                else //	Video file is exists
                {
                    OnVideoLoaded(video);
                }
            }
            else
            {
                DeleteEmptyVideos();
                
                var info = 
                    new SoundUtils.AudioTrackInfo(video.GetAudioFilePath, video.title, "", video.length);

                OnSelectTrack.Invoke(info);
            }
        }

        private IEnumerator LoadVideoFromYouTube(VideoClass video)
        {
            ShowLoadingScreen("Loading video...");
            
            yield return new WaitForSeconds(0.1f);
            
            // Same single-subscription pattern; the handler starts conversion once the download
            // finishes.
            YouTubeLoader.Instance.OnVideoLoaded -= OnVideoLoaded;
            YouTubeLoader.Instance.OnVideoLoaded += OnVideoLoaded;
            
            // A folder is created only when neither the plain nor the saved name exists, so a
            // saved video gets no second folder.
            if (!Directory.Exists(GetYouTubeFolder + video.url + "/") && !Directory.Exists(GetYouTubeFolder + "[Saved] " + video.url + "/"))
            {
                Directory.CreateDirectory(GetYouTubeFolder + video.url + "/");
            }
                
            // The loader gets the path without an extension, while Convert reads it with ".mp4"
            // appended.
            YouTubeLoader.Instance.Load(video.GetVideoFilePath, video.GetFullUrl, video);
        }

        private void OnVideoLoaded(VideoClass video)
        {
            ShowLoadingScreen("Converting to audio...");
            
            StartCoroutine(Convert(video));
        }

        private IEnumerator Convert(VideoClass video)
        {
            yield return new WaitForSeconds(0.1f);
            
            VideoConverter.SetVideo(video);
            VideoConverter.Convert(video.GetVideoFilePath + ".mp4", video.GetAudioFilePath);
        }
        
        /// <summary>
        /// Hides the loading screen and then builds the same track info as the cached-audio branch
        /// of Interact, with an empty third field.
        /// </summary>
        public void OnConvertingFinish(VideoClass video)
        {
            HideLoadingScreen();
            
            var info = 
                new SoundUtils.AudioTrackInfo(video.GetAudioFilePath, video.title, "", video.length);

            OnSelectTrack.Invoke(info);
        }
        
        private void ShowLoadingScreen(string text)
        {
            loadingScreenText.text = text;
            loadingScreenObject.SetActive(true);
        }

        private void HideLoadingScreen()
        {
            loadingScreenText.text = "Done.";
            loadingScreenObject.SetActive(false);
        }
    }
}
