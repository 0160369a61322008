// Stand-in for the Audius API (trending by genre, search, track info, stream): an HttpListener on 127.0.0.1 over a catalogue folder (catalogue.json, the audio files, <id>.png artwork).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AudiusApi
{
    public class AudiusServer
    {
        private class Entry
        {
            public string id;
            public string title;
            public string artist;
            public string genre;
            public int duration;
            public string file;
        }

        private readonly HttpListener listener = new HttpListener();

        /// <summary>The folder of catalogue.json ([{id, title, artist, genre, duration (s), file}]) and the files.</summary>
        public string Folder { get; set; }

        public string Url { get; }

        public AudiusServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var catalogue = Catalogue();
            if (parts.Length == 2 && parts[0] == "artwork")
            {
                SendFile(context.Response, Path.Combine(Folder, parts[1]));
                return;
            }
            if (parts.Length < 3 || parts[0] != "v1" || parts[1] != "tracks")
            {
                context.Response.StatusCode = 404;
                return;
            }
            if (parts[2] == "trending")
            {
                string genre = request.QueryString["genre"];
                SendJson(context.Response, catalogue.Where(e => genre == null || string.Equals(e.genre, genre, StringComparison.OrdinalIgnoreCase)).Select(Track).ToList());
                return;
            }
            if (parts[2] == "search")
            {
                string query = request.QueryString["query"] ?? "";
                SendJson(context.Response, catalogue.Where(e => Has(e.title, query) || Has(e.artist, query)).Select(Track).ToList());
                return;
            }
            var entry = catalogue.FirstOrDefault(e => e.id == parts[2]);
            if (entry == null)
            {
                context.Response.StatusCode = 404;
            }
            else if (parts.Length == 4 && parts[3] == "stream")
            {
                SendFile(context.Response, Path.Combine(Folder, entry.file));
            }
            else
            {
                SendJson(context.Response, Track(entry));
            }
        }

        private static bool Has(string text, string query)
        {
            return text != null && text.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private List<Entry> Catalogue()
        {
            string index = Path.Combine(Folder, "catalogue.json");
            return File.Exists(index) ? JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(index)) : new List<Entry>();
        }

        private object Track(Entry e)
        {
            string art = Url + "/artwork/" + e.id + ".png";
            return new Dictionary<string, object>
            {
                ["id"] = e.id,
                ["title"] = e.title,
                ["genre"] = e.genre,
                ["duration"] = e.duration,
                ["user"] = new Dictionary<string, object> { ["name"] = e.artist },
                ["artwork"] = new Dictionary<string, object> { ["150x150"] = art, ["480x480"] = art, ["1000x1000"] = art },
            };
        }

        private static void SendJson(HttpListenerResponse response, object data)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Dictionary<string, object> { ["data"] = data }));
            response.ContentType = "application/json";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        private static void SendFile(HttpListenerResponse response, string path)
        {
            if (!File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            byte[] body = File.ReadAllBytes(path);
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
