/*
 * Rebuilds the profile from compressed data that callers place in the static fields before Load
 * opens this scene, keeping the current vip subscription, then saves and opens the lobby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProfileLoader : MonoBehaviour
{
    public static int Version;
    public static string Buffer;
    public static long TimestampServer;
    
    public static void Load()
    {
        SceneManager.LoadScene(SceneName.ProfileLoader);
    }

    public GameObject LoaderDialog;
    
    void Start()
    {
        LoaderDialog.SetActive(true);

        // Read before loading so the loaded data cannot replace the current subscription.
        var vip = Profile.Data.VipSubscription;

        Profile.LoadFromCompressedString(Version, Buffer);

        Profile.Data.TimestampServer = TimestampServer;
        Profile.Data.TimestampLocal = 0;

        Profile.Data.VipSubscription = vip;

        Profile.Save(true);

        CleanupLoader.LoadLobby();
    }
}
