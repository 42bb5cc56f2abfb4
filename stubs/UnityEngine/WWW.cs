// Stand-in for Unity's legacy WWW: a real HTTP request (System.Net.Http) on a background task, sent
// to the same path and query on the local server named by GAME_SERVER (default http://127.0.0.1:8080),
// never to the host in the URL, so nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        volatile bool done;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, LocalAddress(url));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            task = Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(request))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.Message; }
                finally { done = true; }
            });
        }

        /// <summary>The URL on the local server: GAME_SERVER with the path and query of the given URL.</summary>
        static string LocalAddress(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8080";
            string path = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.PathAndQuery : "/" + url.TrimStart('/');
            return server.TrimEnd('/') + path;
        }

        public string url { get; }

        /// <summary>
        /// The game loop runs faster than real time, so each poll waits up to one frame's time of real
        /// time for the answer: the game's own time-outs keep their meaning in real seconds.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (!done) task.Wait(TimeSpan.FromSeconds(Time.deltaTime));
                return done;
            }
        }

        /// <summary>Null on success; the failure or the "code reason" of a non-2xx answer.</summary>
        public string error { get { return done ? _error : null; } }
        public byte[] bytes { get { return done ? _bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }
}
