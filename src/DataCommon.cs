/*
 * Serializable configuration and save-state classes for a hidden-object metagame, with the logic
 * that reads them. MetagameConfig holds tuning values and linear lookups over its arrays, and
 * computes a level's maximum score. LevelConfig turns that score into star thresholds.
 * JourneyAwardConfig rolls random gem and booster/power-up rewards. SaleData tracks the active
 * sale and bought offers: Start picks an offer, Update counts its timer down, End clears it, and
 * listeners hear through ShowHideEvent and UpdatedEvent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class MetagameConfig : HogConfig
{
	[Tooltip("Количество очков, необходимое для одной монеты.")]
	public int ScoreToCoinConversionCost = 1000; // Количество очков, необходимое для одной монеты.
	[Tooltip("Здесь все продукты")]
	public ProductConfig[] Products;
	public ShopOfferConfig ShopOffer;
	public SaleConfig[] Sales;
	public SaleOfferConfig[] SaleOffers;

	public JourneyResourceShopConfig[] ResourceShopConfigs;
	/// <summary>
	/// Returns the first entry whose ResourceName matches, or null without logging, unlike
	/// GetUpgradeConfig and GetProductConfig.
	/// </summary>
	public JourneyResourceShopConfig GetResourceShopConfig(JourneyResourceName resourceName)
	{
		for (int i = 0; i < ResourceShopConfigs.Length; i++)
		{
			if (ResourceShopConfigs[i].ResourceName == resourceName)
			{
				return ResourceShopConfigs[i];
			}
		}
		return null;
	}
	[Tooltip("Подсветка предметов в ХОГе")]
	public bool HighlightItems;
	[Tooltip("Рулетка фортуны")]
	public FortuneConfig FortuneConfig;
	public FortuneConfig FortuneLowLevelConfig;
	[Tooltip("Бонус")]
	public BonusConfig BonusConfig;
	[Tooltip("Конфига для VIP-подписка")]
	public VipConfig VipConfig;
	public InterstitialConfig InterstitialConfig;
	[Tooltip("Доступность кнопки жизней за видео")]
	public bool LifeForVideo;

	[Tooltip("Апргейд")]
	public UpgradeConfig[] UpgradesConfig;
	public DefaultResourceCountConfig[] DefaultResourceCountConfigs;

	[Tooltip("Награда за каждый челендж")]
	public JourneyAwardConfig AwardConfig;

	public LevelConfig[] Levels;
	public ChallengeConfig[] Challenges;
	public LevelIDConfig[] ChallengeStages;

	public bool DefaultCoinsForVideo = true;
	public int DefaultCoinsForVideoMultiplier = 2;
	public int DefaultCoinsForVideoPlayerLevel = 5;
	public float DefaultMinLoadSaveInterval = 30;
	/// <summary>
	/// These runtime properties keep their type defaults (false and 0) until Initialize copies the
	/// Default fields above into them, so read them only after Initialize.
	/// </summary>
	public bool CoinsForVideo { get; private set; }
	public int CoinsForVideoMultiplier { get; private set; }
	public int CoinsForVideoPlayerLevel { get; private set; }
	public float MinLoadSaveInterval { get; private set; }

	/// <summary>
	/// An entry matches on either its ID or its platform-specific ID, and the first match wins; a
	/// miss logs an error and returns null.
	/// </summary>
	public ProductConfig GetProductConfig(string id)
	{
		for (int i = 0; i < Products.Length; i++)
		{
			if (Products[i].ID == id || Products[i].GetPlatformID() == id)
			{
				return Products[i];
			}
		}
		Debug.LogError("Product not found <" + id + ">");
		return null;
	}

	[Tooltip("Максимальное количество показов UnityAds")]
	public int MaxUnityAds = 5; // Максимальное количество просмотров UnityAds
	[Tooltip("Кулдаун на просмотр видео")]
	public int UnityAdsRestoreTime = 86400; // Через сколько можно снова смотреть видемо

	public bool ExtendedEnergyStackEnabled = true;
	public int MaxLives = 5;
	[Tooltip("Время восстановления жизни (секунд)")]
	public int LifeRestoreTime = 1200; // Время восстановления одной жизни в секундах
	[Tooltip("Стоимость одной жизни в гемах")]
	public int LifeGemCost = 5; // Стоимость одной жизни в гемах

	[Tooltip("Бонус очков за секунду неиспользованного времени")]
	public float NotUsedOneSecondBonus = 100; // Бонус за одну секунду

	[Tooltip("Время для колеса фортуны")]
	public int RestoreFortuneTime = 1800; // Через сколько можно крутить фортуну

	[Tooltip("Голосовать после уровня")]
	public int RateFirstLevel = 5; // На каком уровне первый раз предлагать голосовать
	[Tooltip("Показывать голосование (если не проголосовали ранее)")]
	public int RateEachLevel = 10; // Каждые n уровней раз предлагать голосовать

	public int RestoreBonusTime = 36000; // Через сколько можно получить бонус
	public int BoostersAvailabilityLevel = 5; // На каком уровне станет доступным меню с бустерами

	/// <summary>
	/// Players at level 5 or below spin the low-level wheel. The wheel is read through
	/// DataBase.MetagameConfig rather than this instance. index must be valid for the chosen
	/// wheel's Items.
	/// </summary>
	public FortuneItemConfig GetFortuneConfigItem(int index)
	{
		return Profile.Data.Level <= 5 ? DataBase.MetagameConfig.FortuneLowLevelConfig.Items[index] : DataBase.MetagameConfig.FortuneConfig.Items[index];
	}

	public void Initialize()
	{
		if (Application.isEditor)
		{
		}

        // Copies every Default value into its runtime property, which is what makes CoinsForVideo
        // and MinLoadSaveInterval usable.
        InitializeRemoteSettings();
    }

	private void InitializeRemoteSettings()
	{
		CoinsForVideo = DefaultCoinsForVideo;
		CoinsForVideoMultiplier = DefaultCoinsForVideoMultiplier;
		CoinsForVideoPlayerLevel = DefaultCoinsForVideoPlayerLevel;
		MinLoadSaveInterval = DefaultMinLoadSaveInterval;
	}

	/// <summary>
	/// Returns the Config of the first stage with a matching ID, or null when none matches.
	/// </summary>
	public LevelBaseConfig GetChallengeLevel(string id)
	{
		for (int i = 0; i < ChallengeStages.Length; i++)
		{
			if (ChallengeStages[i].ID == id)
			{
				return ChallengeStages[i].Config;
			}
		}
		return null;
	}

	/// <summary>
	/// The total is the bonus for the full allotted time plus a rising per-item score. Item i adds
	/// (i+1) times the game type's score for the first six items, then six times it for each
	/// further item. Example: Time 120 with a 100-per-second bonus gives 12000. Then 8 items at 10
	/// each add 10+20+30+40+50+60+60+60 = 330, for 12330.
	/// </summary>
	public int GetLevelMaxScore(LevelConfig cfg)
	{
		int score = GetBonus(cfg.Time);

		LevelBaseConfig c = cfg.Config;
		int itemsCount = 0;
		// Game types not listed leave itemsCount at 0, so their maximum is the time bonus alone.
		switch (c.GameType)
		{
			case LocationGameType.Words:
			case LocationGameType.WordsShuffle:
			case LocationGameType.Icons:
			case LocationGameType.Differences:
				for (int i = 0; i < c.RequiredItems.Length; i++)
				{
					itemsCount += c.RequiredItems[i];
				}
				break;
			case LocationGameType.Mozaic:
				itemsCount = c.MozaicRowCount * c.MozaicColumnCount;
				break;
			case LocationGameType.Pairs:
				itemsCount = c.RequiredPairsItems;
				break;
			case LocationGameType.Cards:
				// Each pair of cards counts as one item, with integer division: a 3 by 5 field
				// gives 15 / 2 = 7.
				itemsCount = c.CardsRowCount * c.CardsColumnCount / 2;
				break;
		}
		int scoreForGameType = GetScoreForGameType(c.GameType);
		for (int i = 0; i < itemsCount; i++)
		{
			if (i < 6)
			{
				score += (i + 1) * scoreForGameType;
			}
			else
			{
				score += 6 * scoreForGameType;
			}
		}
		return score;
	}

	/// <summary>
	/// Multiplies the seconds by the per-second bonus and rounds up. It then clamps at zero, so a
	/// negative timer yields 0. Example: 0.015 s times 100 is 1.5, which gives 2.
	/// </summary>
	public int GetBonus(float timer)
	{
		return Mathf.Max(0, Mathf.CeilToInt(timer * NotUsedOneSecondBonus));
	}

	/// <summary>
	/// A missing name logs an error and returns null.
	/// </summary>
	public UpgradeConfig GetUpgradeConfig(JourneyResourceName name)
	{
		for (int i = 0; i < UpgradesConfig.Length; i++)
		{
			if (UpgradesConfig[i].Name == name)
			{
				return UpgradesConfig[i];
			}
		}
		Debug.LogError("GetUpgradeConfig not found <" + name + ">");
		return null;
	}

	/// <summary>
	/// A missing name logs an error and falls back to 0.
	/// </summary>
	public int GetDefaultResourceCount(JourneyResourceName name)
	{
		for (int i = 0; i < DefaultResourceCountConfigs.Length; i++)
		{
			if (DefaultResourceCountConfigs[i].Name == name)
			{
				return DefaultResourceCountConfigs[i].DefaultCount;
			}
		}
		Debug.LogError("DefaultResourceCountConfig not found <" + name + ">");
		return 0;
	}
}

[Serializable]
public class SettingConfig
{
	public string Name;
	public BlockConfig[] Blocks;
}

[Serializable]
public class BlockConfig
{
	public string Name;
	public LevelConfig[] Levels;
	public ChallengeConfig[] Challenges;
}

[Serializable]
public class LevelConfig
{
	public string Name;
	public string LocationID;
	public bool GoldGift;
	[Tooltip("Отведенное время")]
	public float Time = 120; // Время в секундах, за которое нужно пройти уровень.
	public LevelBaseConfig Config;

	public int TwoStarsPercent = 50;
	public int ThreeStarsPercent = 75;

	/// <summary>
	/// Recomputed from GetLevelMaxScore on every read. Multiplying before dividing keeps integer
	/// precision: a maximum of 12330 at 50 percent gives 6165.
	/// </summary>
	public int TwoStarsScore
	{
		get { return DataBase.MetagameConfig.GetLevelMaxScore(this) * TwoStarsPercent / 100; }
	}

	public int ThreeStarsScore
	{
		get { return DataBase.MetagameConfig.GetLevelMaxScore(this) * ThreeStarsPercent / 100; }
	}
}

[Serializable]
public class LevelIDConfig
{
	public string ID;
	public LevelBaseConfig Config;
}

[Serializable]
public class LevelBaseConfig
{
	[Tooltip("Тип игры на локации")]
	public LocationGameType GameType; // Тип игры на локации
	[Tooltip("Фонарик на локации. Не поддерживается для Mozaic, Cards, Pairs.")]
	public bool Flashlight; // Фонарик на локации. Не поддерживается для Mozaic, Cards, Pairs.
	[Tooltip("Сколько предметов каждой сложности нужно найти.")]
	public int[] RequiredItems; // Сколько предметов каждой сложности нужно найти.
	[Tooltip("Варианты показа иконок силуэтов.")]
	public HogIconsType IconsType; // Варианты показа иконок силуэтов.

	[Tooltip("Количество перестановок букв в словах: [1, 3]")]
	public int ShuffleCount = 1; // Количество перестановок букв в словах [1, 3]
	[Tooltip("Количество строк при разрезании локации: [2, 6]")]
	public int MozaicRowCount; // Количество строк, на которые разрезается локация: [2, 6]
	[Tooltip("Количество колонок при разрезании локации: [2, 6]")]
	public int MozaicColumnCount; // [2, 6]
	[Tooltip("Количество строк в поле карточек [2, 4]")]
	public int CardsRowCount; // [2, 4]
	[Tooltip("Количество столбцов в поле карточек [2, 9]")]
	public int CardsColumnCount; // [2, 9]
	[Tooltip("Количество пар для игре в локациях при сборе пар")]
	[HideInInspector]
	public int RequiredPairsItems; // Количество пар для игре в локациях при сборе пар
}

[Serializable]
public class ChallengeConfig
{
	public string Name;
	public ChallengeRecordConfig[] Challenges;
	public int StarsToUnlock = 3;
	public float TotalTime = 60.0f;
}

[Serializable]
public class ChallengeRecordConfig
{
	public string ChallengeID;
	public string LocationID;
}

[Serializable]
public class UpgradeConfig
{
	public JourneyResourceName Name;
	public bool TimeValue;
	public UpgradeRecordConfig[] Upgrades;

	/// <summary>
	/// level is a direct index into Upgrades, so level 0 is the first record and it must be below
	/// Upgrades.Length; GetCost uses the same indexing.
	/// </summary>
	public float GetValue(int level)
	{
		return Upgrades[level].Value;
	}

	public int GetCost(int level)
	{
		return Upgrades[level].CoinCost;
	}
}

[Serializable]
public class UpgradeRecordConfig
{
	public float Value;
    public int CoinCost;
}

[Serializable]
public class DefaultResourceCountConfig
{
	public JourneyResourceName Name;
	public int DefaultCount;
}

[Serializable]
public class JourneyAwardConfig
{
	public JourneyResourceName[] Boosters;
	public JourneyResourceName[] PowerUps;

	[Tooltip("Разрешены повторения одинаковых бустеров/поверапов")]
	public bool ChallengeAllowRepeat;
	public int ChallengeBoosterCount;
	public int ChallengePowerUpCount;
	public int ChallengeGemsMin;
	public int ChallengeGemsMax;

	[Tooltip("Разрешены повторения одинаковых бустеров/поверапов")]
	public bool GoldGiftAllowRepeat;
	public int GoldGiftBoosterCount;
	public int GoldGiftPowerUpCount;
	public int GoldGiftGemsMin;
	public int GoldGiftGemsMax;

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, and the +1 makes ChallengeGemsMax
	/// reachable. Min 5 and max 10 gives 5 through 10. Boosters are added before power-ups.
	/// </summary>
	public JourneyAwardInstanceConfig GetChallengeAward()
	{
		JourneyAwardInstanceConfig c = new JourneyAwardInstanceConfig();
		c.Gems = UnityEngine.Random.Range(ChallengeGemsMin, ChallengeGemsMax + 1);
		c.ResourceNames = new List<JourneyResourceName>();
		AddResources(c.ResourceNames, ChallengeBoosterCount, Boosters, ChallengeAllowRepeat);
		AddResources(c.ResourceNames, ChallengePowerUpCount, PowerUps, ChallengeAllowRepeat);
		return c;
	}

	public JourneyAwardInstanceConfig GetGoldGiftAward()
	{
		JourneyAwardInstanceConfig c = new JourneyAwardInstanceConfig();
		c.Gems = UnityEngine.Random.Range(GoldGiftGemsMin, GoldGiftGemsMax + 1);
		c.ResourceNames = new List<JourneyResourceName>();
		AddResources(c.ResourceNames, GoldGiftBoosterCount, Boosters, GoldGiftAllowRepeat);
		AddResources(c.ResourceNames, GoldGiftPowerUpCount, PowerUps, GoldGiftAllowRepeat);
		return c;
	}

	/// <summary>
	/// Picks are drawn from a copy, so removing a picked name never changes the configured array.
	/// Without repeat, each pick is removed, which keeps the names unique. In that case count must
	/// not exceed the array length, since indexing an emptied list throws.
	/// </summary>
	private void AddResources(List<JourneyResourceName> targetList, int count, JourneyResourceName[] resourceNames, bool repeat)
	{
		List<JourneyResourceName> copy = new List<JourneyResourceName>(resourceNames);
		for (int i = 0; i < count; i++)
		{
			int id = UnityEngine.Random.Range(0, copy.Count);
			targetList.Add(copy[id]);
			if (!repeat) copy.RemoveAt(id);
		}
	}
}

/// <summary>
/// Not marked Serializable; GetChallengeAward and GetGoldGiftAward build a new one for each reward.
/// </summary>
public class JourneyAwardInstanceConfig
{
	public List<JourneyResourceName> ResourceNames;
	public int Gems;
}

[Serializable]
public class StringFloatPair
{
	public string ID;
	public float Value;

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to rebuild this type.
	/// </summary>
	public StringFloatPair()
	{

	}

	public StringFloatPair(string id, float value)
	{
		this.ID = id;
		this.Value = value;
	}
}

[Serializable]
public class IntFloatPair
{
	public int Count;
	public float Value;

	public IntFloatPair()
	{

	}

	public IntFloatPair(int count, float value)
	{
		this.Count = count;
		this.Value = value;
	}
}

[Serializable]
public class ChallengeData
{
	public ChallengeState State;
}

[Serializable]
public class LevelData
{
	public bool Unlocked;
	public int Stars;
}

[Serializable]
public class SaleRecordData
{
	public string SaleID;
	/// <summary>
	/// IDs of the offers bought within this sale; TrackPurchase keeps them free of duplicates.
	/// </summary>
	public List<string> OfferIDs;

	public SaleRecordData()
	{

	}

	public SaleRecordData(string saleID, string offerID)
	{
		this.SaleID = saleID;
		this.OfferIDs = new List<string>();
		this.OfferIDs.Add(offerID);
	}
}

[Serializable]
public class SaleData
{
	public string SaleID;
	public float Timer;
	public bool MadeAnyPurchase;
	public bool MadeCoinOrGemsPurchase;
	public List<SaleRecordData> SaleRecords;
	/// <summary>
	/// XmlIgnore keeps the listener delegates out of saved XML.
	/// </summary>
	[XmlIgnore]
	public Action UpdatedEvent;
	[XmlIgnore]
	public Action<bool> ShowHideEvent;

	/// <summary>
	/// Answers from the first record with a matching sale ID only. A null record list, or no such
	/// record, gives false.
	/// </summary>
	public bool IsMadePurchase(string saleID, string offerID)
	{
		if (SaleRecords == null)
		{
			return false;
		}
		for (int i = 0; i < SaleRecords.Count; i++)
		{
			if (SaleRecords[i].SaleID == saleID)
			{
				if(SaleRecords[i].OfferIDs.Contains(offerID))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Creates the list on first use. It then adds the offer to the sale's existing record, or
	/// appends a new record, so each sale ID has at most one record.
	/// </summary>
	public void TrackPurchase(string saleID, string offerID)
	{
		if (SaleRecords == null)
		{
			SaleRecords = new List<SaleRecordData>();
		}
		for (int i = 0; i < SaleRecords.Count; i++)
		{
			if (SaleRecords[i].SaleID == saleID)
			{
				if (!SaleRecords[i].OfferIDs.Contains(offerID))
				{
					SaleRecords[i].OfferIDs.Add(offerID);
				}
				return;
			}
		}
		SaleRecords.Add(new SaleRecordData(saleID, offerID));
	}

	/// <summary>
	/// True only when the sale's record contains every ID in SaleConfigIDs. With no record it
	/// returns false; with a record and an empty SaleConfigIDs it returns true.
	/// </summary>
	public bool IsMadeAllPurchases(SaleOfferConfig config)
	{
		if (SaleRecords == null)
		{
			return false;
		}
		for (int i = 0; i < SaleRecords.Count; i++)
		{
			if (SaleRecords[i].SaleID == config.ID)
			{
				for (int c = 0; c < config.SaleConfigIDs.Length; c++)
				{
					if(!SaleRecords[i].OfferIDs.Contains(config.SaleConfigIDs[c]))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A null or empty SaleID means no sale is running.
	/// </summary>
	public bool HasSale
	{
		get { return !string.IsNullOrEmpty(SaleID); }
	}

	/// <summary>
	/// Unlike End, this raises no event and also wipes the purchase history and both purchase
	/// flags.
	/// </summary>
	public void Reset()
	{
		SaleID = string.Empty;
		Timer = 0;
		MadeAnyPurchase = false;
		MadeCoinOrGemsPurchase = false;
		SaleRecords = new List<SaleRecordData>();
	}

	/// <summary>
	/// Starts the first offer meant for the player's purchase history that still has something
	/// unbought; it runs for its Time.
	/// </summary>
	public void Start(SaleOfferConfig[] offers)
	{
		for (int i = 0; i < offers.Length; i++)
		{
			SaleOfferConfig offer = offers[i];
			// An offer is skipped for three reasons. One is an offer for non-buyers once anything
			// was bought. Another is an offer for players without coin or gem purchases once such
			// a purchase exists. The last is an offer whose items were all bought. If every offer
			// is skipped, nothing changes and no event fires.
			if ((offer.DidNotBoughtAnything && MadeAnyPurchase) || (offer.DidNotBoughtGemsOrCoins && MadeCoinOrGemsPurchase) || IsMadeAllPurchases(offer))
			{
				continue;
			}
			SaleID = offer.ID;
			Timer = offer.Time;
			if (ShowHideEvent != null)
			{
				ShowHideEvent(true);
			}
			return;
		}
	}

	/// <summary>
	/// Clears the sale and raises ShowHideEvent(false), but keeps SaleRecords and the purchase
	/// flags.
	/// </summary>
	public void End()
	{
		SaleID = string.Empty;
		Timer = 0;
		if (ShowHideEvent != null)
		{
			ShowHideEvent(false);
		}
	}

	/// <summary>
	/// Does nothing while no sale runs. Example: Timer 2.5 and seconds 4 clamps to 0 and clears
	/// SaleID. UpdatedEvent still fires on that last tick, but ShowHideEvent(false) is not raised,
	/// unlike End.
	/// </summary>
	public void Update(float seconds)
	{
		if (!string.IsNullOrEmpty(SaleID))
		{
			Timer = Mathf.Max(Timer - seconds, 0);
			if (Timer == 0)
			{
				SaleID = string.Empty;
			}
			if (UpdatedEvent != null)
			{
				UpdatedEvent();
			}
		}
	}
}
