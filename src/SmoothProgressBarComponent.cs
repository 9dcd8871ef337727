using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fill bar that moves smoothly toward TargetValue, at Speed of the full bar per second.
/// </summary>
public class SmoothProgressBarComponent : MonoBehaviour
{
	public Image Bar;
	public float Speed = 1.0f;

	[HideInInspector]
	public float TargetValue;

	/// <summary>
	/// Empties the bar at once.
	/// </summary>
	public void Initialize()
	{
		TargetValue = 0.0f;
		Bar.fillAmount = 0.0f;
	}

	private void Update()
	{
		float step = Speed * Time.deltaTime;
		Bar.fillAmount = Mathf.Clamp(TargetValue, Bar.fillAmount - step, Bar.fillAmount + step);
	}
}
