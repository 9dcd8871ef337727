/*
 * Shows the bonus countdown or a ready notification. It stays current by subscribing to the
 * profile's bonus-timer event in Show and unsubscribing in OnDisable, and a click opens the bonus
 * dialog only when the timer is zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBonusButton : MonoBehaviour 
{
	public TextMeshProUGUI Timer;
	public GameObject Notification;
	
	public void Show()
	{
		Setup(Profile.Data.NextBonusTimer);
		Profile.ChangedBonusTimerEvent += Setup;
	}
	
	private void Setup(int time)
	{
		// A zero timer means the bonus is ready, so the countdown text is cleared and the
		// notification shown.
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
		Profile.ChangedBonusTimerEvent -= Setup;
	}
	
	public void OnClick()
	{
		Sound.Play(SoundName.Click);

		if (Profile.Data.NextBonusTimer > 0)
		{
			// Доступно по таймеру.
			return;
		}
		
		TopDialog.Instance.Hide();
		BonusDialog.Instance.Show();
	}
}
