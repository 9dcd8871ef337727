/*
 * Requests client versions from the admin service and shows them: Start hooks the provider's
 * events, a UI callback sends the request, and the reply or error comes back through those events.
 */
using System;
using UnityEngine;

public class AdminTestScreen : WebServicesTestScreen
{
    private AdminServiceApiProvider _adminApiProvider;

    protected override void Start()
    {
        base.Start();

        _adminApiProvider = WebServicesManager.Instance.AdminService;
        _adminApiProvider.ClientVersionsReceivedEvent += UpdateClientVersionInfo;
        _adminApiProvider.ClientVersionsErrorEvent += HandleError;
    }

    private void UpdateClientVersionInfo(string[] versions)
    {
        _infoText.color = Color.green;
        // Versions are joined one per line under a header, so an empty array shows only the
        // header.
        _infoText.text = "Client Versions:\n" + String.Join("\n", versions);
    }


    #region Callbacks

    public void OnGetClientVersions()
    {
        // Relies on Start having run first, because _adminApiProvider is null until then.
        _adminApiProvider.GetClientVersions();
    }

    #endregion //Callbacks
}
