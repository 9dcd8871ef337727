/*
 * Request body for receipt validation, built by hand with MiniJSON so that the optional offerId
 * can be left out.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

public class IAPValidationRequest
{
    public string id;
    public string receipt;
    public string provider;
    public string productId;
    public string productType;
    public string offerId;

    public string ToJson()
    {
        var hash = new Dictionary<string, string>
        {
            { "id", id },
            { "receipt", receipt },
            { "provider", provider },
            { "productId", productId },
            { "productType", productType }
        };
        // A null or empty offerId is left out entirely. The other five keys are always written,
        // and null values become JSON null.
        if (!string.IsNullOrEmpty(offerId))
            hash.Add("offerId", offerId);
        return Json.Serialize(hash);
    }
}
