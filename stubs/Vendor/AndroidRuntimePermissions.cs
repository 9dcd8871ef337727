// Stands in for the Android runtime permissions plug-in: every permission is granted.
public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public static Permission CheckPermission(string permission) => Permission.Granted;

    public static Permission RequestPermission(string permission) => Permission.Granted;

    public static void OpenSettings() { }
}
