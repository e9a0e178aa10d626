/*
 * Builds the end-of-match screen. ShowPanel binds its child widgets by path and reads the current
 * game module's win flag to show either the win or the lose layout. SetValue then copies the match
 * result into the global player data and fills that layout. Both layouts' Main buttons return to
 * the hall scene. Win count and win rate are shown only when the current scene is the PVP game
 * scene; otherwise their rows are hidden. HidePanel does nothing.
 */
using Game.Core.Canvas;
using Game.Core.PanelAnimation;
using Game.Core.Resource;
using Game.Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    public class GameEndPanel : MonoBehaviour, IPanel
    {
        public GameObject winBack_g;
        public GameObject loseBack_g;
        //胜利界面
        public Text winLevel_t;
        public Text winGold_t;
        public Text win_winNum_t;
        public Text win_winValue_t;

        public Image win_experience_i;
        public Text win_experience_t;

        public Button win_mainBtn;

        //失败界面
        public Text loseLevel_t;
        public Image lose_experience_i;
        public Text loseGold_t;
        public Text lose_winValue_t;
        public Text lose_experience_t;

        public Button lose_mainBtn;

        bool iswin = false;

        void Start()
        {

        }

        /// <summary>
        /// Wired to both the win and the lose Main button in ShowPanel.
        /// </summary>
        private void ToMainScene()
        {
            MonoSingleton<Core.Scene.AppSceneManager>.Instance.EnterScene(Core.Scene.SceneType.HallScene, false);
        }

        public void HidePanel(bool destroyAfterAnimation = true)
        {
        }

        /// <summary>
        /// Everything is looked up here rather than in Awake or Start, so the widget fields stay
        /// unset until ShowPanel runs.
        /// </summary>
        public void ShowPanel()
        {
            winBack_g = transform.Find("winBack").gameObject;
            loseBack_g = transform.Find("loseBack").gameObject;


            winLevel_t = transform.Find("winBack/levelBack/Text").GetComponent<Text>();
            winGold_t = transform.Find("winBack/goldBack/gold_t").GetComponent<Text>();
            win_winNum_t = transform.Find("winBack/winnum/Text").GetComponent<Text>();
            win_winValue_t = transform.Find("winBack/winvalue/winValue").GetComponent<Text>();
            win_experience_i = transform.Find("winBack/experienceBack/experience").GetComponent<Image>();
            win_experience_t = transform.Find("winBack/experienceBack/Text").GetComponent<Text>();
            win_mainBtn = transform.Find("winBack/Main").GetComponent<Button>();

            win_mainBtn.onClick.AddListener(ToMainScene);

            loseLevel_t = transform.Find("loseBack/levelBack/Text").GetComponent<Text>();
            loseGold_t = transform.Find("loseBack/goldBack/gold_t").GetComponent<Text>();
            lose_winValue_t = transform.Find("loseBack/winvalue/winValue").GetComponent<Text>();
            lose_experience_i = transform.Find("loseBack/experienceBack/experience").GetComponent<Image>();
            lose_experience_t = transform.Find("loseBack/experienceBack/Text").GetComponent<Text>();
            lose_mainBtn = transform.Find("loseBack/Main").GetComponent<Button>();

            lose_mainBtn.onClick.AddListener(ToMainScene);

            // iswin must be set before SetValue, which reads it to choose which layout to fill.
            iswin = Singleton<GameModuleDataManager>.Instance.CurrentGameModule().isWin;

            winBack_g.SetActive(iswin);
            loseBack_g.SetActive(!iswin);

            SetValue();
        }

        /// <summary>
        /// Overwrites the stored experience, level, gold, diamonds and win/game counts with this
        /// match's result before filling any text.
        /// </summary>
        void SetValue()
        {
            GameResultObj myGame = Singleton<GameModuleDataManager>.Instance.CurrentGameModule().myResult;
            Core.GameData.GameDataManager.Instance.NowExp = myGame.now_exp;
            Core.GameData.GameDataManager.Instance.UpgradeExp = myGame.upgrade_exp;
            Core.GameData.GameDataManager.Instance.UserLevel = myGame.user_level;
            Core.GameData.GameDataManager.Instance.Gold = myGame.user_gold;
            Core.GameData.GameDataManager.Instance.Diamond = myGame.user_diamonds;
            Core.GameData.GameDataManager.Instance.WinTime = myGame.win_time;
            Core.GameData.GameDataManager.Instance.GameTime = myGame.game_time;

            // Only the PVP game scene counts as online; any other scene takes the branches that
            // hide the win-count and win-rate rows.
            bool isonline = MonoSingleton<AppSceneManager>.Instance.CurrentSceneType == SceneType.PVPGameScene;

            if (iswin)
            {
                winLevel_t.text = string.Format("等级.{0}", myGame.user_level);
                winGold_t.text = string.Format("+{0}", myGame.gain_gold);
                if (isonline)
                {
                    win_winNum_t.text = string.Format("胜场：{0}", myGame.win_time);
                    // The 1f makes the division floating point and the cast truncates, so 2 wins
                    // in 3 games gives 66.67, shown as "66%".
                    win_winValue_t.text = string.Format("胜率：{0}%", (int)(100 * myGame.win_time * 1f / myGame.game_time));
                }
                else
                {
                    // Deactivates the label's parent so that the whole row disappears, not just
                    // its text.
                    win_winNum_t.transform.parent.gameObject.SetActive(false);
                    win_winValue_t.transform.parent.gameObject.SetActive(false);
                }

                win_experience_t.text = string.Format("经验+{0}", myGame.gain_exp);
                // The bar fill is current experience over the amount needed to level up, e.g. 30
                // of 120 gives 0.25.
                win_experience_i.fillAmount = (myGame.now_exp * 1.0f / myGame.upgrade_exp);
                
            }
            else
            {
                // The lose layout has no win-count row, only the win-rate row.
                loseLevel_t.text = string.Format("LV.{0}", myGame.user_level);
                loseGold_t.text = string.Format("+{0}", myGame.gain_gold);
                if (isonline)
                {
                    lose_winValue_t.text = string.Format("胜率：{0}%", (int)(100 * myGame.win_time * 1f / myGame.game_time));
                }
                else
                {
                    lose_winValue_t.transform.parent.gameObject.SetActive(false);
                }
                
                lose_experience_t.text = string.Format("经验+{0}", myGame.gain_exp);
                lose_experience_i.fillAmount = (myGame.now_exp * 1.0f / myGame.upgrade_exp);
            }
        }
    }
}
