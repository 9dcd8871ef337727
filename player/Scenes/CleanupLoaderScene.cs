// The CleanupLoader scene: the step between two scenes, with the loader dialog it shows on the way to
// the lobby and the message box that a server profile load asks through.
static class CleanupLoaderScene
{
    internal static void Create()
    {
        var canvas = Build.Canvas();
        Build.Object("CleanupLoader").AddComponent<CleanupLoader>();
        Build.CommonDialogs(canvas);
    }
}
