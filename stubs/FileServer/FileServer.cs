// Stand-in for the server the cloud tracks are downloaded from, and the one the donation offer is read from: an HttpListener on a free port of 127.0.0.1 that serves the files of a folder; the other stand-in servers answer through it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CloudFiles
{
    public class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string Folder { get; set; }

        public int Port { get; }

        public string Url => "http://127.0.0.1:" + Port;

        public FileServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        protected virtual void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            SendFile(response, Path.Combine(Folder, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
        }

        protected static void SendFile(HttpListenerResponse response, string path)
        {
            if (File.Exists(path))
            {
                Send(response, File.ReadAllBytes(path));
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        protected static void Send(HttpListenerResponse response, byte[] body)
        {
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose() => listener.Close();
    }
}
