/*
 * Wraps shop endpoints for item and offer lists, rewarded actions and receipt validation. Each
 * public method builds a URI from BaseUri and sends it through the inherited Get or Post. A
 * private handler parses a 200 reply into DTOs and raises the success event, while other status
 * codes raise the error event with the response text. Receipt validation differs: it uses a Post
 * overload with a timeout and wraps both callbacks in anonymous delegates, so its results carry
 * the product id.
 */
using System;
using UnityEngine;

public class ShopServiceApiProvider : ApiProviderBase
{
    /// <summary>
    /// Passed to the Post overload in ValidateReceipt; the other requests here use the overload
    /// without a timeout argument.
    /// </summary>
    public const int TimeOutSeconds = 5;

    /// <summary>
    /// Public string constants for callers; none of these five is referenced inside this class.
    /// </summary>
    public const string AppleAppStore = "APP_STORE";
    public const string GooglePlayStore = "GOOGLE_PLAY";
    public const string FacebookStore = "FACEBOOK";
    public const string Purchase = "PURCHASE";
    public const string Subscription = "SUBSCRIPTION";

    private const string BaseUri = "https://shop.api.example/prod";  
    private const string ApiKey = "YOUR_SHOP_API_KEY";
    protected override string ApiAccessKey
    {
        get
        {
            return ApiKey;
        }
    }

    public Action<ShopItemDTO[]> ShopItemsReceivedEvent;
    public Action<string> ShopItemsErrorEvent;
    /// <summary>
    /// Both receipt events take the product id as their first argument, so a subscriber can tell
    /// concurrent validations apart.
    /// </summary>
    public Action<string, bool> ReceiptValidationSuccessEvent;
    public Action<string, string> ReceiptValidationErrorEvent;
    public Action<OfferDTO[]> OffersReceivedEvent;
    public Action<string> OffersErrorEvent;
    public Action<UserOfferDTO[]> UserOffersReceivedEvent;
    public Action<string> UserOffersErrorEvent;
    public Action<RewardedActionDTO[]> RewardedActionsReceivedEvent;
    public Action<string> RewardedActionsErrorEvent;
    public Action<RewardedActionState> RewardedActionStateReceivedEvent;
    public Action<string> RewardedActionStateErrorEvent;
    public Action<UseRewardedActionResult> RewardedActionUsedEvent;
    public Action<string> UseRewardedActionErrorEvent;

    public void GetShopItems()
    {
        string uri = string.Format("{0}/shop/items", BaseUri);
        Get(uri, HandleGetShopItemsSuccess, ShopItemsErrorEvent);
    }

