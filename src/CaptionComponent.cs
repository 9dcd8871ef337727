/*
 * Writes one string into three stacked TextMeshPro labels and tints the main label, and optionally
 * the shadow label. The write-only text property changes only the strings and keeps the colours.
 */
using UnityEngine;
using TMPro;

public class CaptionComponent : MonoBehaviour
{
	public TextMeshProUGUI CaptionColor;
	public TextMeshProUGUI CaptionShadow;
	public TextMeshProUGUI CaptionNotUsed;

	public void Setup(string text, Color color)
	{
		CaptionColor.color = color;
		CaptionNotUsed.text =
		CaptionShadow.text =
		CaptionColor.text = text;
	}

	public void Setup(string text, Color color, Color shadow)
	{
		CaptionColor.color = color;
		CaptionShadow.color = shadow;
		CaptionNotUsed.text =
		CaptionShadow.text =
		CaptionColor.text = text;
	}

	public string text
	{
		set { CaptionNotUsed.text = CaptionShadow.text = CaptionColor.text = value; }
	}
}
