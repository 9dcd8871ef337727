// The PrivacyPolicy scene: the privacy notice with the fade and the message box. Started on its own
// (the player's --scene option) it also holds the managers object that the Loader scene would have left.
static class PrivacyPolicyScene
{
    internal static void Create()
    {
        if (DataBase.Instance == null) LoaderScene.Managers();
        var canvas = Build.Canvas();
        Build.Object("PrivacyPolicy").AddComponent<PrivacyPolicy>();
        Build.CommonDialogs(canvas);
    }
}
