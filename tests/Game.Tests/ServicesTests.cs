/*
 * Exercises the client's shared services one by one. These are the loading overlay in its progress
 * and match forms, the tip and confirm-dialog popups, the canvas manager's layers with its back
 * stack and garbage holder, and the resources manager's caches. It also covers the music album,
 * the raw HTTP request writer and the download manager's HTTP post. Each test starts from the
 * login or hall screen, or from a started game, and steps frames until the UI reaches the checked
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.GameData;
using Game.Core.Music;
using Game.Core.Net;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Module.Loading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    const string Overlay = "LoadingCanvas(Clone)/LoadingPanel/";

    [Fact]
    public void TheProgressOverlayFillsWhileLoadingAndGoesOnceReleasedAtFull()
    {
        Play.ToLogin();

        // In progress form the overlay shows only its fill bar and percent text, not the match
        // grid.
        LoadingModule.Instance.ShowLoading(LoadingType.Progress);
        Play.Frames(30);
        Image fill = GameObject.Find(Overlay + "progressLoading/fillImage").GetComponent<Image>();
        Text percent = GameObject.Find(Overlay + "progressLoading/processText").GetComponent<Text>();
        Assert.Null(GameObject.Find(Overlay + "matchLoading"));
        // After 30 frames the fill has moved but not finished. Its text is the fill rounded to a
        // whole percent, so a fill of 0.234 reads 23%.
        Assert.InRange(fill.fillAmount, 0.05f, 0.5f);
        Assert.Equal(Mathf.RoundToInt(fill.fillAmount * 100) + "%", percent.text);

        // Releasing does not remove the overlay at once. It goes only after the bar has reached
        // full, so the fill is at least 1 once it is gone.
        LoadingModule.Instance.CanDispear();
        Play.Until(Play.OverlayGone);
        Assert.True(fill.fillAmount >= 1);
    }

    [Fact]
    public void AnOverlayStillUpAfterTwentySecondsIsRemoved()
    {
        Play.ToLogin();

        LoadingModule.Instance.ShowLoading(LoadingType.Progress);
        // 610 frames is twenty seconds at 30 frames a second plus ten frames of slack. The overlay
        // must be gone by then without any release.
        Play.Frames(20 * 30 + 10);
        Assert.True(Play.OverlayGone());
        // The release still has to be accepted after the overlay has already gone.
        LoadingModule.Instance.CanDispear();
    }

    [Fact]
    public void TheMatchOverlayShowsBothPlayersAndGoesAtOnceWhenReleased()
    {
        Play.ToHall();
        GameDataManager.Instance.SetGameType(GameType.Game_PVE);

        LoadingModule.Instance.ShowLoading(LoadingType.Match);
        Play.Frames(2);
        Assert.Null(GameObject.Find(Overlay + "progressLoading"));
        // Slot 0 must carry the player's own name, and slot 1 any non-empty name.
        Assert.Equal(GameDataManager.Instance.UserName, Play.Text(Overlay + "matchLoading/grid/matchItem_0/name_t"));
        Assert.False(string.IsNullOrEmpty(Play.Text(Overlay + "matchLoading/grid/matchItem_1/name_t")));

        // Unlike the progress form, a released match overlay is gone after a single frame.
        LoadingModule.Instance.CanDispear();
        Play.Frames(1);
        Assert.True(Play.OverlayGone());
    }

    [Fact]
    public void ATipReplacesTheLastOneFadesInAndGoesAfterThreeSeconds()
    {
        Play.ToLogin();

        PopupMessageManager.Instance.ShowTip("first");
        // The second tip replaces the first rather than stacking. One TipWindow remains, placed
        // under the top position and fully faded in after 12 frames.
        PopupMessageManager.Instance.ShowTip("second", TipPosition.Top, 0.5f);
        float shown = Time.time;
        Play.Frames(12);

        TipWindow[] tips = GameObject.Find("UICanvas/TipLayer").GetComponentsInChildren<TipWindow>();
        Assert.Single(tips);
        TipWindow tip = tips[0];
        Assert.Equal("second", tip.tipText.text);
        Assert.Equal("top", tip.background.parent.name);
        Assert.Equal(1f, tip.group.alpha, 2);
        Play.Until(() => Play.Tip() == null);
        // The tip disappears about three seconds after it was shown; the range allows for
        // frame-step rounding.
        Assert.InRange(Time.time - shown, 2.9f, 3.2f);
    }

    [Fact]
    public void TheConfirmDialogAnswersConfirmOrCancelAndCloses()
    {
        Play.ToLogin();
        const string Dialog = "UICanvas/DialogLayer/PopupMessagePanel(Clone)/dialogWindow/";
        List<bool> answers = new List<bool>();

        // Each answer is appended, so the list keeps the order of answers: true for confirm, false
        // for cancel.
        PopupMessageManager.Instance.ShowDialog("通知", "确定吗？", answers.Add);
        Play.Frames(12);
        Assert.Equal("通知", Play.Text(Dialog + "titleText"));
        Assert.Equal("确定吗？", Play.Text(Dialog + "contentText"));
        // A dialog shows the panel's dialog window, not its warning window.
        Assert.Null(GameObject.Find("UICanvas/DialogLayer/PopupMessagePanel(Clone)/warningWindow"));
        Play.Tap(Dialog + "confirmButton");
        Play.Until(() => GameObject.Find("UICanvas/DialogLayer/PopupMessagePanel(Clone)") == null);

        PopupMessageManager.Instance.ShowDialog("通知", "再来？", answers.Add);
        Play.Frames(12);
        Play.Tap(Dialog + "cancelButton");
        Play.Until(() => GameObject.Find("UICanvas/DialogLayer/PopupMessagePanel(Clone)") == null);

        Assert.Equal(new[] { true, false }, answers);
    }

    [Fact]
    public void ADialogAnswersOneTapOnlyAndADialogShownFromAnAnswerOrWhileClosingStays()
    {
        Play.ToLogin();
        const string Panel = "UICanvas/DialogLayer/PopupMessagePanel(Clone)";
        List<bool> answers = new List<bool>();

        PopupMessageManager.Instance.ShowDialog("通知", "确定吗？", answers.Add);
        Play.Frames(12);
        // The second confirm tap must add no answer.
        Play.Tap(Panel + "/dialogWindow/confirmButton");
        Play.Tap(Panel + "/dialogWindow/confirmButton");
        Play.Until(() => GameObject.Find(Panel) == null);

        // A dialog opened from inside an answer callback must stay up with its own text. It must
        // not close along with the dialog it replaced.
        PopupMessageManager.Instance.ShowDialog("通知", "确定吗？", sure =>
        {
            answers.Add(sure);
            PopupMessageManager.Instance.ShowDialog("通知", "再来？", answers.Add);
        });
        Play.Frames(12);
        Play.Tap(Panel + "/dialogWindow/confirmButton");
        Play.Frames(30);
        Assert.Equal("再来？", Play.Text(Panel + "/dialogWindow/contentText"));
        Play.Tap(Panel + "/dialogWindow/cancelButton");

        // A dialog shown while the last one still closes stays too.
        PopupMessageManager.Instance.ShowDialog("通知", "又来？", answers.Add);
        Play.Frames(30);
        Assert.Equal("又来？", Play.Text(Panel + "/dialogWindow/contentText"));
        Play.Tap(Panel + "/dialogWindow/confirmButton");
        Play.Until(() => GameObject.Find(Panel) == null);

        // The answers in order are the first confirm, the outer dialog's confirm, the nested
        // dialog's cancel and the last confirm. A doubled tap would have added a fifth.
        Assert.Equal(new[] { true, true, false, true }, answers);
    }

    [Fact]
    public void TheCanvasLayersBackStackAndGarbage()
    {
        Play.ToLogin();
        UICanvasManager ui = UICanvasManager.Instance;
        GameObject loginAsset = null, reloginAsset = null, tipAsset = null;
        ResourcesManager.Instance.LoadAsset("Prefabs/UI/Login/LoginPanel", (GameObject go) => loginAsset = go);
        ResourcesManager.Instance.LoadAsset("Prefabs/UI/ReLogin/ReLoginPanel", (GameObject go) => reloginAsset = go);
        ResourcesManager.Instance.LoadAsset("Prefabs/UI/PopupMessage/PopupMessageTipWindow", (GameObject go) => tipAsset = go);
        GameObject bottom = null, top = null, noPanel = null;

        // Two panels in Order mode stack on the dialog layer, the later one last among its
        // children. The third, shown without a mode, leaves its reference null.
        ui.ShowPanel(ref bottom, loginAsset, UICanvasManager.PanelLayer.DialogLayer, UICanvasManager.PanelMode.Order);
        ui.ShowPanel(ref top, reloginAsset, UICanvasManager.PanelLayer.DialogLayer, UICanvasManager.PanelMode.Order);
        ui.ShowPanel(ref noPanel, tipAsset, UICanvasManager.PanelLayer.DialogLayer);
        Transform dialogLayer = GameObject.Find("UICanvas/DialogLayer").transform;
        Assert.Same(dialogLayer, bottom.transform.parent);
        Assert.Same(top.transform, dialogLayer.GetChild(dialogLayer.childCount - 1));
        // Unity overloads == so that destroyed objects compare equal to null, which is why these
        // checks use == rather than Assert.Null.
        Assert.True(noPanel == null);

        // Back closes the top panel and shows the one below.
        ui.BackToLastPanel();
        Play.Frames(1);
        // Destroy takes effect at the end of the frame, hence the frame stepped before checking.
        Assert.True(top == null);
        Assert.True(bottom != null);

        // Throwing to garbage moves the remaining panel under the Garbage holder and deactivates
        // it. That hides its login button from GameObject.Find.
        ui.ThrowOldViewToGarbage();
        Assert.Equal("Garbage", bottom.transform.parent.name);
        Assert.False(bottom.activeInHierarchy);
        Assert.Null(GameObject.Find(Play.LoginButton));
        // Clearing garbage destroys the holder's children, leaving it empty after a frame.
        ui.ClearGarbage();
        Play.Frames(1);
        Assert.True(bottom == null);
        Assert.Equal(0, GameObject.Find("UICanvas").transform.Find("Garbage").childCount);
    }

    [Fact]
    public void ResourcesAreLoadedOnceAndServedFromTheCaches()
    {
        Play.Start();
        ResourcesManager resources = ResourcesManager.Instance;
        List<UnityEngine.Object> got = new List<UnityEngine.Object>();

        resources.LoadAsset("Prefabs/UI/Icon/HeadWoman", (GameObject go) => got.Add(go));
        resources.LoadAsset("Prefabs/UI/Icon/HeadWoman", (GameObject go) => got.Add(go));
        resources.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadWoman", sprite => got.Add(sprite));
        resources.LoadAsset("Prefabs/UI/NoSuchView", (GameObject go) => got.Add(go));
        resources.LoadAsset("Prefabs/UI/NoSuchView", (GameObject go) => got.Add(go));

        // No frame is stepped before these checks, so each callback must have run before its call
        // returned.
        Assert.Equal(5, got.Count);
        Assert.Equal("HeadWoman", got[0].name);
        // A second load of the same path hands back the same object. The sprite comes from the
        // prefab's SpriteRenderer.
        Assert.Same(got[0], got[1]);
        Assert.Same(((GameObject)got[0]).GetComponent<SpriteRenderer>().sprite, got[2]);
        // A missing path calls back with null each time rather than skipping the callback.
        Assert.Null(got[3]);
        Assert.Null(got[4]);

        // A preload passes no callback.
        resources.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadMan");
        // The load after the preload receives the cached HeadMan object, at index 5.
        resources.LoadAsset("Prefabs/UI/Icon/HeadMan", (GameObject go) => got.Add(go));
        Assert.Equal("HeadMan", got[5].name);
    }

    [Fact]
    public void AnAlbumClipThatIsNotLoadedIsNull()
    {
        Assert.Null(MusicAlbum.Instance.GetBackgroundMusic(MusicAlbum.BackgroundMusic.MenuMusic));
        Assert.Null(MusicAlbum.Instance.GetFxSound(MusicAlbum.FxSound.ButtonClick));
    }

    [Fact]
    public void ARawRequestEndsEachHeaderLineWithCrLf()
    {
        MemoryStream stream = new MemoryStream();
        // The one-byte body 65 is ASCII A. The request line carries only the path that follows the
        // server base address.
        new HttpRequest("POST", AppConst.OfficalServerIP + "user/login", new byte[] { 65 }).WriteToStream(stream);
        string text = Encoding.ASCII.GetString(stream.ToArray());

        Assert.StartsWith("POST /user/login HTTP/1.1\r\n", text);
        // Header names are written in lowercase, and content-length counts the single body byte.
        Assert.Contains("\r\ncontent-length: 1\r\n", text);
        // A blank line, CRLF twice, separates the headers from the body.
        Assert.EndsWith("\r\n\r\nA", text);
    }

    [Fact]
    public void AnHttpPostTheServerRejectsStillCallsBackOnTheGameThread()
    {
        Play.Start();
        List<string> replies = new List<string>();
        int thread = 0;

        // The callback records both its text and the thread it ran on.
        DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + "no/such/path", new Dictionary<string, string> { { "user_id", "1" } }, text =>
        {
            replies.Add(text);
            thread = Environment.CurrentManagedThreadId;
        });
        Play.Until(() => replies.Count > 0);
        // Five extra frames give any second callback time to arrive before the list is checked.
        Play.Frames(5);

        // A rejected post calls back exactly once, with an empty string, on the main game thread.
        Assert.Equal(new[] { "" }, replies);
        Assert.Equal(Host.MainThreadId, thread);
    }
}
