/*
 * Handles clicks on links in a TextMeshPro text. The link under the pointer goes to Callback
 * first, and unless Callback returns true, the link ID is opened as a URL.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TMP_LinkSelector : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI TextMeshPro;

    public Func<int, bool> Callback;

    public void OnPointerClick(PointerEventData eventData)
    {
        int index = TMP_TextUtilities.FindIntersectingLink(TextMeshPro, eventData.position, eventData.pressEventCamera);

        // An index of -1 means the click hit no link.
        if (index != -1)
        {
            bool done = false;
            if (Callback != null)
            {
                done = Callback(index);
            }

            if (!done)
            {
                var linkInfo = TextMeshPro.textInfo.linkInfo[index];
                Application.OpenURL(linkInfo.GetLinkID());
            }
        }
    }
}
