/*
 * Logs in through the login panel against the server's stored profile. It also checks that a login
 * the server does not answer keeps the player on the login screen with a tip.
 */
using Game.Core.GameData;
using Game.Core.Scene;
using GameServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void TheLoginButtonTakesTheUserToTheHallWithTheServersProfile()
    {
        User user = State.Login(SystemInfo.deviceUniqueIdentifier);
        lock (State.Sync)
        {
            // Gold and name are changed under the server's lock, so the hall must show values only
            // the server's answer could bring.
            user.user_gold += 7;
            user.user_name = "Login" + user.user_gold;
        }
        Play.ToLogin();

        Play.Tap(Play.LoginButton);
        // Waiting on the name proves the server's profile reached the hall.
        Play.Until(() => Play.Text(Play.Hall + "txtName") == user.user_name && Play.OverlayGone());

        Assert.Equal(SceneType.HallScene, AppSceneManager.Instance.CurrentSceneType);
        Assert.Equal(user.user_id, GameDataManager.Instance.UserId);
        Assert.Equal(user.user_gold, GameDataManager.Instance.Gold);
        Assert.Equal(user.user_name, GameDataManager.Instance.UserName);
        Assert.Equal(user.user_gold.ToString(), Play.Text(Play.Hall + "txtGold"));
    }

    [Fact]
    public void ALoginTheServerDoesNotAnswerShowsTheTipAndStaysOnLogin()
    {
        Play.ToLogin();
        // HTTP alone: a socket left open stays up, so no relogin starts.
        HttpServer.Stop();
        try
        {
            Play.Tap(Play.LoginButton);
            Play.Until(() => Play.Tip() == "连接服务器失败");
            // Thirty more frames show that no later scene switch happens.
            Play.Frames(30);

            Assert.Equal(SceneType.LoginScene, AppSceneManager.Instance.CurrentSceneType);
            Assert.NotNull(GameObject.Find(Play.LoginButton));
        }
        finally
        {
            HttpServer.Start();
        }
    }
}
