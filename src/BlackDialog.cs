using System;
using UnityEngine;

/// <summary>
/// The black fade over the screen. It either clears from black (a screen appearing) or darkens to
/// black (before leaving), then calls the action it was given; the caller hides it.
/// </summary>
public class BlackDialog : Dialog
{
	public CanvasGroup Group;
	public float FadeTime = 0.3f;

	#region Private Members

	private static BlackDialog _Instance;

	private bool _FromBlack;
	private Action _Action;
	private int _DelayFrames;
	private float _Timer;

	#endregion

	#region Public Members

	public static BlackDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;

		// Hidden at once, so screens that fade in on their first frame find it ready.
		Hide();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Runs the fade. The back key is not heard: a fade always reaches its action.
	/// </summary>
	protected override void Update()
	{
		if (_DelayFrames > 0)
		{
			_DelayFrames--;
			return;
		}

		_Timer += Time.deltaTime;
		float t = Mathf.Clamp01(_Timer / FadeTime);
		Group.alpha = _FromBlack ? 1.0f - t : t;

		if (t < 1.0f || _Action == null)
		{
			return;
		}

		// Cleared first, so an action that starts a new fade keeps it.
		Action action = _Action;
		_Action = null;
		action();
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// fromBlack: the screen starts black and clears; otherwise it darkens to black. The fade
	/// starts after delayFrames frames.
	/// </summary>
	public void Show(bool fromBlack = false, Action action = null, int delayFrames = 0)
	{
		base.Show();

		_FromBlack = fromBlack;
		_Action = action;
		_DelayFrames = delayFrames;
		_Timer = 0.0f;
		Group.alpha = fromBlack ? 1.0f : 0.0f;
	}

	/// <summary>
	/// Callers pass the direction of the fade that has ended; either way the overlay goes.
	/// </summary>
	public void Hide(bool fromBlack)
	{
		Hide();
	}

	#endregion
}
