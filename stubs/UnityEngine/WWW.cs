// Stand-in for Unity's WWW: a real HTTP GET with .NET's HttpClient, which honours the http_proxy
// setting. UnityEngine.Networking is here only because the scripts import it.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Fetch(url);
        }

        async Task<byte[]> Fetch(string url)
        {
            using HttpResponseMessage answer = await client.GetAsync(url);
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsByteArrayAsync();
        }

        public bool isDone => download.IsCompleted;
        public float progress => isDone ? 1f : 0f;
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : null;
        public string data => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        public string error => !isDone || download.IsCompletedSuccessfully ? null : download.Exception?.GetBaseException().Message ?? "Request timed out";

        /// <summary>Unity frees the request's native side here; the stand-in's task holds nothing to free.</summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
}
