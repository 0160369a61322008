/*
 * Shows one search result as a list cell. Init stores the VideoClass, sets the title, and gets the
 * thumbnail in one of two ways: it reads a cached Thumbnail.png from the video's folder under
 * persistentDataPath, or it downloads the thumbnail URL, saves it there and then shows it.
 * Clicking the cell hands the stored VideoClass to YouTubeUI.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaLor.Modules.YouTube
{

    public class YouTubeCell : MonoBehaviour
    {

        [SerializeField] private Image thumbnail;
        [SerializeField] private Text title;


        public VideoClass trackInfo;

        /// <summary>
        /// This is the per-video cache folder, keyed by the stripped url. It reads trackInfo, so it
        /// can only be used after Init has set that field.
        /// </summary>
        string folderPath
        {
            get
            {
                return Application.persistentDataPath + "/YouTube/" + trackInfo.url + "/";
            }
        }
        public void Init(VideoClass video)
        {
            trackInfo = video;
            title.text = trackInfo.title;
            transform.localScale = Vector3.one;
            // A cached thumbnail skips the network. The first time a video is shown, its thumbnail
            // is downloaded and the cache file is written.
            if (!File.Exists(folderPath + "Thumbnail.png"))
            {
                StartCoroutine(LoadThumbnail(video.thumbnail));
            }
            else
            {
                ApplyThumbnail(LoadPNG(folderPath + "Thumbnail.png"));
            }
        }

        IEnumerator LoadThumbnail(string url)
        {
            WWW www = new WWW(url);

            // Wait for download to complete
            yield return www;
            // The texture is saved before it is applied, so the next Init for the same url finds
            // the file.
            SaveThumbnail(www.texture);
            ApplyThumbnail(www.texture);
            www.Dispose();
        }

        void SaveThumbnail(Texture2D texture)
        {
            byte[] bytes = texture.EncodeToPNG();
            string thumbnailPath = folderPath + "Thumbnail.png";
            // The per-video folder may not exist yet, and a FileStream cannot create missing
            // directories.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            FileStream fileStream = new FileStream(thumbnailPath, FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(bytes);
            fileStream.Close();
        }

        /// <summary>
        /// Returns null when the file is missing. Otherwise it returns a placeholder 2x2 texture
        /// that LoadImage resizes to the PNG's real dimensions.
        /// </summary>
        public static Texture2D LoadPNG(string filePath)
        {

            Texture2D tex = null;
            byte[] fileData;

            if (File.Exists(filePath))
            {
                fileData = File.ReadAllBytes(filePath);
                tex = new Texture2D(2, 2);
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
            }
            return tex;
        }
        void ApplyThumbnail(Texture2D texture)
        {
            // The sprite covers the whole texture and has a centred pivot.
            thumbnail.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }


        public void OnClick()
        {
            YouTubeUI.Instance.Interact(trackInfo);

        }
    }

}
