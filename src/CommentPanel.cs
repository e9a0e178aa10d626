/*
 * Shows a zoom-animated panel whose OK button hands a callback to the external openComment call.
 * When that callback runs, the panel posts the user id with type "comment" to the server. A reply
 * with code 0 replaces the stored gold and diamond totals. Cancel just closes the panel with the
 * same zoom animation.
 */
using Game.Core.Const;
using Game.Core.PanelAnimation;
using Game.Core.GameData;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using LogFramework;
using Game.Core.Download;
using System.Collections.Generic;
using Game.Module.Hall;

public class CommentPanel : MonoBehaviour, IPanel
{
    public Button okbutton;
    public Button cancelBtn;

    public GameObject back_g;

    public void HidePanel(bool destroyAfterAnimation = true)
    {
        PanelAnimationBase animation = new ZoomAnimation(back_g, gameObject);
        animation.PlayClose(destroyAfterAnimation);
    }

    public void ShowPanel()
    {
        PanelAnimationBase animation = new ZoomAnimation(back_g, gameObject);
        animation.PlayOpen();
    }

    /// <summary>
    /// Children are found by fixed paths under "back", so renaming them in the prefab makes Awake
    /// throw a null reference before any button works.
    /// </summary>
    private void Awake()
    {
        back_g = transform.Find("back").gameObject;

        okbutton = transform.Find("back/okBtn").GetComponent<Button>();
        cancelBtn = transform.Find("back/cancelBtn").GetComponent<Button>();

        okbutton.onClick.AddListener(OkClick);
        cancelBtn.onClick.AddListener(CancelClick);
    }

    private void OkClick()
    {
        // The post is sent only when openComment invokes this callback, not at the moment OK is
        // pressed.
        welvabex.OnJumpReturnCallback onJumpReturn = () =>
         {
             Dictionary<string, string> parameters = new Dictionary<string, string>();
             parameters.Add("user_id", Singleton<GameDataManager>.Instance.UserId.ToString());
             parameters.Add("type", "comment");
             MonoSingleton<DownloadManager>.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.LookAds, parameters, CommentResult);
         };
        welvabex.LyGames.openComment(onJumpReturn);
    }

    /// <summary>
    /// Parse errors and missing fields fall into the catch and are only logged; a reply with a
    /// nonzero code changes nothing.
    /// </summary>
    private void CommentResult(string _result)
    {
        try
        {
            JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
            if (jp.code == 0)
            {
                VideoObj vs = JsonMapper.ToObject<VideoObj>(jp.data.ToJson());
                Singleton<GameDataManager>.Instance.Gold = vs.user_gold;
                Singleton<GameDataManager>.Instance.Diamond = vs.user_diamonds;
            }
        }
        catch (Exception e)
        {
            LogController.Log(this, "错误 " + e);
        }
    }

    private void CancelClick()
    {
        HidePanel();
    }
}
