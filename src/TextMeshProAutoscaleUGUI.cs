/*
 * Shrinks a TextMeshPro label's font size so that new text fits the width the label had at Awake.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextMeshProAutoscaleUGUI : MonoBehaviour
{
	public TextMeshProUGUI TextMesh;

	private float _DefaultTitleWidth;

	private float _DefaultFontSize;

	private void Awake()
	{
		this._DefaultTitleWidth = this.TextMesh.rectTransform.sizeDelta.x;
		this._DefaultFontSize = this.TextMesh.fontSize;
	}

	public string text
	{
		get
		{
			return this.TextMesh.text;
		}
		// The font size is reset first so that shorter text grows back to full size.
		// ForceMeshUpdate makes bounds reflect the new text right away. For example, width 200,
		// text bounds 250 and size 40 give a scale of 0.8 and size 32.
		set
		{
			this.TextMesh.fontSize = this._DefaultFontSize;
			this.TextMesh.text = value;
			this.TextMesh.ForceMeshUpdate();
			Bounds bounds = this.TextMesh.bounds;
			if (bounds.size.x > this._DefaultTitleWidth)
			{
				float scale = this._DefaultTitleWidth / bounds.size.x;
				this.TextMesh.fontSize = scale * this._DefaultFontSize;
			}
		}
	}
}
