/// <summary>
/// A dialog that plays its animation forward when shown and backward when closed, and hides only
/// once the backward clip has ended.
/// </summary>
public class DialogAnimated : Dialog
{
	public SimpleAnimationComponent Anim;

	#region Public Methods

	public override void Show()
	{
		base.Show();

		Anim.ForwardEndedEvent = ForwardEndedHandler;
		Anim.PlayForward();
	}

	public void Close()
	{
		Anim.BackwardEndedEvent = BackwardEndedHandler;
		Anim.PlayBackward();
	}

	#endregion

	#region Protected Methods

	protected virtual void ForwardEndedHandler()
	{
		Anim.ForwardEndedEvent = null;
	}

	protected virtual void BackwardEndedHandler()
	{
		Anim.BackwardEndedEvent = null;

		Hide();
	}

	#endregion
}
