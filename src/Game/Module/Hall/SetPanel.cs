/*
 * Shows and edits the player's profile and volume settings. Each time the panel becomes active,
 * SetPanelInit refills every widget from GameDataManager and PlayerPrefs, so edits that were never
 * sent are lost when the panel is reopened. The man and woman buttons swap the head sprite and
 * move the sex marker. The confirm button then derives sex and image from that sprite's name,
 * posts them with the nickname to the server, and applies the slider volumes. SetHallPanelInfo
 * copies the same sprite-derived state back into GameDataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Module.Loading;
using LogFramework;
using Game.Core.PopupMessage;
using Game.Core.Const;
using Game.Core.Music;
using Game.Core.Download;


namespace Game.Module.Hall
{
	public class SetPanel : MonoBehaviour,IPanel
    {
        public Button btnCloseSet;//关闭
        public InputField inputFieldUserName;//更改昵称
        public Image imgUserHead;//头像
        public Text txtIntegral;//积分
        public Text txtWinRate;//胜率
        public Text txtUserID;//ID显示
        public Button btnMan;//男
        public Button btnWoman;//女
        public Slider sldYinYue;//音乐
        public Slider sldYinXiao;//音效
        public Button btnSureSet;//确认

        /// <summary>
        /// Marker placed at x 150 for sex 1 and at x 465 otherwise; SetPanelInit and the two sex
        /// buttons use the same two positions.
        /// </summary>
        public Transform imgSex;

        Sprite imgHead;

        public void HidePanel(bool destroy = true)
        {

        }
        public void ShowPanel()
        {

        }

        private void Awake()
        {
           
        }

        /// <summary>
        /// Runs on every activation, including the first one before Start, so the fields show
        /// current data whenever the panel is reopened after BtnCloseSetClick hides it.
        /// </summary>
        private void OnEnable()
        {
            SetPanelInit();
        }

        void SetPanelInit()
        {
            inputFieldUserName.text = GameDataManager.Instance.UserName;
            txtUserID.text = "ID:" + GameDataManager.Instance.UserId;
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", GameDataManager.Instance.UserImage), (go) =>
            {
                imgUserHead.sprite = go;
            }, false, true);
            // The integral label shows the game count GameTime, which is also the divisor of the
            // win rate below.
            txtIntegral.text = GameDataManager.Instance.GameTime.ToString();
            // With zero games the double division below would give NaN (0/0) or infinity, so a
            // plain 0 is shown instead.
            if (GameDataManager.Instance.GameTime == 0)
            {
                txtWinRate.text = "0";
            }
            else
            {
                // Both counts are converted to double so the ratio keeps its fraction; e.g. 3 wins
                // of 8 games gives 0.375, which the 0.00% format shows as 37.50%.
                double winRate = System.Convert.ToDouble(GameDataManager.Instance.WinTime)/ System.Convert.ToDouble(GameDataManager.Instance.GameTime);
                txtWinRate.text = string.Format("{0:0.00%}", winRate);
            }

            if (GameDataManager.Instance.UserSex == 1)
            {
                imgSex.GetComponent<RectTransform>().anchoredPosition = new Vector2(150,0);
            }
            else
            {
                imgSex.GetComponent<RectTransform>().anchoredPosition = new Vector2(465, 0);
            }
            // Each volume slider defaults to 1 when nothing has been stored under its key.
            if (PlayerPrefs.HasKey(AppConst.bgMusic))
            {
                sldYinYue.value = PlayerPrefs.GetFloat(AppConst.bgMusic);
            }
            else
            {
                sldYinYue.value = 1;
            }
            if (PlayerPrefs.HasKey(AppConst.audio))
            {
                sldYinXiao.value = PlayerPrefs.GetFloat(AppConst.audio);
            }
            else
            {
                sldYinXiao.value = 1;
            }
        }

        private void Start()
        {
            // Listeners are added once in Start rather than in OnEnable, so reactivating the panel
            // does not add duplicates.
            btnCloseSet.onClick.AddListener(BtnCloseSetClick);
            btnMan.onClick.AddListener(BtnManClick);
            btnWoman.onClick.AddListener(BtnWomanClick);
            btnSureSet.onClick.AddListener(BtnSureSetClick);
        }

        void BtnSureSetClick()
        {
            // The bad-word checks run before the empty check, so an empty name goes through both
            // filters first. Either rejection returns before anything is posted or any volume is
            // applied.
            if (welvabex.LyGames.isBadWord(inputFieldUserName.text) || ShieldWordManager.Instance.ForWordsResult(inputFieldUserName.text))
            {
                PopupMessageManager.Instance.ShowTip("设置失败，昵称不合法", TipPosition.Middle);
                return;
            }
            else if (string.IsNullOrEmpty(inputFieldUserName.text))
            {
                PopupMessageManager.Instance.ShowTip("设置失败，昵称不能为空", TipPosition.Middle);
                return;
            }
            Dictionary<string, string> strDict = new Dictionary<string, string>();
            strDict.Add("user_id", GameDataManager.Instance.UserId+"");
            strDict.Add("user_name", inputFieldUserName.text);
            strDict.Add("user_phone", "");
            // Sex and image come from the current head sprite, not from stored data: a sprite
            // named HeadMan sends sex 1, and any other name sends sex 2 with image HeadWoman.
            if (imgUserHead.sprite.name== "HeadMan")
            {
                strDict.Add("user_sex", 1 + "");
                strDict.Add("user_image", "HeadMan");
            }
            else
            {
                strDict.Add("user_sex", 2 + "");
                strDict.Add("user_image", "HeadWoman");
            }
            // The server reply goes to SetModule.Instance.SetSureResult; the volumes below are
            // applied right after posting, without waiting for that reply.
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.Url_userInfo), strDict, SetModule.Instance.SetSureResult);
            MusicManager.Instance.SetMusicVolume(sldYinYue.value);
            MusicManager.Instance.SetAudioVolume(sldYinXiao.value);
        }

        void BtnManClick()
        {
            // Only the panel changes here; nothing is stored until the confirm button posts, and
            // that step reads the sprite name set here.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", "HeadMan"), (go) =>
            {
                imgUserHead.sprite = go;
            }, false, true);
            imgSex.GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 0);
        }

        void BtnWomanClick()
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", "HeadWoman"), (go) =>
            {
                imgUserHead.sprite = go;
            }, false, true);
            imgSex.GetComponent<RectTransform>().anchoredPosition = new Vector2(465, 0);
        }

        public void SetHallPanelInfo()
        {
            // Uses the same sprite-name rule as BtnSureSetClick, so the local data agrees with
            // what that method posts.
            if (imgUserHead.sprite.name == "HeadMan")
            {
                GameDataManager.Instance.UserSex = 1;
            }
            else
            {
                GameDataManager.Instance.UserSex = 2;
            }
            GameDataManager.Instance.UserImage = imgUserHead.sprite.name;
            GameDataManager.Instance.UserName = inputFieldUserName.text;

        }

        public void BtnCloseSetClick()
        {
            this.gameObject.SetActive(false);
        }

        void CloseServerRepair()
        {
        }

        /// <summary>
        /// 测试方法
        /// </summary>
        public void DebugTest()
        {
            LogController.Log(this, "测试日志");
        }

    }
}
