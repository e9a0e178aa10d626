/*
 * In-match HUD showing the remaining turret icons, apples and diamond apples collected, an aiming
 * readout and a dotted direction line, with pause and help buttons. ShowPanel must run before any
 * other method: it finds every child by path, wires the buttons, shows all three attack icons and
 * sets the counters to zero with the temporary indicators hidden. While the player aims, ShowAngle
 * places a percent-and-degrees label above the turret head and lays the direction line out from
 * the weapon position, and HideAngle hides both. Diamond notices hide themselves through delayed
 * Invoke calls, and the pause button shows the pause panel from a prefab load callback.
 */
using Game.Core.Canvas;
using Game.Core.GameData;
using Game.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule{
    public class RewardGamePanel : MonoBehaviour ,IPanel{
        #region 变量

        private Text left_t; //游戏面板上显示 还有几个炮台
        private Text apple_t; // 游戏面板上显示 本次获得了几块饼干
        private Text diamondApple_t; // 游戏面板上显示 本次获得了几块钻石
        private Button pause_b;
        public GameObject showAngle_g;
        public Text angleInfo_t;
        private Transform direction_T;
        private RectTransform directParent_T;
        private HorizontalLayoutGroup directLayout_T;
        private GameObject[] directionItems;
        private Transform myTransform;
        public GameObject[] attacknums;
        private GameObject diamond_g;
        private GameObject showDiamond_g;
        private Button showHelp_b;
        private GameObject helpPanel_g;
        private Button closeHelp_b;

        #endregion

        #region 面板打开关闭

        public void HidePanel(bool destroyAfterAnimation = true)
        {
    
        }

        public void ShowPanel()
        {
            myTransform = transform;
            left_t = transform.Find("left_t").GetComponent<Text>();
            apple_t = transform.Find("appleBack/apple_t").GetComponent<Text>();
            diamondApple_t = transform.Find("diamondBack/apple_t").GetComponent<Text>();
            pause_b = transform.Find("pause").GetComponent<Button>();
            showAngle_g = myTransform.Find("showAngle").gameObject;
            angleInfo_t = myTransform.Find("showAngle/Text").GetComponent<Text>();
            showHelp_b = myTransform.Find("helpBtn/helpBtn").GetComponent<Button>();
            showHelp_b.onClick.AddListener(ShowHelp);
            helpPanel_g = myTransform.Find("helpback").gameObject;
            closeHelp_b = myTransform.Find("helpback/close").GetComponent<Button>();
            showDiamond_g = myTransform.Find("DiamondBack").gameObject;
            // Each hide call comes right after its object is looked up, since the hide methods use
            // those fields.
            HideShowDiamond();
            closeHelp_b.onClick.AddListener(HideHelp);

            // Replaces the public array with the three icons attackBack/attack_0 to attack_2 found
            // by path.
            attacknums = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                attacknums[i] = myTransform.Find("attackBack/attack_" + i).gameObject;
            }
            // SetLeftNum indexes attacknums, so it has to come after the array is filled.
            SetLeftNum(3);
            direction_T = myTransform.Find("Direction");
            directParent_T = direction_T.Find("directionParent").GetComponent<RectTransform>();
            directLayout_T = direction_T.Find("directionParent").GetComponent<HorizontalLayoutGroup>();
            directionItems = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // The six dots must be named Image (0) to Image (5) under directionParent; a
                // missing one makes Find return null and .gameObject throw.
                directionItems[i] = direction_T.Find(string.Format("directionParent/Image ({0})", i)).gameObject;
            }
            diamond_g = transform.Find("diamond_g").gameObject;
            HideDiamond();
            pause_b.onClick.AddListener(ShowPause);
            left_t.text = "0";
            apple_t.text = "0";
            // HideAngle also hides the direction line, so it relies on direction_T found above.
            HideAngle();
            SetAppleNum(0);
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// 按钮事件 暂停游戏
        /// </summary>
        private void ShowPause()
        {
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Game/PausePanel", (GameObject go) =>
            {
                // pausePanel is a local passed by ref, so this HUD keeps no handle to the pause
                // panel it opens.
                GameObject pausePanel = null;
                Singleton<UICanvasManager>.Instance.ShowPanel(ref pausePanel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal);
            });
        }
        #endregion

        #region 显示面板相关信息

        /// <summary>
        /// 显示获得几个饼干的信息
        /// </summary>
        public void SetAppleNum(int _num)
        {
            apple_t.text =  _num.ToString();
        }

        /// <summary>
        /// 获得几个钻石的信息
        /// </summary>
        /// <param name="_num"></param>
        public void SetDiamondAppleNum(int _num)
        {
            diamond_g.SetActive(true);
            diamondApple_t.text = _num.ToString();
            // The diamond notice hides itself one second after the latest call; the earlier
            // pending hide is cancelled first.
            CancelInvoke("HideDiamond");
            Invoke("HideDiamond",1f);
        }

        /// <summary>
        /// 隐藏钻石信息
        /// </summary>
        private void HideDiamond()
        {
            diamond_g.SetActive(false);
        }

        /// <summary>
        /// 炮台上显示特殊苹果信息
        /// </summary>
        public void ShowOneDiamondApple()
        {
            showDiamond_g.SetActive(true);
            // Each call schedules its own hide one second later.
            Invoke("HideShowDiamond",1f);
        }
        private void HideShowDiamond()
        {
            showDiamond_g.SetActive(false);
        }

        /// <summary>
        /// 显示还剩几个炮台信息
        /// </summary>
        /// <param name="_num"></param>
        public void SetLeftNum(int _num)
        {
            left_t.text = _num.ToString();
            // Icon i shows while more than i turrets remain, e.g. _num 2 shows attack_0 and
            // attack_1 and hides attack_2; 0 or less hides all three.
            for (int i = 0; i < 3; i++)
            {
                attacknums[i].SetActive(_num > i);
            }
        }

        /// <summary>
        /// 弹弓起始线角度
        /// </summary>
        /// <param name="_headPos">炮台脑袋</param>
        /// <param name="_weaponPos">武器</param>
        /// <param name="_angle">角度</param>
        /// <param name="_force">力度</param>
        public void ShowAngle(Vector3 _headPos, Vector3 _weaponPos, float _angle, float _force)
        {
            if (!showAngle_g.activeSelf)
            {
                showAngle_g.SetActive(true);
            }
            // The label keeps the head's x, sits 200 units above it and is put at z 0.
            showAngle_g.transform.position = new Vector3(_headPos.x, _headPos.y + 200, 0);
            // _force is a fraction shown as a percent; both casts truncate, so force 0.756 at 42.9
            // degrees shows 75% and 42°.
            angleInfo_t.text = string.Format("{0}%  {1}°", (int)(_force * 100), (int)_angle);
            ShowDirectionLine(true, _weaponPos, _angle , _force);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void HideAngle()
        {
            showAngle_g.SetActive(false);
            direction_T.gameObject.SetActive(false);
        }

        /// <summary>
        /// 游戏开始以后弹弓运动线路的角度和方向
        /// </summary>
        private void ShowDirectionLine(bool _left, Vector3 _pos, float angle, float _force)
        {
            direction_T.gameObject.SetActive(true);
            if (_left)
            {
                direction_T.localScale = Vector3.one;
                // The line is rotated about z by the aim angle; the mirrored branch flips the x
                // scale and negates the angle to draw it facing the other way.
                direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
            else
            {
                direction_T.localScale = new Vector3(-1, 1, 1);
                direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
            }
            direction_T.position = _pos;
            // Spacing grows with force, from 0 up to 50 at force 1, e.g. 0.5 gives 25.
            directLayout_T.spacing = 50f * _force;
            for (int i = 0; i < 6; i++)
            {
                // Dot i shows when force is above i/6, e.g. 0.5 shows dots 0 to 2 because 3/6 is
                // not below it; all six need more than 5/6, about 0.83.
                if (_force > i / 6f)
                {
                    directionItems[i].SetActive(true);
                }
                else
                {
                    directionItems[i].SetActive(false);
                }
            }
        }

        private void ShowHelp()
        {
            helpPanel_g.SetActive(true);
        } 

        private void HideHelp()
        {
            helpPanel_g.SetActive(false);
        }
        #endregion
    }
}
