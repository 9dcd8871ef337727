/*
 * Shows a caption popup beside a target RectTransform. Show finds a point on the target's edge
 * from a normalized anchor, pushes it out by a gap and moves the popup there. The popup starts
 * hidden after Awake.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AboutDialog : DialogAnimated
{
    //==============================
    // Static
    //------------------------------
    private static AboutDialog _Instance;
    public static AboutDialog Instance { get { return _Instance; } }
    //==============================
    // Public
    //------------------------------
    public TextMeshProUGUI Caption;
    public RectTransform RT;

    //==============================
    // Private
    //------------------------------
    protected override void Awake()
    {
        _Instance = this;
        base.Awake();
        Hide();
    }
    private void OnDestroy()
    {
        _Instance = null;
    }

    public void Show(String text, RectTransform rt, Vector2 anchor, float gap)
    {
        Caption.text = text;

        // The pivot mirrors the anchor, so the popup grows away from the target. Anchor (1,0), the
        // bottom-right corner, gives pivot (0,1), so the popup hangs below and to the right.
        RT.pivot = Vector2.one - anchor;

        var corners = new Vector3[4];
        rt.GetWorldCorners(corners);

        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so x spans corners 0 to 2 and y spans corners 0 to 1.
        var x = Mathf.Lerp(corners[0].x, corners[2].x, anchor.x);
        var y = Mathf.Lerp(corners[0].y, corners[1].y, anchor.y);

        x += anchor.x >= 0.5f ? gap : -gap;
        y += anchor.y >= 0.5f ? gap : -gap;
        RT.position = new Vector3(x, y, 0.0f);

        Show();
    }

    public void OnClose()
    {
        Sound.Play(SoundName.Click);
        Close();
    }
}
