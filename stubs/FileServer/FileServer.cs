// Stand-in for the server the cloud tracks are downloaded from: an HttpListener on 127.0.0.1 that serves the files of a folder by name.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CloudFiles
{
    public class FileServer
    {
        private readonly HttpListener listener = new HttpListener();

        public string Folder { get; set; }

        public string Url { get; }

        public FileServer(int port = 0)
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
                    string path = Path.Combine(Folder, Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath)));
                    if (File.Exists(path))
                    {
                        byte[] body = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
