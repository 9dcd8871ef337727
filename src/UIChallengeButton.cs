/*
 * Represents one challenge slot, chosen by index into the profile's challenge list, and draws it
 * from the saved state. Clicking a locked slot with enough stars flies the stars from the top bar
 * into the button, deducts them, marks the challenge unlocked and redraws it. Clicking an unlocked
 * slot opens the challenge dialog, or the life panel when no lives are left. A slot found in
 * GiveReward plays the safe opening, then becomes completed and grants gems and resources. Input
 * is blocked from each animation's start until its end handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIChallengeButton : MonoBehaviour
{
	public Button Button;
	public GameObject StarPanel;
	public GameObject Arrow;
	public TextMeshProUGUI StarsToUnlock;
	public Image[] Frames;
	public Image Ground;
	public Sprite[] GroundSprites;
	public SimpleAnimationComponent Anim;
	public Image Overlay;
	public Action TutorialClickEvent;
	
	/// <summary>
	/// Stored so EndAnimationCallback deducts exactly the amount that was animated.
	/// </summary>
	private int _StarCount; // Число звёздочек на анимируемый момент.
	private int _Index;
	
	public void Show(int index)
	{
		_Index = index;
		// Indices past the profile's list have no challenge data, so the button is hidden.
		if (_Index >= Profile.Data.Challenges.Count)
		{
			gameObject.SetActive(false);
			return;
		}
		Setup();
	}

	private void Setup()
	{
		ChallengeData cData = Profile.Data.Challenges[_Index];

		// Indices 8 through 19 use the second ground sprite; other indices keep the sprite the
		// Image already has.
		if (_Index >= 8 && _Index < 20)
		{
			Ground.sprite = GroundSprites[1];
		}

		// All frames are hidden first so each state turns on only the ones it needs.
		for (int i = 0; i < Frames.Length; ++i)
		{
			Frames[i].gameObject.SetActive(false);
		}

		switch (cData.State)
		{
			case ChallengeState.Locked:
				Frames[0].gameObject.SetActive(true);
				Overlay.rectTransform.anchoredPosition = Frames[0].rectTransform.anchoredPosition;
				Overlay.transform.localRotation = Frames[0].rectTransform.localRotation;
				StarPanel.SetActive(true);
				Arrow.SetActive(false);
				StarsToUnlock.text = DataBase.MetagameConfig.Challenges[_Index].StarsToUnlock.ToString();
				break;
			case ChallengeState.Unlocked:
				Ground.gameObject.SetActive(false);
				Frames[0].gameObject.SetActive(true);
				Frames[0].rectTransform.anchoredPosition = Vector2.zero;
				Frames[0].rectTransform.localRotation = Quaternion.identity;
				Overlay.rectTransform.anchoredPosition = Frames[0].rectTransform.anchoredPosition;
				Overlay.transform.localRotation = Frames[0].rectTransform.localRotation;
				StarPanel.SetActive(false);
				Arrow.SetActive(true);
				break;
			case ChallengeState.GiveReward:
				Frames[0].gameObject.SetActive(true);
				Frames[0].rectTransform.anchoredPosition = Vector2.zero;
				Frames[0].rectTransform.localRotation = Quaternion.identity;
				Ground.gameObject.SetActive(false);
				StarPanel.SetActive(false);
				Arrow.SetActive(false);
				// GiveReward starts the safe-opening sequence, with input blocked until
				// SafeOpeningEndedHandler.
				Button.interactable = false;
				UIManager.Instance.Block(false);
				StartCoroutine(OpenSafe());
				break;
			case ChallengeState.Completed:
				Ground.gameObject.SetActive(false);
				// A completed challenge shows only the last frame.
				Frames[Frames.Length - 1].gameObject.SetActive(true);
				StarPanel.SetActive(false);
				Arrow.SetActive(false);
				Button.interactable = false;
				break;
		}
	}

	public void OnClick()
	{
		Sound.Play(SoundName.Click);

		ChallengeData cData = Profile.Data.Challenges[_Index];
		ChallengeConfig cfg = DataBase.MetagameConfig.Challenges[_Index];
		ChallengeState state = Profile.Data.Challenges[_Index].State;
		switch (state)
		{
			case ChallengeState.Locked:
				// This only compares stars with the cost; nothing is deducted until the flight
				// ends.
				if (Profile.Stars < cfg.StarsToUnlock)
				{
					MessageBoxDialog.Instance.Show(string.Empty, Localization.Get(StringName.OK), Localization.Get(StringName.NotEnoughStars));
				}
				else
				{
					AnimateStars(cfg.StarsToUnlock);
				}
				break;
			case ChallengeState.Unlocked:
				if (Profile.Lives == 0)
				{
					TopDialog.Instance.ShowPanel(TopDialog.PanelType.Life, false, false);
				}
				else
				{
					ChallengeDialog.Instance.Show(_Index);
				}
				break;
		}
	}
	
	private void AnimateStars(int starCount)
	{
		UIManager.Instance.Block(false);
		if (TutorialClickEvent != null)
		{
			TutorialClickEvent();
		}
				
		_StarCount = starCount;
		// The top bar first shows the full total, then FlyOutCallback lowers it per star: with 30
		// stars and a counter of 4 it reads 26.
		TopDialog.Instance.StarsCount.text = Profile.Stars.ToString();
				
		FlyingAnimationComponent.Instance.Play(
			(int) Stats.s_EnumGameResource.star, 
			TopDialog.Instance.StarOriginRT.position, 
			transform.position,
			_StarCount,
			FlyOutCallback,
			FlyInCallback,
			EndAnimationCallback);
	}
	
	private void FlyOutCallback(int counter)
	{
		TopDialog.Instance.StarsCount.text = (Profile.Stars - counter).ToString();
	}

	private void FlyInCallback(int counter)
	{
		ChallengeConfig cfg = DataBase.MetagameConfig.Challenges[_Index];
		// The lock label counts the remaining cost down as stars arrive, for example a cost of 10
		// and a counter of 3 shows 7.
		StarsToUnlock.text = (cfg.StarsToUnlock - counter).ToString();
	}

	private void EndAnimationCallback()
	{
		// The real deduction happens only here, so the profile changes once, after the animated
		// counts have caught up.
		Profile.ChangeStars(-_StarCount, string.Empty, string.Empty);
		
		ChallengeData cData = Profile.Data.Challenges[_Index];
		cData.State = ChallengeState.Unlocked;
		Anim.ForwardEndedEvent = ForwardEndedHandler;
		Anim.PlayForward();
	}
	
	private void ForwardEndedHandler()
	{
		Anim.ForwardEndedEvent = null;
		UIManager.Instance.Unblock();
		Setup();
	}
	
	IEnumerator OpenSafe()
	{
		// The opening starts five frames plus one second after Setup. Frames from index 1 upward
		// are then shown at the origin, unrotated, next to frame 0.
		for (int i = 0; i < 5; ++i)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1.0f);
	
		for (int i = 1; i < Frames.Length; ++i)
		{
			Frames[i].gameObject.SetActive(true);
			Frames[i].rectTransform.anchoredPosition = Vector2.zero;
			Frames[i].rectTransform.localRotation = Quaternion.identity;
		}
		
		Anim.SetAnimation("safe_opening");
		Anim.ForwardEndedEvent = SafeOpeningEndedHandler;
		Anim.PlayForward();
	}

	private void SafeOpeningEndedHandler()
	{
		Anim.ForwardEndedEvent = null;
		UIManager.Instance.Unblock();

		ChallengeData cData = Profile.Data.Challenges[_Index];
		// The state becomes Completed before the award is granted, so the following Setup draws
		// the completed look and disables the button.
		cData.State = ChallengeState.Completed;

		JourneyAwardInstanceConfig config = DataBase.MetagameConfig.AwardConfig.GetChallengeAward();

		Profile.GiveGameResource(JourneyResourceName.Gem, config.Gems, string.Empty);

		for (int j = 0; j < config.ResourceNames.Count; ++j)
		{
			Profile.GiveGameResource(config.ResourceNames[j], 1, string.Empty);
		}
		
		Setup();
		// The lobby's award display starts from this button's position with the same config that
		// was just granted.
		LobbyDialog.Instance.Award.Show(transform.position, config);
	}
}
