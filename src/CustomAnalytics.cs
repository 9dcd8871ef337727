using System;
using System.Collections.Generic;

/// <summary>
/// The game's own analytics events. Each Log raises LogEvent with the event name and its
/// parameters as a flat list of name, value pairs; the analytics managers send them on.
/// </summary>
public static class CustomAnalytics
{
	public static event Action<string, List<string>> LogEvent;

	/// <summary>
	/// A build with test or free-purchase cheats on reports nothing.
	/// </summary>
	public static bool IsCheat()
	{
		return Globals.Test || Globals.FreePurchases;
	}

	public static void Log(string eventName)
	{
		Log(eventName, new List<string>());
	}

	public static void Log(string eventName, string name, string value)
	{
		Log(eventName, new List<string> { name, value });
	}

	public static void Log(string eventName, List<string> parameters)
	{
		if (LogEvent != null)
		{
			LogEvent(eventName, parameters);
		}
	}
}
