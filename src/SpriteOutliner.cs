using UnityEngine;

/// <summary>
/// Sits on the highlight copy of a hidden object and keeps the outline its material draws Width
/// texels wide whatever the sprite's size: the outline shader takes the width as a fraction of the
/// sprite on each axis.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteOutliner : MonoBehaviour
{
	public float Width = 4.0f;

	private void Start()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		Rect rect = spriteRenderer.sprite.rect;
		spriteRenderer.material.SetFloat(Shader.PropertyToID("_OutlineX"), Width / rect.width);
		spriteRenderer.material.SetFloat(Shader.PropertyToID("_OutlineY"), Width / rect.height);
	}
}
