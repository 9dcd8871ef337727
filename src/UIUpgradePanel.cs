/*
 * One upgrade row for a resource. Setup reads the current upgrade index and the resource's
 * UpgradeConfig to show progress, the current value, the next step's gain and its cost, or a max
 * state at the last index. OnBuy pays the next step's cost, spawns a coin award, raises the index
 * by one and refreshes the row; when coins are short it opens the shop instead. AvailableUpgrade
 * runs the same cost check without side effects, and the upgrade button uses it for its
 * notification dot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradePanel : MonoBehaviour
{
    public const string ColorTag = "<#fe7300>";
    /// <summary>
    /// Rich-text prefix for the cost: a sprite glyph at size 32, then size 22 and a line break
    /// before the number.
    /// </summary>
    public const string CostTag = "<size=32><sprite=3><size=22>\n";

    public JourneyResourceName ResourceName;

    public TMPro.TextMeshProUGUI Caption;

    public TMPro.TextMeshProUGUI ProgressCaption;

    public TMPro.TextMeshProUGUI Cost;

    public Image ProgressImage;

    public GameObject BuyButton;

    public GameObject MaxUpgrade;

    public void OnBuy()
    {
        Sound.Play(SoundName.Click);

        int currUpgradeIndex = Profile.Data.GetResourceUpgrade(ResourceName);
        UpgradeConfig config = DataBase.MetagameConfig.GetUpgradeConfig(ResourceName);
        // The next step is at index current + 1; index 0 is the starting level and shows an empty
        // bar.
        int nextCost = config.GetCost(currUpgradeIndex + 1);

        //try to pay for resource
        if (nextCost <= Profile.Coins)
        {
            Sound.Play(SoundName.AnyBuy);
            Profile.ChangeCoins(-nextCost, string.Empty, string.Empty);

            var spawnPosition = BuyButton.transform.position;
            var award = GameAPI.Instance.SpawnAward(spawnPosition, transform.parent);
            award.SetCoin(-nextCost);
        }
        else
        {
            // Returning here leaves the upgrade index and coins unchanged.
            Sound.Play(SoundName.Click);
            TopDialog.Instance.Show();
            TopDialog.Instance.ShowPanel(TopDialog.PanelType.Shop, false, false);
            return;
        }

        // The index is raised only after payment. OnBuy itself does not check the maximum, because
        // BuyButton is hidden at the last index.
        Profile.Data.ChangeResourceUpgrade(ResourceName, 1);
        Setup();
    }

    public void Setup()
    {
        int currUpgradeIndex = Profile.Data.GetResourceUpgrade(ResourceName);
        UpgradeConfig config = DataBase.MetagameConfig.GetUpgradeConfig(ResourceName);
        // The fill is the index divided by the last index; for example, index 2 of 5 upgrades
        // gives 2 / 4 = 0.5.
        ProgressImage.fillAmount = (float)currUpgradeIndex / (config.Upgrades.Length - 1);

        string prefix = string.Empty;
        // Time values are shown in seconds, while other values are shown with an "x" prefix.
        if (config.TimeValue)
        {
            ProgressCaption.text = config.GetValue(currUpgradeIndex) + " " + Utils.Sec;
        }
        else
        {
            prefix = "x";
            ProgressCaption.text = prefix + config.GetValue(currUpgradeIndex).ToString();
        }
        if (currUpgradeIndex == config.Upgrades.Length - 1)
        {
            Caption.text = Localization.Get(StringName.MaxUpgrade);
            BuyButton.SetActive(false);
            MaxUpgrade.SetActive(true);
        }
        else
        {
            var upgradeText = JourneyResourceNameLocalization.GetUpgrade(ResourceName);
            if (config.TimeValue)
            {
                // The caption shows the gain to the next step; for example, values 10 and 12 give
                // "2". Resistor keeps one decimal, so a step from 1.5 to 2 shows "0.5".
                float addValue = config.GetValue(currUpgradeIndex + 1) - config.GetValue(currUpgradeIndex);
                string strVal = string.Empty;
                if (ResourceName == JourneyResourceName.Resistor)
                {
                    strVal = addValue.ToString("f1");
                }
                else
                {
                    strVal = addValue.ToString("f0");
                }
                // In this branch prefix is still empty, because it is only set for non-time
                // values.
                string coloredValue = ColorTag + prefix + strVal + UIOptions.ColorEndTag;
                Caption.text = string.Format(upgradeText, coloredValue);
            }
            else
            {
                Caption.text = upgradeText;
            }
            Cost.text = CostTag + config.GetCost(currUpgradeIndex + 1);

            BuyButton.SetActive(true);
            MaxUpgrade.SetActive(false);
        }
    }

    public bool AvailableUpgrade()
    {
        int currUpgradeIndex = Profile.Data.GetResourceUpgrade(ResourceName);
        UpgradeConfig config = DataBase.MetagameConfig.GetUpgradeConfig(ResourceName);

        // At the last index nothing can be bought, whatever the coin count.
        if (currUpgradeIndex == config.Upgrades.Length - 1)
        {
            return false;
        }
        int nextCost = config.GetCost(currUpgradeIndex + 1);
        return nextCost <= Profile.Coins;
    }
}
