/*
 * Runs a YouTube search and turns the paged results into VideoClass entries in the shared static
 * videos list. StartSearch starts a coroutine that calls Search, which clears videos and awaits
 * the library's paged search into results. The coroutine polls that task each frame. On success it
 * appends one VideoClass per result, and then it raises OnSearchComplete. VideoClass holds a
 * result's title, length, thumbnail URL and url. It stores the url without the watch prefix and
 * builds full URLs and on-disk paths from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YouTubeSearch;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace GalsaLor.Modules.YouTube{

	public class YouTubeSearchAndCollect : MonoBehaviour
	{

        public static YouTubeSearchAndCollect Instance;

        System.Threading.Tasks.Task asyncOperation;
        /// <summary>
        /// The number of result pages requested from GetVideosPaged.
        /// </summary>
        [SerializeField] int resultsPagesNumber = 1;

        /// <summary>
        /// This list is static, so every reader sees the latest search. Search empties it before
        /// each new query.
        /// </summary>
        public static List<VideoClass> videos = new List<VideoClass>();

        public Action OnSearchComplete = delegate { };

        string GetYouTubeFolder
        {
            get
            {
                return Application.persistentDataPath + "/YouTube/";
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        public void StartSearch(string request)
        {
            StartCoroutine(CollectResults(request));
        }

        IEnumerator CollectResults(string request)
        {
            // Search is called directly, not through Task.Run, so videos.Clear runs synchronously
            // here before the first yield.
            asyncOperation = Search(request);

            while (!asyncOperation.IsCompleted)
            {
                yield return null;
            }
            if (asyncOperation.IsCompletedSuccessfully)
            {
                for(int i = 0; i < results.Count; i++)
                {
                    var vid = results[i];
                    videos.Add(new VideoClass(vid.getTitle(), vid.getDuration(), vid.getUrl(), vid.getThumbnail()));
                }
            }
            // A failed search completes with the emptied list.
            OnSearchComplete.Invoke();

        }

        List<VideoSearchComponents> results;



        public async System.Threading.Tasks.Task Search(string request)
        {
            videos.Clear();
            results = await new VideoSearch().GetVideosPaged(request, resultsPagesNumber);


        }
        
    }

    [Serializable]
    public class VideoClass
    {
        public string title;
        public string length;
        string _url;
        public string thumbnail;

        public string url {
            get
            {
                return _url;
            }
            set
            {
                _url = value.Replace("http://www.youtube.com/watch?v=", "");
            }
        }

        public string GetFullUrl
        {
            get
            {
                return "youtube.com/watch?v=" + url;
            }
        }

        public string GetVideoFilePath
        {
            get
            {
                string path = url;
                // The plain folder is preferred. Only when it is missing and a "[Saved] abc"
                // folder exists does the path switch, giving .../YouTube/[Saved] abc/videoFile. If
                // neither folder exists, the plain path is returned.
                if (Directory.Exists(Application.persistentDataPath + "/YouTube/" + url) == false)
                {
                    if (Directory.Exists(Application.persistentDataPath + "/YouTube/[Saved] " + url))
                    {
                        path = "[Saved] " + url;
                    }
                }
                return Application.persistentDataPath + "/YouTube/" + path + "/videoFile";
            }
        }
        public string GetAudioFilePath
        {
            get
            {
                // Uses the same folder choice as GetVideoFilePath, but the path ends in
                // audioFile.ogg.
                string path = url;
                if (Directory.Exists(Application.persistentDataPath + "/YouTube/" + url) == false)
                {
                    if (Directory.Exists(Application.persistentDataPath + "/YouTube/[Saved] " + url))
                    {
                        path = "[Saved] " + url;
                    }
                }
                return Application.persistentDataPath + "/YouTube/" + path + "/audioFile.ogg";
            }
        }
        public VideoClass(string videoTitle, string videoLength, string videoUrl, string videoThumbnail){
            title = videoTitle;
            length = videoLength;
            url = videoUrl;
            thumbnail = videoThumbnail;
        }
    }

}
