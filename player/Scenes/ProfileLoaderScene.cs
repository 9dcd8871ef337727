// The ProfileLoader scene: the loader that takes the server's copy of the profile, with the loader
// dialog that it shows meanwhile.
static class ProfileLoaderScene
{
    internal static void Create()
    {
        var canvas = Build.Canvas();
        var loader = Build.Dialog<LoaderDialog>(canvas);
        Build.Object("ProfileLoader").AddComponent<ProfileLoader>().LoaderDialog = loader.gameObject;
    }
}
