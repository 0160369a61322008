/*
 * Shows one search result: the title and length at once, then a thumbnail downloaded from the
 * item's image URL. OnSelect raises OnSelectEvent with the item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace MusicRacer.UI
{
    public class YouTubeVideoPreview : MonoBehaviour
    {
        public Image Thumbnail;
        public Text Title;
        public Text Length;
        private YouTubeData.YouTubeSearchItem info;


        public event System.Action<YouTubeData.YouTubeSearchItem> OnSelectEvent;


        public YouTubeData.YouTubeSearchItem Info
        {
            get => info;
            set
            {
                info = value;
                // The setter doesn't wait: the async void update runs on its own, so the thumbnail
                // appears only after the download finishes.
                UpdateByInfoAsync(info);
            }
        }


        public void OnSelect()
        {
            OnSelectEvent?.Invoke(info);
        }


        private async void UpdateByInfoAsync(YouTubeData.YouTubeSearchItem info)
        {
            Title.text = info.Title;
            Length.text = info.Length;


            var request = UnityWebRequestTexture.GetTexture(info.ImageURL);
            await request.SendWebRequest();
            var texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
            request.Dispose();
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            var sprite = Sprite.Create(texture, new Rect(Vector2.zero, 
                                                         new Vector2(texture.width, texture.height)), 
                                                         Vector2.zero);
            Thumbnail.sprite = sprite;
        }
    }
}
