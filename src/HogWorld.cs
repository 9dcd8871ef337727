/*
 * Holds one scene's item groups and camera, resolves taps and item IDs to groups, and raises
 * events when items are picked or missed. Awake builds a name lookup for Item groups and, when
 * Pairs is set, pairs Item groups that share a GroupID. Every ID-based method reads that lookup,
 * so none of them works before Awake. Picking spawns effects parented to this world and reports
 * canvas coordinates obtained through LocationAPI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HogWorld : MonoBehaviour
{
	public Camera CameraWorld;
	public Sprite BackSprite;
	public List<HogGroup> Groups;

	public bool PairsMode;
	public bool Pairs;

	public System.Action<HogGroup, Vector2> ItemPickedEvent;
	public System.Action<HogGroup, Vector2> PairPickedEvent;
	public System.Action<Vector2> MissedEvent;

	private Dictionary<string, HogGroup> _Dictionary;
	private Dictionary<string, HogGroupPair> _PairDictionary;

	void Awake()
	{
		// fill item dictionary
		_Dictionary = new Dictionary<string, HogGroup>();
		for(int i = 0; i < Groups.Count; i++)
		{
			if(Groups[i].GroupType == PhotoshopHog.GroupType.Item)
			{
				// Names must be unique among Item groups, since Dictionary.Add throws on a
				// repeated key.
				_Dictionary.Add(Groups[i].name, Groups[i]);
			}
		}

		// fill pair dictionary for pair mode
		if (Pairs)
		{
			_PairDictionary = new Dictionary<string, HogGroupPair>();
			for (int i = 0; i < Groups.Count; i++)
			{
				if (Groups[i].GroupType != PhotoshopHog.GroupType.Item)
				{
					continue;
				}
				var hogGroup = Groups[i];
				string GroupID = hogGroup.GroupID;
				if (string.IsNullOrEmpty(GroupID))
				{
					Debug.LogError("Group ID is null <" + Groups[i].name + ">");
					continue;
				}

				HogGroupPair pair;
				// The first group with a given GroupID opens a pair with Group2 null, and the
				// second fills Group2. A third logs an error and replaces Group2.
				if (_PairDictionary.TryGetValue(GroupID, out pair))
				{
					if (pair.Group2 != null)
					{
						Debug.LogError("Group2 is not null <" + pair.Group2 + ">");
					}

					// create second
					pair.Group2 = hogGroup;
				}
				else
				{
					// create first
					_PairDictionary.Add(GroupID, new HogGroupPair(hogGroup, null));
				}
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for unknown IDs and for Element groups; TryGetItem is the
	/// non-throwing form.
	/// </summary>
	public HogGroup GetItem(string id)
	{
		return _Dictionary[id];
	}

	public bool HasItem(string id)
	{
		return _Dictionary.ContainsKey(id);
	}

	public bool TryGetItem(string id, out HogGroup hogGroup)
	{
		return _Dictionary.TryGetValue(id, out hogGroup);
	}

	public Vector2 GetItemCanvasPosition(string id)
	{
		var hogGroup = _Dictionary[id];
		var screenPos = CameraWorld.WorldToScreenPoint(hogGroup.Position);
		return LocationAPI.Instance.ScreenToCanvas(screenPos);
	}

	public Vector3 GetItemPosition(HogGroup group)
	{
		var screenPos = CameraWorld.WorldToScreenPoint(group.Position);
		return LocationAPI.Instance.ScreenToCanvas(screenPos);
	}

	public HogGroup GetHogGroup(Vector2 screenPos)
	{
		var worldPos = CameraWorld.ScreenToWorldPoint(screenPos);
		// Because the walk starts from the end, the last matching group in Groups wins when groups
		// overlap.
		for(int i = Groups.Count-1; i >= 0; i--)
		{
			if(Groups[i].Check(worldPos))
			{
				return Groups[i];
			}
		}
		return null;
	}

	public HogGroup GetNearestHogGroup(Vector2 screenPos)
	{
		var worldPos = CameraWorld.ScreenToWorldPoint(screenPos);
		float distance;
		float minDistance = float.MaxValue;
		HogGroup nearestGroup = null;
		for(int i = Groups.Count-1; i >= 0; i--)
		{
			// Only groups that report a distance are compared. Squared distances rank the same as
			// plain distances.
			if(Groups[i].GetSquareDistance(worldPos, out distance))
			{
				if(distance < minDistance)
				{
					minDistance = distance;
					nearestGroup = Groups[i];
				}
			}
		}
		return nearestGroup;
	}

	public bool IsVisibleObject(string id)
	{
		var hogGroup = _Dictionary[id];
		var screenPoint = hogGroup.Position;
		screenPoint = CameraWorld.WorldToScreenPoint(screenPoint);

		var rect = CameraWorld.rect;

		// Pixel coordinates are divided by the screen size to give 0 to 1 values comparable with
		// the camera's viewport rect; for example, x 960 on a 1920-wide screen becomes 0.5.
		screenPoint.x /= Screen.width;
		screenPoint.y /= Screen.height;

		return screenPoint.x >= rect.xMin &&
		screenPoint.x <= rect.xMax &&
		screenPoint.y >= rect.yMin &&
		screenPoint.y <= rect.yMax;
	}

	public string GetItem(Vector2 pos)
	{
		var hogGroup = GetHogGroup(pos);
		return hogGroup != null ? hogGroup.name : null;
	}

	public void PickItemByID(string itemID)
	{
		var hogGroup = _Dictionary[itemID];
		// Raises the event with canvas coordinates, as PickItemByPosition does.
		var screenPos = CameraWorld.WorldToScreenPoint(hogGroup.Position);

		var pos = LocationAPI.Instance.ScreenToCanvas(screenPos);

		SpawnTakeEffect(hogGroup.Position);
		hogGroup.PlayPickAnimation();

		if(ItemPickedEvent != null)
		{
			ItemPickedEvent(hogGroup, pos);
		}
	}

	public HogGroup PickItemByPosition(Vector2 pos)
	{
		var hogGroup = GetHogGroup(pos);
		
		var canvasPos = LocationAPI.Instance.ScreenToCanvas(pos);

		// Taps on empty space or on an Element group count as misses.
		if (hogGroup == null || hogGroup.GroupType != PhotoshopHog.GroupType.Item)
		{
			if (MissedEvent != null)
			{
				MissedEvent(canvasPos);
			}
			return null;
		}

		// In pairs mode only PairPickedEvent fires, and no take effect or pick animation is played
		// here.
		if(PairsMode)
		{
			if (PairPickedEvent != null)
			{
				PairPickedEvent(hogGroup, canvasPos);
			}
		}
		else
		{
			SpawnTakeEffect(hogGroup.Position);
			hogGroup.PlayPickAnimation();
			if (ItemPickedEvent != null)
			{
				ItemPickedEvent(hogGroup, canvasPos);
			}
		}

		return hogGroup;
	}

	public Vector3 SpawnHintEffect(string itemID)
	{
		var pos = GetItem(itemID).Position;
		// The effect keeps the item's x and y but takes its depth from the prefab, and the
		// returned position carries that depth too.
		pos.z = LocationAPI.Instance.HintEffectPrefab.transform.localPosition.z;
		var effect = Instantiate(LocationAPI.Instance.HintEffectPrefab,
									pos,
									Quaternion.identity);
		effect.transform.SetParent(transform);

		effect.layer = gameObject.layer;

		return pos;
	}

	public void SpawnTakeEffect(Vector3 worldPos)
	{
		worldPos.z = LocationAPI.Instance.TakePrefab.transform.localPosition.z;
		var effect = Instantiate(LocationAPI.Instance.TakePrefab,
									worldPos,
									Quaternion.identity);
		effect.transform.SetParent(transform);

		effect.layer = gameObject.layer;

		var pAnimation = effect.GetComponent<ParticleAnimationComponent>();
		pAnimation.Play();
	}

	public void EnableCollision(string itemID)
	{
		_Dictionary[itemID].EnableCollision = true;
	}

	public void DisableCollision(string itemID)
	{
		_Dictionary[itemID].EnableCollision = false;
	}

	public Dictionary<string, HogGroupPair> PairDictionary { get { return _PairDictionary; } }
}

public class HogGroupPair
{
	public HogGroup Group1;
	public HogGroup Group2;

	public HogGroupPair(HogGroup group1, HogGroup group2)
	{
		Group1 = group1;
		Group2 = group2;
	}
}
