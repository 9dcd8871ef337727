/*
 * Shows the daily reward countdown or a ready notification from the profile's fortune timer,
 * subscribing in Show and unsubscribing in OnDisable. A click with the timer at zero still needs a
 * ready rewarded video. It then fires the tutorial hook and shows the black dialog, which loads
 * the fortune scene.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFortuneButton : MonoBehaviour
{
	public TextMeshProUGUI Timer;
	public GameObject Notification;
	public Action TutorialOnDailyRewardClicked;
	public Action TutorialDailyRewardStartLoad;
	
	public void Show()
	{
		Setup(Profile.Data.NextFortuneTimer);
		Profile.ChangedFortuneTimerEvent += Setup;
	}
	
	private void Setup(int time)
	{
		if (time == 0)
		{
			Timer.text = string.Empty;
			Notification.SetActive(true);
		}
		else
		{
			Timer.text = Utils.TimeToStringClever(time);
			Notification.SetActive(false);
		}
	}
	
	private void OnDisable()
	{
		Profile.ChangedFortuneTimerEvent -= Setup;
	}
	
	public void OnClick()
	{
		Sound.Play(SoundName.Click);

		if (Profile.Data.NextFortuneTimer > 0)
		{
			// Доступно по таймеру.
			return;
		}

		
		if (AdsManager.Instance.IsRewardedVideoReady() == false)
		{
			MessageBoxDialog.Instance.ShowNoVideo();
			return;
		}

		if (TutorialOnDailyRewardClicked != null)
		{
			TutorialOnDailyRewardClicked();
		}

		BlackDialog.Instance.Show(false, BlackDialogDailyRewardDialog);
	}
	
	/// <summary>
	/// Passed as the black dialog's callback; the tutorial load hook runs just before the fortune
	/// scene load starts.
	/// </summary>
	private void BlackDialogDailyRewardDialog()
	{
		if (TutorialDailyRewardStartLoad != null)
		{
			TutorialDailyRewardStartLoad();
		}

		CleanupLoader.LoadScene(SceneName.Fortune);
	}
}
