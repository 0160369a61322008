// Stand-in for the game's news server: an HttpListener on 127.0.0.1 that serves a folder (the pages file, and the server address file it writes there), echoes the caller's IP and logs the impression and click reports it gets.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace NewsStandIn
{
    public sealed class NewsServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        public string Root { get; }
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        public NewsServer(string root)
        {
            Root = root;
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "serverIp.txt"), "127.0.0.1");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "NewsServer" }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                }
            }
        }

        void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            byte[] body = null;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream))
                {
                    Debug.Log("News server: report " + path + " " + reader.ReadToEnd());
                }
                body = new byte[0];
            }
            else if (path == "/ip")
            {
                body = Encoding.UTF8.GetBytes(request.RemoteEndPoint.Address + "\n");
            }
            else
            {
                string file = Path.Combine(Root, path.TrimStart('/'));
                if (File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
            }
            response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
