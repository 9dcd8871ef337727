/*
 * Drives the bonus bar: a fill image for progress, an X multiplier caption, and one legacy
 * animation clip. The clip is played forward to show the bar and backward at double speed to hide
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBonusBar : MonoBehaviour
{
  public Color[] Colors;
  public Image Progress;
  public Animation Anim;
  public CaptionComponent Caption;
  public TextMeshProUGUI CaptionCircle;

  private AnimationState _State;
  public bool RectangleView;

  private void Awake()
  {
    Progress.fillAmount = 0f;

    Anim.clip.legacy = true;
    // The state is cached so Show and Hide can flip its speed.
    _State = Anim[Anim.clip.name];
  }

  public void SetProgress(float value)
  {
    Progress.fillAmount = value;
  }

  public void Show()
  {
    _State.speed = 1f;

    if (!Anim.isPlaying)
    {
      // It restarts from the beginning only when idle; a running clip is simply turned around by
      // the speed change.
      _State.normalizedTime = 0f;
      Anim.Play();
    }
  }

  public void UpdateCaption(int bonus)
  {
    if (bonus == 1)
    {
      return;
    }

    if (RectangleView)
    {
      // Colors starts at multiplier 2, so a bonus of 2 uses Colors[0].
      Caption.Setup("X" + bonus, Colors[bonus - 2]);
    }
    else
    {
      CaptionCircle.text = "X" + bonus;
    }
  }

  public void Hide()
  {
    _State.speed = -2f;

    if (!Anim.isPlaying)
    {
      _State.normalizedTime = 1f;
      Anim.Play();
    }
  }
}
