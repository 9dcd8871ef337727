/*
 * Holds inspector references shared by game layouts: timer text and its animation, score, bonus
 * bar, and four cooldown tool buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameCommonLayout : MonoBehaviour
{
  public TextMeshProUGUI Timer;
  public TextMeshProUGUI Score;
  public UIBonusBar Bonus;
  public Animation TimerAnim;
  
  public UICooldownButton HintButton;
  public UICooldownButton CompassButton;
  public UICooldownButton DecoderButton;
  public UICooldownButton LightButton;
}
