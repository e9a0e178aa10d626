/*
 * Drives the running game through the Play helpers and checks its device features. These are the
 * status panel's battery and ping readouts, and music and effect volumes set in the settings panel
 * and read back by a new MusicManager. They also cover the log saver writing lines to a temp file
 * and zipping it once it grows large, the tip shown after a copy, and the ad switch over the ad
 * SDK. Tests run one after another in one process, so volumes are set back to 1 and ads are made
 * not ready at the end of the tests that change them.
 */
using System.IO;
using System.Linq;
using Game.Core.Music;
using Game.Core.Net;
using Game.Module.DeviceState;
using Game.Module.Hall;
using Game.Utils.UGUI;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

/// <summary>
/// The status bar, music volumes, log saving and the ad switch.
/// </summary>
public class DeviceTests
{
    [Fact]
    public void TheStatusBarShowsTheDevicesBatteryAndThePingToTheSocketServer()
    {
        Play.ToHall();
        HallModule.Instance.PVP();
        // Joining PVP is what opens the game socket here; the wait holds until it reports
        // Connected, and only then is it closed.
        Play.Until(() => GameSocket.Instance.Connected);
        GameSocket.Instance.CloseSocket();

        DeviceStateModule.Instance.Init();
        DeviceStateModule.Instance.ShowPanel();
        const string Bar = "UICanvas/ViewLayer/DeviceStatePanel(Clone)/";
        // The ping text starts empty and is filled on a later frame, so every check below waits
        // for it first.
        Play.Until(() => !string.IsNullOrEmpty(Play.Text(Bar + "ping/pingText")));

        // The device stand-in reads 0 %: the red bar, empty.
        Assert.True(GameObject.Find(Bar + "battery/red").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find(Bar + "battery/green").GetComponent<Image>().enabled);
        Assert.Equal(0f, GameObject.Find(Bar + "battery/red").GetComponent<Image>().fillAmount);
        // Loopback answers within a millisecond: green.
        Assert.Equal(RichTextUtils.GetColoredString("0ms", "14E358"), Play.Text(Bar + "ping/pingText"));
        // The text colour and the green ping icon are both expected to show the same good-ping
        // state.
        Assert.True(GameObject.Find(Bar + "ping/green").GetComponent<Image>().enabled);
        DeviceStateModule.Instance.ClosePanel();
    }

    [Fact]
    public void TheHallPlaysItsMusicAndVolumesSetInSettingsAreKeptAcrossARestart()
    {
        Play.ToHall();
        const string Set = "UICanvas/ViewLayer/SetPanel(Clone)/";
        // The music player is the AudioSource on the object named [MusicManager], and reaching the
        // hall starts the hall track on it.
        AudioSource music = GameObject.Find("[MusicManager]").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("hallMusic", music.clip.name);

        Play.Tap(Play.Hall + "btnSet");
        Play.Frames(1);
        // Setting Slider.value fires onValueChanged just as a drag would; 0.25 and 0.5 lie in the
        // default 0..1 range, so neither is clamped.
        GameObject.Find(Set + "sldYinYue").GetComponent<Slider>().value = 0.25f;
        GameObject.Find(Set + "sldYinXiao").GetComponent<Slider>().value = 0.5f;
        Play.Tap(Set + "btnSureSet");
        // Confirming destroys the panel, so its path no longer being found marks that the confirm
        // has been handled.
        Play.Until(() => GameObject.Find(Set) == null);
        Assert.Equal(0.25f, music.volume);

        // A MusicManager built from scratch reads the volumes back from storage, as after a
        // restart, and must get exactly the values set above.
        MusicManager restarted = new MusicManager();
        Assert.Equal(0.25f, restarted.BackgroundMusicVolume);
        Assert.Equal(0.5f, restarted.FXVolume);
        Play.Tap(Play.Hall + "btnSet");
        Play.Frames(1);
        Assert.Equal(0.25f, GameObject.Find(Set + "sldYinYue").GetComponent<Slider>().value);
        Play.Tap(Set + "btnCloseSet");
        // Volumes go back to 1 so later tests in the same process start at full volume.
        MusicManager.Instance.SetMusicVolume(1);
        MusicManager.Instance.SetAudioVolume(1);
    }

