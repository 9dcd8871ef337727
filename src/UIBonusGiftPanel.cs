/*
 * Drives one gift slot of the bonus dialog. Show resets the slot's animations and hidden objects
 * for a resource. A click reveals the gift directly, or, after ShowAd, only once a rewarded video
 * reports success. After the reveal animation ends, the resource is granted when the dialog's
 * fullscreen callback fires, and _Taken lets each Show accept a single click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBonusGiftPanel : MonoBehaviour
{
	public GameObject Ad;
	public GameObject[] Objects;
	public GameObject Award;
	public Image AwardIcon;
	public SimpleAnimationComponent Anim;
	public Animation TakeAnim;
	public Animation ShowAdAnim;
	
	private JourneyResourceName _Name;
	private bool _Taken = false;
	private bool _Ad = false;
	
	public void Show(JourneyResourceName name, Sprite sprite)
	{
		_Name = name;

		Anim.Rewind();
		
		// The clip is sampled at time zero with its state briefly enabled, which snaps the object
		// to the first frame without playing it; the ad animation is reset the same way below.
		AnimationState state = TakeAnim[TakeAnim.clip.name];
		state.time = 0.0f;
		state.enabled = true;
		state.weight = 1.0f;
		TakeAnim.Sample();
		state.enabled = false;
		
		state = ShowAdAnim[ShowAdAnim.clip.name];
		state.time = 0.0f;
		state.enabled = true;
		state.weight = 1.0f;
		ShowAdAnim.Sample();
		state.enabled = false;
		
		for (int i = 0; i < Objects.Length; ++i)
		{
			Objects[i].SetActive(false);
		}
		
		Award.SetActive(false);
		
		_Taken = false;
		
		_Ad = false;
		ShowAdAnim.gameObject.SetActive(false);
		
		AwardIcon.sprite = sprite;
		AwardIcon.SetNativeSize();
	}
	
	public void OnClick()
	{
		if (_Taken)
		{
			return;
		}
		
		// This is set before the ad check, so a missing or failed video still leaves the slot
		// taken until the next Show.
		_Taken = true;
		
		Sound.Play(SoundName.Click);
		
		if (_Ad)
		{
			if (AdsManager.Instance.IsRewardedVideoReady())
			{
				AdsManager.Instance.ShowRewardedVideo(VideoCallback);
			}
			else
			{
				MessageBoxDialog.Instance.ShowNoVideo();
			}
		}
		else
		{
			PlayUnwarpAnim();
		}
	}
	
	private void VideoCallback(bool result)
	{
		if (result)
		{
			PlayUnwarpAnim();
		}
	}
	
	private void PlayUnwarpAnim()
	{
		for (int i = 0; i < Objects.Length; ++i)
		{
			Objects[i].SetActive(true);
		}
		
		Award.SetActive(true);
		
		// Input stays blocked through the reveal animation; ForwardEndedHandler removes itself and
		// unblocks.
		UIManager.Instance.Block(false);
		Anim.ForwardEndedEvent += ForwardEndedHandler;
		Anim.PlayForward();
	}
	
	private void ForwardEndedHandler()
	{
		Anim.ForwardEndedEvent -= ForwardEndedHandler;
		UIManager.Instance.Unblock();
		
		BonusDialog.Instance.SubscribeToFullscreen(FullscreenHandler);
	}
	
	private void FullscreenHandler()
	{
		TakeAnim.Play();
		Profile.GiveGameResource(_Name, 1, string.Empty);
	}
	
	public void ShowAd()
	{
		if (_Taken == false)
		{
			_Ad = true;
			ShowAdAnim.gameObject.SetActive(true);
			ShowAdAnim.Play();
		}
	}
}
