using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Game.Core.GameData;
using Game.Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game as the example host does: the server stand-in in-process, the first scene's
/// GameManager, and frames stepped until what a test waits for has happened.
/// </summary>
public static class Play
{
    public const string LoginButton = "UICanvas/ViewLayer/LoginPanel(Clone)/loginBtn";
    public const string Hall = "UICanvas/MainLayer/HallPanel(Clone)/";
    public const string Reward = "UICanvas/DialogLayer/RewardPanel(Clone)/";

    /// <summary>
    /// Starts the server stand-in and, once per process, the game on a fresh data folder, stepping
    /// frames until its first scene has settled: the login panel up and the loading overlay gone.
    /// </summary>
    public static void Start()
    {
        GameServer.Server.Start();
        if (GameObject.Find("GameManager") == null)
        {
            Host.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            GameObject manager = new GameObject("GameManager");
            manager.AddComponent<GameManager>();
            new GameObject("NetworkStateManager").AddComponent<Game.Core.NetworkState.NetworkStateManager>().transform.SetParent(manager.transform);
            new GameObject("SleepWakeupManager").AddComponent<Game.Core.SleepWakeup.SleepWakeupManager>().transform.SetParent(manager.transform);
            Until(() => GameObject.Find(LoginButton) != null && OverlayGone());
        }
    }

    /// <summary>
    /// True when no loading overlay is on screen.
    /// </summary>
    public static bool OverlayGone()
    {
        return GameObject.Find("LoadingCanvas(Clone)") == null;
    }

    /// <summary>
    /// Taps the button at the path, as a player would: the click selects it, then invokes it.
    /// </summary>
    public static void Tap(string path)
    {
        Tap(GameObject.Find(path));
    }

    /// <summary>
    /// Taps this button, for rows whose paths repeat a name.
    /// </summary>
    public static void Tap(GameObject button)
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(button);
        button.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The text shown at the path, or null when nothing active is there.
    /// </summary>
    public static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    /// <summary>
    /// The toast tip on screen, or null.
    /// </summary>
    public static string Tip()
    {
        GameObject tip = GameObject.Find("UICanvas/TipLayer/PopupMessageTipWindow(Clone)");
        return tip == null ? null : tip.GetComponent<Game.Core.PopupMessage.TipWindow>().tipText.text;
    }

    /// <summary>
    /// Settles in the login scene with its panel up, entering it through the game's scene switch
    /// when the game is elsewhere.
    /// </summary>
    public static void ToLogin()
    {
        Start();
        Until(OverlayGone);
        if (GameObject.Find(LoginButton) == null)
        {
            AppSceneManager.Instance.EnterScene(SceneType.LoginScene, false);
        }
        Until(() => GameObject.Find(LoginButton) != null && OverlayGone());
    }

    /// <summary>
    /// Settles in the hall as a returning user (the server knows this device), logging in with the
    /// login button when the game is elsewhere.
    /// </summary>
    public static void ToHall()
    {
        Start();
        Until(OverlayGone);
        Func<bool> inHall = () => !string.IsNullOrEmpty(GameDataManager.Instance.UserName) && Text(Hall + "txtName") == GameDataManager.Instance.UserName;
        if (!inHall())
        {
            GameServer.State.Login(SystemInfo.deviceUniqueIdentifier);
            ToLogin();
            Tap(LoginButton);
            Until(() => inHall() && OverlayGone());
        }
    }

    /// <summary>
    /// Enters the hall again, as coming back from a game does, so that it loads the server's data anew.
    /// </summary>
    public static void ReloadHall()
    {
        ToHall();
        AppSceneManager.Instance.EnterScene(SceneType.HallScene, false);
        Until(() => OverlayGone() && Text(Hall + "txtName") == GameDataManager.Instance.UserName);
    }

    /// <summary>
    /// Steps frames at the pace of real time, as the example does, until done is true: at most 25
    /// seconds, for what the server and the heartbeat thread time in seconds.
    /// </summary>
    public static void InRealTime(Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(25);
        bool ok;
        while (!(ok = done()) && DateTime.UtcNow < end)
        {
            Host.Step(1 / 30f);
            Thread.Sleep(33);
        }
        Assert.True(ok);
    }

    /// <summary>
    /// Steps frames until done is true, at most 20000 frames and 20 seconds.
    /// </summary>
    public static void Until(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int frame = 0; frame < 20000 && watch.Elapsed.TotalSeconds < 20 && !done(); frame++)
        {
            Host.Step(1 / 30f);
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Steps the given number of frames.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(1 / 30f);
        }
    }

    /// <summary>
    /// The active child of the list at the path that shows the text on itself or below, as a
    /// player picks a row or cell by what it says.
    /// </summary>
    public static GameObject Row(string path, string text)
    {
        foreach (Transform row in GameObject.Find(path).transform)
        {
            if (row.gameObject.activeInHierarchy && Array.Exists(row.GetComponentsInChildren<Text>(), t => t.text == text))
            {
                return row.gameObject;
            }
        }
        return null;
    }
}
