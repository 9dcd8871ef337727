/*
 * Builds the set of items the player must find in a hidden-object level and tracks which of them
 * are shown as UI slots. Generate picks items from World, and also World2 in the differences mode,
 * according to GameOptions.LevelBaseConfig, and shows or hides their groups. It splits the items
 * into _UIItems, the active slots, which hold null once emptied, and _RemainingItems, a pool used
 * to refill slots. CollectUIItem, CollectUIPair, UseHint and AutoPick then work on those two
 * lists, and collision is switched on for items as they enter slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HogScene : MonoBehaviour
{
	public const int LayerWorld2 = 8;

	public HogWorld World;
	public HogWorld World2;

	public bool Pairs;
	public HogLocalizationConfig LocalizationConfig;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. A second HogScene logs an error but still replaces
	/// the first.
	/// </summary>
	private static HogScene _Instance;
	
	/// <summary>
	/// Slot index where the next UseHint search starts; it wraps to 0 past the end.
	/// </summary>
	private int _HintItemIndex;
	private int _TotalItems;

	private List<ItemWorldPair> _UIItems;
	private List<ItemWorldPair> _RemainingItems;

	public static HogScene Instance { get { return _Instance; } }

	private void Awake()
	{
		if(_Instance != null)
		{
			Debug.LogError("HogScene already exits");
		}
		_Instance = this;
	}

	void OnDestroy()
	{
		_Instance = null;
	}

	public void Generate()
	{
		// Both lists are recreated, so calling Generate again drops the previous slots.
		_HintItemIndex = 0;
		_RemainingItems = new List<ItemWorldPair>();
		_UIItems = new List<ItemWorldPair>();

		if (Pairs)
		{
			GenerateOnPairLocation();
		}
		else
		{
			GenerateUsual();
		}
	}

	void GenerateUsual()
	{
		GenerateRemainingItems();

		var type = GameOptions.LevelBaseConfig.GameType;
		switch (type)
		{
			case LocationGameType.Words:
			case LocationGameType.WordsShuffle:
			case LocationGameType.Icons:
				GenerateTutorial();
				GenerateUIItems(type == LocationGameType.Icons);
				break;
			case LocationGameType.Differences:
				SetupDifferencesGame();
				break;
			default:
				Debug.LogError("Not implemented!");
				break;
		}
	}

	/// <summary>
	/// Moves every remaining item into a slot, in reverse order, and flips a coin for each one. The
	/// item keeps collision on in one world and is hidden in the other, with WorldIndex recording
	/// the choice (0 for World, 1 for World2). Afterwards the pool is empty, so CollectUIItem has
	/// nothing to refill with.
	/// </summary>
	void SetupDifferencesGame()
	{
		World2.gameObject.SetActive(true);

		for(int i = _RemainingItems.Count-1; i >= 0; i--)
		{
			var item = _RemainingItems[i];
			_UIItems.Add(item);
			_RemainingItems.RemoveAt(i);

			float rand = UnityEngine.Random.Range(0f, 1f);
			if(rand <= 0.5f)
			{
				item.WorldIndex = 0;
				item.World = World;

				World.GetItem(item.ID).EnableCollision = true;
				World2.GetItem(item.ID).Hide();
			}
			else
			{
				item.WorldIndex = 1;
				item.World = World2;

				World2.GetItem(item.ID).EnableCollision = true;
				World.GetItem(item.ID).Hide();
			}
		}
	}

	/// <summary>
	/// Expects itemID to be in an active slot. The slot gets a random item from the pool, or null
	/// when the pool is empty, and the new item's collision is turned on.
	/// </summary>
	public ItemWorldPair CollectUIItem(string itemID)
	{
		// select what will be fill place
		ItemWorldPair newUIItem = null;
		if (_RemainingItems.Count > 0)
		{
			var index = UnityEngine.Random.Range(0, _RemainingItems.Count);
			newUIItem = _RemainingItems[index];
			_RemainingItems.RemoveAt(index);
		}

		// replace and reenable item
		int uiItemIndex = GetUIItemIndex(itemID);
		_UIItems[uiItemIndex] = newUIItem;

		// ignore empty slot
		if (newUIItem != null)
		{
			newUIItem.World.EnableCollision(newUIItem.ID);
		}
		return newUIItem;
	}

	/// <summary>
	/// Clears the first slot whose PairID matches; this path never refills slots, which is why a
	/// non-empty pool is reported.
	/// </summary>
	public void CollectUIPair(string pairID)
	{
		if (_RemainingItems.Count > 0)
		{
			Debug.LogError("not supported");
		}

		for(int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null && _UIItems[i].PairID == pairID)
			{
				_UIItems[i] = null;
				return;
			}
		}
		Debug.LogError("Pair not found: <" + pairID + ">");
	}

	/// <summary>
	/// Returns the first non-null slot with this ID, or -1.
	/// </summary>
	int GetUIItemIndex(string itemID)
	{
		for(int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null && _UIItems[i].ID == itemID)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Points the hint cursor at the item's slot so that UseHint shows exactly this item.
	/// </summary>
	public void HintItem(string itemID)
	{
		int itemIndex = GetUIItemIndex(itemID);
		if(itemIndex == -1)
		{
			Debug.LogError("Can not hint item <" + itemID + ">");
			return;
		}

		_HintItemIndex = itemIndex;
		UseHint();
	}

	/// <summary>
	/// Searches forward from _HintItemIndex for a non-null slot, wrapping to the start, then spawns
	/// a hint there. Example: with slots [A, null, C, null] and cursor 1, C is hinted and the
	/// cursor becomes 3. The next call finds nothing from 3, wraps, and hints A. For a pair item,
	/// the returned point is the midpoint of both hint positions.
	/// </summary>
	public Vector3 UseHint()
	{
		int itemCount = 0;
		for(int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null)
			{
				itemCount++;
			}
		}

		if(itemCount == 0)
		{
			Debug.LogError("No items to hint");
			return Vector3.zero;
		}

		bool found = false;
		for(int i = _HintItemIndex; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null)
			{
				_HintItemIndex = i;
				found = true;
				break;
			}
		}

		if(!found)
		{
			for(int i = 0; i < _HintItemIndex; i++)
			{
				if(_UIItems[i] != null)
				{
					_HintItemIndex = i;
					found = true;
					break;
				}
			}
		}
		
		var uiItem = _UIItems[_HintItemIndex];
		Vector3 position = uiItem.World.SpawnHintEffect(uiItem.ID);
		if (uiItem.SecondID != null)
		{
			Vector3 position2 = uiItem.World.SpawnHintEffect(uiItem.SecondID);
			position = 0.5f * (position + position2);
		}

		// Moving the cursor past the hinted slot makes repeated hints cycle through the slots
		// instead of repeating one item.
		_HintItemIndex++;
		if(_HintItemIndex >= _UIItems.Count)
		{
			_HintItemIndex = 0;
		}

		return position;
	}

	Vector3 GetItemPosition(string itemID)
	{
		return World.GetItem(itemID).Position;
	}

	public Sprite GetIcon(string id)
	{
		HogGroup hogGroup;
		if(World.TryGetItem(id, out hogGroup))
		{
			return hogGroup.Icon;
		}
		Debug.LogError("Icon not found <" + id + ">");
		return null;
	}

	public int TotalItems { get { return _TotalItems; } }

	void GenerateRemainingItemsTest()
	{
		for(int i = 0; i < World.Groups.Count; i++)
		{
			var hogGroup = World.Groups[i];
			if(hogGroup.GroupType == PhotoshopHog.GroupType.Item)
			{
				_RemainingItems.Add(new ItemWorldPair(hogGroup.name, World));
			}
		}
		_TotalItems = _RemainingItems.Count;
	}

	/// <summary>
	/// Shows item groups whose difficulty has a nonzero quota in RequiredItems, hides the others,
	/// and always shows Element groups. It then draws each difficulty's quota of names at random
	/// without repeats. World2.Groups is read at the same index as World.Groups, so both lists must
	/// line up, and each bucket must hold at least its quota.
	/// </summary>
	void GenerateRemainingItems()
	{
		// define all available items and shuffle it
		// find items by difficulty
		var levelConfig = GameOptions.LevelBaseConfig;

		var items = new Dictionary<int, List<string>>();

		// Buckets are keyed 0 to MaxItemDifficulty - 1, the same indices used for RequiredItems.
		for (int i = 0; i < PhotoshopHog.MaxItemDifficulty; i++)
		{
			items.Add(i, new List<string>());
		}

		for(int i = 0; i < World.Groups.Count; i++)
		{
			var hogGroup = World.Groups[i];
			var hogGroup2 = World2.Groups[i];
			if (hogGroup.GroupType == PhotoshopHog.GroupType.Item)
			{
				if(levelConfig.RequiredItems[hogGroup.Difficulty] > 0)
				{
					hogGroup.Show();
					hogGroup2.Show();
					items[hogGroup.Difficulty].Add(hogGroup.name);
				}
				else
				{
					hogGroup.Hide();
					hogGroup2.Hide();
				}
			}
			// any other object to show?
			else if(hogGroup.GroupType == PhotoshopHog.GroupType.Element)
			{
				hogGroup.Show();
				hogGroup2.Show();
			}
		}

		// take items from available base on difficulty
		for(int j = 0; j < levelConfig.RequiredItems.Length; j++)
		{
			int requiredItems = levelConfig.RequiredItems[j];
			List<string> availableItems = items[j];
			for(int i = 0; i < requiredItems; i++)
			{
				int itemIndex = UnityEngine.Random.Range(0, availableItems.Count);
				string item = availableItems[itemIndex];
				availableItems.RemoveAt(itemIndex);
				_RemainingItems.Add(new ItemWorldPair(item, World));
			}
		}

		// fill _TotalItems
		_TotalItems = _RemainingItems.Count;
	}

	/// <summary>
	/// For Words, one member of each pair is shown at random and the other hidden. Icons and
	/// Differences take every item group, and Pairs shows both members of each pair. Every branch
	/// then cuts the pool down to RequiredPairsItems.
	/// </summary>
	void GenerateOnPairLocation()
	{
		switch (GameOptions.LevelBaseConfig.GameType)
		{
			case LocationGameType.Words:
			case LocationGameType.WordsShuffle:
				foreach (var pair in World.PairDictionary.Values)
				{
					float rand = UnityEngine.Random.Range(0f, 1f);
					if (rand >= 0.5f)
					{
						pair.Group1.Show();

						_RemainingItems.Add(new ItemWorldPair(pair.Group1.name, World, pair.Group1.GroupID));

						pair.Group2.Hide();
					}
					else
					{
						pair.Group1.Hide();

						pair.Group2.Show();
						_RemainingItems.Add(new ItemWorldPair(pair.Group2.name, World, pair.Group2.GroupID));
					}
				}
				DecrementRemainingItems();
				// In this branch the type is Words or WordsShuffle, so the argument is false and
				// four slots are used.
				GenerateUIItems(GameOptions.LevelBaseConfig.GameType == LocationGameType.Icons);
                break;
			case LocationGameType.Icons:
				for(int i = 0; i < World.Groups.Count; i++)
				{
					var hog = World.Groups[i];
					if(hog.GroupType != PhotoshopHog.GroupType.Item)
					{
						continue;
					}

					hog.Show();
					_RemainingItems.Add(new ItemWorldPair(hog.name, World, hog.GroupID));
				}
				DecrementRemainingItems();
				GenerateUIItems(GameOptions.LevelBaseConfig.GameType == LocationGameType.Icons);
				break;
			case LocationGameType.Differences:
				for(int i = 0; i < World.Groups.Count; i++)
				{
					var hog = World.Groups[i];
					if(hog.GroupType != PhotoshopHog.GroupType.Item)
					{
						continue;
					}

					var hog2 = World2.Groups[i];
					hog.Show();
					hog2.Show();
					_RemainingItems.Add(new ItemWorldPair(hog.name, World, hog.GroupID));
				}
				DecrementRemainingItems();
				SetupDifferencesGame();
				break;
			case LocationGameType.Pairs:
				foreach (var pair in World.PairDictionary.Values)
				{
					pair.Group1.Show();
					pair.Group2.Show();
					_RemainingItems.Add(new ItemWorldPair(pair.Group1.name, World, pair.Group1.GroupID, pair.Group2.name));
				}
				LevelBaseConfig levelConfig = GameOptions.LevelBaseConfig;

				// Each pair removed from the pool has one of its two members hidden at random,
				// while the other stays shown.
				while (levelConfig.RequiredPairsItems < _RemainingItems.Count)
				{
					var index = UnityEngine.Random.Range(0, _RemainingItems.Count);
					var item = _RemainingItems[index];
					// 50/50 hide one of pairs
					float rand = UnityEngine.Random.Range(0f, 1f);
					if (rand >= 0.5f)
					{
						World.GetItem(item.SecondID).Hide();
					}
					else
					{
						World.GetItem(item.ID).Hide();
					}
					_RemainingItems.RemoveAt(index);
				}
				_TotalItems = _RemainingItems.Count;

				// All kept pairs become slots at once, leaving the pool empty, so CollectUIItem
				// cannot refill them.
				for(int i = _RemainingItems.Count-1; i >= 0; i--)
				{
					var item = _RemainingItems[i];
					_UIItems.Add(item);
				}
				_RemainingItems.Clear();
				EnableUIItemsCollision();
				break;
		}
	}

	/// <summary>
	/// Removes random entries until at most RequiredPairsItems remain; for example, 10 items with 6
	/// required loses 4. TotalItems is then set from the kept count.
	/// </summary>
	void DecrementRemainingItems()
	{
		LevelBaseConfig levelConfig = GameOptions.LevelBaseConfig;

		while (levelConfig.RequiredPairsItems < _RemainingItems.Count)
		{
			var index = UnityEngine.Random.Range(0, _RemainingItems.Count);
			_RemainingItems.RemoveAt(index);
		}
		_TotalItems = _RemainingItems.Count;
	}

	/// <summary>
	/// Fills slots up to 6 for icons or 4 otherwise, counting slots already taken. With the
	/// tutorial guitar in slot 0, start is 1 and three more are drawn. If only 3 items exist in
	/// total, only 3 slots are filled.
	/// </summary>
	void GenerateUIItems(bool icons)
	{
		int start = _UIItems.Count;
		int count = icons ? 6 : 4;
		count = Mathf.Min(count, _UIItems.Count + _RemainingItems.Count);
		for (int i = start; i < count; i++)
		{
			var j = UnityEngine.Random.Range(0, _RemainingItems.Count);
			var item = _RemainingItems[j];
			_RemainingItems.RemoveAt(j);
			
			_UIItems.Add(item);
		}

		EnableUIItemsCollision();
	}

	public void EnableUIItemsCollision()
	{
		for(int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null)
			{
				_UIItems[i].World.EnableCollision(_UIItems[i].ID);
				if (_UIItems[i].SecondID != null)
				{
					_UIItems[i].World.EnableCollision(_UIItems[i].SecondID);
                }
            }
		}
	}

	public void DisableUIItemsCollision()
	{
		for(int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null)
			{
				_UIItems[i].World.DisableCollision(_UIItems[i].ID);
				if (_UIItems[i].SecondID != null)
				{
					_UIItems[i].World.DisableCollision(_UIItems[i].SecondID);
				}
			}
		}
	}

	/// <summary>
	/// Runs only on level 0 while the tutorial has not passed Item2. It puts "guitar" into the
	/// first slot and removes it from the pool. If the guitar was not drawn, the first pooled item
	/// is removed instead, so the item count stays the same.
	/// </summary>
	void GenerateTutorial()
	{
		if(GameOptions.LevelIndex != 0 || Profile.Data.Tutorial > TutorialID.Item2)
		{
			return;
		}
		int index = -1;
		
		for(int i = 0; i < _RemainingItems.Count; i++)
		{
			if(_RemainingItems[i].ID == "guitar")
			{
				index = i;
				break;
			}
		}

		if(index != -1)
		{
			_RemainingItems.RemoveAt(index);
			_UIItems.Add(new ItemWorldPair("guitar", World));
		}
		else
		{
			_RemainingItems.RemoveAt(0);
			_UIItems.Add(new ItemWorldPair("guitar", World));
		}
	}

	/// <summary>
	/// Picks the item in each active slot and repeats passes until a pass finds every slot null.
	/// PickItemByID itself does not clear slots.
	/// </summary>
	public void Win()
	{
		bool pick = true;
		while(pick)
		{
			pick = false;
			for(int i = 0; i < _UIItems.Count; i++)
			{
				if(_UIItems[i] != null)
				{
					World.PickItemByID(_UIItems[i].ID);
					pick = true;
				}
			}
		}
	}

	void CollectItem(string itemID)
	{
		if(string.IsNullOrEmpty(itemID))
		{
			return;
		}

		World.PickItemByID(itemID);
	}

	/// <summary>
	/// Picks one non-null slot at random by its ordinal. Example: slots [null, B, null, D] give
	/// pairs 2, and id 1 skips B and maps to slot 3.
	/// </summary>
	void AutoPick()
	{
		int pairs = 0;
		for (int i = 0; i < _UIItems.Count; i++)
		{
			if (_UIItems[i] != null) pairs++;
		}


		if (pairs == 0)
		{
			Debug.LogError("No items to hint");
			return;
		}

		int id = UnityEngine.Random.Range(0, pairs);
		var index = 0;
        for (int i = 0; i < _UIItems.Count; i++)
		{
			if(_UIItems[i] != null)
			{
				if(index == id)
				{
					index = i;
					break;
				}
				index++;
			}
		}

		_UIItems[index].Pick();
	}

	public List<ItemWorldPair> UIItems { get { return _UIItems; } }
}

/// <summary>
/// Links an item ID to the world that holds it. PairID carries the group ID in pair-based
/// locations, and SecondID names the partner item when both members form one target.
/// </summary>
public class ItemWorldPair
{
	public string ID;
	public HogWorld World;

	public string PairID;
	public string SecondID;

	public int WorldIndex;

	public ItemWorldPair(string id, HogWorld world, string pairID = null, string secondID = null)
	{
		ID = id;
		World = world;
		PairID = pairID;
		SecondID = secondID;
	}

	public void Pick()
	{
		World.PickItemByID(ID);
	}
}
