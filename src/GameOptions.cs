/*
 * Static session state for the next play: the level or challenge stage, its config and location
 * scene, the timers, and per-resource flags for chosen boosters and for resources already granted
 * by video. SetupLevel and SetupChallenge fill this state from DataBase.MetagameConfig, and
 * GameLoader later reads LevelBaseConfig and LocationSceneName to load the scenes.
 * NextChallengeStage works on the challenge set up last, so SetupChallenge must run first. The
 * Restart methods repeat the setup with the stored index.
 */
using System.Collections.Generic;

public static class GameOptions
{
	public static bool IsChallenge
	{
		get
		{
			return GameOptions.PlayLocationType == PlayLocationType.Challenge;
		}
	}

	public static bool UseBoosterStartMultiplier
	{
		get
		{
			return GameOptions.UsedResources[(int)JourneyResourceName.StartMultiplier];
		}
	}

	public static bool UseBoosterResistor
	{
		get
		{
			return GameOptions.UsedResources[(int)JourneyResourceName.Resistor];
		}
	}

	public static bool UseBoosterMaxMultiplier
	{
		get
		{
			return GameOptions.UsedResources[(int)JourneyResourceName.MaxMultiplier];
		}
	}

	/// <summary>
	/// SetupLevel does not clear these flags, so chosen boosters stay set across RestartLevel until
	/// this method runs.
	/// </summary>
	public static void ResetUsedResources()
	{
		for (int i = 0; i < GameOptions.UsedResources.Length; i++)
		{
			GameOptions.UsedResources[i] = false;
		}
	}

	public static LevelBaseConfig LevelBaseConfig
	{
		get
		{
			return GameOptions._LevelBaseConfig;
		}
	}

	public static string LocationSceneName
	{
		get
		{
			return GameOptions._LocationSceneName;
		}
	}

	/// <summary>
	/// Sets RemainingTime to the level's Time and UsedTime to 0. Boosters must be chosen before
	/// this call, because only the UsedResources flags set at this point are added to the analytics
	/// event.
	/// </summary>
	public static void SetupLevel(int levelIndex)
	{
		GameOptions._LevelIndex = levelIndex;
		LevelConfig levelConfig = DataBase.MetagameConfig.Levels[GameOptions._LevelIndex];
		GameOptions._LevelBaseConfig = levelConfig.Config;
		GameOptions.RemainingTime = levelConfig.Time;
		GameOptions.UsedTime = 0f;
		GameOptions.PlayLocationType = PlayLocationType.Level;
		GameOptions._LocationSceneName = levelConfig.LocationID;
		GameOptions.ResetVideoResourceUsed();
		List<string> list = new List<string>();
		list.Add("lvl");
		// levelIndex is zero-based, so index 0 is logged as "1".
		list.Add((GameOptions._LevelIndex + 1).ToString());
		if (GameOptions.UseBoosterStartMultiplier)
		{
			list.Add("booster1");
			// The value logged is the enum member's name.
			list.Add(JourneyResourceName.StartMultiplier.ToString());
		}
		if (GameOptions.UseBoosterResistor)
		{
			list.Add("booster2");
			list.Add(JourneyResourceName.Resistor.ToString());
		}
		if (GameOptions.UseBoosterMaxMultiplier)
		{
			list.Add("booster3");
			list.Add(JourneyResourceName.MaxMultiplier.ToString());
		}
		CustomAnalytics.Log("level_started", list);
	}

	public static void RestartLevel()
	{
		GameOptions.SetupLevel(GameOptions._LevelIndex);
	}

	public static int LevelIndex
	{
		get
		{
			return GameOptions._LevelIndex;
		}
	}

	/// <summary>
	/// Resets the stage to 0 and sets RemainingTime to the challenge's TotalTime, which is shared
	/// by all its stages. Unlike SetupLevel, it does not reset UsedTime.
	/// </summary>
	public static void SetupChallenge(int challengeIndex)
	{
		GameOptions._ChallengeIndex = challengeIndex;
		GameOptions._ChallengeStage = 0;
		GameOptions.PlayLocationType = PlayLocationType.Challenge;
		ChallengeConfig challengeConfig = DataBase.MetagameConfig.Challenges[GameOptions._ChallengeIndex];
		ChallengeRecordConfig challengeRecordConfig = challengeConfig.Challenges[GameOptions._ChallengeStage];
		GameOptions.RemainingTime = DataBase.MetagameConfig.Challenges[GameOptions._ChallengeIndex].TotalTime;
		GameOptions._LevelBaseConfig = DataBase.MetagameConfig.GetChallengeLevel(challengeRecordConfig.ChallengeID);
		GameOptions._LocationSceneName = challengeRecordConfig.LocationID;
		GameOptions.ResetVideoResourceUsed();
	}

	/// <summary>
	/// Does not touch RemainingTime or the video flags, so both carry over between stages. The
	/// challenge needs an entry at the new stage index.
	/// </summary>
	public static void NextChallengeStage()
	{
		GameOptions._ChallengeStage++;
		ChallengeConfig challengeConfig = DataBase.MetagameConfig.Challenges[GameOptions._ChallengeIndex];
		ChallengeRecordConfig challengeRecordConfig = challengeConfig.Challenges[GameOptions._ChallengeStage];
		GameOptions._LevelBaseConfig = DataBase.MetagameConfig.GetChallengeLevel(challengeRecordConfig.ChallengeID);
		GameOptions._LocationSceneName = challengeRecordConfig.LocationID;
	}

	public static void RestartChallenge()
	{
		GameOptions.SetupChallenge(GameOptions._ChallengeIndex);
	}

	public static int ChallengeIndex
	{
		get
		{
			return GameOptions._ChallengeIndex;
		}
	}

	public static int ChallengeStage
	{
		get
		{
			return GameOptions._ChallengeStage;
		}
	}

	/// <summary>
	/// Called by SetupLevel, SetupChallenge and GameLoader.LoadLocation, but not by
	/// NextChallengeStage.
	/// </summary>
	public static void ResetVideoResourceUsed()
	{
		for (int i = 0; i < GameOptions.VideoResourceUsed.Length; i++)
		{
			GameOptions.VideoResourceUsed[i] = false;
		}
	}

	public static bool IsVideoResourceUsed(JourneyResourceName name)
	{
		return GameOptions.VideoResourceUsed[(int)name];
	}

	public static void SetVideoResourceUsed(JourneyResourceName name)
	{
		GameOptions.VideoResourceUsed[(int)name] = true;
	}

	/// <summary>
	/// Indexed by (int)JourneyResourceName. Count sets the size of both flag arrays, so every
	/// indexed member must be below Count.
	/// </summary>
	public static bool[] UsedResources = new bool[(int)JourneyResourceName.Count];

	public static PlayLocationType PlayLocationType;

	public static bool DoubleAdCoins;

	public static float RemainingTime;

	public static float UsedTime;

	private static LevelBaseConfig _LevelBaseConfig;

	private static string _LocationSceneName;

	private static int _LevelIndex;

	private static int _ChallengeIndex;

	private static int _ChallengeStage;

	public static bool ShowRateDialog;

	public static bool MovePlayerMarker;

	/// <summary>
	/// Marks resources already granted by a video in the current play; IsVideoResourceUsed reads it
	/// and SetVideoResourceUsed sets it.
	/// </summary>
	private static bool[] VideoResourceUsed = new bool[(int)JourneyResourceName.Count];
}
