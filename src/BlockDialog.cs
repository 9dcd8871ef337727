/*
 * Counts down a block shown after a miss. Show loads the timer from Globals.MissBlockBan, and each
 * frame Update lowers it and rewrites the caption. The dialog hides itself once the timer reaches
 * zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BlockDialog : Dialog
{
  public TextMeshProUGUI Caption;

  private static BlockDialog _Instance;
  private float _Timer;

  public static BlockDialog Instance
  {
    get { return _Instance; }
  }

  protected override void Awake()
  {
    base.Awake();
    _Instance = this;

    Hide();
  }

  private void OnDestroy()
  {
    _Instance = null;
  }

  public override void Show()
  {
    base.Show();
    _Timer = Globals.MissBlockBan;
    SetCaption();
  }

  protected override void Update()
  {
    // Clamped at zero so the caption never shows a negative count.
    _Timer = Mathf.Max(0f, _Timer - Time.deltaTime);
    SetCaption();

    if (_Timer <= 0f)
    {
      Hide();
    }
  }

  private void SetCaption()
  {
    // CeilToInt rounds up, so 0.3 seconds left still shows 1.
    Caption.text = string.Format(Localization.Get(StringName.HogContinue), Mathf.CeilToInt(_Timer).ToString());
  }
}
