/*
 * Holds game-wide constants and tunable static settings, plus a helper that converts the current
 * time from UnbiasedTime into seconds elapsed since a fixed start.
 */
using UnityEngine;
using System;

public static class Globals
{
	public const string Guest = "guest";
	public const string MinigameClue = "_minigame_";
	public const string NotFound = "<not found>";
	public const string DiamondCostPrefix = "x";
	public const string StringPlus = "+";
    public const string TutorialItemID = "guitar";
    public const int CompassLevel = 5;
    public const int DecoderLevel = 30;
    public const int LightLevel = 58;
	public static bool Test = false;
	public static bool FreePurchases = false;
	public static bool NoVideo = false;
	public static Color BackColor = new Color(0.25f,0.25f,0.25f,1);
	public static int MissBlockCount = 4;
	public static float MissBlockTimer = 3;
	public static float MissBlockBan = 5;
	public const float OneDay = (float)24*(float)60*(float)60; // seconds
	public static float ScoreTimer = 1.5f;	// Timer for the Score Animation
	
	public static string DateTimeFormat = "MM/dd/yyyy";
	public static DateTime InitialTime = new DateTime(2017, 1, 1, 0, 0, 0);
	public static void Log (string msg)
	{
	}

    public static float GetGlobalTime()
    {
        // Subtracting InitialTime gives a span measured from that fixed start; the cast to float
        // keeps fractional seconds only to float precision.
        TimeSpan tsGlobal = UnbiasedTime.Instance.Now().Subtract(Globals.InitialTime);
        return (float)tsGlobal.TotalSeconds;
    }
    public static bool NoEditorTutorial = false;
	public const float MessageNextCaptionWaitTime = 5;	// 5 seconds
    /// <summary>
    /// The 16:9 ratio, about 1.778; the 1920f literal makes the division floating-point, so it is
    /// not truncated to 1.
    /// </summary>
    public const float WideAspectRatio = 1920f / 1080;
	public static bool WideScreen = false;
	public static float ScreenAspect;
    public const int JackEpisodeNumber = 12;
    public const string ResourcesAuto = "_Auto/";
}
