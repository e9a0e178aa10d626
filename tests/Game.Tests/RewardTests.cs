/*
 * Plays the gold reward mini-game through its UI and checks it against the test server's user
 * record. Shoot waits for the round's apple to appear, fires through the shared PVE helpers and
 * reports collider hits in the order the arrow meets them. The first test chains five shots into
 * the revive and end panels, then compares the client's and the server's totals. The second test
 * pauses the game, toggles the music and leaves through the pause panel.
 */
using Game.Core.GameData;
using Game.GameModule;
using GameServer;
using UnityEngine;
using Xunit;

public class RewardTests
{
    const string Hud = "UICanvas/MainLayer/RewardGamePanel(Clone)/";

    /// <summary>
    /// Shoots once the player's turn has come; the arrow meets the apple on the way when it should,
    /// then lands on the ground.
    /// </summary>
    static void Shoot(bool apple)
    {
        RewardGameModule reward = RewardGameModule.Instance;
        // Either apple kind marks a started round. Some rounds bring a diamond apple instead of
        // the plain one, so both names are tried.
        Play.Until(() => GameObject.Find("apple(Clone)") != null || GameObject.Find("diamondapple(Clone)") != null);
        GameObject target = GameObject.Find("apple(Clone)") ?? GameObject.Find("diamondapple(Clone)");
        PveTests.ShootWhenReady(reward);
        if (apple)
        {
            // The apple hit is reported before the ground hit, the order in which an arrow in
            // flight meets them. A miss reports only the ground.
            PveTests.Hit(reward.curArrow, target.GetComponent<Collider2D>());
        }
        PveTests.Hit(reward.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
    }

    [Fact]
    public void TwoApplesHitAndThreeMissesUploadTheApplesAndEndOnTheRewardPanel()
    {
        Play.ToHall();
        int persona = GameDataManager.Instance.PersonaId;
        User u = State.Find(GameDataManager.Instance.UserId);
        // Balances are read from the server's record before play, so they can be compared with it
        // after the end panel.
        int gold = u.user_gold, diamonds = u.user_diamonds;
        Play.Tap(Play.Hall + "btnGoldGame");
        Play.Until(() => Play.Text(Hud + "left_t") != null && Play.OverlayGone());
        // The game runs with persona 4. The last assertion checks that the chosen persona is back
        // once the player returns to the hall.
        Assert.Equal(4, GameDataManager.Instance.PersonaId);

        Shoot(true);
        Play.Until(() => Play.Text(Hud + "appleBack/apple_t") == "1");
        Shoot(false);
        // The third round's apple is a diamond apple.
        Play.Until(() => GameObject.Find("diamondapple(Clone)") != null);
        Shoot(true);
        // Two hits so far, one plain and one diamond: the apple counter reads 2 and the diamond
        // counter reads 1.
        Play.Until(() => Play.Text(Hud + "appleBack/apple_t") == "2");
        Assert.Equal("1", Play.Text(Hud + "diamondBack/apple_t"));
        Shoot(false);
        Shoot(false);

        // Out of attempts: the revive is offered once and skipped; no round (the sixth, a diamond
        // apple's) starts behind it while the player chooses.
        const string relive = "UICanvas/MainLayer/RelivePanel(Clone)/";
        // A countdown of 8 proves the revive panel is up and counting. No diamond apple may exist
        // behind it at that moment.
        Play.Until(() => Play.Text(relive + "time_t") == "8");
        Assert.Null(GameObject.Find("diamondapple(Clone)"));
        Play.Tap(relive + "cancelBtn");
        const string end = "UICanvas/ViewLayer/RewardEndPanel(Clone)/winBack/";
        Play.Until(() => GameObject.Find(end + "Main") != null);
        // With two apples hit, the end panel pays +20 gold and +1 diamond. The server's record and
        // the client's gold must both have moved by exactly those amounts.
        Assert.Equal("+20", Play.Text(end + "goldBack/gold_t"));
        Assert.Equal("+1", Play.Text(end + "diamondBack/diamond_t"));
        Assert.Equal((gold + 20, diamonds + 1), (u.user_gold, u.user_diamonds));
        Assert.Equal(u.user_gold, GameDataManager.Instance.Gold);

        Play.Tap(end + "Main");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
        Assert.Equal(persona, GameDataManager.Instance.PersonaId);
    }

    [Fact]
    public void PauseStopsTimeUntilContinueAndItsMainButtonLeadsToTheHall()
    {
        const string pause = "UICanvas/ViewLayer/PausePanel(Clone)/background/";
        Play.ToHall();
        Play.Tap(Play.Hall + "btnGoldGame");
        Play.Until(() => Play.Text(Hud + "left_t") != null && Play.OverlayGone());
        // The volume is saved so the music toggle can be checked against it.
        float music = Game.Core.Music.MusicManager.Instance.BackgroundMusicVolume;

        Play.Tap(Hud + "pause");
        Play.Until(() => Time.timeScale == 0);
        float time = Time.time;
        // Thirty frames while paused leave Time.time unchanged, because timeScale is 0.
        Play.Frames(30);
        Assert.Equal(time, Time.time);
        Play.Tap(pause + "music");
        // The toggle flips the volume between 0 and a full 1, so the expected value is the
        // opposite of the saved one. The second tap restores it.
        Assert.Equal(music == 0 ? 1 : 0, Game.Core.Music.MusicManager.Instance.BackgroundMusicVolume);
        Play.Tap(pause + "music");
        Play.Tap(pause + "continue");
        Play.Frames(30);
        Assert.Equal(1, Time.timeScale);
        // After continue, game time runs again and the pause panel is gone.
        Assert.True(Time.time > time);
        Assert.Null(GameObject.Find(pause + "continue"));

        Play.Tap(Hud + "pause");
        // The second pause is left through its main button, which returns to the hall with
        // timeScale reset to 1.
        Play.Until(() => GameObject.Find(pause + "main") != null && Time.timeScale == 0);
        Play.Tap(pause + "main");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
        Assert.Equal(1, Time.timeScale);
    }
}
