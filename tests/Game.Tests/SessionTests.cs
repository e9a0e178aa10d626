/*
 * Drives connection loss and recovery against the test server. ConnectedInHall brings the game
 * socket up from the hall. Each test then stops the server or turns reachability off, and follows
 * the relogin panel, the watchdog tip or the back-key exit dialog. Server and reachability changes
 * are undone in finally blocks, so a failed wait does not leave them switched off.
 */
using Game.Core.Net;
using Game.Module.Hall;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

/// <summary>
/// Relogin after a lost connection, logout, the network watchdog and the back key.
/// </summary>
public class SessionTests
{
    const string Relogin = "UICanvas/TipLayer/ReLoginPanel(Clone)";

    /// <summary>
    /// In the hall with the socket up (the match button's connect), as the button does.
    /// </summary>
    static void ConnectedInHall()
    {
        Play.ToHall();
        // The PVP entry connects the socket, as the match button would.
        HallModule.Instance.PVP();
        Play.Until(() => GameSocket.Instance.Connected);
        // The socket login goes out a frame or two after the connect.
        for (int i = 0; i < 20; i++)
        {
            // Twenty short steps with real sleeps give the socket's threads time to send the
            // login.
            Host.Step(1 / 30f);
            System.Threading.Thread.Sleep(10);
        }
    }

    [Fact]
    public void ALostConnectionIsTakenBackByTheFirstRetry()
    {
        ConnectedInHall();

        // Stopping and immediately starting the server drops the connection while leaving a server
        // to reconnect to.
        GameServer.SocketServer.Stop();
        GameServer.SocketServer.Start();
        Play.Until(() => GameObject.Find(Relogin) != null);
        Assert.Contains("第1次", Play.Text(Relogin + "/autoReloginWindow/autoReloginTip"));

        Play.Until(() => GameObject.Find(Relogin) == null && GameSocket.Instance.Connected);
        GameSocket.Instance.CloseSocket();
    }

    [Fact]
    public void AfterFiveFailedRetriesTheGiveUpWindowStaysAndItsConfirmLogsOut()
    {
        ConnectedInHall();

        GameServer.SocketServer.Stop();
        Text tip = null;
        try
        {
            Play.Until(() => GameObject.Find(Relogin + "/autoReloginWindow/autoReloginTip") != null);
            // A reference to the tip is kept because its window is removed once the retries give
            // up. Its last text is read afterwards.
            tip = GameObject.Find(Relogin + "/autoReloginWindow/autoReloginTip").GetComponent<Text>();
            Play.Until(() => GameObject.Find(Relogin + "/manualReloginWindow") != null);
            // Sixty more frames prove the give-up window stays up on its own.
            Play.Frames(60);
        }
        finally
        {
            GameServer.SocketServer.Start();
        }
        Assert.Contains("第5次", tip.text);
        Assert.NotNull(GameObject.Find(Relogin + "/manualReloginWindow"));
        Assert.Null(GameObject.Find(Relogin + "/autoReloginWindow"));
        Assert.False(GameSocket.Instance.Connected);

        Play.Tap(Relogin + "/manualReloginWindow/comfirmButton");
        Play.Until(() => GameObject.Find(Play.LoginButton) != null && Play.OverlayGone());
        Assert.Null(GameObject.Find(Relogin));
        Assert.False(GameSocket.Instance.Connected);
    }

    [Fact]
    public void ANetworkDropDuringARetryLeavesOneRetryLoopWhenItComesBack()
    {
        ConnectedInHall();
        string tip = Relogin + "/autoReloginWindow/autoReloginTip";

        GameServer.SocketServer.Stop();
        try
        {
            Play.Until(() => GameObject.Find(tip) != null);
            Play.Frames(150);
            // Offline for one short frame, too short for the watchdog's check.
            Host.Reachability = NetworkReachability.NotReachable;
            Host.Step(0.001f);
            Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Play.Frames(1);
            // After the network returns, the counter still shows the first try.
            Assert.Contains("第1次", Play.Text(tip));
            // Past the end of the first try's ten seconds, short of the new one's.
            Play.Frames(270);
            // A second retry loop started by the drop would have advanced the counter by now.
            Assert.Contains("第1次", Play.Text(tip));
        }
        finally
        {
            GameServer.SocketServer.Start();
        }
        Play.Until(() => GameObject.Find(Relogin) == null && GameSocket.Instance.Connected);
        GameSocket.Instance.CloseSocket();
    }

    [Fact]
    public void WithNoNetworkTheWatchdogShowsTheTipAndGoesToLogin()
    {
        ConnectedInHall();

        Host.Reachability = NetworkReachability.NotReachable;
        try
        {
            // The watchdog first shows the no-network tip, then returns to login with the socket
            // closed.
            Play.Until(() => Play.Tip() == "请先联网再游戏");
            Play.Until(() => GameObject.Find(Play.LoginButton) != null && Play.OverlayGone());
        }
        finally
        {
            Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        Assert.False(GameSocket.Instance.Connected);
    }

    [Fact]
    public void WakingWithNoNetworkShowsTheTipAndGoesToLogin()
    {
        Play.ToHall();

        Host.Reachability = NetworkReachability.NotReachable;
        try
        {
            // Pausing and resuming runs the wake check. The tip is asserted without stepping, so
            // it must appear during the resume call.
            Host.Pause(true);
            Host.Pause(false);
            Assert.Equal("请先联网再游戏", Play.Tip());
        }
        finally
        {
            Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        Play.Until(() => GameObject.Find(Play.LoginButton) != null && Play.OverlayGone());
    }

    [Fact]
    public void TheBackKeyAsksBeforeQuittingWhenTheSdkOffersNoExitDialog()
    {
        Play.ToLogin();
        const string Dialog = "UICanvas/DialogLayer/PopupMessagePanel(Clone)/dialogWindow";

        int shown = LyGames.Shown.Count;
        // With the SDK offering no exit dialog, the game shows its own confirm dialog instead.
        LyGames.OffersExitGame = false;
        try
        {
            Input.PressKey(KeyCode.Escape);
            Play.Until(() => GameObject.Find(Dialog) != null);
            Assert.Equal("确定要退出游戏吗？", Play.Text(Dialog + "/contentText"));
            Play.Tap(Dialog + "/cancelButton");
            Play.Until(() => GameObject.Find(Dialog) == null);

            Input.PressKey(KeyCode.Escape);
            Play.Until(() => GameObject.Find(Dialog) != null);
            Play.Tap(Dialog + "/confirmButton");
        }
        finally
        {
            LyGames.OffersExitGame = true;
        }
        Assert.True(Host.HasQuit);
        // Quitting without adding to the SDK's shown list proves the SDK's dialog was not used.
        Assert.Equal(shown, LyGames.Shown.Count);
    }
}
