/*
 * Starts the game on the login panel and checks what its first scene leaves running: the
 * GameManager, the frame rate, background running, the Res folder and the music manager.
 */
using System.IO;
using Game.Core.Const;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsOnTheLoginPanelWithItsManagersRunning()
    {
        Play.ToLogin();

        Assert.NotNull(GameObject.Find(Play.LoginButton));
        Assert.True(Play.OverlayGone());
        // The first scene's GameManager outlives every scene load, and its Init ran.
        Assert.NotNull(GameObject.Find("GameManager").GetComponent<GameManager>());
        Assert.Equal(AppConst.FrameRate, Application.targetFrameRate);
        Assert.True(Application.runInBackground);
        Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "Res")));
        Assert.NotNull(GameObject.Find("[MusicManager]"));
    }
}
