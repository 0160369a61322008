// Stand-in for the game's news server, on 127.0.0.1: serves a folder (the pages file, and the server address file it writes there), echoes the caller's IP and logs the impression and click reports it gets.
using System.IO;
using System.Net;
using System.Text;
using CloudFiles;
using UnityEngine;

namespace NewsStandIn
{
    public sealed class NewsServer : FileServer
    {
        public NewsServer(string root)
        {
            Folder = root;
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "serverIp.txt"), "127.0.0.1");
        }

        protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream))
                {
                    Debug.Log("News server: report " + path + " " + reader.ReadToEnd());
                }
            }
            else if (path == "/ip")
            {
                Send(response, Encoding.UTF8.GetBytes(request.RemoteEndPoint.Address + "\n"));
            }
            else
            {
                base.Answer(request, response);
            }
        }
    }
}
