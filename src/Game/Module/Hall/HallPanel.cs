/*
 * Drives the hall screen. Start wires the buttons to local handlers and to HallModule,
 * ChangeSkillModule and StoreModule, hides the ad and HuTui buttons, and starts polling ad
 * readiness. Update waits until HallModule reports five loaded data sets, then runs SetValue once,
 * which fills the header, skill, persona and weapon views from GameDataManager. The personId field
 * is the persona being browsed: the arrow buttons and swipe handlers step it with wraparound, post
 * the choice to the server and redraw the persona and its weapon slots. The play buttons start a
 * mode only for an owned persona, and the video button links an ad reward to a server post.
 */
using DG.Tweening;
using welvabex;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.GameData;
using Game.Core.Net;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.GameModule;
using Game.Module.Hall;
using Game.Module.Loading;
using LogFramework;
using Msg;
using Google.Protobuf;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Module.Hall
{
    public class HallPanel : MonoBehaviour, IPanel
    {
        public Image imgMainWeapon;
        public Image imgCurPerson;
        public Button btnPVEGame;
        public Button btnPVPGame;
        public Button btnGoldGame;
        public Button btnBag;
        public Button btnSignIn;
        public Button btnCurrentSkill;
        public Button btnSet;
        public Button btnStore;
        public Button btnTask;
        public Button btnRank;
        public Button btnLeftChange;
        public Button btnRightChange;
        public Button weaponPosA;
        public Button weaponPosB;
        public Button btnVideo;
        public Button btnHuTui;

        public Text txtGold;
        public Text txtDiamond;
        public Text txtCurPersonName;
        public Text txtLv;
        public Text txtExp;
        public Slider slidExp;
        public Text txtName;
        public GameObject imgRed;
        public GameObject imgLock;
        public Image headImg;
        private Sprite headSpr;

        /// <summary>
        /// Guards Update so the one-time fill in SetValue runs on the first frame the data count
        /// matches, and never again.
        /// </summary>
        private bool isSetInfo = true;
        /// <summary>
        /// Persona currently shown. It stays 0 until SetValue copies GameDataManager.PersonaId, and
        /// the arrow and swipe handlers then keep it within 1..PersonNum.
        /// </summary>
        public int personId = 0;
        /// <summary>
        /// Shared by GetWeaponImg and GetSkillImg: the sprite-load callback writes here, and both
        /// methods return whatever this field holds after the load call returns.
        /// </summary>
        private Sprite weaponImg;
        /// <summary>
        /// Set false when an ad opens and true by its reward callback; CloseMovie reads it to
        /// decide whether to report the view.
        /// </summary>
        private bool seeMovie = false;
        private static OpenAdResultCallback nb;
        /// <summary>
        /// Pointer x recorded on press by BtnSldDownEvent and compared on release in BtnSldUpEvent.
        /// </summary>
        private float V2_x;

        public void HidePanel(bool destroy = true)
        {
        }
        public void ShowPanel()
        {

        }

        // Use this for initialization
        void Start()
        {
            //添加按钮点击事件的监听
            btnPVEGame.onClick.AddListener(BtnPVEGameClick);
            btnPVPGame.onClick.AddListener(BtnPVPGameClick);
            btnGoldGame.onClick.AddListener(BtnGoldGameClick);
            btnLeftChange.onClick.AddListener(BtnLeftChangePersonClick);
            btnRightChange.onClick.AddListener(BtnRightChangePersonClick);
            btnBag.onClick.AddListener(Singleton<HallModule>.Instance.BtnBagClick);
            btnSignIn.onClick.AddListener(Singleton<HallModule>.Instance.BtnSignInClick);
            btnTask.onClick.AddListener(Singleton<HallModule>.Instance.BtnTaskClick);
            btnRank.onClick.AddListener(Singleton<HallModule>.Instance.BtnRankClick);
            btnCurrentSkill.onClick.AddListener(Singleton<ChangeSkillModule>.Instance.CreatePanel);
            btnSet.onClick.AddListener(BtnSetClick);
            btnStore.onClick.AddListener(BtnStoreClick);
            btnVideo.onClick.AddListener(BtnVideoClick);
            btnHuTui.onClick.AddListener(BtnHuTuiClick);

            // Both buttons start hidden. CheckVideo shows the video button only when an ad is
            // ready, and HuTui is shown only when a promotion icon path exists.
            btnHuTui.gameObject.SetActive(false);
            btnVideo.gameObject.SetActive(false);
            // CheckVideo is called by name, so renaming that method silently stops the polling.
            // The first check runs after 1 second, then every 2 seconds.
            InvokeRepeating("CheckVideo", 1, 2f);
            string iconPath = LyGames.getPromotAppIconPath();
            if (!string.IsNullOrEmpty(iconPath))
            {
                LogController.Log(this, "下载图片 " + iconPath);
                // The icon is fetched into the button's own image, and the button is activated
                // right after the download is requested.
                DownloadManager.Instance.DownloadImage(iconPath,btnHuTui.gameObject, btnHuTui.image);
                btnHuTui.gameObject.SetActive(true);
            }
        }

        private void CheckVideo()
        {
            // Visibility follows ad readiness for the Ad_homeDiamond slot on every poll, so the
            // button can appear and disappear while the hall is open.
            btnVideo.gameObject.SetActive(BelvoLor.isAdReady(AppConst.Ad_homeDiamond));
        }

        private void BtnVideoClick()
        {
            // Reset before opening so that a reward from an earlier ad does not count for this
            // one.
            seeMovie = false;

            OpenAdResultCallback _OpenAdResultCallback = delegate {
            };
            OnAdRewardCallback _OnAdRewardCallback = delegate {
                LyAnalytics.eventNum(AppConst.Um_homeDiamond);
                seeMovie = true;
            };
            OnAdCloseCallback _OnAdCloseCallback = delegate {
                // CloseMovie is invoked by name half a second after the ad closes, so a reward
                // callback that arrives within that window still counts.
                Invoke("CloseMovie", 0.5f);
            };
            BelvoLor.openAd(AppConst.Ad_homeDiamond, _OpenAdResultCallback, _OnAdRewardCallback, _OnAdCloseCallback);
        }

        private void BtnHuTuiClick()
        {

            LyAnalytics.eventNum(AppConst.Um_cpht);
            LyGames.openPromotApp();

        }

        private void CloseMovie()
        {
            // Only a view that fired the reward callback is reported; an ad closed early is just
            // logged.
            if (seeMovie == true)
            {
                LogController.Log(this, "看完视频");
                Dictionary<string, string> videoInfo = new Dictionary<string, string>();
                // The post body is user_id plus type "ad", and HallModule.GetVideoInfoResult
                // handles the reply.
                videoInfo.Add("user_id", Singleton<GameDataManager>.Instance.UserId + "");
                videoInfo.Add("type", "ad");
                DownloadManager.Instance.HttpPost(string.Format("{0}{1}",
                   AppConst.OfficalServerIP,
                   AppConst.LookAds), videoInfo, Singleton<HallModule>.Instance.GetVideoInfoResult);
            }
            else
            {
                LogController.Log(this, "没看完视频");
            }
        }


        // Update is called once per frame
        void Update()
        {
            // Runs once. The count must equal exactly 5, so a larger count never triggers it, and
            // isSetInfo is cleared after the first pass.
            if (Singleton<HallModule>.Instance.loadedDataCount == 5 && isSetInfo)
            {
                // The loading screen is released first, then the guide scene may be entered, and
                // then the panel values are filled.
                Singleton<LoadingModule>.Instance.CanDispear();
                //新用户没新手教程自动开新手教程
                if (Singleton<GameDataManager>.Instance.IsNewUser && !PlayerPrefs.HasKey(AppConst.Key_noob))
                {
                    // The key is written before the scene change, so the guide starts
                    // automatically at most once per device, even for a user still flagged as new.
                    PlayerPrefs.SetInt(AppConst.Key_noob, 1);
                    MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.GuideScene, false);
                }
                SetValue();
                isSetInfo = false;
            }
        }


        /// <summary>
        /// Refreshes only the head icon and the name; SetValue does the same work plus everything
        /// else.
        /// </summary>
        public void SetPanelSure()
        {
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", Singleton<GameDataManager>.Instance.UserImage), (go) =>
            {

                headImg.sprite = go;
            }, false, true);
            txtName.text = Singleton<GameDataManager>.Instance.UserName;
        }

        public void SetTopInfo()
        {
            txtGold.text = Singleton<GameDataManager>.Instance.Gold + "";
            txtDiamond.text = Singleton<GameDataManager>.Instance.Diamond + "";
            txtLv.text = "等级:" + Singleton<GameDataManager>.Instance.UserLevel;
            // The 1f factor forces float division: NowExp 30 and UpgradeExp 120 give 0.25 instead
            // of the integer result 0.
            slidExp.value = Singleton<GameDataManager>.Instance.NowExp * 1f / Singleton<GameDataManager>.Instance.UpgradeExp;
            txtExp.text = Singleton<GameDataManager>.Instance.NowExp + "/" + Singleton<GameDataManager>.Instance.UpgradeExp;

            // The task button's red dot (its first child) appears if any task has finished_time at
            // least All_time and has not been received.
            bool isShowTaskRed = false;
            foreach (KeyValuePair<int, TaskObj> item in Singleton<GameDataManager>.Instance.allTaskInfoDic)
            {
                if (item.Value.finished_time >= item.Value.All_time)
                {
                    if (!item.Value.is_received)
                    {
                        isShowTaskRed = true;
                    }
                }
            }
            if (isShowTaskRed)
            {
                btnTask.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                btnTask.transform.GetChild(0).gameObject.SetActive(false);
            }
            // The sign-in dot, also child 0, follows the canSignIn flag.
            if (Singleton<GameDataManager>.Instance.canSignIn)
            {
                btnSignIn.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                btnSignIn.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        public void SetCurrentSkillInfo()
        {
            // Icon and name both come from skillDic at the current SkillId. The icon path is
            // skill_file with "2" appended (see GetSkillImg), and the name goes to the button's
            // second child.
            btnCurrentSkill.GetComponent<Image>().sprite = GetSkillImg(Singleton<GameDataManager>.Instance.skillDic[Singleton<GameDataManager>.Instance.SkillId].skill_file);
            btnCurrentSkill.transform.GetChild(1).GetComponent<Text>().text = Singleton<GameDataManager>.Instance.skillDic[Singleton<GameDataManager>.Instance.SkillId].skill_name;
        }

        public void SetValue()
        {
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", Singleton<GameDataManager>.Instance.UserImage), (go) =>
            {

                headImg.sprite = go;
            }, false, true);
            SetTopInfo();
            SetCurrentSkillInfo();
            txtName.text = Singleton<GameDataManager>.Instance.UserName;
            personId = Singleton<GameDataManager>.Instance.PersonaId;
            SetCurrentPersonInfo(Singleton<GameDataManager>.Instance.PersonaId);

            // Only the key's presence matters: once BtnSetClick writes it, the settings red dot
            // stays hidden on every later fill.
            if (PlayerPrefs.HasKey("hallSetRed"))
            {
                imgRed.SetActive(false);
            }
            else
            {
                imgRed.SetActive(true);
            }

            // The weapon slots follow the same GameDataManager.PersonaId as the persona just
            // shown.
            SetWeaponInfo(Singleton<GameDataManager>.Instance.PersonaId);
            LogController.Log(this, "面板初始化完成");
        }
        /// <summary>
        /// 设置当前的人物武器
        /// </summary>
        /// <param name="perId"></param>
        void SetCurrentPersonInfo(int perId)
        {
            // Order matters here: GetPersonImg destroys every object tagged ShowPlayer, so the
            // model instantiated on the next line is added after the old ones are removed. The new
            // instance is not kept in a field.
            imgMainWeapon.overrideSprite = GetWeaponImg(Singleton<GameDataManager>.Instance.personasDic[perId].main_weapon_id);
            imgCurPerson.overrideSprite = GetPersonImg(perId);
            Instantiate(GetShowPlayer(perId));

            txtCurPersonName.text = Singleton<GameDataManager>.Instance.personasDic[perId].persona_name;
        }
        string GetWeaponNameById(int id)
        {
            return Singleton<GameDataManager>.Instance.weaponsDic[id].weapon_name;
        }

        /// <summary>
        /// 位置a武器的点击事件
        /// </summary>
        void BtnPosAClick()
        {
            // weaponPos tells ChangeWeaponModule which slot to edit and is set before its panel is
            // created; slot A is 1 and slot B is 2.
            Singleton<ChangeWeaponModule>.Instance.weaponPos = 1;
            Singleton<ChangeWeaponModule>.Instance.CreatePanel();

        }
        /// <summary>
        /// 位置b武器的点击事件
        /// </summary>
        void BtnPosBClick()
        {
            Singleton<ChangeWeaponModule>.Instance.weaponPos = 2;
            Singleton<ChangeWeaponModule>.Instance.CreatePanel();
        }
        /// <summary>
        /// 获取人物头像
        /// </summary>
        /// <param name="personId">人物编号</param>
        /// <returns></returns>
        private Sprite GetPersonImg(int personId)
        {
            // Besides loading the icon, this clears every ShowPlayer-tagged object from the scene,
            // a side effect that SetCurrentPersonInfo depends on.
            GameObject[] person;
            person = GameObject.FindGameObjectsWithTag("ShowPlayer");
            foreach (GameObject i in person)
                Destroy(i);

            // The icon and the model share the persona_file name under different Resources
            // folders.
            return Resources.Load("Prefabs/UI/Icon/PlayerIcon/" + Singleton<GameDataManager>.Instance.personasDic[personId].persona_file, typeof(Sprite)) as Sprite;
        }
        /// <summary>
        /// 获取人物形象
        /// </summary>
        /// <param name="personId">人物编号</param>
        /// <returns></returns>
        private GameObject GetShowPlayer(int personId)
        {
            return Resources.Load("Prefabs/UIPlayer/" + Singleton<GameDataManager>.Instance.personasDic[personId].persona_file, typeof(GameObject)) as GameObject;
        }
        /// <summary>
        /// 获取武器形象
        /// </summary>
        /// <param name="weaponId">武器编号</param>
        /// <returns></returns>
        private Sprite GetWeaponImg(int weaponId)
        {
            // The path is HeadIcon plus weapon_file, and the result is read from the shared
            // weaponImg field after the load call.
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", Singleton<GameDataManager>.Instance.weaponsDic[weaponId].weapon_file), (go) =>
            {
                weaponImg = go;
            }, false, true);
            return weaponImg;
        }

        private Sprite GetSkillImg(string path)
        {
            // Uses the same folder as the weapon icons, with "2" appended to the given skill file
            // name.
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}2", path), (go) =>
            {
                weaponImg = go;
            }, false, true);
            return weaponImg;
        }

        void BtnStoreClick()
        {
            Singleton<StoreModule>.Instance.CreatePanel();
        }

        public void IsActiveLock(bool isAct)
        {
            if (isAct == true)
            {
                imgLock.gameObject.SetActive(true);
            }
            else
            {
                imgLock.gameObject.SetActive(false);
            }
        }

        void BtnSetClick()
        {
            imgRed.SetActive(false);
            // The stored value is never read; SetValue only checks that the key exists.
            PlayerPrefs.SetString("hallSetRed", "false");
            Singleton<HallModule>.Instance.BtnSetClick();
        }


        #region('游戏按钮点击事件')
        private void BtnPVPGameClick()
        {
            //增加判断是否拥用该人物
            if (Singleton<GameDataManager>.Instance.personasDic[personId].is_owned)
            {
                LyAnalytics.eventNum(AppConst.Um_PVP);
                // The match panel is shown before HallModule.PVP is called.
                Singleton<HallModule>.Instance.ShowMatchPanel();
                Singleton<HallModule>.Instance.PVP();
            }
            else
            {
                LogController.Log(this, personId + "号人物未拥有,不能进行游戏");
                Singleton<PopupMessageManager>.Instance.ShowTip("人物未拥有,不能进行游戏", TipPosition.Middle, 0.5f);
            }

        }

        /// <summary>
        /// PVE按钮点击
        /// </summary>
        private void BtnPVEGameClick()
        {
            //增加判断是否拥用该人物
            if (Singleton<GameDataManager>.Instance.personasDic[personId].is_owned)
            {
				LyAnalytics.eventNum(AppConst.Um_PVE);
                Singleton<HallModule>.Instance.BtnPVEGameClick();
                  
            }
            else
            {
                LogController.Log(this, personId + "号人物未拥有,不能进行游戏");
                Singleton<PopupMessageManager>.Instance.ShowTip("人物未拥有,不能进行游戏", TipPosition.Middle, 0.5f);
            }

        }

        /// <summary>
        /// 金币场点击
        /// </summary>
        private void BtnGoldGameClick()
        {
			LyAnalytics.eventNum(AppConst.Um_Reward);
            Singleton<GameDataManager>.Instance.SetGameType(GameType.Game_Reward);
            // The player's persona is saved in RewardPersonaId and PersonaId is forced to 4 before
            // the reward scene loads; no ownership check applies on this path.
            Singleton<GameDataManager>.Instance.RewardPersonaId = Singleton<GameDataManager>.Instance.PersonaId;
            Singleton<GameDataManager>.Instance.PersonaId = 4;
            MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.RewardGameScene, false);
        }
        #endregion

        #region('向服务器发送信息')

        /// <summary>
        /// 获取任务信息
        /// </summary>
        public void GetTaskInfo()
        {

            // Posts user_id to the task URL, and TaskModule.TaskResult handles the reply.
            Dictionary<string, string> taskInfo = new Dictionary<string, string>();
            taskInfo.Add("user_id", Singleton<GameDataManager>.Instance.UserId + "");
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}",
                AppConst.OfficalServerIP,
                AppConst.Url_getTaskInfo), taskInfo, Singleton<TaskModule>.Instance.TaskResult);
        }

        private void SendCurrentPersonInfo()
        {
            Dictionary<string, string> person = new Dictionary<string, string>();
            person.Add("user_id", Singleton<GameDataManager>.Instance.UserId + "");
            // Sends the browsed personId, not GameDataManager.PersonaId, and
            // HallModule.ChangePersonResult handles the reply.
            person.Add("persona_id", personId + "");
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}",
                AppConst.OfficalServerIP, AppConst.Url_changeUserPersona), person, Singleton<HallModule>.Instance.ChangePersonResult);
        }
        #endregion


        private void BtnLeftChangePersonClick()
        {
            // Wraps from 1 to PersonNum: with 3 personas, 1 goes to 0 and becomes 3.
            personId--;
            if (personId < 1)
            {
                personId = Singleton<GameDataManager>.Instance.PersonNum;
            }
            // The server is told before the view is redrawn, and every step posts, including steps
            // onto personas that are not owned.
            SendCurrentPersonInfo();
            SetCurrentPersonInfo(personId);
            SetWeaponInfo(personId);
        }

        private void BtnRightChangePersonClick()
        {

            // Wraps from PersonNum back to 1: with 3 personas, 3 goes to 4 and becomes 1.
            personId++;
            if (personId > Singleton<GameDataManager>.Instance.PersonNum)
            {
                personId = 1;
            }
            SendCurrentPersonInfo();
            SetCurrentPersonInfo(personId);
            SetWeaponInfo(personId);

        }

        /// <summary>
        /// 设置武器信息
        /// </summary>
        public void SetWeaponInfo(int personId)
        {
            // The main weapon is shown for every persona, owned or not, and its name label is the
            // image's second child.
            imgMainWeapon.GetComponent<Image>().sprite = GetWeaponImg(Singleton<GameDataManager>.Instance.personasDic[personId].main_weapon_id);
            imgMainWeapon.GetComponent<WeaponTipsCol>().bagId = Singleton<GameDataManager>.Instance.personasDic[personId].main_weapon_id;
            imgMainWeapon.GetComponent<WeaponTipsCol>().tipType = TipType.weapon;
            imgMainWeapon.transform.GetChild(1).GetComponent<Text>().text = GetWeaponNameById(Singleton<GameDataManager>.Instance.personasDic[personId].main_weapon_id);
            // Side slots A and B appear only for owned personas. A weapon id of 0 means the slot
            // is empty, which hides its three children.
            if (Singleton<GameDataManager>.Instance.personasDic[personId].is_owned)
            {
                weaponPosA.transform.gameObject.SetActive(true);
                weaponPosB.transform.gameObject.SetActive(true);
                if (Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_a_id != 0)
                {
                    weaponPosA.transform.GetChild(0).gameObject.SetActive(true);
                    weaponPosA.transform.GetChild(1).gameObject.SetActive(true);
                    weaponPosA.transform.GetChild(2).gameObject.SetActive(true);
                    // Slot layout: child 1 holds the icon, and that child's own child 1 holds the
                    // weapon name.
                    weaponPosA.transform.GetChild(1).GetComponent<Image>().sprite = GetWeaponImg(Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_a_id);
                    weaponPosA.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = GetWeaponNameById(Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_a_id);
                    weaponPosA.GetComponent<WeaponTipsCol>().bagId = Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_a_id;
                    imgMainWeapon.GetComponent<WeaponTipsCol>().tipType = TipType.weapon;
                }
                else
                {
                    weaponPosA.transform.GetChild(0).gameObject.SetActive(false);
                    weaponPosA.transform.GetChild(1).gameObject.SetActive(false);
                    weaponPosA.transform.GetChild(2).gameObject.SetActive(false);
                }
                if (Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_b_id != 0)
                {
                    weaponPosB.transform.GetChild(0).gameObject.SetActive(true);
                    weaponPosB.transform.GetChild(1).gameObject.SetActive(true);
                    weaponPosB.transform.GetChild(2).gameObject.SetActive(true);
                    weaponPosB.transform.GetChild(1).GetComponent<Image>().sprite = GetWeaponImg(Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_b_id);
                    weaponPosB.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = GetWeaponNameById(Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_b_id);
                    weaponPosB.GetComponent<WeaponTipsCol>().bagId = Singleton<GameDataManager>.Instance.personasDic[personId].other_weapon_b_id;
                    imgMainWeapon.GetComponent<WeaponTipsCol>().tipType = TipType.weapon;
                }
                else
                {
                    weaponPosB.transform.GetChild(0).gameObject.SetActive(false);
                    weaponPosB.transform.GetChild(1).gameObject.SetActive(false);
                    weaponPosB.transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                weaponPosA.transform.gameObject.SetActive(false);
                weaponPosB.transform.gameObject.SetActive(false);
            }
            // The listener from an earlier call is taken off first, so a tap opens the weapon
            // panel once however often the slots are refreshed.
            weaponPosA.onClick.RemoveListener(BtnPosAClick);
            weaponPosB.onClick.RemoveListener(BtnPosBClick);
            weaponPosA.onClick.AddListener(BtnPosAClick);
            weaponPosB.onClick.AddListener(BtnPosBClick);
        }
        public void BtnSldDownEvent()
        {
            V2_x = Input.mousePosition.x;
        }
        public void BtnSldUpEvent()
        {
            // The swipe threshold is 60 pixels. Pressing at x 200 and releasing at 280 gives 80
            // and moves to the next persona, releasing at 120 gives -80 and moves to the previous
            // one, and any move within ±60 does nothing.
            if (Input.mousePosition.x - V2_x > 60)
            {
                //左移
                BtnRightChangePersonClick();

            }
            else if (Input.mousePosition.x - V2_x < -60)
            {
                //右移
                BtnLeftChangePersonClick();
            }
        }

        void CloseServerRepair()
        {

        }
        /// <summary>
        /// 测试用
        /// </summary>
        public void DebugTest()
        {
            LogController.Log(this, "测试日志");
        }
    }
}
