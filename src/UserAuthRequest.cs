/*
 * Request body for authentication, built by hand with MiniJSON. id, token and provider are always
 * written. referralKey is added only when it is non-empty, so otherwise the key is absent rather
 * than null or "".
 */
using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

public class UserAuthRequest
{
    public string id;
    public string token;
    public string provider;
    public string referralKey;

    public string ToJson()
    {
        var hash = new Dictionary<string, string>
        {
            { "id", id },
            { "token", token },
            { "provider", provider },
        };
        if (!string.IsNullOrEmpty(referralKey))
            hash.Add("referralKey", referralKey);
        return Json.Serialize(hash);
    }
}
