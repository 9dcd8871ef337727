/*
 * Singleton that holds the localized string tables: Strings, ordered to match the StringName enum,
 * and Tutorial. Awake turns both into dictionaries keyed by ID. Each lookup picks the language
 * entry at Profile.LanguageIndex, finding the row by enum position or by ID string. Initialize
 * copies the time-unit labels into Utils, so it needs Awake to have run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	public static Localization Instance
	{
		get
		{
			return Localization._Instance;
		}
	}

	private void Awake()
	{
		// A second instance logs an error and returns without replacing the first, so its own
		// dictionaries stay null.
		if (Localization._Instance != null)
		{
			Debug.LogError("Localization::Instance is not null");
			return;
		}
		Localization._Instance = this;
		if (Application.isEditor)
		{
			this.Validate();
		}
		this._Strings = LocalizedString.CreateDictionary(this.Strings);
		this._Tutorial = LocalizedString.CreateDictionary(this.Tutorial);
	}

	public static void Initialize()
	{
		Utils.Day = Localization.Get(StringName.Day);
		Utils.Hour = Localization.Get(StringName.Hour);
		Utils.Min = Localization.Get(StringName.Min);
		Utils.Sec = Localization.Get(StringName.Sec);
	}

	/// <summary>
	/// Checks that entry i's ID equals the name of StringName value i, which enum lookups by
	/// position depend on, and that there are exactly 365 entries.
	/// </summary>
	public bool Validate()
	{
		bool result = true;
		for (int i = 0; i < this.Strings.Count; i++)
		{
			if (this.Strings[i].ID != ((StringName)i).ToString())
			{
				Debug.LogError("Wrong ID <" + this.Strings[i].ID + "> expected <" + ((StringName)i).ToString() + ">");
				result = false;
			}
		}
		if (this.Strings.Count != 365)
		{
			Debug.LogError("String Name is not match: <" + this.Strings.Count + "> expected <" + 365 + ">");
			return false;
		}
		return result;
	}

	public static string Get(StringName name)
	{
		return Localization._Instance._Get(name);
	}

	public static string Get(string name)
	{
		return Localization._Instance._Get(name);
	}

	public static string GetTutorial(string id)
	{
		return Localization._Instance._GetTutorial(id);
	}

	private string _Get(StringName name)
	{
		// Reads by enum position, for example (StringName)3 reads Strings[3], so it depends on the
		// order Validate checks.
		return this.Strings[(int)name].Names[(int)Profile.LanguageIndex];
	}

	/// <summary>
	/// An unknown ID logs the ID and returns "&lt;not found&gt;" instead of throwing.
	/// </summary>
	private string _Get(string id)
	{
		List<string> list;
		if (!this._Strings.TryGetValue(id, out list))
		{
			Debug.LogError(id);
			return "<not found>";
		}
		return list[(int)Profile.LanguageIndex];
	}

	private string _GetTutorial(string id)
	{
		List<string> list;
		if (!this._Tutorial.TryGetValue(id, out list))
		{
			Debug.LogError(id);
			return "<not found>";
		}
		return list[(int)Profile.LanguageIndex];
	}

	public List<LocalizedString> Strings;

	public List<LocalizedString> Tutorial;

	private static Localization _Instance;

	private Dictionary<string, List<string>> _Strings;

	private Dictionary<string, List<string>> _Tutorial;
}
