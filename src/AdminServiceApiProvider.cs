/*
 * Asks the admin service for the supported client versions and reports the result through two
 * public delegate fields. GetClientVersions builds the URL and passes it to the base Get. The
 * reply arrives later in HandleGetClientVersionsSuccess, which routes it by HTTP status.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class AdminServiceApiProvider : ApiProviderBase
{
    private const string BaseUri = GameAppSettings.ADMIN_SERVICE_API_URL;
    private const string ApiKey = GameAppSettings.ADMIN_SERVICE_API_KEY;

    protected override string ApiAccessKey { get { return ApiKey; } }

    /// <summary>
    /// Receives supportedClientVersions from a 200 reply; if nothing is subscribed, the parsed
    /// result is dropped.
    /// </summary>
    public Action<string[]> ClientVersionsReceivedEvent;
    public Action<string> ClientVersionsErrorEvent;

    public AdminServiceApiProvider()
    {
    }

    public void GetClientVersions()
    {
        string url = String.Format("{0}/admin/version", BaseUri);
        // The error delegate's value is read here, at call time, so handlers added after this call
        // don't get this request's transport errors; the success delegate is read only when the
        // reply arrives.
        Get(url, HandleGetClientVersionsSuccess, ClientVersionsErrorEvent);
    }

    void HandleGetClientVersionsSuccess(long responseCode,  string responseText)
    {
        // Only exactly 200 counts as success; any other status, including other 2xx codes, sends
        // the body text to the error event.
        if (responseCode == ResponseCodes.HTTP200)
        {
            var data = ClientVersionsResponse.FromJson(responseText);
            FireSuccessEvent(data.supportedClientVersions, ClientVersionsReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, ClientVersionsErrorEvent);
        }
    }

}
