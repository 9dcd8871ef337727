/*
 * A lobby button for an active sale. Show activates it only when the profile has a sale,
 * subscribes to sale updates that refresh the countdown caption, and plays the appear animation.
 * When the sale ends, the update handler calls Hide, which disables clicks and plays the animation
 * backward before the object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISaleButton : MonoBehaviour
{
    public TMPro.TextMeshProUGUI Caption;

    public TMPro.TextMeshProUGUI Discount;

    public RectTransform RT;

    public SimpleAnimationComponent Anim;

    public Button Button;

    public void Show()
    {
        if (!Profile.SaleData.HasSale)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        Discount.text = Localization.Get(StringName.SaleButton);
        // Subscribe removes the handler first, so repeated calls to Show leave a single
        // subscription.
        Subscribe();
        // Runs once right away so the countdown is visible before the first update event.
        OnUpdateHandler();
        Button.interactable = true;
        Anim.PlayForward();
    }

    public void Hide()
    {
        if (!Profile.SaleData.HasSale)
        {
            gameObject.SetActive(false);
            return;
        }
        // Clicks are disabled during the backward animation. BackwardEndedHandler deactivates the
        // button at its end and clears the callback.
        Button.interactable = false;
        Anim.BackwardEndedEvent = BackwardEndedHandler;
        Anim.PlayBackward();
    }

    private void BackwardEndedHandler()
    {
        Anim.BackwardEndedEvent = null;
        gameObject.SetActive(false);
    }

    private void Subscribe()
    {
        Unsubscribe();
        Profile.SaleData.UpdatedEvent += OnUpdateHandler;
    }

    /// <summary>
    /// Deactivating the object at the end of Hide lands here and drops the sale subscription.
    /// </summary>
    private void OnDisable()
    {
        Unsubscribe();
    }

    private void Unsubscribe()
    {
        Profile.SaleData.UpdatedEvent -= OnUpdateHandler;
    }

    private void OnUpdateHandler()
    {
        if (!Profile.SaleData.HasSale)
        {
            Hide();
            return;
        }
        Caption.text = Utils.TimeToStringClever(Profile.SaleData.Timer);
    }
}
