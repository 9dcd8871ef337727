/*
 * Places a popup at a given point and fills its caption with a localized tooltip showing
 * Profile.Data.TimeToVipCase.
 */
using UnityEngine;
using TMPro;

public class UIVipPanel : DialogAnimated
{
	public TextMeshProUGUI Caption;
	public RectTransform WindowRT;

	void Start()
	{
		gameObject.SetActive(false);
	}

	public void Show(Vector3 pos)
	{
		Show();
		
		// The caller's depth is dropped; only x and y are kept.
		pos.z = 0;

		WindowRT.position = pos;

		// UpdateTimer writes only while IsVisible, so it runs after Show().
		UpdateTimer();
	}

	public void UpdateTimer()
	{
		if (IsVisible)
		{
			Caption.text = string.Format(Localization.Get(StringName.DetectiveCaseTooltip), Utils.TimeToStringClever(Profile.Data.TimeToVipCase));
		}
	}

	public void OnFullscreen()
	{
		Sound.Play(SoundName.Click);
		Close();
	}
}
