/*
 * Keeps the profile's timers running, tracks play sessions for analytics and handles local
 * notifications around pause and resume. Update counts real time and calls OnTimer once per whole
 * second, which advances the sale, vip case, life, fortune and bonus timers by one second. On
 * pause the session ends, the profile is saved and reminders are scheduled. On resume those
 * reminders are cancelled, AppResumedEvent listeners are called and UpdateLongTimers advances the
 * same timers by the time spent away.
 */
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine;

public class HelperManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Loader.LoadGame reads it, so this object must have woken before the game
    /// loads.
    /// </summary>
    public static HelperManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
    }

    [HideInInspector]
    public bool NewSaleSession = true;

    private Color32 NotificationColor = new Color32(192, 192, 192, 255); //silver

    void Start()
    {
        StartSession();

        NotificationManager.CancelAll();
    }

    public void RequestNotifications()
    {
    }

    public Action AppResumedEvent;

    private float _Time;
    private float _StartSessionTime;
    private bool _SessionStarted;

    void Update()
    {
        _Time += Time.deltaTime;

        if (_Time >= 1)
        {
            // Subtracts one instead of zeroing so the fraction carries: 0.98 plus a 0.05 frame
            // gives 1.03, one tick, 0.03 kept. A long frame fires only one tick, and the surplus
            // is used up one tick per frame.
            _Time--;

            OnTimer();
        }
    }

    void OnTimer()
    {
        if (Profile.Instance == null)
            return;

        Profile.SaleData.Update(1);
        Profile.UpdateVipCase(1);
        Profile.UpdateLifeTimer(1);
        Profile.UpdateFortuneTimer(1);
        Profile.UpdateBonusTimer(1);
    }

    void Save()
    {
        if (Profile.Instance != null)
            Profile.Save(true);
    }

    void OnApplicationQuit()
    {
        EndSession();

        Save();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            EndSession();
        else
            StartSession();

        if (UnbiasedTime.Instance != null)
            UnbiasedTime.Instance.OnApplicationPause(pause);

        if (pause)
        {
            Save();

            NotificationManager.CancelAll();

            ScheduleNotification();
        }
        else
        {
            NotificationManager.CancelAll();

            NewSaleSession = true; //ugly hack

            if (AppResumedEvent != null)
                AppResumedEvent();

            UpdateLongTimers();
        }
    }

    void ScheduleNotification()
    {
        if (Profile.Instance == null)
            return;

        if (Profile.Data.NextBonusTimer > 0)
        {
            float delay = Profile.Data.NextBonusTimer;

            NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(delay), Localization.Get(StringName.NotificationDailyBonusTitle), Localization.Get(StringName.NotificationDailyBonusMessage), NotificationColor, NotificationIcon.Bell);
        }

        if (Profile.Lives != DataBase.MetagameConfig.MaxLives)
        {
            float delay = Profile.Data.NextLifeTimer;

            // Lives still missing after the one in progress, e.g. max 5, 2 lives, next life in 100
            // s and 1800 s per life give 100 + 2 × 1800 = 3700 s.
            var nextLives = DataBase.MetagameConfig.MaxLives - Profile.Lives - 1;

            if (nextLives > 0)
                delay += nextLives * DataBase.MetagameConfig.LifeRestoreTime;

            NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(delay), Localization.Get(StringName.NotificationLivesRestoredTitle), Localization.Get(StringName.NotificationLivesRestoredMessage), NotificationColor, NotificationIcon.Bell);
        }
    }

    public void UpdateLongTimers()
    {
        if (Profile.Instance == null || UnbiasedTime.Instance == null)
            return;

        var globaltime = Globals.GetGlobalTime();

        var delta = Mathf.RoundToInt(globaltime - Profile.Data.LastTime);

        // A gap of a year or more is ignored: nothing advances and LastTime keeps its old value.
        if (delta >= 3.1536e+7f) // 1 year
            delta = 0;

        // Gaps under one second, or negative ones, leave LastTime unchanged, so they add up until
        // a whole second has passed.
        if (delta >= 1)
        {
            Profile.SaleData.Update(delta);
            Profile.UpdateVipCase(delta);
            Profile.UpdateLifeTimer(delta);
            Profile.UpdateFortuneTimer(delta);
            Profile.UpdateBonusTimer(delta);

            Profile.Data.LastTime = globaltime;
        }
    }

    void StartSession()
    {
        // The flag keeps start and end paired, so Start plus a resume cannot open two sessions.
        if (_SessionStarted)
            return;

        _SessionStarted = true;
        _StartSessionTime = Globals.GetGlobalTime();

        CustomAnalytics.Log("start_session");
    }

    void EndSession()
    {
        if (!_SessionStarted)
            return;

        _SessionStarted = false;

        var delta = Globals.GetGlobalTime() - _StartSessionTime;

        // Logs minutes with two decimals, e.g. 150 s gives "2.50".
        CustomAnalytics.Log("end_session", "Time", (delta / 60).ToString("f2"));
    }
}
