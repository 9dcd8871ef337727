// Stands in for UnityEngine.Networking.UnityWebRequest: a real HTTP request (System.Net.Http) that
// SendWebRequest runs to its end. The game's service base URLs are sent to the server stand-in
// (stubs/GameServer) at GAME_SERVER_URL [http://127.0.0.1:5080]; the URLs in src/ stay as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        // The base URLs of the five service providers in src/ (the lobby's is "*").
        static readonly string[] ServiceBaseUrls =
        {
            "https://user.api.example/prod", "https://shop.api.example/prod", "https://statistic.api.example/prod",
            "https://admin.api.example/prod", "*",
        };

        internal static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080";
        internal static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }  // seconds; 0 = none
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Delete(string url) => new UnityWebRequest(url, "DELETE");

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), ServerAddress(url));
            if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
            foreach (KeyValuePair<string, string> header in headers)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            using var cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                using HttpResponseMessage response = Client.Send(message, cancel.Token);
                // Only a connection failure or a timeout fills error here; an HTTP 4xx or 5xx
                // answer leaves error null and is seen only in responseCode, whereas Unity also
                // fills error for such answers.
                responseCode = (long)response.StatusCode;
                var body = new MemoryStream();
                response.Content.ReadAsStream(cancel.Token).CopyTo(body);
                downloadHandler?.Receive(body.ToArray());
            }
            catch (Exception e) when (e is OperationCanceledException || e is HttpRequestException || e is IOException)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            return new UnityWebRequestAsyncOperation();
        }

        static string ServerAddress(string url)
        {
            foreach (string baseUrl in ServiceBaseUrls)
                if (url.StartsWith(baseUrl + "/")) return ServerUrl.TrimEnd('/') + url.Substring(baseUrl.Length);
            return url;
        }
    }

    // The request has run to its end when SendWebRequest returns.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { done = true; }
    }
}
