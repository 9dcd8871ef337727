using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of the pairs game. It lies face down until clicked, then turns to show its picture;
/// Index names the picture, so two cards with the same Index make a pair.
/// </summary>
public class GameCardsCard : MonoBehaviour
{
	public RectTransform RT;
	public Button Button;
	public Image Front;
	public GameObject BackPanel;
	public Image BackPanelHighlight;
	public float TurnTime = 0.3f;
	public Action<GameCardsCard> ClickEvent;
	public Action<GameCardsCard> RotatedFrontEvent;

	private int _Index;
	// Set from the click until the card lies face down again.
	private bool _Open;
	private bool _ToFront;

	public int Index
	{
		get { return _Index; }
	}

	/// <summary>
	/// Face down, not turning and not yet matched.
	/// </summary>
	public bool Interactable
	{
		get { return Button.interactable && !_Open; }
	}

	public void Show(int index, Sprite sprite)
	{
		_Index = index;
		_Open = false;
		Front.sprite = sprite;
		BackPanel.SetActive(true);
		BackPanelHighlight.gameObject.SetActive(false);
		Button.interactable = true;
		RT.localEulerAngles = Vector3.zero;
	}

	public void OnClick()
	{
		if (!Interactable)
		{
			return;
		}

		Sound.Play(SoundName.Card);
		_Open = true;
		if (ClickEvent != null)
		{
			ClickEvent(this);
		}
		Turn(true);
	}

	public void TurnToBack()
	{
		Turn(false);
	}

	void Turn(bool toFront)
	{
		_ToFront = toFront;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", TurnTime,
			"onupdatetarget", gameObject, "onupdate", "UpdateTurn", "oncomplete", "TurnCompleteCallback"));
	}

	/// <summary>
	/// The card stands edge-on halfway through the turn, where the faces swap.
	/// </summary>
	void UpdateTurn(float value)
	{
		bool secondHalf = value >= 0.5f;
		BackPanel.SetActive(secondHalf != _ToFront);
		RT.localEulerAngles = new Vector3(0.0f, secondHalf ? 180.0f * value - 180.0f : 180.0f * value, 0.0f);
	}

	void TurnCompleteCallback()
	{
		if (_ToFront)
		{
			if (RotatedFrontEvent != null)
			{
				RotatedFrontEvent(this);
			}
		}
		else
		{
			_Open = false;
		}
	}
}
