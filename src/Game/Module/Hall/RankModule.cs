/*
 * Opens the leaderboard panel and turns the server's leaderboard reply into shared rank data that
 * the panel then draws. GreatePanel loads the prefab once and later only reactivates it.
 * RankResult parses the JSON reply and refills GameDataManager's rank dictionary, keyed by rank.
 * It stores the player's own entry and then asks RankPanel to redraw. A non-zero server code shows
 * the matching text from errorCodeDic, and any exception shows a network tip and lets the loading
 * screen close.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Resource;
using LogFramework;
using Game.Core.Event;
using Game.Core.Download;
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.Canvas;
using Game.Module.Loading;
using Game.Core.PopupMessage;

namespace Game.Module.Hall
{
    public class RankModule : Singleton<RankModule>, IProxy
    {
        private GameObject panel;

        public void ProxyAddListener()
        {
        }

        public void Init()
        {
         
        }

        public void GreatePanel()
        {
            if (!panel)
            {
                // Loading is asynchronous. ShowPanel receives panel by ref and fills it in the
                // callback, so later calls take the else branch.
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Rank/RankPanel", (GameObject go) =>
                {
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal, false, false);
                });
            }
            else
            {
                panel.SetActive(true);
            }
        }

        /// <summary>
        /// 获取排行榜结果
        /// </summary>
        /// <param name="_result"></param>
        public void RankResult(string _result)
        {
            try
            {
                JsonParent jsonP = LitJson.JsonMapper.ToObject<JsonParent>(_result);
               
                LogController.Log(this, "获取排行ssssssss榜");
                if (jsonP.code == 0)
                {
                    RankInfo rankInfo = LitJson.JsonMapper.ToObject<RankInfo>(jsonP.data.ToJson());
                    // The dictionary is cleared first so entries from an earlier reply don't
                    // remain. Add throws on a repeated rank, and the catch below handles that.
                    GameDataManager.Instance.allRankDic.Clear();

                    for (int i = 0; i < rankInfo.all_rank.Length; i++)
                    {
                        GameDataManager.Instance.allRankDic.Add(rankInfo.all_rank[i].rank, rankInfo.all_rank[i]);
                    }

                    GameDataManager.Instance.myRankInfo = rankInfo.my_rank;

                    LogController.Log(this, "获取排行榜");

                    // The panel must already exist here. RankPanel sends this request from its own
                    // OnEnable, so a created panel is normally present when the reply arrives.
                    panel.GetComponent<RankPanel>().SetRankInfo();
                }
                else
                {
                    // A code that has no entry in errorCodeDic throws KeyNotFoundException, which
                    // the catch turns into the network tip.
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jsonP.code], TipPosition.Middle, 0.5f);
                }

            }
            catch (System.Exception e)
            {
                LogController.LogWorning(this, e);
                PopupMessageManager.Instance.ShowTip("网络异常，获取排行榜失败", TipPosition.Middle, 0.5f);
                LoadingModule.Instance.CanDispear();
            }
        }

        /// <summary>
        /// Dropping the reference makes the next GreatePanel call load a new prefab instead of
        /// reactivating a destroyed one.
        /// </summary>
        private void OnSceneExit(EventParameters param)
        {
            panel = null;
        }
    }
}
