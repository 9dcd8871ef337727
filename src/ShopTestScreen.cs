/*
 * Test screen for shop requests. Start takes the shop provider from WebServicesManager and pairs
 * each result event with a display method and each error event with HandleError. Button handlers
 * only check that the player id and action id fields are filled before sending. Each display
 * method sets the info text green and writes a header plus one line per item id, or the result
 * object's string form for single results.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopTestScreen : WebServicesTestScreen
{
    private ShopServiceApiProvider _shopApiProvider;

    [SerializeField]
    private InputField _actionIdInput;

    protected override void Start()
    {
        base.Start();
        // Events are hooked once here; the handlers below do nothing until a request completes.
        _shopApiProvider = WebServicesManager.Instance.ShopService;
        _shopApiProvider.OffersReceivedEvent += UpdateOffersInfo;
        _shopApiProvider.OffersErrorEvent += HandleError;
        _shopApiProvider.UserOffersReceivedEvent += UpdateUserOffersInfo;
        _shopApiProvider.UserOffersErrorEvent += HandleError;
        _shopApiProvider.RewardedActionsReceivedEvent += UpdateRewardedActionsInfo;
        _shopApiProvider.RewardedActionsErrorEvent += HandleError;
        _shopApiProvider.RewardedActionStateReceivedEvent += UpdateRewardedActionsStateInfo;
        _shopApiProvider.RewardedActionStateErrorEvent += HandleError;
        _shopApiProvider.RewardedActionUsedEvent += HandleUseRewardedActionResult;
        _shopApiProvider.UseRewardedActionErrorEvent += HandleError;
        _shopApiProvider.ShopItemsReceivedEvent += UpdateShopItemsInfo;
        _shopApiProvider.ShopItemsErrorEvent += HandleError;
    }

    public void OnGetSpecialOffers()
    {
        _shopApiProvider.GetSpecialOffers();
    }

    public void OnGetOffersForUser()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The player id comes from the field, but the other two arguments are fixed at 1 and "ru".
        _shopApiProvider.GetSpecialOffersForUser(_playerIdInput.text, 1, "ru");
    }

    public void OnGetShopItems()
    {
        _shopApiProvider.GetShopItems();
    }

    public void OnGetRewardedActions()
    {
        _shopApiProvider.GetRewardedActions();
    }

    public void OnGetRewardedActionState()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_actionIdInput.text))
        {
            HandleError("Action Id is required");
            return;
        }

        // State lookup and use share the same two required inputs and run the same checks in the
        // same order.
        _shopApiProvider.GetRewardedActionState(_playerIdInput.text, _actionIdInput.text);
    }

    public void OnUseRewardedAction()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_actionIdInput.text))
        {
            HandleError("Action Id is required");
            return;
        }

        // The outcome arrives in HandleUseRewardedActionResult, or in HandleError if the provider
        // raises its error event.
        _shopApiProvider.UseRewardedAction(_playerIdInput.text, _actionIdInput.text);
    }

    private void UpdateShopItemsInfo(ShopItemDTO[] items)
    {
        _infoText.color = Color.green;
        // Only ids are listed: for items with ids a and b, the text is the header followed by a
        // and b on separate lines.
        _infoText.text = "Shop items:\n" + string.Join("\n", items.Select(i => i.id).ToArray());
    }

    private void UpdateRewardedActionsInfo(RewardedActionDTO[] actions)
    {
        _infoText.color = Color.green;
        _infoText.text = "Rewarded actions:\n" + string.Join("\n", actions.Select(a => a.id).ToArray());
    }

    private void UpdateRewardedActionsStateInfo(RewardedActionState state)
    {
        _infoText.color = Color.green;
        // The state is printed through its ToString.
        _infoText.text = "Rewarded action state:\n" + state;
    }

    private void HandleUseRewardedActionResult(UseRewardedActionResult result)
    {
        _infoText.color = Color.green;
        _infoText.text = "Rewarded action use result:\n" + result;
    }

    private void UpdateOffersInfo(OfferDTO[] offers)
    {
        _infoText.color = Color.green;
        _infoText.text = "Offers:\n" + string.Join("\n", offers.Select(o => o.id).ToArray());
    }

    private void UpdateUserOffersInfo(UserOfferDTO[] offers)
    {
        _infoText.color = Color.green;
        // Same layout as UpdateOffersInfo, but for per-user offers.
        _infoText.text = "Offers for User:\n" + string.Join("\n", offers.Select(o => o.id).ToArray());
    }
}
