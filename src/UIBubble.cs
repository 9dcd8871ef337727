/*
 * Shows and hides a text bubble with one animation played forward or backward, running the
 * caller's callback when each direction ends.
 */
using System;
using TMPro;
using UnityEngine;

public class UIBubble : MonoBehaviour 
{
	public RectTransform RT;
	public Vector2 Offset;
	public SimpleAnimationComponent Anim;
	public TextMeshProUGUI Message;
	
	private Action _Callback = null;

	public void SetPosition(Vector2 pos)
	{
		RT.anchoredPosition = pos + Offset;
	}

	public void Show(Action callback, string text)
	{
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}

		Message.text = text;
		
		// Only one callback is held, so a Hide during the show animation replaces it.
		_Callback = callback;
		
		// Plain assignment drops any earlier handler, and clearing the backward handler keeps a
		// previous hide from firing.
		Anim.ForwardEndedEvent = ForwardHandler;
		Anim.BackwardEndedEvent = null;
		
		Anim.PlayForward();
	}
	
	private void ForwardHandler()
	{
		Anim.ForwardEndedEvent = null;
		
		if (_Callback != null)
		{
			_Callback();
		}
	}
	
	public void Hide(Action callback)
	{
		_Callback = callback;
		
		Anim.ForwardEndedEvent = null;
		Anim.BackwardEndedEvent = BackwardHandler;
		Anim.PlayBackward();
	}
	
	private void BackwardHandler()
	{
		Anim.BackwardEndedEvent = null;
		
		if (_Callback != null)
		{
			_Callback();
		}
	}
}
