/*
 * Base MonoBehaviour for HTTP API clients. It owns one WebRequestHelper built from the subclass's
 * ApiAccessKey. Its Get, Post and Delete overloads create a request through that helper, set the
 * timeout and start the helper's Send as a coroutine on this component. Replies go to the caller's
 * callbacks. Subclasses use the static Fire helpers to invoke their public delegate fields and to
 * turn error bodies into messages.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

public abstract class ApiProviderBase : MonoBehaviour {

    /// <summary>
    /// Read once, in Awake, when the helper is built; a value that changes later doesn't reach the
    /// helper.
    /// </summary>
    protected abstract string ApiAccessKey { get; }

    /// <summary>
    /// Shared by every request this component sends; null until Awake has run.
    /// </summary>
    private WebRequestHelper _requestHelper;

    /// <summary>
    /// Unity calls this when the component is created. A subclass that overrides it must call
    /// base.Awake, or _requestHelper stays null and every request method throws.
    /// </summary>
    protected virtual void Awake() {
        _requestHelper = new WebRequestHelper(ApiAccessKey);
    }

    protected void Get(string url, Action<long, string> onSuccess, Action<string> onError)
    {
        Get(url, timeout: 0, onSuccess: onSuccess, onError: onError);
    }

    protected void Get(string url, int timeout, Action<long, string> onSuccess, Action<string> onError)
    {
        var request = _requestHelper.Get(url);
        // The timeout is set after the helper creates the request and before Send starts. The
        // coroutine runs on this MonoBehaviour, so Unity stops it if the GameObject is deactivated
        // or destroyed.
        request.timeout = timeout;
        StartCoroutine(_requestHelper.Send(request, onSuccess, onError));
    }

    protected void Post(string url, string requestText, Action<long, string> onSuccess, Action<string> onError)
    {
        Post(url, requestText, timeout: 0, onSuccess: onSuccess, onError: onError);
    }

    protected void Post(string url, string requestText, int timeout, Action<long, string> onSuccess, Action<string> onError)
    {
        var request = _requestHelper.Post(url, requestText);
        request.timeout = timeout;
        StartCoroutine(_requestHelper.Send(request, onSuccess, onError));
    }

    protected void Delete(string url, Action<long, string> onSuccess, Action<string> onError)
    {
        Delete(url, timeout: 0, onSuccess: onSuccess, onError: onError);
    }

    protected void Delete(string url, int timeout, Action<long, string> onSuccess, Action<string> onError)
    {
        var request = _requestHelper.Delete(url);
        request.timeout = timeout;
        StartCoroutine(_requestHelper.Send(request, onSuccess, onError));
    }

    /// <summary>
    /// Delegate fields stay null until something subscribes, and this check stops an unsubscribed
    /// event from throwing; the overloads for one to three arguments follow the same rule.
    /// </summary>
    protected static void FireSuccessEvent(Action successEvent)
    {
        if (successEvent != null)
            successEvent();
    }

    protected static void FireSuccessEvent<T>(T eventData, Action<T> successEvent)
    {
        if (successEvent != null)
            successEvent(eventData);
    }

    protected static void FireSuccessEvent<T1, T2>(T1 eventData1, T2 eventData2, Action<T1, T2> successEvent)
    {
        if (successEvent != null)
            successEvent(eventData1, eventData2);
    }

    protected static void FireSuccessEvent<T1, T2, T3>(T1 eventData1, T2 eventData2, T3 eventData3, Action<T1, T2, T3> successEvent)
    {
        if (successEvent != null)
            successEvent(eventData1, eventData2, eventData3);
    }

    /// <summary>
    /// Reads the message from the body as an ErrorResponseBody. If parsing or reading the message
    /// throws, the raw body is passed on unchanged. When no handler is attached, the body is not
    /// parsed at all.
    /// </summary>
    protected static void FireErrorEvent(string responseText, Action<string> errorEvent)
    {
        if (errorEvent != null)
        {
            string message;
            try
            {
                ErrorResponseBody errorResponse = ErrorResponseBody.FromJson(responseText);
                // Only the parse is guarded; the handler runs once, outside the try.
                message = errorResponse.message;
            }
            catch
            {
                message = responseText;
            }
            errorEvent(message);
        }
    }

    /// <summary>
    /// Same fallback as the non-generic version, but eventData is also passed unchanged to the
    /// handler along with the message or raw text.
    /// </summary>
    protected static void FireErrorEvent<T>(T eventData, string responseText, Action<T, string> errorEvent)
    {
        if (errorEvent != null)
        {
            try
            {
                ErrorResponseBody errorResponse = ErrorResponseBody.FromJson(responseText);
                errorEvent(eventData, errorResponse.message);
            }
            catch
            {
                errorEvent(eventData, responseText);
            }
        }
    }
}
