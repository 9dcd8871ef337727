/*
 * Shows the privacy notice with policy and terms links, records acceptance in the profile and then
 * opens the lobby. Show starts a fade from black whose end hides the overlay; accepting runs
 * Callback, which fades to black and loads the lobby when that fade ends.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrivacyPolicy : MonoBehaviour
{
    public static PrivacyPolicy Instance;

    void Awake()
    {
        Instance = this;
        Profile.Initialize(); // the scene started on its own has had no Loader to do it
    }

    void OnDestroy()
    {
        // Clears the static reference so Loader's wait for Instance only ends on a live object.
        Instance = null;
    }

    public void Show()
    {
        CustomAnalytics.Log("show_policy");

        BlackDialog.Instance.Show(true, FadeFromBlackEndedHandler);

        // Each link text fills the {0} of ColorStartLinkTag and is followed by ColorEndLinkTag;
        // these four strings fill the placeholders of the localized description.
        var message = String.Format(Localization.Get(StringName.PrivacyDescription), String.Format(UIOptions.ColorStartLinkTag, Localization.Get(StringName.PrivacyPolicyLink)), UIOptions.ColorEndLinkTag, String.Format(UIOptions.ColorStartLinkTag, Localization.Get(StringName.TermOfUseLink)), UIOptions.ColorEndLinkTag);

        // Lets the message text take pointer raycasts while the notice is up; Callback turns this
        // off again.
        MessageBoxDialog.Instance.Message.raycastTarget = true;

        MessageBoxDialog.Instance.Show(Localization.Get(StringName.PrivacyNotice),
                                       Localization.Get(StringName.OK), message,
                                       Callback, false, null, false, 30);
    }

    void FadeFromBlackEndedHandler()
    {
        BlackDialog.Instance.Hide(true);
    }

    void Callback(bool result)
    {
        MessageBoxDialog.Instance.Message.raycastTarget = false;

        CustomAnalytics.Log("policy_accept");

        Profile.Data.PrivacyPolicy = true;
        
        BlackDialog.Instance.Show(false, FadeToBlackEndedHandler);
    }

    void FadeToBlackEndedHandler()
    {
        BlackDialog.Instance.Hide(false);

        CleanupLoader.LoadLobby();
    }
}
