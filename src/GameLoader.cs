/*
 * Loads the Hog scene, then adds the current location scene on top of it unless the level's game
 * type is Cards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
	private void Start()
	{
		GameLoader.LoadLocation();
	}

	public static void LoadLocation()
	{
		GameOptions.ResetVideoResourceUsed();
		SceneManager.LoadScene(SceneName.Hog);
		if (GameOptions.LevelBaseConfig.GameType != LocationGameType.Cards)
		{
			SceneManager.LoadScene(GameOptions.LocationSceneName, LoadSceneMode.Additive);
		}
	}
}
