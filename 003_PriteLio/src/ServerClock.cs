/*
 * Estimates the server's time of day from one synced value plus local real time elapsed since the
 * sync. Until a sync arrives, it falls back to the PC clock.
 */
using System;
using UnityEngine;

public static class ServerClock
{
    private const int SecondsPerDay = 86400;

    private static bool bSynced;
    private static int iBaseSecondsOfDay;
    private static float fBaseRealtime;

    public static bool Synced { get { return bSynced; } }

    public static void Sync(int secondsOfDay)
    {
        // Rejected values leave any earlier sync in place.
        if (secondsOfDay < 0 || secondsOfDay >= SecondsPerDay)
        {
            Logger.LogWarning("ServerClock: ignoring out-of-range time " + secondsOfDay);
            return;
        }
        iBaseSecondsOfDay = secondsOfDay;
        fBaseRealtime = Time.realtimeSinceStartup;
        bSynced = true;
    }

    public static int SecondsOfDay()
    {
        if (!bSynced)
        {
            DateTime now = DateTime.Now;
            return now.Hour * 3600 + now.Minute * 60 + now.Second;
        }
        int elapsed = Mathf.FloorToInt(Time.realtimeSinceStartup - fBaseRealtime);
        // Guards against a negative difference before the modulo.
        if (elapsed < 0) elapsed = 0;
        // Wraps past midnight. For example, base 86390 plus 15 s gives 86405 % 86400 = 5, which is
        // 00:00:05.
        return (iBaseSecondsOfDay + elapsed) % SecondsPerDay;
    }

    public static string HourMinute()
    {
        int sec = SecondsOfDay();
        int h = sec / 3600;
        int m = (sec / 60) % 60;
        return h.ToString("00") + ":" + m.ToString("00");
    }

    public static string StatusLine()
    {
        DateTime now = DateTime.Now;
        // PC time is shown in both outcomes so the two clocks can be compared.
        string pc = now.Hour.ToString("00") + ":" + now.Minute.ToString("00") + ":" + now.Second.ToString("00");
        if (!bSynced)
            return "Server clock: not synced, chat timestamps are falling back to this PC (" + pc + ").";
        int sec = SecondsOfDay();
        string server = (sec / 3600).ToString("00") + ":" + ((sec / 60) % 60).ToString("00") + ":" + (sec % 60).ToString("00");
        return "Server clock: " + server + " (synced on login), this PC: " + pc;
    }
}
