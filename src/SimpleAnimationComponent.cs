using System;
using UnityEngine;

/// <summary>
/// Plays one clip of an Animation forward or backward and reports when it has run to its end.
/// The forward clip is the Animation's own clip; the backward one is the same clip unless a
/// second one is set.
/// </summary>
public class SimpleAnimationComponent : MonoBehaviour
{
	public Animation Anim;

	/// <summary>
	/// Fields rather than events: users assign and clear them as well as adding handlers.
	/// </summary>
	public Action ForwardEndedEvent;
	public Action BackwardEndedEvent;

	private AnimationClip _SecondAnim;
	private AnimationClip _Playing;
	private float _Speed;
	private float _Delay;

	public float LengthForward
	{
		get { return Anim.clip.length; }
	}

	public float LengthBackward
	{
		get { return BackwardClip.length; }
	}

	private AnimationClip BackwardClip
	{
		get { return _SecondAnim != null ? _SecondAnim : Anim.clip; }
	}

	/// <summary>
	/// Makes the named clip of the Animation its default clip, so Anim.Play() and PlayForward play
	/// it.
	/// </summary>
	public void SetAnimation(string name)
	{
		Anim.clip = Anim[name].clip;
	}

	public void SetSecondAnim(string name)
	{
		_SecondAnim = Anim[name].clip;
	}

	public void PlayForward(float delay = 0)
	{
		Play(Anim.clip, 1.0f, delay);
	}

	public void PlayBackward()
	{
		Play(BackwardClip, -1.0f, 0.0f);
	}

	/// <summary>
	/// Stops what is playing without raising an end event and returns to the first frame.
	/// </summary>
	public void Rewind()
	{
		_Playing = null;
		Anim.Stop();
		Anim.Rewind();
	}

	private void Play(AnimationClip clip, float speed, float delay)
	{
		// A new play replaces the one running, whose end is then never reported.
		_Playing = clip;
		_Speed = speed;
		_Delay = delay;

		if (_Delay <= 0.0f)
		{
			StartClip();
		}
	}

	private void StartClip()
	{
		AnimationState state = Anim[_Playing.name];
		state.speed = _Speed;
		// Backward starts from the last frame.
		state.time = _Speed > 0.0f ? 0.0f : _Playing.length;
		Anim.Play(_Playing.name);
	}

	private void Update()
	{
		if (_Playing == null)
		{
			return;
		}

		if (_Delay > 0.0f)
		{
			_Delay -= Time.deltaTime;
			if (_Delay <= 0.0f)
			{
				StartClip();
			}
			return;
		}

		if (Anim.isPlaying)
		{
			return;
		}

		// Cleared before the handler runs, so the handler may start the next play.
		_Playing = null;
		Action handler = _Speed > 0.0f ? ForwardEndedEvent : BackwardEndedEvent;
		if (handler != null)
		{
			handler();
		}
	}
}
