using System;

/// <summary>
/// Times as text: server times (Unix seconds) as dates in the device's time zone, and spans of
/// seconds as durations with the string table's unit words (Day, Hour, Minute, Second).
/// </summary>
public static class DateTimeUtils
{
    static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    const int SecondsPerMinute = 60;
    const int SecondsPerHour = 3600;
    const int SecondsPerDay = 86400;

    /// <summary>
    /// The local date and time of a Unix time in seconds.
    /// </summary>
    public static DateTime UnixTimestampToDateTime(long seconds)
    {
        return s_Epoch.AddSeconds(seconds).ToLocalTime();
    }

    /// <summary>
    /// A Unix time written with a date format, e.g. "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public static string TimeFormat(int seconds, string format)
    {
        return UnixTimestampToDateTime(seconds).ToString(format);
    }

    /// <summary>
    /// A span in its largest whole unit only: "3Day", "5Hour", "12Minute", or "0Minute" under a
    /// minute.
    /// </summary>
    public static string TimeFormat2(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        if (seconds >= SecondsPerDay)
        {
            return (seconds / SecondsPerDay) + Unit("Day");
        }
        if (seconds >= SecondsPerHour)
        {
            return (seconds / SecondsPerHour) + Unit("Hour");
        }
        return (seconds / SecondsPerMinute) + Unit("Minute");
    }

    /// <summary>
    /// A span in its two largest units, the second left out when it is 0: "7Day", "1Day2Hour",
    /// "3Hour30Minute", "5Minute20Second", "45Second". A negative span is 0 seconds.
    /// </summary>
    public static string TimeFormat3(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int days = seconds / SecondsPerDay;
        int hours = seconds % SecondsPerDay / SecondsPerHour;
        int minutes = seconds % SecondsPerHour / SecondsPerMinute;
        int secs = seconds % SecondsPerMinute;
        if (days > 0)
        {
            return Join(days, "Day", hours, "Hour");
        }
        if (hours > 0)
        {
            return Join(hours, "Hour", minutes, "Minute");
        }
        if (minutes > 0)
        {
            return Join(minutes, "Minute", secs, "Second");
        }
        return secs + Unit("Second");
    }

    /// <summary>
    /// A countdown as hours, minutes and seconds, "HH:mm:ss" (hours past 99 in full); a negative
    /// span is "00:00:00".
    /// </summary>
    public static string TimeFormat4(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / SecondsPerHour, seconds % SecondsPerHour / SecondsPerMinute, seconds % SecondsPerMinute);
    }

    /// <summary>
    /// When a player was last online (a Unix time): the time "HH:mm" when it was on the server's
    /// today, else the date "yyyy-MM-dd".
    /// </summary>
    public static string TimeFormat7(int seconds)
    {
        DateTime time = UnixTimestampToDateTime(seconds);
        if (time.Date == Singleton<TimeManager>.instance.GetServerTime().Date)
        {
            return time.ToString("HH:mm");
        }
        return time.ToString("yyyy-MM-dd");
    }

    static string Join(int first, string firstUnit, int second, string secondUnit)
    {
        string text = first + Unit(firstUnit);
        if (second > 0)
        {
            text += second + Unit(secondUnit);
        }
        return text;
    }

    static string Unit(string key)
    {
        return Singleton<StringTableReader>.instance.GetItem(key);
    }
}
