/*
 * Routes scene changes through an intermediate cleanup scene. The static LoadScene stores the
 * target scene and its options in static fields and loads the cleanup scene; a CleanupLoader
 * component in that scene reads the same fields in Start. Start can save or load the profile
 * first. EndHandler then cleans up the leaderboard and can show an interstitial on lobby loads.
 * EndHandler2 shows the loader dialog and can unload unused assets before LoadNextScene loads the
 * stored target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CleanupLoader : MonoBehaviour
{
	public static void LoadLobby(bool saveLoadProfile = false, bool showAds = false)
	{
		CleanupLoader.LoadScene(SceneName.Lobby, saveLoadProfile, true, showAds);
	}

	/// <summary>
	/// The three flags are written before the branch so that Start in the cleanup scene can read
	/// them. _SceneName is set only on the cleanup path, because the direct path passes sceneName
	/// straight to LoadNextScene.
	/// </summary>
	public static void LoadScene(string sceneName, bool saveLoadProfile = false, bool lobby = false, bool showAds = false)
	{
		CleanupLoader._SaveLoadProfile = saveLoadProfile;
		CleanupLoader._LoadLobby = lobby;
		CleanupLoader._ShowAds = showAds;
		if (CleanupLoader.UseCleanupScene)
		{
			CleanupLoader._SceneName = sceneName;
			SceneManager.LoadScene(SceneName.CleanupLoader);
		}
		else
		{
			CleanupLoader.LoadNextScene(sceneName);
		}
	}

	private void Start()
	{
		if (CleanupLoader._SaveLoadProfile)
		{
			// EndHandler is passed as the completion callback, so the rest of the chain runs only
			// after the profile call reports back.
			ProfileManager.Instance.SaveOrLoadProfile(false, false, new Action<bool>(this.EndHandler));
		}
		else
		{
			this.EndHandler(false);
		}
	}

	private void EndHandler(bool loadProfile)
	{
		// A true result stops the chain here, so this component loads no next scene in that case.
		if (loadProfile)
		{
			return;
		}
		if (CleanupLoader._LoadLobby)
		{
			WebLeaderboardManager.Instance.Cleanup();
		}
		// The interstitial needs all three conditions: a lobby load, ads requested and
		// DoubleAdCoins off. EndHandler2 runs as its completion callback in that case and is
		// called directly otherwise.
		if (CleanupLoader._LoadLobby && CleanupLoader._ShowAds && !GameOptions.DoubleAdCoins)
		{
			AdsManager.Instance.ShowInterstitial(new Action(this.EndHandler2));
		}
		else
		{
			this.EndHandler2();
		}
	}

	private void EndHandler2()
	{
		if (CleanupLoader._LoadLobby)
		{
			LoaderDialog.Instance.Show();
		}
		if (CleanupLoader.CleanupResources)
		{
			base.StartCoroutine(this.UnloadResources());
		}
		else
		{
			CleanupLoader.LoadNextScene(CleanupLoader._SceneName);
		}
	}

	/// <summary>
	/// Polls UnloadUnusedAssets once per frame until it finishes, forces a garbage collection, then
	/// waits CleanupDelay (0.1 s) before loading the stored scene.
	/// </summary>
	private IEnumerator UnloadResources()
	{
		AsyncOperation op = Resources.UnloadUnusedAssets();
		while (!op.isDone)
		{
			yield return null;
		}
		GC.Collect();
		yield return new WaitForSeconds(CleanupLoader.CleanupDelay);
		CleanupLoader.LoadNextScene(CleanupLoader._SceneName);
		yield break;
	}

	private static void LoadNextScene(string sceneName)
	{
		if (CleanupLoader.AsyncLoad)
		{
			SceneManager.LoadSceneAsync(sceneName);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
	}

	/// <summary>
	/// True sends loads through the cleanup scene; false loads the target scene directly.
	/// </summary>
	public static bool UseCleanupScene = true;

	/// <summary>
	/// When set, EndHandler2 unloads unused assets and collects garbage before the next load; it
	/// defaults to false.
	/// </summary>
	public static bool CleanupResources;

	/// <summary>
	/// Makes LoadNextScene use LoadSceneAsync instead of the blocking LoadScene.
	/// </summary>
	public static bool AsyncLoad = true;

	private static bool _SaveLoadProfile;

	private static bool _LoadLobby;

	private static bool _ShowAds;

	private const float CleanupDelay = 0.1f;

	private static string _SceneName;
}
