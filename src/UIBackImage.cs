using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBackImage : MonoBehaviour
{
	public Image Picture;
	public bool DoNotUseBackColor;
	public Camera Camera;

	private void Start()
	{
		if (Picture.sprite != null)
		{
			Setup(Picture.sprite);
		}
	}


	public void Setup(Sprite sprite)
	{
		if (!DoNotUseBackColor)
		{
			Picture.color = Globals.BackColor;
		}

		if (sprite != null)
		{
			gameObject.SetActive(true);
			
			Picture.sprite = sprite;
			Setup();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Scales the image to fill the camera height, then enlarges it on wide screens so it covers
	/// the full width too.
	/// </summary>
	private void Setup()
	{
		Picture.SetNativeSize();
		
		Picture.transform.localPosition = Vector3.zero;
		
		float factor = (float)Screen.width / (float)Screen.height; // Камера-вертикал, то есть тут отношение горизонтального размера к вертикальному.
		
		// Картинки закономерно будут указаны не в квадратлах, заполнять до квадрата как то некрасиво, да и картинки произвольного размера.
		Vector2 rtSize = Picture.rectTransform.sizeDelta;
		float pictureFactor = rtSize.x / rtSize.y; // Соотношение картинки.
		
		// The orthographic size is half the view height, so it is doubled to give the full height.
		float orthoSize = (Camera == null ? Camera.main.orthographicSize : Camera.orthographicSize) * 2.0f;
		rtSize.y = orthoSize;
		rtSize.x = orthoSize * pictureFactor;
		// When the screen is wider than the picture, scaling by the ratio covers the width; e.g.
		// screen 0.75 against picture 0.5 scales by 1.5.
		if (factor >= pictureFactor)
		{
			rtSize *= factor / pictureFactor;
		}
		Picture.rectTransform.sizeDelta = rtSize;
	}
}
