/*
 * End-of-match reward screen: it copies the current game module's myResult into GameDataManager
 * and shows the level, gold, diamonds and experience gained. ShowPanel finds its text, image and
 * button children by path, wires the main button to the hall scene and fills in the values, so
 * nothing is shown until it is called; Start does nothing.
 */
using Game.Core.Canvas;
using Game.Core.GameData;
using Game.Core.Scene;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Tweener = DG.Tweening.Tweener;

namespace Game.GameModule{
    public class RewardEndPanel : MonoBehaviour,IPanel {
        #region 变量

        public Text winLevel_t;  //结算面板上显示 你当前的等级
        public Text winGold_t;   //结算面板上显示 你本次获得金币
        public Image win_experience_i; //结算面板里显示 你本次增加的经验值
        public Text win_experience_t; //结算面板里显示 你本次增加的经验值
        public Button win_mainBtn;
        public Text win_diamond_t;
        #endregion

        #region 面板打开关闭

        public void HidePanel(bool destroyAfterAnimation = true)
        {

        }

        public void ShowPanel()
        {
            // The public fields are overwritten here from the child paths, so anything assigned in
            // the Inspector is replaced.
            winLevel_t = transform.Find("winBack/levelBack/Text").GetComponent<Text>();
            winGold_t = transform.Find("winBack/goldBack/gold_t").GetComponent<Text>();
            win_diamond_t = transform.Find("winBack/diamondBack/diamond_t").GetComponent<Text>();
            win_experience_i = transform.Find("winBack/experienceBack/experience").GetComponent<Image>();
            win_experience_t = transform.Find("winBack/experienceBack/Text").GetComponent<Text>();
            win_mainBtn = transform.Find("winBack/Main").GetComponent<Button>();
            win_mainBtn.onClick.AddListener(ToMainScene);
            SetValue();
        }

        void Start()
        {

        }

        #endregion

        #region 按钮事件

        private void ToMainScene()
        {
            MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.HallScene);
        }
        #endregion

        #region 面板上信息加载 结算界面

        //结算面板上 显示当前的经验进度
        //结算面板上 显示本次获得的奖励
        private void SetValue()
        {
            // myResult must already be set on the current module; the totals overwrite the local
            // values, while the gain_ fields are only shown.
            GameResultObj gameResult = Singleton<GameModuleDataManager>.Instance.CurrentGameModule().myResult;
            Singleton<GameDataManager>.Instance.NowExp = gameResult.now_exp;
            Singleton<GameDataManager>.Instance.UpgradeExp = gameResult.upgrade_exp;
            Singleton<GameDataManager>.Instance.UserLevel = gameResult.user_level;
            Singleton<GameDataManager>.Instance.Gold = gameResult.user_gold;
            Singleton<GameDataManager>.Instance.Diamond = gameResult.user_diamonds;
            Singleton<GameDataManager>.Instance.WinTime = gameResult.win_time;
            Singleton<GameDataManager>.Instance.GameTime = gameResult.game_time;
            winLevel_t.text = string.Format("等级.{0}",gameResult.user_level);
            winGold_t.text = string.Format("+{0}", gameResult.gain_gold);
            win_diamond_t.text = string.Format("+{0}", gameResult.gain_diamonds);
            win_experience_t.text = string.Format("经验+{0}", gameResult.gain_exp);
            // The bar fills by progress toward the next level, e.g. now_exp 30 of upgrade_exp 120
            // gives 0.25; the 1f forces float division, since 30 / 120 in integers is 0.
            win_experience_i.fillAmount = gameResult.now_exp * 1f / gameResult.upgrade_exp;
        }
        #endregion
    }
}
