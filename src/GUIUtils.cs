/*
 * Static helpers that measure text width in pixels and map screen or world points into
 * canvas-local coordinates centred on the canvas.
 */
using UnityEngine;

public static class GUIUtils
{
	/// <summary>
	/// Adds up each character's advance at fontSize to get the width of one line in pixels.
	/// </summary>
	public static int GetLengthOfMessage(string message, Font font, int fontSize)
	{
		int length = 0;
		CharacterInfo info = new CharacterInfo();
		for (int i = 0; i < message.Length; i++)
		{
			font.GetCharacterInfo(message[i], out info, fontSize);
			length += info.advance;
		}
		return length;
	}

	/// <summary>
	/// Viewport coordinates run from 0 to 1, so scaling by sizeDelta and subtracting half moves the
	/// origin to the canvas centre. For example, viewport (0.75, 0.5) on an 800x600 canvas gives
	/// (200, 0).
	/// </summary>
	public static Vector2 ScreenToCanvas(Camera camera, RectTransform canvasRect, Vector2 screenPos)
	{
		Vector3 viewport = camera.ScreenToViewportPoint(screenPos);
		return new Vector3(viewport.x * canvasRect.sizeDelta.x - 0.5f * canvasRect.sizeDelta.x, viewport.y * canvasRect.sizeDelta.y - 0.5f * canvasRect.sizeDelta.y);
	}

	public static Vector2 WorldToCanvas(Camera camera, RectTransform canvasRect, Vector3 worldPosition)
	{
		Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
		return new Vector3(viewport.x * canvasRect.sizeDelta.x - 0.5f * canvasRect.sizeDelta.x, viewport.y * canvasRect.sizeDelta.y - 0.5f * canvasRect.sizeDelta.y);
	}
}
