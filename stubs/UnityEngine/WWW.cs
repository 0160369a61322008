// Stand-in for UnityEngine's WWW: a GET started at construction, awaited as a coroutine yield.
using System;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        bool done;
        Texture2D decoded;

        public WWW(string url)
        {
            WebFetch.Start(url, cancel.Token, null, (data, err, http) =>
            {
                bytes = data;
                error = err;
                done = true;
            });
        }

        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting => !done;

        /// <summary>
        /// Decodes once and reuses that texture, unlike Unity, where each read of texture allocates
        /// a new Texture2D.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (decoded == null)
                {
                    decoded = new Texture2D(2, 2);
                    if (bytes != null)
                    {
                        decoded.LoadImage(bytes);
                    }
                }
                return decoded;
            }
        }

        public void Dispose() => cancel.Cancel();
    }
}
