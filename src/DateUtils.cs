/*
 * Converts between int second counts, measured from 1970-01-01 taken in local time, and DateTime
 * values, and formats durations and elapsed times as text. Server time is the client clock plus
 * the shared DiffTime offset, and every server-time helper here reads it through GetNowServerTime.
 * Day boundaries come from dividing these counts by SECS_PER_DAY, with a 28800-second shift in the
 * refresh and same-day helpers.
 */
using System;

public class DateUtils
{
    /// <summary>
    /// Offset in seconds that GetNowServerTime adds to the client clock; every server-time helper
    /// here picks it up through that method.
    /// </summary>
    public static int DiffTime;

    public static int SECS_PER_DAY = 86400;

    public static DateTime GetTime(int timeStamp)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return startTime.AddSeconds(timeStamp);
    }

    public static int ConvertDateTimeInt(DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    public static int GetNowClientTime()
    {
        return ConvertDateTimeInt(DateTime.Now);
    }

    public static int GetNowServerTime()
    {
        return ConvertDateTimeInt(DateTime.Now) + DiffTime;
    }

    public static int GetWeekTime(int week)
    {
        DateTime now = GetNowServerDateTime();
        int today = (int)now.DayOfWeek;
        // Days ahead until the wanted DayOfWeek (0 is Sunday), with today counting as zero; with
        // today Wednesday (3) and week 1 the offset is 1 - 3 + 7 = 5.
        int dayOffset = week >= today ? week - today : week - today + 7;
        // Whole 86400-second days in the server timestamp; multiplying back drops the time within
        // the day, so the result is that day's start plus dayOffset days.
        int days = GetNowServerTime() / SECS_PER_DAY;
        return (days + dayOffset) * SECS_PER_DAY;
    }

    public static DateTime GetNowServerDateTime()
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Reverses ConvertDateTimeInt: 10,000,000 ticks per second, added to the epoch's ticks.
        long ticks = GetNowServerTime() * 10000000L + startTime.Ticks;
        return new DateTime(ticks);
    }

    public static string GetTimeDiffShowAll(int diff, string str = "")
    {
        if (diff >= 0)
        {
            int day = diff / SECS_PER_DAY;
            diff %= SECS_PER_DAY;
            int hour = diff / 3600;
            diff %= 3600;
            int minute = diff / 60;
            int second = diff % 60;
            // With no separator, units are labelled and the largest nonzero unit picks the format;
            // 90061 gives day 1, hour 1, minute 1, so "1天01时01分" with seconds dropped.
            if (str == string.Empty)
            {
                if (day > 0)
                {
                    return day + "天" + FixZero(hour) + "时" + FixZero(minute) + "分";
                }
                if (day == 0 && hour > 0)
                {
                    return FixZero(hour) + "时" + FixZero(minute) + "分" + FixZero(second) + "秒";
                }
                if (day == 0 && hour == 0 && minute > 0)
                {
                    return FixZero(minute) + "分" + FixZero(second) + "秒";
                }
                if (day == 0 && hour == 0 && minute == 0 && second > 0)
                {
                    return FixZero(second) + "秒";
                }
            }
            else
            {
                if (day > 0)
                {
                    return day + str + FixZero(hour) + str + FixZero(minute);
                }
                return FixZero(hour) + str + FixZero(minute) + str + FixZero(second);
            }
        }
        // Negative input comes back as its own number; zero with no separator gives "0".
        return diff.ToString();
    }

    public static string GetTimeDiff(int diff)
    {
        if (diff < 0)
        {
            return "0";
        }
        // Whole days are discarded, so only the time within a day shows; 3725 gives "01:02:05" and
        // 65 gives "01:05".
        diff %= SECS_PER_DAY;
        int hour = diff / 3600;
        diff %= 3600;
        int minute = diff / 60;
        int second = diff % 60;
        string result = string.Empty;
        if (hour > 0)
        {
            result += FixZero(hour) + ":";
        }
        if (minute > 0)
        {
            result += FixZero(minute) + ":";
        }
        result += FixZero(second);
        return result;
    }

    public static string FixZero(int num)
    {
        if (num < 10)
        {
            return "0" + num.ToString();
        }
        return num.ToString();
    }

    public static int GetRefreshTime()
    {
        int now = GetNowServerTime();
        // Rounds down to a multiple of 86400 and steps back 28800 seconds (eight hours); now =
        // 100000 gives 86400 - 28800 = 57600, on the same day grid IsSameDay splits on.
        return now - now % SECS_PER_DAY - 28800;
    }

    public static int GetTodayRefreshTime()
    {
        return GetRefreshTime() + SECS_PER_DAY;
    }

    public static int GetNowServerDaysInMonth()
    {
        DateTime now = GetNowServerDateTime();
        return DateTime.DaysInMonth(now.Year, now.Month);
    }

    public static int GetWeekOfYear(DateTime time)
    {
        // If Jan 1 is a Wednesday (3), firstWeekDays is 4; day 10 then gives ceiling(6 / 7) + 1 =
        // 2, and days 1 to 4 give week 1.
        int firstWeekDays = 7 - Convert.ToInt32(DateTime.Parse(time.Year + "-1-1").DayOfWeek);
        int dayOfYear = time.DayOfYear;
        return Convert.ToInt32(Math.Ceiling((dayOfYear - firstWeekDays) / 7.0)) + 1;
    }

    public static float GetHour(int second)
    {
        return second / 3600f;
    }

    public static bool IsSameDay(int time1, int time2)
    {
        int zoneOffset = 28800;
        // Both times shift by eight hours before integer division into days; 57599 and 57600 land
        // on days 0 and 1, so they count as different days.
        return (time1 + zoneOffset) / SECS_PER_DAY == (time2 + zoneOffset) / SECS_PER_DAY;
    }

    public static uint GetTimeStamp(string date)
    {
        return 0;
    }

    public static string GetTimeLapse(ulong pastTime)
    {
        int now = GetNowServerTime();
        int past = int.Parse(pastTime.ToString());
        int span = now - past;
        if (span < 0)
        {
            return string.Empty;
        }

        // A year is taken as 365 days and, below, a month as 30 days; each check is strict, so a
        // span of exactly 3600 reads "60分钟前" while 7200 reads "2小时前".
        int secondsPerYear = 31536000;
        if (span > secondsPerYear)
        {
            return span / secondsPerYear + "年前";
        }
        int secondsPerMonth = 2592000;
        if (span > secondsPerMonth)
        {
            return span / secondsPerMonth + "月前";
        }
        int secondsPerDay = 86400;
        if (span > secondsPerDay)
        {
            return span / secondsPerDay + "天前";
        }
        int secondsPerHour = 3600;
        if (span > secondsPerHour)
        {
            return span / secondsPerHour + "小时前";
        }
        int secondsPerMinute = 60;
        if (span > secondsPerMinute)
        {
            return span / secondsPerMinute + "分钟前";
        }
        if (span > 0)
        {
            return span + "秒前";
        }
        return string.Empty;
    }
}
