/*
 * Shows one fortune reward's icon and amount, optionally placing it on a circle first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDailyRewardItem : MonoBehaviour
{
	public Transform TM;
	public Image Picture;
	public TextMeshProUGUI Caption;
	
	public void Setup(float angle, float radius, FortuneItemConfig cfg, Color color)
	{
		// Angle 0 points straight up and grows clockwise, and the item is rotated by -angle: for
		// example, 90 degrees puts it at (radius, 0).
		TM.localPosition = new Vector3(radius * Mathf.Sin(angle * UnityEngine.Mathf.Deg2Rad), radius * Mathf.Cos(angle * UnityEngine.Mathf.Deg2Rad), 0.0f);
		TM.localEulerAngles = new Vector3(0.0f, 0.0f, -angle);
		
		Setup(cfg, color);
	}
	
	public void Setup(FortuneItemConfig cfg, Color color)
	{
		FortuneDialog dialog = FortuneDialog.Instance;

		Picture.sprite = dialog.ResourceSprite[(int)cfg.Name];
		Picture.SetNativeSize();
		Caption.text = cfg.Amount.ToString();
		Caption.color = color;
	}
}
