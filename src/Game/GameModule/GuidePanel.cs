/*
 * A Unity UI panel that runs a scripted tutorial battle. Start looks up each widget it uses by its
 * path under the panel root and wires the pause, weapon and skill buttons. It then hides the
 * aiming, meter, timer, round and weapon widgets and opens dialogue step 1-1. ShowOneStep is the
 * script. Each (_mu, _num) pair sets the dialogue text and records the pair on the GuideGameModule
 * singleton. It then either binds the Ok button to the next pair or calls
 * GuideGameModule.ToNextGame without binding one. The other public methods are called from outside
 * to mirror game state: aim, distance, hp, wind, countdown, turn and weapon.
 */
using Game.Core.Canvas;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Core.Scene;
using LogFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule
{
    /// <summary>
    /// Every Find path in Start is relative to this component's transform, so renaming or moving a
    /// child in the prefab makes the lookup return null and the following GetComponent call fail.
    /// </summary>
    public class GuidePanel : MonoBehaviour, IPanel
    {
        
        public Text words_t;//红蓝方的话
        
        public Button cancel_b;//主菜单按钮
        public PlayerHpItem[] hpItems;//两个玩家的血量 0为红方 1为蓝方
        /// <summary>
        /// Indexed like hpItems and allPersons (0 and 1); SetMeter enables at most one of the two
        /// at a time.
        /// </summary>
        public MeterItem[] meterItems;//显示对方距离远近的条
        private Transform myTransform;//自己的transform
        public GameObject showAngle_g;//显示角度和力度的根节点
        public Text angleInfo_t;//角度和力度文本
        public Text curPlayer_t;//当前是谁回合
        public Text wind_t;//风力文本
        public Text wind_direction_t;//风向文本
        public Button weaponBtn;//切换武器按钮
        public Image weaponIcon;//当前武器图标
        public GameObject weaponWindow_g;//武器选择界面
        public WeaponItem[] weapons;//武器列表  最多两个 存弓箭手的专属武器和公用武器这两种
        public GameObject[] windObjs;//显示风力的对象
        public Transform wind_T;//风力标志


        public Button pauseBtn;//设置按钮
        public Transform timeParent;//记录该人剩余时间的父节点
        public Text time_t;//剩余时间显示文本
        public Text round_t;//当前是谁回合
        public GameObject roundBack_g;//当前回合的背景 用来屏蔽触摸用的

        /// <summary>
        /// Set by StartTime and lowered by one each second by the repeating ChangeTime invoke; the
        /// text shows it with two apostrophes appended.
        /// </summary>
        private int curTime;//当前剩余时间
        private Transform direction_T;//方向标记节点
        private RectTransform directParent_T;//方向标志点父节点
        private HorizontalLayoutGroup directLayout_T;//指向标志条
        /// <summary>
        /// Six dots along the aim line; ShowDirectionLine turns on a prefix of them according to
        /// the shot force.
        /// </summary>
        private GameObject[] directionItems;//指向标志
        public GameObject[] tip_gs;//提示节点
        public GameObject tipBack_g;//提示节点
        /// <summary>
        /// ok_button loses all listeners at the start of each ShowOneStep call, so only the current
        /// step's continuation can run when it is pressed.
        /// </summary>
        private Button ok_button, skill_button;//确定按钮
        private GameObject wordBack_g;//话的底板
        public GameObject finger_hua;//手指滑动
        // Use this for initialization
        private void Start()
        {

            // Every public widget field is reassigned here from the hierarchy, so values set in
            // the inspector are replaced; the public methods depend on Start having run first.
            myTransform = transform;
            cancel_b = myTransform.Find("pauseBtn").GetComponent<Button>();
            cancel_b.onClick.AddListener(CancelGuide);

            myTransform = transform;
            // Two players are assumed throughout: allPersons must have entries 0 and 1, which also
            // fill the two hp bars here.
            hpItems = new PlayerHpItem[2];
            meterItems = new MeterItem[2];
            for (int i = 0; i < 2; i++)
            {
                hpItems[i] = myTransform.Find("Top/hpItem_" + i).GetComponent<PlayerHpItem>();
                meterItems[i] = myTransform.Find("meter_" + i).GetComponent<MeterItem>();
                hpItems[i].SetInfo(GameModuleDataManager.Instance.allPersons[i]);
            }

            showAngle_g = myTransform.Find("showAngle").gameObject;
            angleInfo_t = myTransform.Find("showAngle/Text").GetComponent<Text>();

            curPlayer_t = myTransform.Find("curPlayer/userId").GetComponent<Text>();
            wind_t = myTransform.Find("curPlayer/wind").GetComponent<Text>();
            wind_direction_t = myTransform.Find("curPlayer/wind_d").GetComponent<Text>();
            weaponBtn = myTransform.Find("weaponBtn").GetComponent<Button>();
            weaponIcon = myTransform.Find("weaponBtn/Image").GetComponent<Image>();
            weaponBtn.onClick.AddListener(ShowWeaponWindow);
            weaponWindow_g = myTransform.Find("weaponGrid").gameObject;
            // The weapon button and its window start hidden; ShowWeaponBtn reveals the button
            // later.
            weaponBtn.gameObject.SetActive(false);
            weaponWindow_g.SetActive(false);
            weapons = new WeaponItem[2];
            for (int i = 0; i < 2; i++)
            {
                weapons[i] = myTransform.Find("weaponGrid/item_" + i).GetComponent<WeaponItem>();

            }

            // Four wind flags, children "Image (0)" to "Image (3)"; ShowCurPlayer lights as many
            // as the wind strength.
            windObjs = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                windObjs[i] = myTransform.Find(string.Format("curPlayer/windParent/Image ({0})", i)).gameObject;
                windObjs[i].SetActive(false);
            }
            wind_T = myTransform.Find("curPlayer/wind_T");
            wind_t.text = "0";

            timeParent = myTransform.Find("TimeParent");
            time_t = myTransform.Find("TimeParent/time_t").GetComponent<Text>();

            round_t = myTransform.Find("roundBack/round_t").GetComponent<Text>();
            roundBack_g = myTransform.Find("roundBack").gameObject;

            tip_gs = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                tip_gs[i] = myTransform.Find(string.Format("tipBack/tip ({0})", i)).gameObject;
            }
            tipBack_g = myTransform.Find("tipBack").gameObject;
            // These hide calls must come after the lookups above them, since they dereference the
            // fields just assigned.
            HideTip();
            ShowRound(false);
            timeParent.gameObject.SetActive(false);

            direction_T = myTransform.Find("Direction");
            directParent_T = direction_T.Find("directionParent").GetComponent<RectTransform>();
            directLayout_T = direction_T.Find("directionParent").GetComponent<HorizontalLayoutGroup>();
            // Six direction dots, children "Image (0)" to "Image (5)", matching the loop bound in
            // ShowDirectionLine.
            directionItems = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                directionItems[i] = direction_T.Find(string.Format("directionParent/Image ({0})", i)).gameObject;
            }
            HideMeters();


            HideAngle();

            words_t = myTransform.Find("Guide/wordBack/word_t").GetComponent<Text>();
            wordBack_g = myTransform.Find("Guide/wordBack").gameObject;
            ok_button = myTransform.Find("Guide/Ok").GetComponent<Button>();
            skill_button = myTransform.Find("Guide/Skill").GetComponent<Button>();
            skill_button.onClick.AddListener(UseSkill);
            finger_hua = myTransform.Find("Guide/finger").gameObject;
            finger_hua.SetActive(false);
            ShowSkillBtn(false);
            HideMeters();
            HideAngle();
            // The script starts only after all lookups, because ShowOneStep uses wordBack_g,
            // ok_button, words_t and finger_hua.
            ShowOneStep(1, 1);
        }



        /// <summary>
        /// Disables the skill button so the step cannot be triggered twice, then advances one
        /// second later; the Invoke string must match the ToNextStep method name.
        /// </summary>
        void UseSkill()
        {
            GameModuleSingleton<GuideGameModule>.Instance.UseSkill();
            skill_button.interactable = false;
            Invoke("ToNextStep",1f);
        }
        void ToNextStep()
        {
            GameModuleSingleton<GuideGameModule>.Instance.ToNextStep();
        }
        #region Panel基本操作
        /// <summary>
        /// Bound to the pauseBtn child in Start, so pressing it during the guide leaves straight
        /// for the hall scene.
        /// </summary>
        void CancelGuide()
        {
           
            AppSceneManager.Instance.EnterScene(SceneType.HallScene);
        }
        /// <summary>
        /// 隐藏面板
        /// </summary>
        /// <param name="destroyAfterAnimation"></param>
        public void HidePanel(bool destroyAfterAnimation = true)
        {
        }

        public void ShowPanel()
        {

        }
        #endregion

        /// <summary>
        /// Fills the WeaponItem slots from the current module's weapon list and toggles the window.
        /// The list must hold at most two ids, one per slot in weapons. An empty list only shows a
        /// tip and leaves the window unchanged.
        /// </summary>
        private void ShowWeaponWindow()
        {


            List<int> weaponIds = GameModuleDataManager.Instance.CurrentGameModule().CurPlayerWeapons();
            if (weaponIds.Count == 0)
            {
                LogController.Log(this, "这个人根本没武器");
                PopupMessageManager.Instance.ShowTip("您没有装配武器", TipPosition.Middle, 0.5f);
                return;
            }
            for (int i = 0; i < weaponIds.Count; i++)
            {
                weapons[i].SetInfo(weaponIds[i]);
            }
            if (weaponIds.Count == 1)
            {
                // The second slot is hidden while one weapon is offered, and shown again with two.
                weapons[1].gameObject.SetActive(false);
            }
            else
            {
                weapons[1].gameObject.SetActive(true);
            }
            // Because this toggles, a second press of the weapon button closes the window;
            // ChangeWeaponResult also closes it after a choice.
            weaponWindow_g.SetActive(!weaponWindow_g.activeSelf);
        }

        #region 暂停面板
        private void ShowPause()
        {
            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Game/PausePanel", (go) =>
             {
                 GameObject _panel = null;
                 UICanvasManager.Instance.ShowPanel(ref _panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal);

             }, false, true);
        }
        #endregion
        #region 倒计时
        /// <summary>
        /// Cancels any running countdown first so two repeating invokes never stack, then ticks
        /// every second starting one second from now. For example, StartTime(10) shows 10'' at
        /// once, 9'' after one second, and stops at 0'' after ten seconds.
        /// </summary>
        public void StartTime(int _time)
        {
            CancelInvoke("ChangeTime");
            timeParent.gameObject.SetActive(true);
            curTime = _time;
            time_t.text = string.Format("{0}''", curTime);
            InvokeRepeating("ChangeTime", 1, 1);
        }
        void ChangeTime()
        {
            curTime--;
            time_t.text = string.Format("{0}''", curTime);
            // The stop test is equality with zero, so StartTime needs a positive start value.
            if (curTime == 0)
            {
                CancelTime();
                // Only in the PVE-like-PVP game type does a timeout switch the view to the other
                // side and hide the meters.
                if (GameDataManager.Instance.curGameType == GameType.Game_PVE_like_PVP)
                {
                    GameModuleDataManager.Instance.CurrentGameModule().LookatAnother(false);
                    HideMeters();
                }
            }
        }
        /// <summary>
        /// Ignores its parameter and only stops the countdown.
        /// </summary>
        void CloseTime(EventParameters param)
        {
            CancelTime();
        }
        void CancelTime()
        {

            CancelInvoke("ChangeTime");
            timeParent.gameObject.SetActive(false);
        }
        #endregion
        #region 角度和方向
        /// <summary>
        /// Places the label 200 units above the head position and truncates both values through the
        /// int casts. For example, _force 0.75 and _angle 42.8 give "75%  42°". The direction line
        /// is always drawn unmirrored from here.
        /// </summary>
        public void ShowAngle(Vector3 _headPos, Vector3 _weaponPos, float _angle, float _force)
        {

            if (!showAngle_g.activeSelf)
            {
                showAngle_g.SetActive(true);
            }
            showAngle_g.transform.position = new Vector3(_headPos.x, _headPos.y + 200, 0);
            angleInfo_t.text = string.Format("{0}%  {1}°", (int)(_force * 100), (int)_angle);
            ShowDirectionLine(true, _weaponPos, _angle, _force);
        }
        /// <summary>
        /// With _left false, the marker is mirrored on x and the angle is negated, so the same
        /// graphic points the other way.
        /// </summary>
        void ShowDirectionLine(bool _left, Vector3 _pos, float angle, float _force)
        {
          
            direction_T.gameObject.SetActive(true);
            if (_left)
            {
                direction_T.localScale = Vector3.one;
                direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
            else
            {
                direction_T.localScale = new Vector3(-1, 1, 1);
                direction_T.rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
            }
            direction_T.position = _pos;


            // Dot spacing scales with force, and dot i is shown while force exceeds i/6. For
            // example, force 0.5 gives spacing 25 and shows dots 0, 1 and 2, since 3/6 is not
            // below 0.5. Force 0 shows none; force above 5/6 shows all six.
            directLayout_T.spacing = 50f * _force;
            for (int i = 0; i < 6; i++)
            {
                if (_force > (float)i / 6)
                {
                    directionItems[i].SetActive(true);
                }
                else
                {
                    directionItems[i].SetActive(false);
                }
            }
        }
        /// <summary>
        /// Hides both the angle label and the direction line; SetMeter calls this before showing a
        /// meter.
        /// </summary>
        public void HideAngle()
        {
            LogController.Log(this, "隐藏");
            showAngle_g.SetActive(false);
            direction_T.gameObject.SetActive(false);
        }
        #endregion
        #region 武器
        /// <summary>
        /// Also hides the round overlay, which re-enables touches that it was blocking.
        /// </summary>
        public void HideWeapon()
        {
            weaponBtn.gameObject.SetActive(false);
            weaponWindow_g.SetActive(false);
            ShowRound(false);
        }
        /// <summary>
        /// 显示切换武器按钮
        /// </summary>
        /// <param name="_active"></param>
        public void ShowWeaponBtn(bool _active)
        {
            weaponBtn.gameObject.SetActive(_active);
        }
        /// <summary>
        /// 更新武器图标
        /// </summary>
        /// <param name="_weaponId"></param>
        public void ChangeWeaponResult(int _weaponId)
        {
            weaponWindow_g.SetActive(false);
            string iconName = GameDataManager.Instance.weaponsDic[_weaponId].weapon_file;
            LogController.Log(this, "切换武器完成 " + _weaponId + iconName);
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", iconName), (sprite) =>
             {
                 weaponIcon.sprite = sprite;
             }, false, true);
        }
        #endregion
        #region 回合
        /// <summary>
        /// On the opponent's turn the round background is shown, which blocks touches; on the
        /// player's own turn it is hidden.
        /// </summary>
        public void SetRound(bool _isMine)
        {
            if (_isMine)
            {
                round_t.text = "你的回合";
                ShowRound(false);
            }
            else
            {
                round_t.text = "对方的回合";
                ShowRound(true);
            }
        }
        public void ShowRound(bool _active)
        {
            roundBack_g.SetActive(_active);
        }
        #endregion
        #region 表盘
        public void HideMeters()
        {
            for (int i = 0; i < 2; i++)
            {
                meterItems[i].SetEnable(false);
            }

        }
        /// <summary>
        /// Hides the aiming widgets and enables only the meter at _index. It then fills that meter
        /// with the player's head and distance. Indices other than 0 or 1 only log a warning and
        /// leave the meters as they were.
        /// </summary>
        public void SetMeter(int _index, int _meter)
        {
            HideAngle();
            if (_index == 0 || _index == 1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (i == _index)
                    {
                        meterItems[i].SetEnable(true);
                    }
                    else
                    {
                        meterItems[i].SetEnable(false);
                    }
                }
                meterItems[_index].SetHeadImage(GameModuleDataManager.Instance.allPersons[_index].userPersonId);
                meterItems[_index].SetMeter(_meter);
            }
            else
            {
                Debug.LogWarning("越界");
            }
        }
        /// <summary>
        /// Updates only the number, keeping the current visibility and head image, so SetMeter
        /// should have chosen the meter first.
        /// </summary>
        public void ChangeMeter(int _index, int _meter)
        {
            if (_index == 0 || _index == 1)
            {

                meterItems[_index].SetMeter(_meter);
            }
            else
            {
                Debug.LogWarning("越界");
            }
        }
        #endregion
        #region Hp条
        /// <summary>
        /// 刷新玩家blood
        /// </summary>
        /// <param name="_index"></param>
        /// <param name="_url"></param>
        public void SetHpItem(int _index, string _url)
        {
            if (_index == 0 || _index == 1)
            {
                hpItems[_index].SetHp(1);
            }
            else
            {
                Debug.LogWarning("越界");
            }
        }
        /// <summary>
        /// 刷新玩家Hp值
        /// </summary>
        /// <param name="_index"></param>
        /// <param name="_value"></param>
        public void HpChange(int _index, float _value)
        {
            if (_index == 0 || _index == 1)
            {
                hpItems[_index].SetHp(_value);
            }
            else
            {
                Debug.LogWarning("越界");
            }
        }
        #endregion
        /// <summary>
        /// 显示谁的回合
        /// </summary>
        /// <param name="_word"></param>
        public void ShowCurPlayer(string _word, int _wind)
        {

            curPlayer_t.text = _word;

            if (_wind > 0)
            {
                wind_t.text = string.Format("+{0}", _wind);
                wind_direction_t.text = "顺风";
            }
            else
            {
                wind_t.text = string.Format("{0}", _wind);
                wind_direction_t.text = "逆风";
            }
            LogController.Log(this, "风力 " + _wind);
            wind_T.localScale = _wind > 0 ? Vector3.one : new Vector3(-1, 1, 1);
            int showWind = _wind > 0 ? _wind : -_wind;
            for (int i = 0; i < 4; i++)
            {
                windObjs[i].SetActive(showWind > i);
            }

        }


        #region 剧情
        /// <summary>
        /// 显示一步剧情对话
        /// </summary>
        /// <param name="_mu"></param>
        /// <param name="_num"></param>
        public void ShowOneStep(int _mu, int _num)
        {
            // The current pair is stored on GuideGameModule before the text changes, so the module
            // holds the step being shown.
            GameModuleSingleton<GuideGameModule>.Instance.guide_mu = _mu;
            GameModuleSingleton<GuideGameModule>.Instance.guide_num = _num;
            LogController.Log(this, "剧情  " + _mu + "    " + _num);
            wordBack_g.SetActive(true);
            // Each step starts with no listeners and a hidden Ok button. A step that shows Ok
            // without binding anything leaves a button that does nothing.
            ok_button.onClick.RemoveAllListeners();
            ok_button.gameObject.SetActive(false);
            if (_mu == 1)
            {
                if (_num == 1)
                {
                    words_t.text = "欢迎来到我的弓箭手，本游戏充满乐趣、容易上手，是一款老少咸宜的游戏。";
                    ok_button.gameObject.SetActive(false);
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(1, 2);

                    });
                }
                else if (_num == 2)
                {
                    words_t.text = "现在跟大家讲解下怎么玩这游戏。";
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(1, 3);

                    });
                }
                else if (_num == 3)
                {
                    // This step shows the swipe finger and hands control to the module instead of
                    // binding the Ok button.
                    finger_hua.SetActive(true);
                    words_t.text = "首先通过在屏幕上滑动手指来控制发射的角度和力度。";
                    GameModuleSingleton<GuideGameModule>.Instance.ToNextGame();
                }
                else if (_num == 4)
                {
                    finger_hua.SetActive(false);
                    words_t.text = "接着松开手指，我们就能射出武器了。。";
                    // PointUp shows the dialogue board again after 0.3 seconds; the string must
                    // match the method name.
                    Invoke("PointUp", 0.3f);
                }
            }
            else if (_mu == 2)
            {
                if (_num == 1)
                {
                    words_t.text = "在游戏中，有个影响射箭弧度的因素，那就是风向了。";
                    // Reparents the wind display's container beside the dialogue board so it is
                    // drawn in the guide layer; step 3-1 moves it to the first sibling, drawing it
                    // beneath the rest.
                    wind_t.transform.parent.SetParent(wordBack_g.transform.parent);
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(2, 2);

                    });
                }
                else if (_num == 2)
                {
                    words_t.text = "风向分为顺风和逆风，风力为1-4级，玩家可以从屏幕中间看到当前的风向和风力了。";
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(2, 3);

                    });
                }
                else if (_num == 3)
                {
                    words_t.text = "如果小旗飘向敌方则为顺风，飘向自己则为逆风。";
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(2, 4);

                    });
                }
                else if (_num == 4)
                {
                    words_t.text = "接下来根据风向来尝试射一箭吧！";
                    GameModuleSingleton<GuideGameModule>.Instance.ToNextGame();
                }
            }
            else if (_mu == 3)
            {
                if (_num == 1)
                {
                    words_t.text = "在游戏中玩家可以使用技能，每个技能都有不同的效果。";
                    wind_t.transform.parent.SetAsFirstSibling();
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(3, 2);

                    });
                }
                else if (_num == 2)
                {
                    words_t.text = "在合适的时机释放技能可以扭转局势哦，接下来我们试试怎么使用技能。";
                    // Moving the skill button to the last sibling draws it above the other guide
                    // widgets; step 3-4 moves it back to first.
                    skill_button.transform.SetAsLastSibling();
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(3, 3);

                    });
                }
                else if (_num == 3)
                {

                    ok_button.gameObject.SetActive(true);
                    words_t.text = "在合适的时机释放技能可以扭转局势哦，接下来我们试试怎么使用技能。";
                    GameModuleSingleton<GuideGameModule>.Instance.ToNextGame();

                }
                else if (_num == 4)
                {
                    words_t.text = "技能可以在主界面进行切换。";
                    skill_button.transform.SetAsFirstSibling();
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(4, 1);

                    });
                }
            }
            else if (_mu == 4)
            {
                if (_num == 1)
                {
                    words_t.text = "游戏中还有个十分有用的功能，就是切换武器了。";
                    // The weapon button and window are reparented beside the dialogue board so
                    // they draw in the guide layer during this chapter.
                    weaponBtn.transform.SetParent(wordBack_g.transform.parent);
                    weaponWindow_g.transform.SetParent(wordBack_g.transform.parent);
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        ShowOneStep(4, 2);

                    });
                }
                else if (_num == 2)
                {
                    words_t.text = "每位角色除了都有他的专属武器，还有一些公用武器给予玩家选择，每种武器都有他的特殊之处。";
                    ok_button.gameObject.SetActive(true);
                    GameModuleSingleton<GuideGameModule>.Instance.ToNextGame();
                }
                else if (_num == 3)
                {
                    words_t.text = "现在试试新武器的威力吧。";
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        // Ok is hidden before handing over, so a second press cannot call
                        // ToNextGame again.
                        ok_button.gameObject.SetActive(false);
                        GameModuleSingleton<GuideGameModule>.Instance.ToNextGame();

                    });
                }
                else if (_num == 4)
                {
                    words_t.text = "公用武器可以通过商店购买哦。";
                    ok_button.gameObject.SetActive(true);
                    ok_button.onClick.AddListener(delegate
                    {
                        // The final step's Ok button exits the guide to the hall scene.
                        AppSceneManager.Instance.EnterScene(SceneType.HallScene);
                    });
                }
                #endregion
            }
        }
        public void ShowSkillBtn(bool _active)
        {
            skill_button.gameObject.SetActive(_active);
        }
        /// <summary>
        /// 显示对话底板
        /// </summary>
        public void PointUp()
        {
            wordBack_g.SetActive(true);
        }
        #region 提示
        void HideTip()
        {
            tipBack_g.SetActive(false);
        }
        /// <summary>
        /// Hides the dialogue board; PointUp shows it again.
        /// </summary>
        public void HideTips()
        {
            wordBack_g.SetActive(false);
        }
        #endregion
    }
}
