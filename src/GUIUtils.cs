using UnityEngine;

public static class GUIUtils
{
	/// <summary>
	/// Sums the per-glyph advances at the given font size.
	/// </summary>
	public static int GetLengthOfMessage(string message, Font font, int fontSize)
	{
		int num = 0;
		CharacterInfo info = new CharacterInfo();
		for (int i = 0; i < message.Length; i++)
		{
			font.GetCharacterInfo(message[i], out info, fontSize);
			num += info.advance;
		}
		return num;
	}

	/// <summary>
	/// Maps to canvas units centred on the canvas middle. Viewport x 0.5 becomes 0, and viewport x
	/// 0 becomes minus half the canvas width.
	/// </summary>
	public static Vector2 ScreenToCanvas(Camera camera, RectTransform canvasRect, Vector2 screenPos)
	{
		Vector3 vector = camera.ScreenToViewportPoint(screenPos);
		Vector2 result = new Vector3(vector.x * canvasRect.sizeDelta.x - 0.5f * canvasRect.sizeDelta.x, vector.y * canvasRect.sizeDelta.y - 0.5f * canvasRect.sizeDelta.y);
		return result;
	}

	/// <summary>
	/// Same mapping, starting from a world point.
	/// </summary>
	public static Vector2 WorldToCanvas(Camera camera, RectTransform canvasRect, Vector3 worldPosition)
	{
		Vector3 vector = camera.WorldToViewportPoint(worldPosition);
		Vector2 result = new Vector3(vector.x * canvasRect.sizeDelta.x - 0.5f * canvasRect.sizeDelta.x, vector.y * canvasRect.sizeDelta.y - 0.5f * canvasRect.sizeDelta.y);
		return result;
	}
}
