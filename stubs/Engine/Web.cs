// Stand-in for UnityWebRequest: requests really go out with HttpClient and complete on the frame loop.
// When the environment variable GAME_SERVER_ORIGIN is set (the host and the tests set it to the game's
// server stand-in on 127.0.0.1), every request's scheme, host and port are replaced by it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Stubs;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>A blank texture: images are not decoded here.</summary>
        public Texture2D texture => new Texture2D(2, 2);
    }
    public class UploadHandler { internal byte[] data; public string contentType; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public string url, method;
        public int timeout;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method = "GET") { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler d, UploadHandler u) : this(url, method) { downloadHandler = d; uploadHandler = u; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string url, string body, string contentType) =>
            new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(body ?? "")) { contentType = contentType });

        /// <summary>The origin a request really goes to: GAME_SERVER_ORIGIN when set.</summary>
        public static string Redirect(string url)
        {
            var origin = Environment.GetEnvironmentVariable("GAME_SERVER_ORIGIN");
            if (string.IsNullOrEmpty(origin) || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            return origin.TrimEnd('/') + u.PathAndQuery;
        }

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var task = Send();
            // The frame loop waits for a request in flight, so results arrive on the next frame whatever the wall clock.
            World.pending.Add(() =>
            {
                try { task.Wait(TimeSpan.FromSeconds(timeout > 0 ? timeout + 1 : 30)); } catch (AggregateException) { }
                if (!task.IsCompleted) { result = Result.ConnectionError; error = "Request timeout"; }
                op.Complete();
                return true;
            });
            return op;
        }

        async Task Send()
        {
            try
            {
                // When timeout is zero this stub still cancels the request after 30 seconds, and
                // SendWebRequest stops waiting after the same 30. In Unity, a timeout of zero
                // means the request never times out.
                using var cts = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(30));
                var msg = new HttpRequestMessage(new HttpMethod(method), Redirect(url));
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                using var resp = await client.SendAsync(msg, cts.Token).ConfigureAwait(false);
                responseCode = (long)resp.StatusCode;
                var body = await resp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                if (downloadHandler != null) downloadHandler.bytes = body;
                if (resp.IsSuccessStatusCode) result = Result.Success;
                else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
            }
            catch (OperationCanceledException) { result = Result.ConnectionError; error = "Request timeout"; }
            catch (Exception e) { result = Result.ConnectionError; error = e.GetBaseException().Message; }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
