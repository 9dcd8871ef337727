/*
 * A badge toggle. Setup shows or hides Panel from either a count or a flag, and forwards the new
 * state to NotificationChangedEvent. Notified reads the state back from the panel's own active
 * flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UINotificationButton : MonoBehaviour
{
    public Image Panel;

    public Action<bool> NotificationChangedEvent;

    public bool Notified
    {
        get { return Panel.gameObject.activeSelf; }
    }

    private void Awake()
    {
        Panel.gameObject.SetActive(false);
    }

    public void Setup(int notificationCount)
    {
        // Any positive count shows the badge, while zero or a negative count hides it.
        Panel.gameObject.SetActive(notificationCount > 0);
        if (NotificationChangedEvent != null)
        {
            NotificationChangedEvent(notificationCount > 0);
        }
    }

    public void Setup(bool visible)
    {
        Panel.gameObject.SetActive(visible);
        if (NotificationChangedEvent != null)
        {
            NotificationChangedEvent(visible);
        }
    }
}
