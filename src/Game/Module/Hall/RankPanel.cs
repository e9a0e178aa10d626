/*
 * Shows the leaderboard and the player's own rank. Each time the panel becomes active it posts a
 * request carrying the user id and the startNum..endNum window. The reply goes to
 * RankModule.RankResult, which fills GameDataManager and then calls SetRankInfo on this panel.
 * SetRankInfo removes the previous rows and writes the player's rank, name, wins and win rate. It
 * then creates one RankItem per dictionary entry, filling its children by index. Closing only
 * deactivates the object, so reopening it fires OnEnable again and fetches fresh data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Game.Core.GameData;
using Game.Module.Hall;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.Resource;

namespace Game.Module.Hall
{
    public class RankPanel : MonoBehaviour, IPanel
    {
        //个人排名
        public Text txtMyRank, txtMyName, txtMyAllTimes, txtMyWinRate;

        public Button btnRankClose;

        //排名项的Grid
        public GameObject RankItem;
        public Transform Grids;

        //排名第几的标志
        private Sprite rankSpr;
        /// <summary>
        /// These are sent as the start_num and end_num strings on every enable, so by default the
        /// window is 0 to 100.
        /// </summary>
        private int endNum = 100, startNum = 0;

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Sprite GetRankImg(int index)
        {
            // The returned sprite is whatever rankSpr holds when LoadSpriteFromGameobject returns.
            // It is the sprite for this index only if the callback has already run by then;
            // otherwise it is the one from an earlier load.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/rank{0}", index), (Sprite go) =>
            {
                rankSpr = go;
            });

            return rankSpr;

        }

        public void HidePanel(bool destroyAfterAnimation = true)
        {
        }

        public void ShowPanel()
        {
        }

        void OnEnable()
        {

            Dictionary<string, string> rankdic = new Dictionary<string, string>();
            rankdic.Add("user_id", GameDataManager.Instance.UserId + "");
            rankdic.Add("start_num", startNum + "");
            rankdic.Add("end_num", endNum + "");

            // RankResult is the reply callback; it writes GameDataManager and calls SetRankInfo
            // back on this panel.
            MonoSingleton<DownloadManager>.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_getRankInfo, rankdic, Singleton<RankModule>.Instance.RankResult);
            rankdic = null;
        }

        void Start()
        {
            // The listener is added once in Start, not in OnEnable, so reopening the panel does
            // not stack duplicate handlers.
            btnRankClose.onClick.AddListener(BtnRankClose);
        }

        private void BtnRankClose()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 设置排名信息
        /// </summary>
        public void SetRankInfo()
        {
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added, and they disappear before the next frame.
            foreach (Transform child in Grids)
            {
                Destroy(child.gameObject);
            }
            //设置个人排名信息
            txtMyRank.text = GameDataManager.Instance.myRankInfo.rank.ToString();
            txtMyName.text = GameDataManager.Instance.myRankInfo.user_name;
            txtMyAllTimes.text = GameDataManager.Instance.myRankInfo.win_time + "";
            // With zero games the division would give NaN, so the rate is written as a plain "0".
            if (GameDataManager.Instance.myRankInfo.game_time == 0)//这个增加是为了防止是第一次玩游戏时，数据为0处理的
            {
                txtMyWinRate.text = "0";
            }
            else
            {
                // The rate is win_time divided by game_time as a double, for example 3 wins in 4
                // games gives 0.75, which the format shows as "75.00%".
                double d = Convert.ToDouble(GameDataManager.Instance.myRankInfo.win_time) / Convert.ToDouble(GameDataManager.Instance.myRankInfo.game_time);
                txtMyWinRate.text = string.Format("{0:0.00%}", d);
            }

            //设置排行版信息
            foreach (KeyValuePair<int, AllRankInfoObj> kv in GameDataManager.Instance.allRankDic)
            {
                // The RankItem prefab must keep this child order: 0 is rank, 1 is medal image, 2
                // is name, 3 is wins and 4 is win rate.
                GameObject go = Instantiate(RankItem, Grids);
                // Ranks 1 to 3 load the icon rank1, rank2 or rank3 into child 1. Every other rank
                // hides that child.
                if (kv.Value.rank == 1)
                {
                    go.transform.GetChild(1).GetComponent<Image>().sprite = GetRankImg(kv.Value.rank);
                }
                else if (kv.Value.rank == 2)
                {
                    go.transform.GetChild(1).GetComponent<Image>().sprite = GetRankImg(kv.Value.rank);
                }
                else if (kv.Value.rank == 3)
                {
                    go.transform.GetChild(1).GetComponent<Image>().sprite = GetRankImg(kv.Value.rank);
                }
                else
                {
                    go.transform.GetChild(1).gameObject.SetActive(false);
                }

                //赋值
                go.transform.GetChild(0).GetComponent<Text>().text = kv.Value.rank + "";
                go.transform.GetChild(2).GetComponent<Text>().text = kv.Value.user_name;
                go.transform.GetChild(3).GetComponent<Text>().text = kv.Value.win_time + "";
                // Each row applies the same zero-games guard and percentage format as the player's
                // own line, for example 1 win in 3 games shows "33.33%".
                if (kv.Value.game_time == 0)
                {
                    go.transform.GetChild(4).GetComponent<Text>().text = "0";
                }
                else
                {
                    double d = Convert.ToDouble(kv.Value.win_time) / Convert.ToDouble(kv.Value.game_time);
                    go.transform.GetChild(4).GetComponent<Text>().text = string.Format("{0:0.00%}", d);
                }

            }
        }

        void Update()
        {

        }
    }
}
