/*
 * Adds the mosaic panel animation, the description text, and the remaining-count caption and value
 * to the common layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class GameMozaicLayout : GameCommonLayout
{
  public SimpleAnimationComponent Anim;
  public TextMeshProUGUI Description;
  public TextMeshProUGUI RemainingCaption;
  public TextMeshProUGUI RemainingValue;
}
