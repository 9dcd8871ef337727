/*
 * Keeps the player's saved state in a single ProfileData behind a static singleton. Static
 * accessors change resources, timers and settings, and raise matching static Action events.
 * Resource counts live in an int list indexed by JourneyResourceName, and GiveGameResource routes
 * each resource name to its change method. Initialize or LoadEditor must run before any accessor
 * is used. Data is persisted either as XML in PlayerPrefs or as a compressed JSON string, and
 * every load path passes through ConvertAndInitializeProfile to bring older version numbers up to
 * date.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System.Text;
using System.IO;

public class Profile
{
    //! Increment this value every time you change ProfileData.
    public const int CurrentVersion = 3;

    /// <summary>
    /// Stays null until Initialize or LoadEditor creates it; every static accessor below reads
    /// through it, so calling one earlier throws a NullReferenceException.
    /// </summary>
    public static Profile Instance = null;

    public static ProfileData Data { get { return Instance._Data; } }

    private ProfileData _Data;

    /// <summary>
    /// The setter casts the integer straight to LanguageType without a range check. It then
    /// reinitializes Localization so the texts switch right away.
    /// </summary>
    public static int LanguageIndex
    {
        get { return (int)Instance._Data.Language; }
        set
        {
            Instance._Data.Language = (LanguageType)value;
            Localization.Initialize();
        }
    }

    /// <summary>
    /// These events receive the old value, the new value, and the content type and ID that the
    /// caller passed in.
    /// </summary>
    public static Action<int, int, string, string> StarsChangedEvent;
    public static Action<int, int, string, string> CoinsChangedEvent;
    public static Action<int, int, string, string> DiamondsChangedEvent;
    public static Action<int, int> HintsChangedEvent;

    public static Action<bool> MusicChangedEvent;
    public static Action<bool> SoundChangedEvent;

    public static int Stars { get { return Data.GetResourceAmount(JourneyResourceName.Star); } }

    /// <summary>
    /// A zero amount returns before anything is written or raised. Any other amount is added and
    /// stored unclamped, so old 5 with amount -7 stores -2.
    /// </summary>
    public static void ChangeStars(int amount, string contentType, string contentID)
    {
        if (amount == 0) return;

        int old = Data.GetResourceAmount(JourneyResourceName.Star);
        int val = old + amount;

        Data.SetResourceAmount(JourneyResourceName.Star, val);
        if (StarsChangedEvent != null) StarsChangedEvent(old, val, contentType, contentID);
    }

    /// <summary>
    /// Works like ChangeStars, except that the content arguments default to null for callers that
    /// don't track a source.
    /// </summary>
    public static void ChangeCoins(int amount, string contentType = null, string contentID = null)
    {
        if (amount == 0) return;

        int old = Coins;
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Coin, val);
        if (CoinsChangedEvent != null) CoinsChangedEvent(old, val, contentType, contentID);
    }

    public static int Coins { get { return Data.GetResourceAmount(JourneyResourceName.Coin); } }

    public static void ChangeDiamonds(int amount, string contentType, string contentID)
    {
        if (amount == 0) return;

        int old = Gems;
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Gem, val);
        if (DiamondsChangedEvent != null) DiamondsChangedEvent(old, val, contentType, contentID);
    }

    public static int Gems { get { return Data.GetResourceAmount(JourneyResourceName.Gem); } }

    /// <summary>
    /// The setter stores the value directly and raises HintsChangedEvent whenever a listener
    /// exists, even if the value is unchanged. It does not return early on zero the way the Change
    /// methods do.
    /// </summary>
    public static int Hints
    {
        get { return Data.GetResourceAmount(JourneyResourceName.Hint); }
        set
        {
            int old = Hints;
            Data.SetResourceAmount(JourneyResourceName.Hint, value);
            if (HintsChangedEvent != null) HintsChangedEvent(old, value);
        }
    }

    /// <summary>
    /// Music and Sound write the flag and then notify listeners. Nothing is saved here; that waits
    /// for the next Save.
    /// </summary>
    public static bool Music
    {
        get { return Instance._Data.Music; }
        set
        {
            Instance._Data.Music = value;
            if (MusicChangedEvent != null) MusicChangedEvent(value);
        }
    }

    public static bool Sound
    {
        get { return Instance._Data.Sound; }
        set
        {
            Instance._Data.Sound = value;
            if (SoundChangedEvent != null) SoundChangedEvent(value);
        }
    }

    public static SaleData SaleData
    {
        get { return Data.SaleData; }
    }

    public static void SetSubscriptionEnergy(bool enabled)
    {
    }

    /// <summary>
    /// Returns early when the state is unchanged, so the log and the analytics event fire only on a
    /// real switch.
    /// </summary>
    public static void SetSubscriptionVip(bool enabled)
    {
        if (Data.VipSubscription == enabled) return;
        Debug.Log("VipSubscription: " + enabled);
        Data.VipSubscription = enabled;
        CustomAnalytics.Log("subscription_vip", "Enabled", Data.VipSubscription.ToString());
    }

    /// <summary>
    /// Both sale flags are set before anything is granted, so any product counts as a purchase,
    /// even one with an empty Resources array. Each entry is granted through GiveGameResource with
    /// the product's ID as the content ID.
    /// </summary>
    public static void GiveGameResources(ProductConfig cfg, string contentType)
    {
        SaleData.MadeAnyPurchase = true;
        SaleData.MadeCoinOrGemsPurchase = true;

        for (int i = 0; i < cfg.Resources.Length; i++)
        {
            JourneyResourceNameConfig res = cfg.Resources[i];
            GiveGameResource(res.Name, res.Count, contentType, cfg.ID);
        }
    }

    /// <summary>
    /// Names with no case here, such as Count, do nothing. Hints go through the Hints setter, so
    /// the content type and ID are dropped for them.
    /// </summary>
    public static void GiveGameResource(JourneyResourceName resourceName, int amount, string contentType = null, string contentID = null)
    {
        switch (resourceName)
        {
            case JourneyResourceName.Coin:
                Profile.ChangeCoins(amount, contentType, contentID);
                break;
            case JourneyResourceName.Gem:
                Profile.ChangeDiamonds(amount, contentType, contentID);
                break;
            case JourneyResourceName.Life:
                Profile.ChangeLives(amount, contentType, contentID);
                break;
            case JourneyResourceName.Star:
                Profile.ChangeStars(amount, contentType, contentID);
                break;
            case JourneyResourceName.Hint:
                Profile.Hints += amount;
                break;
            case JourneyResourceName.Light:
                Profile.ChangeLight(amount, contentType, contentID);
                break;
            case JourneyResourceName.Decoder:
                Profile.ChangeDecoder(amount, contentType, contentID);
                break;
            case JourneyResourceName.Compass:
                Profile.ChangeCompass(amount, contentType, contentID);
                break;
            case JourneyResourceName.ExtraTime:
                Profile.ChangeExtraTime(amount, contentType, contentID);
                break;
            case JourneyResourceName.StartMultiplier:
                Profile.ChangeStartMultiplier(amount, contentType, contentID);
                break;
            case JourneyResourceName.Resistor:
                Profile.ChangeResistor(amount, contentType, contentID);
                break;
            case JourneyResourceName.MaxMultiplier:
                Profile.ChangeMaxMultiplier(amount, contentType, contentID);
                break;
            case JourneyResourceName.InfiniteLife:
                Profile.ChangeInfiniteLife(amount, contentType, contentID);
                break;
        }
    }

    /// <summary>
    /// Events for these resources carry only the old and new counts.
    /// </summary>
    public static Action<int, int> LightChangedEvent;
    public static Action<int, int> DecoderChangedEvent;
    public static Action<int, int> CompassChangedEvent;
    public static Action<int, int> ExtraTimeChangedEvent;
    public static Action<int, int> StartMultiplierChangedEvent;
    public static Action<int, int> ResistorChangedEvent;
    public static Action<int, int> MaxMultiplierChangedEvent;

    #region IVideoResource
    /// <summary>
    /// Unlike ChangeStars, these methods do not skip a zero amount, so the event fires even when
    /// nothing changed. The value is stored unclamped.
    /// </summary>
    public static void ChangeLight(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.Light);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Light, val);

        if (LightChangedEvent != null) LightChangedEvent(old, val);
    }
    public static void ChangeDecoder(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.Decoder);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Decoder, val);

        if (DecoderChangedEvent != null) DecoderChangedEvent(old, val);
    }
    public static void ChangeCompass(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.Compass);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Compass, val);

        if (CompassChangedEvent != null) CompassChangedEvent(old, val);
    }
    public static void ChangeExtraTime(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.ExtraTime);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.ExtraTime, val);

        if (ExtraTimeChangedEvent != null) ExtraTimeChangedEvent(old, val);
    }
    public static void ChangeStartMultiplier(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.StartMultiplier);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.StartMultiplier, val);

        if (StartMultiplierChangedEvent != null) StartMultiplierChangedEvent(old, val);
    }
    public static void ChangeResistor(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.Resistor);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.Resistor, val);

        if (ResistorChangedEvent != null) ResistorChangedEvent(old, val);
    }
    public static void ChangeMaxMultiplier(int amount, string contentType, string contentID)
    {
        int old = Data.GetResourceAmount(JourneyResourceName.MaxMultiplier);
        int val = old + amount;
        Data.SetResourceAmount(JourneyResourceName.MaxMultiplier, val);

        if (MaxMultiplierChangedEvent != null) MaxMultiplierChangedEvent(old, val);
    }
    #endregion

    //vip case
    public static void TakeVipCase()
    {
        // Restarts the countdown to the next VIP case from the value that GenerateNextTime yields.
        Data.TimeToVipCase = DataBase.MetagameConfig.VipConfig.GenerateNextTime;
    }

    /// <summary>
    /// Counts down only for VIP subscribers with time left, and floors at 0. For example, 3 seconds
    /// left minus 5 gives 0. From then on no further events fire until TakeVipCase sets the timer
    /// again.
    /// </summary>
    public static void UpdateVipCase(float seconds)
    {
        if (Data.VipSubscription && Data.TimeToVipCase > 0)
        {
            Data.TimeToVipCase = Mathf.Max(Data.TimeToVipCase - seconds, 0);

            if (VipCaseUpdatedEvent != null) VipCaseUpdatedEvent();
        }
    }

    public static Action VipCaseUpdatedEvent;

    // Purchasing
    public static void UpdatePaidTotal(double paid, string currency)
    {
        // Adds every payment to one running total whatever its currency, and keeps only the latest
        // currency code.
        Data.PaidTotal += paid;
        Data.Currency = currency;
    }

    // Player ID
    public static string PlayerID { get { return Utils.IsGuid(Data.PlayerID) ? Data.PlayerID : null; } }

    public static void SetExtendedEnergyBar(bool enabled)
    {
    }

    public static bool IsInterstitialEnabled()
    {
        var cfg = DataBase.MetagameConfig.InterstitialConfig;

        // Interstitials are allowed only when the config enables them, no purchase has been made,
        // and the player's level has reached MinPlayerLevel.
        return cfg.Enabled && !SaleData.MadeAnyPurchase && Data.Level >= cfg.MinPlayerLevel;
    }

    /// <summary>
    /// True while one life has been taken out of storage for a level in progress. It is a static
    /// field and not part of ProfileData, so it is not saved and starts false on each run.
    /// </summary>
    private static bool _LifeOnDeposite;

    /// <summary>
    /// While infinite life is active nothing is taken and the flag stays false, so a later
    /// TakeLifeFromDeposite does nothing.
    /// </summary>
    public static void PutLifeOnDeposite()
    {
        if (Data.GetResourceAmount(JourneyResourceName.InfiniteLife) == 0)
        {
            Data.ChangeResourceAmount(JourneyResourceName.Life, -1);
            _LifeOnDeposite = true;
        }
    }

    /// <summary>
    /// giveBack true returns the held life to storage; false spends it. When spending, the regen
    /// timer starts only if that leaves the count one below MaxLives. For example, with MaxLives 5:
    /// stored 4 plus held 1, then Lives is 4 once the flag clears, so NextLifeTimer is set.
    /// </summary>
    public static void TakeLifeFromDeposite(bool giveBack)
    {
        if (_LifeOnDeposite)
        {
            // The flag is cleared first so that the Lives check below no longer adds the held
            // life.
            _LifeOnDeposite = false;

            if (giveBack)
            {
                Data.ChangeResourceAmount(JourneyResourceName.Life, 1);
            }
            else
            {
                if (Lives == DataBase.MetagameConfig.MaxLives - 1)
                {
                    Data.NextLifeTimer = DataBase.MetagameConfig.LifeRestoreTime;
                }
            }
        }
    }

    /// <summary>
    /// Adds the held life back, so a level in progress does not show it as already lost.
    /// </summary>
    public static int Lives
    {
        get
        {
            int val = Data.GetResourceAmount(JourneyResourceName.Life);
            if (_LifeOnDeposite) val++;
            return val;
        }
    }

    public static Action ChangedLivesEvent;

    public static void ChangeLives(int amount, string contentType, string contentID)
    {
        if (amount == 0)
        {
            return;
        }

        // Starts from Lives, which includes a held life; the lines below correct for that before
        // storing.
        int old = Profile.Lives;
        int val = old + amount;

        // Takes the held life back out of the stored value, because Lives included it. Example:
        // stored 2, held 1, amount +1 gives 3+1-1 = 3 stored.
        if (_LifeOnDeposite) val--;
        // Gains are capped at MaxLives, the held life counted, and losses floored at 0.
        val = Mathf.Clamp(val, 0, DataBase.MetagameConfig.MaxLives - (_LifeOnDeposite ? 1 : 0));
        Data.SetResourceAmount(JourneyResourceName.Life, val);

        if (ChangedLivesEvent != null) ChangedLivesEvent();
    }

    /// <summary>
    /// While infinite life is active, its remaining seconds, kept as a resource amount, count down;
    /// when they reach 0, lives are refilled to MaxLives. Otherwise, below MaxLives, the loop adds
    /// one life for each LifeRestoreTime the elapsed seconds cover and carries the remainder. For
    /// example, timer 10, restore 60 and 130 elapsed gives -120, and three lives are added with 60
    /// left, unless MaxLives is reached first.
    /// </summary>
    public static void UpdateLifeTimer(int seconds)
    {
        // Cleared only when lives are already full and no infinite life runs, so an idle tick
        // raises no event.
        bool fireEvent = true;

        int infLife = Data.GetResourceAmount(JourneyResourceName.InfiniteLife);
        if (infLife > 0)
        {
            infLife = Mathf.Max(infLife - seconds, 0);
            Data.SetResourceAmount(JourneyResourceName.InfiniteLife, infLife);

            if (infLife == 0)
            {
                Data.SetResourceAmount(JourneyResourceName.Life, DataBase.MetagameConfig.MaxLives);
                Data.NextLifeTimer = 0;
            }

        }
        else
        {
            if (Profile.Lives < DataBase.MetagameConfig.MaxLives)
            {
                Data.NextLifeTimer -= seconds;
                // A loop rather than a single step, so a long absence is caught up in one call.
                while (Data.NextLifeTimer <= 0)
                {
                    Data.ChangeResourceAmount(JourneyResourceName.Life, 1);
                    Data.NextLifeTimer += DataBase.MetagameConfig.LifeRestoreTime;

                    //если заспавнились жизни
                    if (Lives == DataBase.MetagameConfig.MaxLives)
                    {
                        // At MaxLives the timer is zeroed and the loop stops, so no time carries
                        // over while full.
                        Data.NextLifeTimer = 0;
                        break;
                    }
                }
            }
            else fireEvent = false;
        }

        if (fireEvent && ChangedLivesEvent != null) ChangedLivesEvent();
    }

    /// <summary>
    /// Adds to the infinite-life time. While any remains, lives are set to MaxLives and the regen
    /// timer is cleared. The event fires even for a zero amount.
    /// </summary>
    public static void ChangeInfiniteLife(int amount, string contentType, string contentID)
    {
        Data.ChangeResourceAmount(JourneyResourceName.InfiniteLife, amount);
        if (Data.GetResourceAmount(JourneyResourceName.InfiniteLife) > 0)
        {
            Data.SetResourceAmount(JourneyResourceName.Life, DataBase.MetagameConfig.MaxLives);
            Data.NextLifeTimer = 0;
        }

        if (ChangedLivesEvent != null) ChangedLivesEvent();
    }


    #region EventHandling

    public static Action<int> ChangedFortuneTimerEvent;
    public static Action<int> ChangedBonusTimerEvent;

    /// <summary>
    /// Counts down to 0 and stops there. The event carries the remaining seconds and fires only if
    /// the timer was above 0 at the start of the tick; UpdateBonusTimer below works the same way.
    /// </summary>
    public static void UpdateFortuneTimer(int seconds)
    {
        if (Data.NextFortuneTimer > 0)
        {
            Data.NextFortuneTimer = Mathf.Max(Data.NextFortuneTimer - seconds, 0);
            if (ChangedFortuneTimerEvent != null) ChangedFortuneTimerEvent(Data.NextFortuneTimer);
        }
    }

    public static void UpdateBonusTimer(int seconds)
    {
        if (Data.NextBonusTimer > 0)
        {
            Data.NextBonusTimer = Mathf.Max(Data.NextBonusTimer - seconds, 0);
            if (ChangedBonusTimerEvent != null) ChangedBonusTimerEvent(Data.NextBonusTimer);
        }
    }

    public static Action<int> LevelChangedEvent;

    /// <summary>
    /// Sets the level without comparing it to the old one, so the event fires on every call.
    /// </summary>
    public static void ChangeLevel(int level)
    {
        Data.Level = level;
        if (LevelChangedEvent != null) LevelChangedEvent(level);
    }

#endregion

    /// <summary>
    /// PlayerPrefs key under which Save and Load keep the XML profile.
    /// </summary>
    private static string Key = "ProfileData";

    /// <summary>
    /// A second call does nothing. Null data from a failed load, or a version of 0, is replaced
    /// with a fresh profile before conversion.
    /// </summary>
    public static void Initialize()
    {
        if (Instance != null) return;

        Instance = new Profile();
        Instance._Data = Load();
        if (Instance._Data == null || Instance._Data.VersionInt == 0)
        {
            Instance._Data = Create();
        }

        ConvertAndInitializeProfile();
    }

    /// <summary>
    /// The steps run in order, so a version-1 profile passes through 2 to 3 in one call. Version 1
    /// is discarded and rebuilt. Version 2 keeps its data and has its level and challenge lists
    /// padded out to the config's lengths.
    /// </summary>
    private static void ConvertAndInitializeProfile()
    {
        if (Instance._Data.VersionInt == 1)
        {
            Instance._Data = Create();
            Instance._Data.VersionInt = 2;
        }

        if (Instance._Data.VersionInt == 2)
        {
            while (Data.Levels.Count < DataBase.MetagameConfig.Levels.Length) Data.Levels.Add(new LevelData());
            while (Data.Challenges.Count < DataBase.MetagameConfig.Challenges.Length) Data.Challenges.Add(new ChallengeData());
            Instance._Data.VersionInt = 3;
        }

        // Stamped last, so a version not handled above, a higher one included, is relabelled
        // without any conversion.
        Instance._Data.VersionInt = CurrentVersion;
        Data.Initialize();
    }

    /// <summary>
    /// Replaces the data with a fresh profile and writes it to PlayerPrefs at once. Instance must
    /// already exist.
    /// </summary>
    public static void Reset()
    {
        Instance._Data = Create();
        Data.Initialize();
        Save();
    }

    /// <summary>
    /// Writes the XML to a file only inside the Unity editor; in a player build the call does
    /// nothing.
    /// </summary>
    public static void SaveEditor(string path, bool withTime)
    {
        if (Application.isEditor)
        {
            if (withTime) Instance._Data.LastTime = Globals.GetGlobalTime();

            string xmlString = XML.SerializeToString(Instance._Data);
            File.WriteAllText(path, xmlString);
        }
    }

    /// <summary>
    /// Editor-only, and used instead of Initialize: it refuses if a profile already exists. The
    /// loaded data skips Initialize's null and version-0 check and goes straight to conversion.
    /// </summary>
    public static void LoadEditor(string path)
    {
        if (Application.isEditor)
        {
            if (Instance != null)
            {
                Debug.LogError("Profile already initialized");
                return;
            }

            Instance = new Profile();

            string xmlString = File.ReadAllText(path);
            Instance._Data = XML.DeserializeFromString<ProfileData>(xmlString);

            ConvertAndInitializeProfile();
        }
    }

    /// <summary>
    /// Serializes to XML under Key and flushes PlayerPrefs to disk at once. With withTime set,
    /// LastTime is stamped first so the save records when it happened.
    /// </summary>
    public static void Save(bool withTime = false)
    {
        if (withTime) Instance._Data.LastTime = Globals.GetGlobalTime();

        string xmlString = XML.SerializeToString(Instance._Data);
        PlayerPrefs.SetString(Key, xmlString);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Uses JSON rather than the XML format of Save, then compresses it; LoadFromCompressedString
    /// reads it back.
    /// </summary>
    public static string SaveToCompressedString(bool withTime = false)
    {
        if (withTime) Instance._Data.LastTime = Globals.GetGlobalTime();

        string json = JsonUtility.ToJson(Profile.Data);
        return Zip.CompressToString(json);
    }

    /// <summary>
    /// Replaces the current data with the decoded profile and upgrades it like a normal load.
    /// Instance must already exist.
    /// </summary>
    public static void LoadFromCompressedString(int version, string str)
    {
        Instance._Data = GetProfileData(version, str);
        ConvertAndInitializeProfile();
    }

    public static ProfileData GetProfileData(int version, string str)
    {
        string decompressed = Zip.Decompress(str);
        return JsonUtility.FromJson<ProfileData>(decompressed);
    }

    public static string GetCompressedString(ProfileData data)
    {
        string json = JsonUtility.ToJson(data);
        return Zip.CompressToString(json);
    }

    /// <summary>
    /// A missing or empty key yields a fresh profile. A parse failure is logged and returns null,
    /// which Initialize then replaces with a fresh profile.
    /// </summary>
    private static ProfileData Load()
    {
        string value = PlayerPrefs.GetString(Key, string.Empty);

        ProfileData data = null;
        if (string.IsNullOrEmpty(value))
        {
            data = Create();
        }
        else
        {
            try
            {
                data = XML.DeserializeFromString<ProfileData>(value);
            }
            catch (System.Exception e)
            {
                Debug.LogError("FIX Profile\n" + e);
                data = null;
            }
        }

        return data;
    }

    /// <summary>
    /// The one place new data is built, so every new profile goes through Reset's defaults.
    /// </summary>
    private static ProfileData Create()
    {
        ProfileData data = new ProfileData();
        data.Reset();
        return data;
    }
}

/// <summary>
/// Public fields are written both by the XML helper and by JsonUtility, and ProfileDataEditable
/// exposes them in the inspector.
/// </summary>
[Serializable()]
public class ProfileData
{
    /// <summary>
    /// 0 marks blank data and triggers a reset in Profile.Initialize; 1 and 2 are upgraded by
    /// ConvertAndInitializeProfile.
    /// </summary>
    public int VersionInt;

    public string PlayerID;

    public string Segment;
    public string Region;
    public string LastUpdated;

    public int Level;
    public List<LevelData> Levels;
    public List<ChallengeData> Challenges;
    public LanguageType Language;
    public TutorialName Tutorial;
    public bool TutorialSafe;

    public bool VipSubscription;
    public float TimeToVipCase;
    public float LastShowVipSubscrptionTime;
    public bool Sound;
    public bool Music;

    public List<float> FyberAd;
    public List<float> UnityInterstitialAds = new List<float>();
    public bool FirstPurchased;

    public float FirstLaunch;
    public float LastTime;

    public int NextFortuneTimer;

    // Timestamp
    public long TimestampServer;
    public float TimestampLocal;

    public int InvitedFriends;

    public bool JustBought;
    public bool Rated;

    /// <summary>
    /// One slot per JourneyResourceName value below Count, indexed by the enum's integer value;
    /// Reset fills it from config defaults.
    /// </summary>
    public List<int> JourneyResourceAmount;
    public List<int> JourneyResourceUpgrade;

    /// <summary>
    /// Seconds until the next life; set to 0 while lives are full or infinite life is active.
    /// </summary>
    public int NextLifeTimer;
    public int NextBonusTimer;

#region Sale

    public SaleData SaleData;
    public List<string> BoughtShopOffers = new List<string>();
    public string PurchasesString = string.Empty;

#endregion

    public SocialNetworkType SocialNetworkType;
    public bool PrivacyPolicy;

    public bool iOSNotifications;

    public double PaidTotal;
    public string Currency;

    /// <summary>
    /// The list must have an entry for the name, otherwise List throws ArgumentOutOfRangeException;
    /// the same holds for the other accessors below.
    /// </summary>
    public int GetResourceAmount(JourneyResourceName name)
    {
        return JourneyResourceAmount[(int)name];
    }

    public void SetResourceAmount(JourneyResourceName name, int value)
    {
        JourneyResourceAmount[(int)name] = value;
    }

    /// <summary>
    /// Adds in place with no clamping.
    /// </summary>
    public void ChangeResourceAmount(JourneyResourceName name, int value)
    {
        JourneyResourceAmount[(int)name] += value;
    }

    public int GetResourceUpgrade(JourneyResourceName name)
    {
        return JourneyResourceUpgrade[(int)name];
    }

    public void SetResourceUpgrade(JourneyResourceName name, int value)
    {
        JourneyResourceUpgrade[(int)name] = value;
    }

    public void ChangeResourceUpgrade(JourneyResourceName name, int value)
    {
        JourneyResourceUpgrade[(int)name] += value;
    }

    /// <summary>
    /// Needs DataBase.MetagameConfig loaded, because the level, challenge and resource lists are
    /// sized from it. At least one level must exist for Levels[0].
    /// </summary>
    public void Reset()
    {
        VersionInt = Profile.CurrentVersion;

        DetectLanguage();

        PlayerID = "guest";

        Level = 0;
        Levels = new List<LevelData>();
        for (int i = 0; i < DataBase.MetagameConfig.Levels.Length; i++) Levels.Add(new LevelData());
        // Only the first level starts unlocked.
        Levels[0].Unlocked = true;

        Challenges = new List<ChallengeData>();
        for (int i = 0; i < DataBase.MetagameConfig.Challenges.Length; i++) Challenges.Add(new ChallengeData());

        Tutorial = TutorialName.Start;
        FirstPurchased = false;

        // First launch and last save time both start at the current global time.
        FirstLaunch = LastTime = Globals.GetGlobalTime();
        NextFortuneTimer = 0;

        VipSubscription = false;
        TimeToVipCase = 0f;
        LastShowVipSubscrptionTime = 0f;

        Music = true;
        Sound = true;

        SaleData = new SaleData();
        SaleData.Reset();

        FyberAd = new List<float>();
        UnityInterstitialAds = new List<float>();

        SocialNetworkType = SocialNetworkType.None;

        TimestampLocal = 0f;
        TimestampServer = 0;

        iOSNotifications = false;
        InvitedFriends = 0;

        BoughtShopOffers = new List<string>();

        Rated = false;
        PurchasesString = string.Empty;

        // One slot per resource (13); DefaultResourceCountConfigs needs at least that many
        // entries.
        JourneyResourceAmount = new List<int>((int)JourneyResourceName.Count);
        for (int i = 0; i < (int)JourneyResourceName.Count; i++)
        {
            JourneyResourceAmount.Add(DataBase.MetagameConfig.DefaultResourceCountConfigs[i].DefaultCount);
        }

        JourneyResourceUpgrade = new List<int>((int)JourneyResourceName.Count);
        for (int i = 0; i < (int)JourneyResourceName.Count; i++)
        {
            JourneyResourceUpgrade.Add(0);
        }

        NextLifeTimer = 0;
        NextBonusTimer = 0;
    }

    /// <summary>
    /// Falls back to English. Russian is also chosen for Ukrainian and Belarusian devices.
    /// </summary>
    private void DetectLanguage()
    {
        Language = LanguageType.En;

        if (Application.systemLanguage == SystemLanguage.Russian ||
            Application.systemLanguage == SystemLanguage.Ukrainian ||
            Application.systemLanguage == SystemLanguage.Belarusian)
            Language = LanguageType.Ru;
        else if (Application.systemLanguage == SystemLanguage.French)
            Language = LanguageType.Fr;
        else if (Application.systemLanguage == SystemLanguage.Japanese)
            Language = LanguageType.Jp;
        else if (Application.systemLanguage == SystemLanguage.Korean)
            Language = LanguageType.Ko;
        else if (Application.systemLanguage == SystemLanguage.German)
            Language = LanguageType.De;
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
            Language = LanguageType.PtBr;
        else if (Application.systemLanguage == SystemLanguage.Spanish)
            Language = LanguageType.EsEu;

        // In the editor Russian always wins, whatever the device language.
        if (Application.isEditor)
            Language = LanguageType.Ru;
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Works as a sliding-window cap: timestamps older than UnityAdsRestoreTime are dropped, then
    /// showing is allowed while fewer than MaxUnityAds remain. For example, with max 3, restore 100
    /// and shows at 10, 50 and 90, at time 120 the first is dropped and a show is allowed.
    /// </summary>
    public bool CanShowUnityIntersitial()
    {
        double time = Globals.GetGlobalTime();
        for (int i = 0; i < UnityInterstitialAds.Count; i++)
        {
            double diff = time - UnityInterstitialAds[i];
            if (diff >= DataBase.MetagameConfig.UnityAdsRestoreTime)
            {
                UnityInterstitialAds.RemoveAt(i);
                // Steps back after a removal so the element shifted into slot i is checked too.
                i--;
            }
        }
        return UnityInterstitialAds.Count < DataBase.MetagameConfig.MaxUnityAds;
    }

    /// <summary>
    /// Must be called after each shown interstitial so the cap counts it.
    /// </summary>
    public void TrackUnityInterstitial()
    {
        float time = Globals.GetGlobalTime();
        UnityInterstitialAds.Add(time);
    }

    public void TrackUnityRewardedVideo()
    {
        float time = Globals.GetGlobalTime();
        FyberAd.Add(time);
    }

    /// <summary>
    /// Uses the same window and cap settings as interstitials but keeps its own list, filled by
    /// TrackUnityRewardedVideo.
    /// </summary>
    public bool CanShowUnityRewardedVideo()
    {
        double time = Globals.GetGlobalTime();
        for (int i = 0; i < FyberAd.Count; i++)
        {
            double diff = time - FyberAd[i];
            if (diff >= DataBase.MetagameConfig.UnityAdsRestoreTime)
            {
                FyberAd.RemoveAt(i);
                i--;
            }
        }

        return FyberAd.Count < DataBase.MetagameConfig.MaxUnityAds;
    }
}

/// <summary>
/// Lets a ProfileData be viewed and edited as a component in the Unity inspector.
/// </summary>
public class ProfileDataEditable : MonoBehaviour
{
    public ProfileData Data;
}