    [Fact]
    public void LogLinesReachTheLogFileAndALargeLogIsZipped()
    {
        Play.Start();
        // Lines are written to LogTemp/Log.txt under Logs, while zips land in Logs itself.
        string logs = Application.persistentDataPath + "/Logs/";
        string temp = logs + "LogTemp/Log.txt";
        string line = "kept line " + System.Guid.NewGuid();

        Debug.Log(line);
        // Saved lines carry the 【Log】: prefix before the message; the GUID makes this line unique,
        // so an older log cannot satisfy the wait.
        Play.Until(() => File.Exists(temp) && File.ReadAllText(temp).Contains("【Log】:" + line));

        // Counting the zips first means only a new zip can pass the wait below, whatever earlier
        // tests left behind.
        int zips = Directory.GetFiles(logs, "*.zip").Length;
        // Pushing the temp file past 1 MiB is expected to make the saver zip it whole and remove
        // it, as the entry size and File.Exists checks below show.
        File.AppendAllText(temp, new string('x', 1024 * 1024));
        Play.Until(() => Directory.GetFiles(logs, "*.zip").Length == zips + 1);
        string newest = Directory.GetFiles(logs, "*.zip").OrderBy(File.GetLastWriteTimeUtc).Last();
        using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(newest))
        {
            Assert.True(zip.GetEntry("Log.txt").Size > 1024 * 1024);
        }
        Assert.False(File.Exists(temp));
    }

    [Fact]
    public void LinesLoggedWhileSaveLogZipsALargeLogAreAllKept()
    {
        Play.Start();
        string logs = Application.persistentDataPath + "/Logs/";
        string temp = logs + "LogTemp/Log.txt";
        string tag = "saved line " + System.Guid.NewGuid() + " ";
        System.DateTime start = System.DateTime.UtcNow;
        // Only zips written since start are counted, so zips from earlier tests are never read
        // here.
        System.Func<string[]> newZips = () => Directory.Exists(logs) ? Directory.GetFiles(logs, "*.zip").Where(f => File.GetLastWriteTimeUtc(f) >= start).ToArray() : new string[0];

        // Over 1 MiB of lines, saved twice in a row, and more lines while the saves write and zip.
        int count = 0;
        while (count < 12000)
        {
            Debug.Log(tag + count++);
        }
        MonoSingleton<LogSaverByThread>.Instance.SaveLog();
        MonoSingleton<LogSaverByThread>.Instance.SaveLog();
        // Logging goes on until two new zips exist; the cap of 100000 lines ends the loop even if
        // fewer appear.
        while (newZips().Length < 2 && count < 100000)
        {
            Debug.Log(tag + count++);
        }
        Debug.Log(tag + "end");
        // Waiting for the end line in the temp file lets the saver finish its writes before the
        // files are read.
        Play.Until(() => File.Exists(temp) && File.ReadAllText(temp).Contains(tag + "end"));

        string all = File.ReadAllText(temp);
        foreach (string path in newZips())
        {
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(path) { Password = "ZIP_PASSWORD_PLACEHOLDER" })
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry("Log.txt"))))
            {
                all += reader.ReadToEnd();
            }
        }
        // The temp file and every new zip together must hold each numbered line from 0 to count-1;
        // Assert.Empty reports any index that is missing.
        System.Collections.Generic.HashSet<string> lines = new System.Collections.Generic.HashSet<string>(all.Split('\n'));
        Assert.Empty(Enumerable.Range(0, count).Where(i => !lines.Contains("【Log】:" + tag + i)));
    }

    [Fact]
    public void CopyingGoesThroughTheActivityAndSaysSo()
    {
        Play.ToLogin();
        ClipboardManager.Instance.CopyToClipboard("100001");
        // The tip appears a frame after the copy call.
        Play.Frames(1);
        Assert.Equal("复制成功", Play.Tip());
    }

    [Fact]
    public void SwitchingAdsOffMakesNoneReadyUntilSwitchedOn()
    {
        // With AdsReady set, every position is ready unless ads are switched off, so the switch
        // alone decides isAdReady in this test.
        BelvoLor_native.AdsReady = true;
        try
        {
            BelvoLor.switchOffAd();
            Assert.False(BelvoLor.isAdReady("pause"));
            BelvoLor.switchOnAd();
            Assert.True(BelvoLor.isAdReady("pause"));
        }
        finally
        {
            // The finally switches ads on and clears AdsReady even when an assert fails, so later
            // tests start with no ad ready.
            BelvoLor.switchOnAd();
            BelvoLor_native.AdsReady = false;
        }
    }
}
