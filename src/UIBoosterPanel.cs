/*
 * Fills the panel's title and description with the localized texts for its configured resource.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterPanel : MonoBehaviour
{
	public JourneyResourceName ResourceName;
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Description;
	
	public void Show()
	{
		Title.text = JourneyResourceNameLocalization.GetTitle(ResourceName);
		Description.text = JourneyResourceNameLocalization.GetDescription(ResourceName);
	}
}
