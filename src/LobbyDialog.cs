/*
 * Drives the lobby's scrollable map. Show does nothing if the lobby is already visible; otherwise
 * it may start a sale and refreshes every button. It then shows the top bar, offers the rate
 * prompt once and scrolls to a challenge awaiting its reward or to the current level. It may also
 * start a tutorial, places the clouds and brings in the overlay. Scrolling moves two cloud strips
 * at a parallax rate. The back action asks to quit only when no other window, tutorial or top
 * panel is open. Sale, VIP case and app-resume events are subscribed while the lobby is enabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LobbyDialog : Dialog
{
	public UILevelButton[] LevelButtons;
	public UIChallengeButton[] ChallengeButtons;
	public UIPlayerButton PlayerButton;
	public UIPlayerMarker PlayerMarker;
	public UIUpgradeButton UpgradeButton;
	public UIFortuneButton FortuneButton;
	public UIBonusButton BonusButton;
	public ScrollRect Scroll;
	public UIJourneyAward Award;
	public UISaleButton SaleButton;
	public UIVipPanel VipPanel;
	/// <summary>
	/// Two cloud strips leapfrog each other. CloudsDelta is the distance between them, and
	/// CloudsParalax scales how far they move relative to the scroll.
	/// </summary>
	public RectTransform[] Clouds;
	public float CloudsDelta;
	public float CloudsParalax = 2.0f;
	public Action TutorialMetagameEvent;

	private static LobbyDialog _Instance;
	private bool _MenuShown;

	#region Unity Inspector



	#endregion

	#region Private Members

	#endregion

	#region Public Members

	public static LobbyDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		base.Awake();

		_Instance = this;
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	private void Start()
	{
		Hide();

		Scroll.onValueChanged.AddListener(ScrollRectCallback);
	}

	private void ScrollRectCallback(Vector2 value)
	{
		// move is the scroll fraction times the content width times CloudsParalax. index counts
		// the whole CloudsDelta lengths passed, and deltaMove is the remainder. For example, 0.25
		// * 4000 * 2 gives 2000; with a CloudsDelta of 1500, index is 1 and deltaMove is 500. The
		// odd branch then puts cloud 1 at -500 and cloud 0 at 1000.
		float move = CloudsParalax * value.x * Scroll.content.sizeDelta.x;
		int index = (int)(move / CloudsDelta);
		float deltaMove = move - CloudsDelta * index;
		// The strips swap roles with each length passed: the leading strip sits at -deltaMove and
		// the other one CloudsDelta after it.
		if (index % 2 == 0)
		{
			Vector2 position = Clouds[0].anchoredPosition;
			position.x = -deltaMove;
			Clouds[0].anchoredPosition = position;
			position = Clouds[1].anchoredPosition;
			position.x = -deltaMove + CloudsDelta;
			Clouds[1].anchoredPosition = position;
		}
		else
		{
			Vector2 position = Clouds[1].anchoredPosition;
			position.x = -deltaMove;
			Clouds[1].anchoredPosition = position;
			position = Clouds[0].anchoredPosition;
			position.x = -deltaMove + CloudsDelta;
			Clouds[0].anchoredPosition = position;
		}
	}

	#endregion

	

	#region Private Methods

	#endregion

	#region Public Methods

	public override void Show()
	{
		if (IsVisible == true)
		{
			return;
		}

		base.Show();

		TryStartSale();
			
		Setup();

		TopDialog.Instance.Show(true);

		TryShowRateMessageBox();

		SnapScrollList();

		ShowTutorial();

		TryShowSafeTutorial();

		// This places the clouds for the scroll position that SnapScrollList or the safe tutorial
		// has just set.
		ScrollRectCallback(new Vector2(Scroll.horizontalNormalizedPosition, 0));

		BlackDialog.Instance.Show(true, BlackDialogHandler);
	}

	private void TryShowSafeTutorial()
	{
		// The safe tutorial needs all of the following: it has not been shown yet, the first
		// challenge is still locked, there are enough stars to unlock that challenge, and no other
		// window is open. The flag is set before showing, so the tutorial appears at most once.
		if (Profile.Data.TutorialSafe == false &&
			Profile.Data.Challenges[0].State == ChallengeState.Locked &&
			Profile.Stars >= DataBase.MetagameConfig.Challenges[0].StarsToUnlock &&
			HasOnTopWindows() == false)
		{
			Profile.Data.TutorialSafe = true;
			Vector3 target = LobbyDialog.Instance.ChallengeButtons[0].transform.position;
			Scroll.content.anchoredPosition = GetTargetScrollPosition(target);
			Tutorial_Safe.Instance.Show();
		}
	}

	private void SnapScrollList()
	{
		Vector3 target = Vector3.zero;

		int index = -1;
		// The first challenge in the GiveReward state wins. Otherwise the current level button is
		// used, so Profile.Data.Level must be a valid index into LevelButtons.
		for (int i = 0; i < Profile.Data.Challenges.Count; ++i)
		{
			if (Profile.Data.Challenges[i].State == ChallengeState.GiveReward)
			{
				index = i;
				break;
			}
		}

		if (index != -1)
		{
			target = LobbyDialog.Instance.ChallengeButtons[index].transform.position;
		}
		else
		{
			target = LobbyDialog.Instance.LevelButtons[Profile.Data.Level].transform.position;
		}

		Scroll.content.anchoredPosition = GetTargetScrollPosition(target);
	}

	private Vector2 GetTargetScrollPosition(Vector3 targetPos)
	{
		// pos is the content offset that brings the target to the scroll's origin. pos2 is the
		// offset for a point one screen width to its left, where the width is aspect *
		// orthographic size * 2. Averaging the two x values adds half a screen width. Clamping x
		// to at most 0 keeps the content from moving past its start, and y is left unchanged.
		Vector2 pos = (Vector2)Scroll.transform.InverseTransformPoint(Scroll.content.position) - (Vector2)Scroll.transform.InverseTransformPoint(targetPos);
		Vector2 pos2 = (Vector2)Scroll.transform.InverseTransformPoint(Scroll.content.position) - (Vector2)Scroll.transform.InverseTransformPoint(targetPos - new Vector3(Globals.ScreenAspect * Camera.main.orthographicSize * 2, 0));
		pos.y = Scroll.content.anchoredPosition.y;
	    pos.x = 0.5f * (pos.x + pos2.x);
		pos.x = Mathf.Min(0, pos.x);
		return pos;
	}

	public void OnPlayer()
	{
		Sound.Play(SoundName.Click);

		Vector3 target = PlayerMarker.GetComponent<RectTransform>().transform.position;
		float contentPanelEnd = GetTargetScrollPosition(target).x;
		AnimateScrollList(contentPanelEnd);
	}
	
	private void AnimateScrollList(float targetPos)
	{
		float contentPanelStart = Scroll.content.anchoredPosition.x;

		// Moves shorter than 100 units are skipped. The duration is distance / 1000, clamped to
		// between 0.1 and 2 seconds, so 600 units take 0.6 seconds and 3000 units take 2 seconds.
		if (Mathf.Abs(targetPos - contentPanelStart) < 100)
		{
			return;
		}

		float time = Mathf.Clamp(Mathf.Abs(targetPos - contentPanelStart) / 1000, 0.1f, 2);

		// Force block
		UIManager.Instance.Block(false);

		// iTween calls UpdatePositionCallback and CompleteCallback on this object by name, so
		// renaming those methods stops updates and unblocking without any compile error.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject,
			iTween.Hash
				(
				"from", contentPanelStart,
				"to", targetPos,
				"onupdatetarget", gameObject,
				"onupdate", "UpdatePositionCallback",
				"time", time,
				"easetype", iTween.EaseType.easeOutExpo,
				"oncomplete", "CompleteCallback"
				));
	}

	private void UpdatePositionCallback(float x)
	{
		Vector2 value = Scroll.content.anchoredPosition;
		value.x = x;
		Scroll.content.anchoredPosition = value;
	}

	private void CompleteCallback()
	{
		// Force block
		UIManager.Instance.Unblock();
	}

	private void AppResumedHandler()
	{
		TryStartSale();
	}

	/// <summary>
	/// Each session (the start or a resume) may start a sale, when none is running.
	/// </summary>
	private void TryStartSale()
	{
		if (HelperManager.Instance.NewSaleSession && Profile.SaleData.HasSale == false)
		{
			Profile.SaleData.Start(DataBase.MetagameConfig.SaleOffers);
		}
		// The session flag is cleared whether or not a sale started, so only the first Show or
		// resume of a session can start one.
		HelperManager.Instance.NewSaleSession = false;
	}

	private void TryShowRateMessageBox()
	{
		if (GameOptions.ShowRateDialog == false)
		{
			return;
		}

		// The flag is cleared before the prompt appears, so each request shows the prompt once.
		GameOptions.ShowRateDialog = false;

		MessageBoxDialog.Instance.Show(Localization.Get(StringName.RateTitle), Localization.Get(StringName.RateOK), Localization.Get(StringName.RateMessage), RateMessageBoxCallback, true);
	}

	private void RateMessageBoxCallback(bool result)
	{
		if (result == true)
		{
			// Only a yes answer marks the profile as rated and opens the store page. Both answers
			// are logged.
			Profile.Data.Rated = true;

			string link = "https://play.google.com/store/apps/details?id=com.example.hidden";
			Application.OpenURL(link);
		}

		CustomAnalytics.Log("rated" + (result ? "_YES" : "_NO"));
	}

	private void ShowTutorial()
	{
		if (TutorialDialog.CanShowTutorial() == false)
		{
			return;
		}

		TutorialName tutorial = Profile.Data.Tutorial;

		// The start tutorial shows at any level, and the upgrade tutorial shows only at level 5.
		if (tutorial == TutorialName.Start || (Profile.Data.Level == 5 && tutorial == TutorialName.Upgrade))
		{
			TutorialDialog.Instance.Show();
		}
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps every handler paired across enable
	/// cycles.
	/// </summary>
	private void OnEnable()
	{
		Subscribe();
	}

	private void OnDisable()
	{
		Unsbuscribe();
	}

	private void Subscribe()
	{
		Profile.SaleData.ShowHideEvent      += ShowHideHandler;

		Profile.VipCaseUpdatedEvent += VipCaseUpdatedHandler;

		HelperManager.Instance.AppResumedEvent += AppResumedHandler;
	}

	private void Unsbuscribe()
	{
		Profile.SaleData.ShowHideEvent      -= ShowHideHandler;

		Profile.VipCaseUpdatedEvent -= VipCaseUpdatedHandler;

		HelperManager.Instance.AppResumedEvent -= AppResumedHandler;
	}

	private void BlackDialogResearchDialog()
	{
		BlackDialog.Instance.Hide(false);

		Hide();
	}

	private void NotificationChangedHandler(bool value)
	{
		UpdateMenuButton();
	}

	private void UpdateMenuButton()
	{
	}

	private void ShowHideHandler(bool show)
	{
		SaleButton.Show();

		if (_MenuShown == true)
		{
			_MenuShown = false;
		}
	}

	private void AchievementCompletedHandler(AchievementType achievementType, int level, int reward)
	{
	}

	private void BlackDialogHandler()
	{
		BlackDialog.Instance.Hide();
	}

	public override void Hide()
	{
		base.Hide();

		if (HidedEvent != null)
		{
			HidedEvent();
		}
	}

	/// <summary>
	/// Each level and challenge button receives its own array index to draw itself.
	/// </summary>
	private void Setup()
	{
		_MenuShown = false;
		PlayerButton.Show();
		PlayerMarker.Show();
		UpgradeButton.Show();
		FortuneButton.Show();
		BonusButton.Show();
		SaleButton.Show();

		// Levels
		for (int i = 0; i < LevelButtons.Length; ++i)
		{
			LevelButtons[i].Show(i);
		}

		// Challenges
		for (int i = 0; i < ChallengeButtons.Length; ++i)
		{
			ChallengeButtons[i].Show(i);
		}
	}

	public void OnMetagame()
	{
		if (TutorialMetagameEvent != null)
		{
			TutorialMetagameEvent();
		}

		Sound.Play(SoundName.Click);

		// MetagameHandler hides the lobby once the overlay transition finishes.
		BlackDialog.Instance.Show(false, MetagameHandler, 0);
	}

	private void MetagameHandler()
	{
		Hide();
	}

	public void OnSaleButtonClick()
	{
		Sound.Play(SoundName.Click);

		SaleDialog.Instance.Show();
	}

	public void OnMenu()
	{
		Sound.Play(SoundName.Click);

		_MenuShown = !_MenuShown;
		if (_MenuShown == true)
		{
			SaleButton.Hide();
		}
		else
		{
			SaleButton.Show();
		}
	}

	public void OnOptions()
	{
		Sound.Play(SoundName.Click);
		OptionsDialog.Instance.Show();
	}

	protected override void CloseDialog()
	{
		if (HasOnTopWindows() == true)
		{
			return;
		}

		// Any visible top bar panel also cancels the quit prompt.
		for (int i = 0; i < TopDialog.Instance.Panels.Length; ++i)
		{
			if (TopDialog.Instance.Panels[i].IsVisible == true)
			{
				return;
			}
		}

		Sound.Play(SoundName.Click);

		string title   = Localization.Get(StringName.ExitDialogueTitle);
		string message = Localization.Get(StringName.ExitDialogueDescription);
		string yes     = Localization.Get(StringName.Yes);

		MessageBoxDialog.Instance.Show(title, yes, message, QuitHandler, true);
	}

	private bool HasOnTopWindows()
	{
		if (MessageBoxDialog.Instance.IsVisible == true ||
			OptionsDialog.Instance.IsVisible == true ||
			ChallengeDialog.Instance.IsVisible == true ||
			SaleDialog.Instance.IsVisible == true ||
			VipDetectiveCaseDialog.Instance.IsVisible == true ||
			UpgradeDialog.Instance.IsVisible == true ||
			LevelDialog.Instance.IsVisible == true ||
			BonusDialog.Instance.IsVisible == true)
		{
			return true;
		}

		for (int i = 0; i < TutorialDialog.Instance.Tutorials.Length; ++i)
		{
			// Null tutorial entries are skipped, and only active tutorials count as open.
			if (TutorialDialog.Instance.Tutorials[i] != null && TutorialDialog.Instance.Tutorials[i].gameObject.activeInHierarchy == true)
			{
				return true;
			}
		}

		return false;
	}

	private void QuitHandler(bool result)
	{
		if (result == true)
		{
			// The profile is saved before quitting so progress is written first.
			Profile.Save(true);
			Application.Quit();
		}
	}

	public void OnVipSubscription()
	{
		Sound.Play(SoundName.Click);

		// A player without the subscription is offered it. A subscriber whose case timer is at
		// zero gets the case dialog, and otherwise the panel opens at its window position to show
		// the timer.
		if (Profile.Data.VipSubscription == false)
		{
			VipSubscriptionDialog.Instance.Show();
		}
		else if (Profile.Data.TimeToVipCase == 0.0f)
		{
			VipDetectiveCaseDialog.Instance.Show();
		}
		else
		{
			VipPanel.Show(VipPanel.WindowRT.position);
		}
	}

	private void VipCaseUpdatedHandler()
	{
		// The timer is refreshed only for a subscriber whose case time is not zero.
		if (Profile.Data.TimeToVipCase != 0.0f && Profile.Data.VipSubscription == true)
		{
			VipPanel.UpdateTimer();
		}
	}

	#endregion
}
