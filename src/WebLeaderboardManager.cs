using UnityEngine;

/// <summary>
/// The web leaderboards' manager. Cleanup runs on each way back to the lobby.
/// </summary>
public class WebLeaderboardManager : MonoBehaviour
{
	private static WebLeaderboardManager _Instance;

	public static WebLeaderboardManager Instance
	{
		get { return _Instance; }
	}

	private void Awake()
	{
		_Instance = this;
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Drops what the manager keeps for the level that was left. Nothing in the game hands it
	/// leaderboard data yet, so there is nothing to drop.
	/// </summary>
	public void Cleanup()
	{
	}
}
