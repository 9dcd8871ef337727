using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Builds the services' UnityWebRequests, each carrying the service's API key, and runs them.
/// </summary>
public class WebRequestHelper
{
    private const string ApiKeyHeader = "x-api-key";

    private readonly string _apiAccessKey;

    public WebRequestHelper(string apiAccessKey)
    {
        _apiAccessKey = apiAccessKey;
    }

    public UnityWebRequest Get(string url)
    {
        return Prepare(UnityWebRequest.Get(url));
    }

    /// <summary>
    /// The body is sent as raw JSON; UnityWebRequest.Post would form-encode it.
    /// </summary>
    public UnityWebRequest Post(string url, string body)
    {
        var request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
        request.SetRequestHeader("Content-Type", "application/json");
        return Prepare(request);
    }

    public UnityWebRequest Delete(string url)
    {
        return Prepare(UnityWebRequest.Delete(url));
    }

    /// <summary>
    /// Every HTTP answer, error statuses included, goes to onSuccess with its code and body, so the
    /// providers can read an error body; only a failed transfer (no answer, timeout) goes to onError.
    /// </summary>
    public IEnumerator Send(UnityWebRequest request, Action<long, string> onSuccess, Action<string> onError)
    {
        if (WebServicesManager.LogEnabled)
            Debug.Log(request.method + " " + request.url);

        yield return request.SendWebRequest();

        if (request.isNetworkError)
        {
            if (WebServicesManager.LogEnabled)
                Debug.LogWarning(request.method + " " + request.url + ": " + request.error);
            if (onError != null)
                onError(request.error);
        }
        else
        {
            if (WebServicesManager.LogEnabled)
                Debug.Log(request.responseCode + " " + request.downloadHandler.text);
            if (onSuccess != null)
                onSuccess(request.responseCode, request.downloadHandler.text);
        }
    }

    private UnityWebRequest Prepare(UnityWebRequest request)
    {
        // A DELETE request has no download handler of its own, and its answer body is read too.
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader(ApiKeyHeader, _apiAccessKey);
        return request;
    }
}
