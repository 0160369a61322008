// Stand-in for UnityEngine.Networking's UnityWebRequest, its async operation and download handlers: GET requests over real HTTP.
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;

        /// <summary>
        /// Unity's UnityWebRequest has public constructors that take a URL, a method and handlers.
        /// This one is internal and takes no method, so requests are only made through Get and
        /// UnityWebRequestTexture.GetTexture, and both fetch as GET.
        /// </summary>
        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public DownloadHandler downloadHandler { get; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public float downloadProgress { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent");
            }
            operation = new UnityWebRequestAsyncOperation();
            WebFetch.Start(url, cancel.Token, p => downloadProgress = p, (data, err, http) =>
            {
                downloadHandler.data = data;
                error = err;
                isHttpError = http;
                isNetworkError = err != null && !http;
                downloadProgress = 1f;
                operation.Finish();
            });
            return operation;
        }

        public void Dispose() => cancel.Cancel();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly TaskCompletionSource<bool> finished = new TaskCompletionSource<bool>();

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            finished.SetResult(true);
        }

        public TaskAwaiter<bool> GetAwaiter() => finished.Task.GetAwaiter();
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(data);
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandlerTexture());
    }
}
