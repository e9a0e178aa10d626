/*
 * Checks the utility helpers against fixed inputs: week and day boundaries, Chinese number units,
 * width-limited text cuts, camera zoom and MD5. Only the camera fact creates a scene object, and
 * it destroys it again.
 */
using System;
using Game.Utils.UGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// The utilities' rules: week and day boundaries, number units, width cuts, MD5, camera zoom.
/// </summary>
public class UtilsTests
{
    [Fact]
    public void WeeksStartOnSundayInTheDatesOwnYearAndDaysTurnAtMidnightUtc8()
    {
        // 2025-01-01 is a Wednesday: Jan 1-4 are week 1, Sunday Jan 5 starts week 2.
        Assert.Equal(1, DateUtils.GetWeekOfYear(new DateTime(2025, 1, 4)));
        Assert.Equal(2, DateUtils.GetWeekOfYear(new DateTime(2025, 1, 5)));
        // 2021-01-01 is a Friday: Sunday Jan 3 starts week 2.
        Assert.Equal(1, DateUtils.GetWeekOfYear(new DateTime(2021, 1, 2)));
        Assert.Equal(2, DateUtils.GetWeekOfYear(new DateTime(2021, 1, 3)));

        // One second before this midnight is a different day, while 86399 seconds after it is
        // still the same day.
        int midnightUtc8 = 1727971200;
        Assert.False(DateUtils.IsSameDay(midnightUtc8 - 1, midnightUtc8));
        Assert.True(DateUtils.IsSameDay(midnightUtc8, midnightUtc8 + 86399));
        // 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, and the leftover second is not
        // shown.
        Assert.Equal("1天01时01分", DateUtils.GetTimeDiffShowAll(90061));
    }

    [Fact]
    public void NumbersAreShownInTenThousandsAndHundredMillions()
    {
        Assert.Equal("9999", NumberUtils.GetParsedLongNumber(9999));
        Assert.Equal("1.00万", NumberUtils.GetParsedLongNumber(10000));
        // 12399 is 1.2399 ten-thousands and shows as 1.23, so decimals are cut rather than
        // rounded.
        Assert.Equal("1.23万", NumberUtils.GetParsedLongNumber(12399));
        Assert.Equal("1.05亿", NumberUtils.GetParsedLongNumber(105999999));
        // Without decimals, 1.6 ten-thousands becomes 2, so this form rounds.
        Assert.Equal("2万", NumberUtils.ParseNumberNoFloat(16000L));
        Assert.Equal(10000, NumberUtils.ParseTenThousand(14000));
    }

    [Fact]
    public void TextIsCutByWidthWithCjkCountingTwo()
    {
        // a and b count 1 each and 中 counts 2, which fills the width of 4, so 文 is dropped and an
        // ellipsis is added.
        Assert.Equal("ab中...", StringLengthLimit.ParseEndWithEllipsis("ab中文", 4));
        Assert.Equal("ab中文", StringLengthLimit.ParseEndWithEllipsis("ab中文", 6));
        Assert.Equal("", StringLengthLimit.ParseEndWithEllipsis(null, 4));
        // In UTF-8, a and b take 1 byte each and 中 takes 3, which reaches the limit of 5.
        Assert.Equal("ab中", StringLengthLimit.GetSplitString(StringLengthLimit.SplitType.UTF8, "ab中文", 5));
    }

    [Fact]
    public void TheCameraZoomsOutFromTheSizeItWasLastSetTo()
    {
        GameObject go = new GameObject("camera");
        Camera camera = go.AddComponent<Camera>();
        CameraFollow follow = go.AddComponent<CameraFollow>();
        Play.Frames(1);
        follow.ChangeTheSize(8f, 0.1f);
        Play.Until(() => camera.orthographicSize == 8f);
        // Once the resize has settled at 8, this call gives 9.
        follow.SetCameraSizeWithLarge(0.5f);
        Assert.Equal(9f, camera.orthographicSize);
        // Destroy takes effect at the end of the frame, so one more frame is played.
        UnityEngine.Object.Destroy(go);
        Play.Frames(1);
    }

    [Fact]
    public void Md5IsLowercaseHexOfTheUtf8Bytes()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashUtils.MD5("abc"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", HashUtils.MD5(""));
    }
}
