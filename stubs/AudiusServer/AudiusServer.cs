// Stand-in for the Audius API (trending by genre, search, track info, stream), on 127.0.0.1, over a catalogue folder: catalogue.json ([{id, title, artist, genre, duration (s), file}]), the audio files, <id>.png artwork.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CloudFiles;
using Newtonsoft.Json;

namespace AudiusApi
{
    public class AudiusServer : FileServer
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

        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var catalogue = Catalogue();
            if (parts.Length == 2 && parts[0] == "artwork")
            {
                SendFile(response, Path.Combine(Folder, parts[1]));
                return;
            }
            if (parts.Length < 3 || parts[0] != "v1" || parts[1] != "tracks")
            {
                response.StatusCode = 404;
                return;
            }
            if (parts[2] == "trending")
            {
                string genre = request.QueryString["genre"];
                // Matches come in catalogue order, without the ranking that the Audius trending
                // endpoint applies.
                SendJson(response, catalogue.Where(e => genre == null || string.Equals(e.genre, genre, StringComparison.OrdinalIgnoreCase)).Select(Track).ToList());
                return;
            }
            if (parts[2] == "search")
            {
                string query = request.QueryString["query"] ?? "";
                SendJson(response, catalogue.Where(e => Has(e.title, query) || Has(e.artist, query)).Select(Track).ToList());
                return;
            }
            var entry = catalogue.FirstOrDefault(e => e.id == parts[2]);
            if (entry == null)
            {
                response.StatusCode = 404;
            }
            else if (parts.Length == 4 && parts[3] == "stream")
            {
                SendFile(response, Path.Combine(Folder, entry.file));
            }
            else
            {
                SendJson(response, Track(entry));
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
            // All three artwork sizes point at the same image, whereas Audius serves each size at
            // its own resolution.
            string art = Url + "/artwork/" + e.id + ".png";
            // Only these fields are filled in; the service's track objects carry many more.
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
            Send(response, body);
        }
    }
}
