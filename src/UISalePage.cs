/*
 * Fills a sale offer page from a SaleConfig: motto, discount, the full price taken from a linked
 * product, the sale price, an optional bonus block and one panel per reward type. Prices use the
 * localized string when one exists; otherwise the number is formatted with two decimals and a
 * dollar sign, so 4.99 becomes "4.99 $". Each reward panel shows only when its count is positive,
 * with the count followed by "x".
 */
using UnityEngine;

public class UISalePage : MonoBehaviour
{
    public TMPro.TextMeshProUGUI Title;

    public TextMeshProAutoscaleUGUI Motto;

    public TMPro.TextMeshProUGUI Discount;

    public TMPro.TextMeshProUGUI Buy;

    public TMPro.TextMeshProUGUI OriginalPrice;

    public TMPro.TextMeshProUGUI Price;

    public GameObject BonusPanel;

    public TMPro.TextMeshProUGUI BonusCount_1;

    public TMPro.TextMeshProUGUI BonusCount_2;

    public TMPro.TextMeshProUGUI BonusCount_3;

    public TMPro.TextMeshProUGUI BonusText;

    public UnityEngine.UI.Image BonusHint;

    public UnityEngine.UI.Image BonusCoffee;

    public UnityEngine.UI.Image BonusDonut;

    public UISaleItemPanel CoinPanel;

    public UISaleItemPanel GemPanel;

    public UISaleItemPanel BurgerPanel;

    public UISaleItemPanel HintPanel;

    const string x = "x";

    [HideInInspector]
    public string InAppID;

    public void Setup(SaleConfig config)
    {
        // InAppID is hidden in the inspector and set only here from the config, for other code to
        // read.
        InAppID = config.ID;
        Motto.text = Localization.Get(config.Motto);
        Discount.text = config.DiscountMsg;
        Buy.text = Localization.Get(StringName.Buy);
        // The full price comes from the product config named by FullPriceProductID, not from the
        // sale config itself.
        var product = DataBase.MetagameConfig.GetProductConfig(config.FullPriceProductID);
        string priceText = string.Empty;
        if (!string.IsNullOrEmpty(product.LocalizedPrice))
        {
            priceText = product.LocalizedPrice;
        }
        else
        {
            priceText = product.Price.ToString("f2") + " $";
        }
        OriginalPrice.text = priceText;
        if (!string.IsNullOrEmpty(config.LocalizedPrice))
        {
            Price.text = config.LocalizedPrice;
        }
        else
        {
            Price.text = config.Price.ToString("f2") + " $";
        }
        BonusText.text = Localization.Get(StringName.Bonus);
        // A hint bonus takes priority: when both bonus counts are positive, only the hint bonus is
        // shown.
        if (config.BonusHintCount > 0 || config.BonusFoodCount > 0)
        {
            BonusPanel.SetActive(true);
            string currText;
            if (config.BonusHintCount > 0)
            {
                BonusCoffee.gameObject.SetActive(false);
                BonusDonut.gameObject.SetActive(false);
                BonusHint.gameObject.SetActive(true);
                // Bonus counts use an upper-case "X", unlike the lower-case x constant used for
                // the reward panels.
                currText = config.BonusHintCount.ToString() + "X";
                BonusCount_3.text = BonusCount_2.text = BonusCount_1.text = currText;
            }
            else
            {
                BonusHint.gameObject.SetActive(false);
                currText = config.BonusFoodCount.ToString() + "X";
                BonusCount_3.text = BonusCount_2.text = BonusCount_1.text = currText;
                // Food icons are chosen by matching the Image objects' names to BonusFoodID; if
                // neither name matches, the count shows with no food icon.
                BonusCoffee.gameObject.SetActive(BonusCoffee.name == config.BonusFoodID);
                BonusDonut.gameObject.SetActive(BonusDonut.name == config.BonusFoodID);
            }
        }
        else
        {
            BonusPanel.SetActive(false);
        }
        if (config.CoinCount > 0)
        {
            CoinPanel.gameObject.SetActive(true);
            CoinPanel.SetText(config.CoinCount.ToString() + x);
        }
        else
        {
            CoinPanel.gameObject.SetActive(false);
        }
        if (config.DiamondCount > 0)
        {
            GemPanel.gameObject.SetActive(true);
            GemPanel.SetText(config.DiamondCount.ToString() + x);
        }
        else
        {
            GemPanel.gameObject.SetActive(false);
        }
        // The burger panel shows only when the config's food ID equals the panel's ID; any other
        // food ID leaves it hidden even with a positive count.
        if (config.FoodCount > 0 && BurgerPanel.ID == config.FoodID)
        {
            BurgerPanel.gameObject.SetActive(true);
            BurgerPanel.SetText(config.FoodCount.ToString() + x);
        }
        else
        {
            BurgerPanel.gameObject.SetActive(false);
        }
        if (config.HintCount > 0)
        {
            HintPanel.gameObject.SetActive(true);
            HintPanel.SetText(config.HintCount.ToString() + x);
        }
        else
        {
            HintPanel.gameObject.SetActive(false);
        }
    }
}
