/*
 * Drives the lobby screen: it opens the lobby panel, asks the server for the user's sign-in,
 * weapon, persona and skill data, and fills GameDataManager from the JSON replies. Each request
 * goes through DownloadManager.HttpPost with a user_id argument and names one of the *Result
 * methods as its callback. Each handler parses a JsonParent and acts on the payload only when code
 * is 0; on an exception it sends the user back to the login scene with a network tip. Sub-panel
 * references are cached in fields, so button clicks reopen an existing panel instead of loading it
 * again, and OnSceneExit clears them. StartMatch needs Init to have run first, because only Init
 * creates the proxy.
 */
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Net;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.PopupMessage;
using Game.Core.Canvas;
using Game.Module.Loading;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using LogFramework;

namespace Game.Module.Hall
{
    /// <summary>
    /// 大厅主界面
    /// </summary>
    public class HallModule : Singleton<HallModule>, IProxy
    {

        // UI面板
        public GameObject panel;

        #region 常用子面板
        /// <summary>
        /// Cached panel instances stay null until first opened and are reset by OnSceneExit.
        /// signInPanel is static, so one reference is shared by every HallModule instance.
        /// </summary>
        private GameObject bagPanel;
        public static GameObject signInPanel;
        public GameObject setPanel;

        #endregion


        private GameObject loadingPanel;        // 加载面板

        private HallProxy proxy;
        /// <summary>
        /// These flags are reset to false by OnSceneExit; nothing else in this class sets them.
        /// </summary>
        public bool isHaveChangeWeaponPanel;
        public bool isHaveStorePanel;

        #region 构造函数

        // 构造函数
        public HallModule()
        {
            // The handler drops every cached UI reference when a scene exits, so the next visit to
            // the lobby loads fresh panels instead of reusing references to objects from the old
            // scene.
            EventBus.Instance.Register(EventID.SceneExit, OnSceneExit);
        }

        #endregion

        // 监听者注册
        public void ProxyAddListener()
        {

        }

        #region 界面初始化
       public int loadedDataCount = 0;
        /// <summary>
        /// 初始化HallPanel信息
        /// </summary>
        public void Init()
        {

            // A new HallProxy is built on every Init, and its listeners are added right away.
            // StartMatch calls into this field, so calling it before any Init throws a
            // NullReferenceException.
            proxy = new HallProxy();
            proxy.ProxyAddListener();
            // The count is reset before any request is sent, so it reflects only replies to this
            // Init.
            loadedDataCount = 0;
            // The panel is created only once; later Init calls reuse it until OnSceneExit nulls
            // the field.
            if (panel == null)
            {
                CreatePanel();
            }
            // The four lobby requests share one shape: a dictionary holding only user_id, with the
            // numeric id turned into a string by concatenation. It is posted to the server base
            // address plus an endpoint path, and a handler on the singleton is the callback.
            Dictionary<string, string> arg = new Dictionary<string, string>();
            arg.Add("user_id", GameDataManager.Instance.UserId + "");
            DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_getSignInInfo,arg, HallModule.Instance.GetSignInInfoResult);
            // Nulling arg only drops the local reference; the dictionary already handed to
            // HttpPost is unaffected.
            arg = null;

            GetWeaponInfo();
            GetPersonInfo();
            GetSkillInfo();
            // Task data is requested through the HallPanel component rather than through a method
            // of this class.
            HallModule.Instance.panel.GetComponent<HallPanel>().GetTaskInfo();
        }


