/*
 * Adjusts a UI element once in Awake according to the widescreen flag. It sets the element's
 * scale, optionally overriding it per mode. In normal mode it also switches to a clip without "ws"
 * in its name, sets the height or font size and shifts the element sideways. RightLeftAlign
 * stretches its width across the whole camera view.
 */
using UnityEngine;
using TMPro;

// доустановка размеров интерфейса под WideScreen
public class UILayout : MonoBehaviour
{
    // default scale ws and hd
    public static Vector3 WideScreenScale = new Vector3(1.365f, 1.365f, 1f);
    // for 16:9 in main interface
    public const float WideScale = 1.365f;

    public bool Scale;
    public bool Animation;
    public float SizeY;
    public float FontSize;

    public bool RightLeftAlign;

	public bool CustomWideScreenScale;
	public float CustomWideScreenScaleValue;

    public bool CustomNormalScreenScale;
    public float CustomNormalScreenScaleValue;

    public float NormalScreenOffsetX;

    private void Awake()
    {
        if (Scale)
        {
            var rectTransform = GetComponent<RectTransform>();
            // The custom scales below run after this and override it.
            rectTransform.localScale = Globals.WideScreen ? WideScreenScale : Vector3.one;
        }

        if (Globals.WideScreen && CustomWideScreenScale)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(CustomWideScreenScaleValue, CustomWideScreenScaleValue, 1f);
        }

        if (!Globals.WideScreen && CustomNormalScreenScale)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(CustomNormalScreenScaleValue, CustomNormalScreenScaleValue, 1f);
        }

        // Takes the first clip whose name lacks "ws" and returns from Awake, so the size, font,
        // width and offset steps never run for such an element. An error is logged if every clip
        // contains "ws".
        if (Animation && !Globals.WideScreen)
        {
            var animation = GetComponent<Animation>();
            foreach (AnimationState state in animation)
            {
                if (!state.name.Contains("ws"))
                {
                    animation.clip = state.clip;
                    return;
                }
            }
            Debug.LogError("Not found <ws> animation");
        }

        if (!Globals.WideScreen)
        {
            // A value of zero keeps the authored height, and likewise the authored font size
            // below.
            if (SizeY != 0)
            {
                var rectTransform = GetComponent<RectTransform>();
                var size = rectTransform.sizeDelta;
                size.y = SizeY;
                rectTransform.sizeDelta = size;
            }
            if (FontSize != 0)
            {
                var text = GetComponent<TextMeshProUGUI>();
                text.fontSize = FontSize;
            }
        }

        if (RightLeftAlign)
        {
            var rectTransform = GetComponent<RectTransform>();
            var size = rectTransform.sizeDelta;
            // Full visible width in world units. Orthographic size 5 and aspect 16/9 give about
            // 17.78, divided on widescreen by 1.365 to about 13.02, so the scaled element still
            // spans the view.
            size.x = 2f * Camera.main.orthographicSize * Globals.ScreenAspect;
            if (Globals.WideScreen)
                size.x /= WideScreenScale.x;
            rectTransform.sizeDelta = size;
        }

        if (!Globals.WideScreen)
        {
            if (NormalScreenOffsetX != 0)
            {
                var rectTransform = GetComponent<RectTransform>();
                // Added to the authored position once per Awake.
                rectTransform.anchoredPosition += new Vector2(NormalScreenOffsetX, 0);
            }
        }
    }
}
