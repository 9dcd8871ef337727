/*
 * Toggles whether a booster resource is used in the next game, keeping the choice in
 * GameOptions.UsedResources indexed by the resource's enum value. Setup draws the locked, selected
 * or unselected look. OnClick flips the flag when the player owns some of the resource and
 * otherwise opens the top dialog's resource panel. Below the required level it shows a message
 * instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterButton : MonoBehaviour
{
	public JourneyResourceName ResourceName;
	public Material DisabledMaterial;
	public Image GreenBack;
	public Image BlueShine;
	public Image Check;
	public TextMeshProUGUI Count;
	public Image[] Icons;
	
	private void Awake()
	{
		// Only the icon whose index equals the resource's enum value stays active; null slots are
		// skipped.
		for (int i = 0; i < Icons.Length; ++i)
		{
			if (Icons[i] != null)
			{
				Icons[i].gameObject.SetActive(i == (int)ResourceName);
			}
		}
	}
	
	public void Show()
	{
		Setup();
	}

	private bool IsAvailable()
	{
		// The minus one unlocks boosters one level value earlier than configured: for example, a
		// config value of 5 passes at level 4.
		return Profile.Data.Level >= DataBase.MetagameConfig.BoostersAvailabilityLevel - 1;
	}

	private void Setup()
	{
		if (IsAvailable() == false)
		{
			Icons[(int)ResourceName].material = DisabledMaterial;
			GreenBack.material = DisabledMaterial;
			Check.gameObject.SetActive(false);
			BlueShine.gameObject.SetActive(false);
			Count.text = string.Empty;
			return;
		}

		bool selected = GameOptions.UsedResources[(int)ResourceName];
		
		GreenBack.gameObject.SetActive(!selected);
		BlueShine.gameObject.SetActive(selected);
		Check.gameObject.SetActive(selected);
		
		
		if (selected)
		{
			Count.text = string.Empty;
		}
		else
		{
			int count = Profile.Data.GetResourceAmount(ResourceName);
			// A "+" replaces a zero count, pointing the player to getting more.
			Count.text = count > 0 ? count.ToString() : "+";
		}
	}
	
	public void OnClick()
	{
		Sound.Play(SoundName.Click);

		if (IsAvailable() == false)
		{
			MessageBoxDialog.Instance.Show(null, Localization.Get(StringName.OK), 
				string.Format(Localization.Get(StringName.BoostersAvailability), DataBase.MetagameConfig.BoostersAvailabilityLevel.ToString()));
			return;
		}
		
		bool selected = GameOptions.UsedResources[(int)ResourceName];
		if (selected)
		{
			GameOptions.UsedResources[(int)ResourceName] = false;
			Setup();
		}
		else
		{
			int count = Profile.Data.GetResourceAmount(ResourceName);
			if (count > 0)
			{
				GameOptions.UsedResources[(int)ResourceName] = true;
				Setup();
			}
			else
			{
				TopDialog.Instance.Show();
				ResourcePanel.Instance.Setup(ResourceName, true);
				TopDialog.Instance.ShowPanel(TopDialog.PanelType.Resource, false, true);
			}
		}
	}
}
