/*
 * Offers a revive after a loss, with a ten-second countdown and two choices: the ad button, shown
 * only when the relive ad is ready, and the gold button, shown only when the player has at least
 * ReliveGold. Start ends the match straight away when neither is available. Each second TimeLose
 * counts down; at zero, or when the player cancels, CancelRelive sets isRelive on the current game
 * module and calls GameOver with the user id. The ad choice hands off to the module's ShowVideo,
 * the gold choice posts to the server and waits for ReliveResult, and every path that closes the
 * panel stops the countdown first.
 */
using DG.Tweening;
using LitJson;
using LogFramework;
using welvabex;
using Game.Core.Download;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.Core.Canvas;
using Game.Core.Const;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    public class RelivePanel : MonoBehaviour,IPanel{
        private Button relive_b;
        private Button reliveByGold_b;
        private Button cancel_b;
        private Text time_t;
        private int time;
        private Transform rotate_T;

        public void HidePanel(bool destroyAfterAnimation = true)
        {
      
        }

        public void ShowPanel()
        {

        }

        private void Start()
        {
            relive_b = transform.Find("buttons/reliveBtn").GetComponent<Button>();
            reliveByGold_b = transform.Find("buttons/reliveByGoldBtn").GetComponent<Button>();
            cancel_b = transform.Find("cancelBtn").GetComponent<Button>();
            rotate_T = transform.Find("rotate");
            time_t = transform.Find("time_t").GetComponent<Text>();
            relive_b.onClick.AddListener(Relive);
            cancel_b.onClick.AddListener(CancelRelive);
            reliveByGold_b.onClick.AddListener(PostRelive);

            // The first tick comes one second after Start, so starting from 10 the tenth tick,
            // about ten seconds in, reaches 0 and ends the match.
            InvokeRepeating("TimeLose", 1f, 1);
            time = 10;
            time_t.text = time.ToString();

            relive_b.gameObject.SetActive(BelvoLor.isAdReady(AppConst.Ad_relive));
            reliveByGold_b.gameObject.SetActive(Singleton<GameDataManager>.Instance.Gold >= AppConst.ReliveGold);
            // With no usable option the panel cancels at once, which ends the match instead of
            // showing an empty choice.
            if(!relive_b.gameObject.activeSelf && !reliveByGold_b.gameObject.activeSelf)
            {
                LogController.Log(this, "本来可以复活的，可是现在不能了");
                CancelRelive();
            }
        }

        private void TimeLose()
        {
            time--;
            time_t.text = time.ToString();
            if(time <= 0)
            {
                CancelRelive();
            }
        }

        private void PostRelive()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("user_id",Singleton<GameDataManager>.Instance.UserId.ToString());
            dic.Add("type", "revive");
            // Gold is spent on the server; the local gold and revive only change once the reply
            // comes back. Until then the gold button is hidden and the countdown waits, so the
            // gold is asked for once and never after the match has ended.
            reliveByGold_b.gameObject.SetActive(false);
            CancelInvoke("TimeLose");
            MonoSingleton<DownloadManager>.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.UseGold), dic, ReliveResult);
        }

        private void ReliveResult(string _result)
        {
            try
            {
                // Any exception while parsing the reply or reading user_gold is treated as a
                // cancel, so a bad reply ends the match instead of leaving the panel open with the
                // countdown stopped.
                JsonParent result = JsonMapper.ToObject<JsonParent>(_result);
                // A nonzero code leaves the panel open and runs the countdown again, so the player
                // can still choose again or time out.
                if (result.code == 0)
                {
                    // Local gold is replaced by the server's user_gold value, not reduced here by
                    // ReliveGold.
                    Singleton<GameDataManager>.Instance.Gold = int.Parse(result.data["user_gold"].ToString());
                    Singleton<GameModuleDataManager>.Instance.CurrentGameModule().Relive();
                    CancelInvoke("TimeLose");
                    Destroy(gameObject);
                }
                else
                {
                    reliveByGold_b.gameObject.SetActive(true);
                    InvokeRepeating("TimeLose", 1f, 1);
                }
            }
            catch (Exception e) {
                LogController.LogWorning(this, e);
                CancelRelive();
            }
        }

        private void Relive()
        {
            CancelInvoke("TimeLose");
            // The panel is destroyed right after ShowVideo, so what happens after the ad is left
            // to the game module.
            Singleton<GameModuleDataManager>.Instance.CurrentGameModule().ShowVideo();
            Destroy(gameObject);
        }

        private void CancelRelive()
        {
            CancelInvoke("TimeLose");
            // Only in the PVE scene does the PVE module's own CancelRelive run before the shared
            // game-over steps.
            if (MonoSingleton<AppSceneManager>.Instance.CurrentSceneType == SceneType.PVEGameScene)
            {
                GameModuleSingleton<PVEGameModule>.Instance.CancelRelive();
            }
            // isRelive is set before GameOver is called, so it is already true when GameOver runs.
            Singleton<GameModuleDataManager>.Instance.CurrentGameModule().isRelive = true;
            Singleton<GameModuleDataManager>.Instance.CurrentGameModule().GameOver(Singleton<GameDataManager>.Instance.UserId);
            Destroy(gameObject);
        }
    }
}