        /// <summary>
        /// 获取技能信息
        /// </summary>
        public void GetSkillInfo()
        {
            Dictionary<string, string> arg = new Dictionary<string, string>();
            arg.Add("user_id", GameDataManager.Instance.UserId + "");
            DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_GetUserSkill, arg,HallModule.Instance.SkillResult);
            arg = null;
        }

        /// <summary>
        /// 获取武器信息
        /// </summary>
        public void GetWeaponInfo()
        {
            Dictionary<string, string> arg = new Dictionary<string, string>();
            arg.Add("user_id", GameDataManager.Instance.UserId + "");
            DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_getWeapon, arg, HallModule.Instance.WeaponResult);
            arg = null;
        }

        /// <summary>
        /// 获取人物角色信息
        /// </summary>
        public void GetPersonInfo()
        {
            Dictionary<string, string> arg = new Dictionary<string, string>();
            arg.Add("user_id", GameDataManager.Instance.UserId + "");
            DownloadManager.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_getUserPersonas,arg, HallModule.Instance.PersonaResult);
            arg = null;
        }

        // 创建界面
        private void CreatePanel()
        {
                // ShowPanel takes panel by ref so it can store the spawned instance into the
                // field. The trailing false is passed to LoadAsset here, while the other LoadAsset
                // calls in this class use its default.
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/HallPanel", (GameObject go) =>{
                UICanvasManager.Instance.ShowPanel(ref panel, go,UICanvasManager.PanelLayer.MainLayer);
            },false);
        }

        public void ShowLoadingPanel()
        {
            if (loadingPanel == null)
            {
            }
        }

        public void CloseLoadingPanel()
        {
            // Destroy does not null the field; OnSceneExit does that.
            if (loadingPanel != null)
            {
                UnityEngine.Object.Destroy(loadingPanel);
            }
        }

        #endregion

       private void OnSceneExit(EventParameters param)
        {
           
            {
                // Only references are dropped here; nothing is destroyed. The button handlers test
                // these fields with Unity's implicit bool, so after this each button loads its
                // prefab again.
                panel = null;
                loadingPanel = null;
                bagPanel = null;
                signInPanel = null;
                setPanel = null;
                isHaveChangeWeaponPanel = false;
                isHaveStorePanel = false;
                
                // Store and task panels belong to other modules but are cleared here too.
                // SkillResult, PersonaResult and WeaponResult test StoreModule.Instance.panel to
                // decide whether to refresh the store.
                StoreModule.Instance.panel = null;
                TaskModule.Instance.panel = null;
            }
        }
        public void ShowMatchPanel()
        {

            ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/MatchPanel",(GameObject prefab)=>
            {
                
                // The panel is held only in a local, so HallModule keeps no handle on it, and each
                // call passes ShowPanel a null reference.
                GameObject matchPanel =null;
                UICanvasManager.Instance.ShowPanel(ref matchPanel, prefab,UICanvasManager.PanelLayer.MainLayer);
            });
        }
        /// <summary>
        /// 向服务器发送匹配请求
        /// </summary>
        public void StartMatch()
        {
            proxy.StartMatching();
        }

        #region 按钮事件

        public void BtnPVEGameClick()
        {
            // The game type is stored in GameDataManager before EnterScene is called, so it is
            // already set when the scene switch starts.
            GameDataManager.Instance.SetGameType(GameType.Game_PVE);
            AppSceneManager.Instance.EnterScene(SceneType.PVEGameScene);
        }

        public void PVP()
        {
            // This only opens the socket connection; no scene change and no game type are set
            // here.
            GameSocket.Instance.StartConnect();
        }

        public void BtnBagClick()
        {
            // Unity's bool conversion treats a destroyed panel as false, so a panel destroyed
            // elsewhere is loaded again rather than reactivated. The sign-in and settings buttons
            // below follow the same pattern.
            if (!bagPanel)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/BagPanel",(GameObject go) =>
                {
                    UICanvasManager.Instance.ShowPanel(ref bagPanel, go,UICanvasManager.PanelLayer.ViewLayer);
                });
            }
            else
            {
                // An existing panel that is only hidden is shown again with its objects kept as
                // they were.
                bagPanel.SetActive(true);
            }
        }

        public void BtnSignInClick()
        {
            if (!signInPanel)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/SignIn/SignInPanel",(GameObject go) =>
                {
                    UICanvasManager.Instance.ShowPanel(ref signInPanel, go,UICanvasManager.PanelLayer.ViewLayer);
                });
            }
            else
            {
                signInPanel.SetActive(true);
            }
        }

        public void BtnSetClick()
        {
            if (!setPanel)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/SetPanel",(GameObject go) =>
                {
                    UICanvasManager.Instance.ShowPanel(ref setPanel, go,UICanvasManager.PanelLayer.ViewLayer);
                });
            }
            else
            {
                setPanel.SetActive(true);
            }
        }

        /// <summary>
        /// 点击任务按钮事件
        /// </summary>
        public void BtnTaskClick()
        {
            TaskModule.Instance.CreatePanel();
        }

        /// <summary>
        /// 点击排行榜按钮事件
        /// </summary>
        public void BtnRankClick()
        {
            RankModule.Instance.GreatePanel();
        }
        #endregion

        /// <summary>
        /// 技能服务器回执
        /// </summary>
        /// <param name="_result"></param>
        public void SkillResult(string _result)
        {
            try
            {
                // Every reply is wrapped in a JsonParent whose code is 0 on success and whose data
                // holds the payload. data is serialised back with ToJson and parsed again as the
                // concrete type.
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    SkillObj[] allObj = JsonMapper.ToObject<SkillObj[]>(jp.data.ToJson());
                    // The dictionary is cleared and then refilled, keyed by skill_id, so after a
                    // successful reply it holds just the returned skills. Any exception from
                    // parsing or Add falls into the catch below.
                    GameDataManager.Instance.skillDic.Clear();
                    for (int i = 0; i < allObj.Length; i++)
                    {
                        GameDataManager.Instance.skillDic.Add(allObj[i].skill_id, allObj[i]);
                    }
                    LogController.Log(this, "获取技能信息", ColorType.Blue);
                    // loadedDataCount counts the lobby replies that have succeeded; Init resets it to 0,
                    // and the sign-in, weapon, persona and skill handlers each add one.
                    loadedDataCount++;

                    // If the store is open, its current tab is rebuilt: storeType 1 for persons, 2
                    // for weapons, 3 for skills, and any other value refreshes nothing. The same
                    // dispatch runs in PersonaResult and WeaponResult, so the open tab is redrawn
                    // whichever list arrives.
                    if (StoreModule.Instance.panel)
                    {
                        if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 1)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StorePersonInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 2)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreWeaponInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 3)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreSkillInit();
                        }
                    }
                }
                else
                {
                    // For a nonzero code, the message is looked up in errorCodeDic by code and
                    // loadedDataCount is not advanced; if the lookup throws, the catch runs
                    // instead.
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code]);
                }
            }
            catch
            {
                // Any exception in the block, including a parse error, hides the loading screen
                // and returns the user to the login scene. This bare catch does not log the
                // exception text, unlike the other handlers.
                LoadingModule.Instance.CanDispear();
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
                LogController.Log(this, "网络异常");
            }
        }

        /// <summary>
        /// 处理人物服务器回执
        /// </summary>
        /// <param name="_result"></param>
        public void PersonaResult(string _result)
        {
            try
            {
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                // Only code 0 is handled here; any other code shows no tip and does not advance
                // the count.
                if (jp.code == 0)
                {
                    PersonaObj[] allObj = JsonMapper.ToObject<PersonaObj[]>(jp.data.ToJson());
                    // Personas are cleared and refilled in the same way, keyed by persona_id.
                    GameDataManager.Instance.personasDic.Clear();
                    for (int i = 0; i < allObj.Length; i++)
                    {
                        GameDataManager.Instance.personasDic.Add(allObj[i].persona_id, allObj[i]);
                    }
                    LogController.Log(this, "获取人物角色", ColorType.Blue);
                    loadedDataCount++;


                    // When the weapon-change panel is open, its items are refreshed, and so is the
                    // hall's weapon display for GameDataManager.PersonaId.
                    if (ChangeWeaponModule.Instance.panel)
                    {
                        ChangeWeaponModule.Instance.panel.GetComponent<ChangeWeaponPanel>().SetItemWeaponInfo();
                        panel.GetComponent<HallPanel>().SetWeaponInfo(GameDataManager.Instance.PersonaId);
                        LogController.Log(this, "切换武器， 获取人物角色", ColorType.Blue);
                    }

                    if (StoreModule.Instance.panel)
                    {

                        // Here the hall's weapon display uses HallPanel.personId, the persona
                        // selected in the panel, instead of GameDataManager.PersonaId as above.
                        HallModule.Instance.panel.GetComponent<HallPanel>().SetWeaponInfo(this.panel.GetComponent<HallPanel>().personId);
                        if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 1)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StorePersonInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 2)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreWeaponInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 3)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreSkillInit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoadingModule.Instance.CanDispear();
                LogController.Log(this, "网络异常" + ex);
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
            }
        }

        /// <summary>
        /// 处理武器服务器回执
        /// </summary>
        /// <param name="_result"></param>
        public void WeaponResult(string _result)
        {
            try
            {
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    WeaponObj[] allObj = JsonMapper.ToObject<WeaponObj[]>(jp.data.ToJson());
                    // Weapons are cleared and refilled, keyed by weapon_id.
                    GameDataManager.Instance.weaponsDic.Clear();
                    for (int i = 0; i < allObj.Length; i++)
                    {
                        GameDataManager.Instance.weaponsDic.Add(allObj[i].weapon_id, allObj[i]);
                    }
                    LogController.Log(this, "获取武器信息", ColorType.Blue);
                    loadedDataCount++;


                    if (StoreModule.Instance.panel)
                    {
                        if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 1)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StorePersonInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 2)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreWeaponInit();
                        }
                        else if (StoreModule.Instance.panel.GetComponent<StorePanel>().storeType == 3)
                        {
                            StoreModule.Instance.panel.GetComponent<StorePanel>().StoreSkillInit();
                        }
                    }
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code]);
                }
            }
            catch (Exception ex)
            {
                LoadingModule.Instance.CanDispear();
                LogController.Log(this, "网络异常" + ex);
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
            }
        }

        /// <summary>
        /// 处理切换人物回执
        /// </summary>
        /// <param name="_result"></param>
        public void ChangePersonResult(string _result)
        {
            try
            {
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    LogController.Log(this, "角色切换成功", ColorType.Blue);
                    // On success, the persona selected in HallPanel becomes the stored PersonaId,
                    // so HallPanel.personId must still hold the requested persona when this reply
                    // arrives.
                    GameDataManager.Instance.PersonaId = this.panel.GetComponent<HallPanel>().personId;
                    PopupMessageManager.Instance.ShowTip("角色切换成功");
                    this.panel.GetComponent<HallPanel>().IsActiveLock(false);
                }
                else
                {
                    // IsActiveLock is passed true on failure, while the success branch passes
                    // false.
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code]);
                    this.panel.GetComponent<HallPanel>().IsActiveLock(true);
                }
            }
            catch (Exception ex)
            {
                LoadingModule.Instance.CanDispear();
                LogController.Log(this, "网络异常" + ex);
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
            }

        }

        /// <summary>
        /// 处理服务器关于签到信息的回执
        /// </summary>
        /// <param name="_result">携带的信息</param>
        public void GetSignInInfoResult(string _result)
        {
            try
            {
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    SignInObj signV = JsonMapper.ToObject<SignInObj>(jp.data.ToJson());
                    // Sign-in fields are copied one by one into GameDataManager. A null
                    // sign_in_reward makes Clone throw, which ends in the catch.
                    GameDataManager.Instance.canSignIn = signV.can_sign_in;
                    GameDataManager.Instance.lastSignInTime = signV.last_sign_in_time;
                    GameDataManager.Instance.consecutiveNum = signV.consecutive_num;
                    // Array.Clone gives a shallow copy: the stored array is separate from the
                    // parsed one, but both hold the same reward objects.
                    GameDataManager.Instance.signRewardObjs = (rewardObj[])signV.sign_in_reward.Clone();
                    LogController.Log(this, "获取签到信息", ColorType.Blue);
                    loadedDataCount++;
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code]);

                }
            }
            catch (Exception ex)
            {
                LoadingModule.Instance.CanDispear();
                LogController.Log(this, "网络异常" + ex);
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
            }
        }


        /// <summary>
        /// 处理服务器关于观看视频后的回执
        /// </summary>
        /// <param name="_result">携带的信息</param>
        public void GetVideoInfoResult(string _result)
        {
            try
            {
                JsonParent jp = JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    // This reply overwrites totals (gold, diamonds, level, experience) and also
                    // the gains from the video. It then redraws the hall through SetValue and,
                    // unlike the startup handlers, leaves loadedDataCount unchanged.
                    VideoObj video = JsonMapper.ToObject<VideoObj>(jp.data.ToJson());
                    GameDataManager.Instance.Gold = video.user_gold;
                    GameDataManager.Instance.Diamond = video.user_diamonds;
                    GameDataManager.Instance.UserLevel = video.user_level;
                    GameDataManager.Instance.UpgradeExp = video.upgrade_exp;
                    GameDataManager.Instance.NowExp = video.now_exp;
                    GameDataManager.Instance.GainGold = video.gain_gold;
                    GameDataManager.Instance.GainDiamond = video.gain_diamonds;
                    GameDataManager.Instance.GainPersona = video.gain_persona;
                    GameDataManager.Instance.GainWeapon = video.gain_weapon;
                    HallModule.Instance.panel.GetComponent<HallPanel>().SetValue();
                    LogController.Log(this, "领取视频奖励成功,大厅界面更新", ColorType.Blue);
                    PopupMessageManager.Instance.ShowTip("领取视频奖励成功");
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code]);
                }
            }
            catch (Exception ex)
            {
                // A failure here has the same result as in the startup handlers: the loading
                // screen is hidden and the user returns to the login scene.
                LoadingModule.Instance.CanDispear();
                LogController.Log(this, "网络异常" + ex);
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常");
            }
        }
    }
}