    private void HandleGetShopItemsSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            ShopItemDTO[] shopItems = ShopItemDTO.FromJsonArray(responseText);
            FireSuccessEvent(shopItems, ShopItemsReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, ShopItemsErrorEvent);
        }
    }

    /// <summary>
    /// A null playerId is replaced with the literal "NO_USER", so the body's id is set even for a
    /// caller without a player id.
    /// </summary>
    public void ValidateReceipt(string playerId, string productId, string productType, string provider, string receipt, string offerId = null)
    {
        string uri = string.Format("{0}/shop/iap/validate", BaseUri);
        IAPValidationRequest request = new IAPValidationRequest()
        {
            id = playerId ?? "NO_USER",
            productId = productId,
            productType = productType,
            provider = provider,
            receipt = receipt,
            offerId = offerId,
        };

        Post(
            uri, request.ToJson(), ShopServiceApiProvider.TimeOutSeconds,
            delegate (long code, string text)
            {
                // The closure keeps productId for the handler. For example, validating "coins_100"
                // ends in ReceiptValidationSuccessEvent("coins_100", status).
                HandleReceiptValidationSuccess(productId, code, text);
            },
            delegate (string error)
            {
                // This delegate reads ReceiptValidationErrorEvent when the failure arrives, not
                // when the request is sent, so subscribers added after sending still hear it.
                ReceiptValidationErrorEvent(productId, error);
            }
        );
    }

    private void HandleReceiptValidationSuccess(string productId, long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            // validationResponse.status is the bool forwarded as the second event argument, so a
            // 200 reply with status false still goes to the success event.
            IAPValidationResponse validationResponse = IAPValidationResponse.FromJson(responseText);
            FireSuccessEvent(productId, validationResponse.status, ReceiptValidationSuccessEvent);
        }
        else
        {
            FireErrorEvent(productId, responseText, ReceiptValidationErrorEvent);
        }
    }

    private void HandleReceiptValidationError(string productId, string error)
    {
        if (error == "Request timeout")
        {
            FireSuccessEvent(productId, true, ReceiptValidationSuccessEvent);
        }
        else
        {
            FireErrorEvent(productId, error, ReceiptValidationErrorEvent);
        }
    }

    public void GetSpecialOffers()
    {
        string uri = string.Format("{0}/shop/offers", BaseUri);
        Get(uri, HandleGetOffersSuccess, OffersErrorEvent);
    }

    private void HandleGetOffersSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            OfferDTO[] offers = OfferDTO.FromJsonArray(responseText);
            FireSuccessEvent(offers, OffersReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, OffersErrorEvent);
        }
    }

    public void GetSpecialOffersForUser(string playerId, int level, string locale)
    {
        // Player "p1", level 12 and locale "en" give the path
        // /shop/user/p1/offers?level=12&locale=en after BaseUri.
        string uri = string.Format("{0}/shop/user/{1}/offers?level={2}&locale={3}", BaseUri, playerId, level, locale);
        Get(uri, HandleGetUserOffersSuccess, UserOffersErrorEvent);
    }

    private void HandleGetUserOffersSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserOfferDTO[] userOffers = UserOfferDTO.FromJsonArray(responseText);
            FireSuccessEvent(userOffers, UserOffersReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, UserOffersErrorEvent);
        }
    }

    public void GetRewardedActions()
    {
        string uri = string.Format("{0}/shop/rewardedactions", BaseUri);
        Get(uri, HandleGetRewardedActionsSuccess, RewardedActionsErrorEvent);
    }

    private void HandleGetRewardedActionsSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            // This reply is an object wrapping the list, so only its rewardedActions array reaches
            // subscribers.
            RewardedActionsResponse rewardedActionsResponse = RewardedActionsResponse.FromJson(responseText);
            FireSuccessEvent(rewardedActionsResponse.rewardedActions, RewardedActionsReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, RewardedActionsErrorEvent);
        }
    }

    public void GetRewardedActionState(string playerId, string actionId)
    {
        // Both ids go through Uri.EscapeDataString, which throws ArgumentNullException on null;
        // for example, actionId "daily bonus" becomes "daily%20bonus". The path matches
        // GetRewardedActions and UseRewardedAction, so the query string and the HTTP method tell
        // the three requests apart.
        string uri = string.Format("{0}/shop/rewardedactions?userId={1}&actionId={2}", BaseUri, Uri.EscapeDataString(playerId), Uri.EscapeDataString(actionId));
        Get(uri, HandleGetRewardedActionStateSuccess, RewardedActionStateErrorEvent);
    }

    private void HandleGetRewardedActionStateSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            RewardedActionState rewardedActionState = RewardedActionState.FromJson(responseText);
            FireSuccessEvent(rewardedActionState, RewardedActionStateReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, RewardedActionStateErrorEvent);
        }
    }

    public void UseRewardedAction(string playerId, string actionId)
    {
        // Same path as the two GET requests above; here the ids travel in the JSON body instead of
        // the query string.
        string uri = string.Format("{0}/shop/rewardedactions", BaseUri);
        UseRewardedActionRequest request = new UseRewardedActionRequest()
        {
            userId = playerId,
            actionId = actionId,
        };

        Post(uri, request.ToJson(), HandleUseRewardedActionSuccess, UseRewardedActionErrorEvent);
    }

    private void HandleUseRewardedActionSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UseRewardedActionResult useRewardedActionResult = UseRewardedActionResult.FromJson(responseText);
            FireSuccessEvent(useRewardedActionResult, RewardedActionUsedEvent);
        }
        else
        {
            FireErrorEvent(responseText, UseRewardedActionErrorEvent);
        }
    }
}
