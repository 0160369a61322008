using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using VideoLibrary;


namespace GalsaLor.Modules.YouTube
{
    public class YouTubeLoader : MonoBehaviour
    {

        public static YouTubeLoader Instance;

        VideoClass video;

        byte[] Bytes;
        string pathh;
        string videourl;

        System.Net.WebClient webClient;
        FileStream SourceStream = null;

        public event AsyncCompletedEventHandler DownloadFileCompleted;

        public Action<VideoClass> OnVideoLoaded = delegate { };
        private void Awake(){
            Instance = this;
        }

        System.Threading.Tasks.Task task;
        public async void Load(string storeFilePath, string videoUrl, VideoClass videoData){
            if (!videoUrl.StartsWith("http://www."))
            {
                videoUrl = "http://www." + videoUrl;
            }
            if (videoUrl.Contains("[Saved] "))
            {
                videoUrl = videoUrl.Replace("[Saved] ", "");
            }
            video = videoData;
            videoUrl = videoUrl.Replace("[Saved] ", "");
            StartCoroutine(WaitForDownload(storeFilePath, videoUrl));
        }

        private async System.Threading.Tasks.Task asyncSave(string path, string VideoURL)
        {
            var service = VideoLibrary.YouTube.Default;
            // This local is the library's stream, not the VideoClass field. If no 360p stream
            // exists, First throws, the task faults, and WaitForDownload logs the exception
            // instead of reporting the video.
            YouTubeVideo video = service.GetAllVideos(VideoURL).First(v => v.Resolution == 360);
            using (SourceStream = File.Open(path + ".mp4", FileMode.Create))
            {
                SourceStream.Seek(0, SeekOrigin.End);
                await SourceStream.WriteAsync(video.GetBytes(), 0, video.GetBytes().Length);
            }
        }


        Stopwatch sw = new Stopwatch();

        IEnumerator WaitForDownload(string storeFilePath, string videoUrl)
        {
            // Task.Run given an async lambda unwraps the inner task, so IsCompleted turns true
            // only after the file write has finished.
            task = System.Threading.Tasks.Task.Run(() => asyncSave(storeFilePath, videoUrl));
            while (!task.IsCompleted)
            {
                yield return null;
            }
            // A faulted download is logged and not reported as loaded.
            if (task.IsCompletedSuccessfully)
            {
                OnVideoLoaded.Invoke(video);
            }
            else
            {
                UnityEngine.Debug.LogException(task.Exception);
            }
        }
    }
}
