using TMPro;
using UnityEngine;

/// <summary>
/// A coin amount that pops up where it was won or spent, and removes itself when its animation
/// ends.
/// </summary>
public class UIAward : MonoBehaviour
{
	public TextMeshProUGUI Caption;
	public Animation Anim;

	public void SetCoin(int amount)
	{
		Caption.text = (amount > 0 ? "+" : string.Empty) + amount + UITags.Coin;
		Anim.Play();
	}

	private void Update()
	{
		if (!Anim.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
