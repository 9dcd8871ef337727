/*
 * Stretches a background sprite to cover the screen when the screen is proportionally wider than
 * the sprite's bounds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBackSprite : MonoBehaviour
{
	public SpriteRenderer SpriteRenderer;
	
	public void Setup()
	{
		Bounds bounds = SpriteRenderer.sprite.bounds;

		float factor = (float)Screen.width / (float)Screen.height; // Камера-вертикал, то есть тут отношение горизонтального размера к вертикальному.
		float pictureFactor = bounds.size.x / bounds.size.y; // Соотношение картинки.

		// Example: a screen ratio of 0.75 and a sprite ratio of 0.5 scale x and y by 1.5, and z is
		// then reset to 1.
		if (factor > pictureFactor)
		{
			Vector3 localScale = SpriteRenderer.transform.localScale;
			localScale *= factor / pictureFactor;
			localScale.z = 1.0f;
			SpriteRenderer.transform.localScale = localScale;
		}
	}
}
