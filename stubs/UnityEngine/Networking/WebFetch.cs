// Stand-in for the transport under UnityEngine's UnityWebRequest and WWW: real HTTP (or a local file) on a worker, results delivered on the main thread.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class WebFetch
    {
        static readonly HttpClient client = new HttpClient();

        public static void Start(string url, CancellationToken cancel, Action<float> progress, Action<byte[], string, bool> done)
        {
            Task.Run(async () =>
            {
                byte[] data = null;
                string error = null;
                bool httpError = false;
                try
                {
                    string path = LocalPath(url);
                    if (path != null)
                    {
                        data = await File.ReadAllBytesAsync(path, cancel);
                    }
                    else
                    {
                        using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel);
                        data = await Read(response, cancel, progress);
                        if (!response.IsSuccessStatusCode)
                        {
                            httpError = true;
                            error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                        }
                    }
                }
                catch (Exception e) when (!cancel.IsCancellationRequested)
                {
                    // Failures carry the .NET exception message rather than Unity's own error
                    // strings.
                    error = e.InnerException?.Message ?? e.Message;
                }
                if (!cancel.IsCancellationRequested)
                {
                    Engine.Post(() => done(data, error, httpError));
                }
            });
        }

        internal static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                return url.Substring(11).Replace("!/", "/");
            }
            return url.StartsWith("file://") ? url.Substring(7) : null;
        }

        static async Task<byte[]> Read(HttpResponseMessage response, CancellationToken cancel, Action<float> progress)
        {
            long? length = response.Content.Headers.ContentLength;
            using var source = await response.Content.ReadAsStreamAsync(cancel);
            using var sink = new MemoryStream();
            var buffer = new byte[32768];
            int read;
            while ((read = await source.ReadAsync(buffer, cancel)) > 0)
            {
                sink.Write(buffer, 0, read);
                if (length > 0)
                {
                    progress?.Invoke((float)sink.Length / length.Value);
                }
            }
            return sink.ToArray();
        }
    }
}
