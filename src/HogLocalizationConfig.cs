/*
 * Stores localized strings keyed by ID and returns the entry for the current language. The result
 * can be upper-cased or have letters swapped inside each word. Awake turns the serialized Items
 * list into a lookup and prepares a reusable position set, so GetItem depends on Awake having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HogLocalizationConfig : MonoBehaviour
{
	public List<LocalizedString> Items;

	private Dictionary<string, List<string>> _Items;
	private Set<int> _Shuffle;

	public void Awake()
	{
		// The lookup maps each ID to its per-language list, and GetItem indexes that list with
		// Profile.LanguageIndex.
		_Items = LocalizedString.CreateDictionary(Items);
		_Shuffle = new Set<int>(20);
	}

	public string GetItem(string key, bool shuffle = false, int shuffleCount = 0, bool toUpper = false)
	{
		if(!_Items.ContainsKey(key))
		{
			Debug.LogError("No localization for <" + key + ">");
			// A missing key is logged and yields an empty string rather than an exception.
			return string.Empty;
		}

		var item = _Items[key][Profile.LanguageIndex];
		// Only carriage returns are removed and only spaces are trimmed, so tabs or newlines at
		// the ends remain.
		item = item.Replace("\r", string.Empty);
		item = item.Trim(new char[] { ' ' });
		if (toUpper)
		{
			item = item.ToUpper();
		}

		if (shuffle)
		{
			item = Shuffle(item, shuffleCount);
		}

		return item;
	}

	string Shuffle(string str, int shuffleCount)
	{
		// Clamping keeps the swaps per word between 1 and 3: 0 becomes 1 and 5 becomes 3.
		shuffleCount = Mathf.Clamp(shuffleCount, 1, 3);

		var items = str.Split(new char[] { ' ' });
		for (int j = 0; j < items.Length; j++)
		{
			// Swaps are capped at half the word length. "guitar" (6 letters) with 3 allows 3
			// swaps, "ab" allows 1, and a single letter gives 0 and is left unchanged.
			int count = Mathf.Min(shuffleCount, items[j].Length / 2);
			if (count == 0)
			{
				continue;
			}

			_Shuffle.Clear();

			var builder = new System.Text.StringBuilder(items[j]);

			for (int i = 0; i < builder.Length; i++)
			{
				_Shuffle.Add(i);
			}

			// Each swap takes two positions from _Shuffle via ExtractAt, using a random index
			// below its current Count; _Shuffle was refilled with every index of this word just
			// above.
			for (int i = 0; i < count; i++)
			{
				var index1 = UnityEngine.Random.Range(0, _Shuffle.Count);
				var c1 = _Shuffle.ExtractAt(index1);

				var index2 = UnityEngine.Random.Range(0, _Shuffle.Count);
				var c2 = _Shuffle.ExtractAt(index2);

				var c = builder[c1];
				builder[c1] = builder[c2];
				builder[c2] = c;
			}

			items[j] = builder.ToString();
		}

		// Words are rejoined with single spaces, so runs of spaces, which Split turned into empty
		// entries, come back as they were.
		var result = string.Empty;
		for (int j = 0; j < items.Length; j++)
		{
			result += items[j];
			if (j < items.Length - 1)
			{
				result += ' ';
			}
		}
		return result;
	}
}

[Serializable]
public class LocalizedString
{
	public string ID; 
	public List<string> Names;

	public LocalizedString(string id)
	{
		ID = id;
		Names = new List<string>(8);
	}

	public static Dictionary<string, List<string>> CreateDictionary(List<LocalizedString> strings)
	{
		// Entries with an empty ID are skipped, and for duplicate IDs the first one is kept. Both
		// cases only log an error.
		var dict = new Dictionary<string, List<string>>(strings.Count);

		for (int i = 0; i < strings.Count; i++)
		{
			if (string.IsNullOrEmpty(strings[i].ID))
			{
				Debug.LogError("Empty string <" + i + ">");
			}
			else if (dict.ContainsKey(strings[i].ID))
			{
				Debug.LogError("Duplicate <" + strings[i].ID + ">");
			}
			else
			{
				dict.Add(strings[i].ID, strings[i].Names);
			}
		}
		return dict;
	}
}
