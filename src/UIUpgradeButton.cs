/*
 * The lobby upgrade button, shown from level 5 on. Its notification dot lights when any panel in
 * UpgradeDialog can be bought with the current coins, and it rechecks on every coin change until
 * the button is disabled. A click opens UpgradeDialog unless a tutorial hook takes it.
 */
using System;
using UnityEngine;

public class UIUpgradeButton : MonoBehaviour
{
    public GameObject Notification;

    public Action TutorialClickEvent;

    public void Show()
    {
        // Below level 5 the object is deactivated and no coin subscription is made.
        if (Profile.Data.Level < 5)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        Setup();
        Profile.CoinsChangedEvent += CoinsHandler;
    }

    private void OnDisable()
    {
        Profile.CoinsChangedEvent -= CoinsHandler;
    }

    private void CoinsHandler(int oldValue, int newValue, string contentType, string contentID)
    {
        Setup();
    }

    private void Setup()
    {
        bool avaliable = false;
        // Stops at the first panel that is affordable; UpgradeDialog.Instance must already exist
        // here.
        for (int i = 0; i < UpgradeDialog.Instance.Panels.Length; i++)
        {
            if (UpgradeDialog.Instance.Panels[i].AvailableUpgrade())
            {
                avaliable = true;
                break;
            }
        }
        Notification.SetActive(avaliable);
    }

    public void OnUpgrage()
    {
        Sound.Play(SoundName.Click);
        if (TutorialClickEvent != null)
        {
            TutorialClickEvent();
            return;
        }

        UpgradeDialog.Instance.Show();
    }
}
