/*
 * Boots the game and persists across scene loads. Awake starts a background heartbeat thread and
 * turns logging on. Start calls Init, which sets frame rate and screen options and initialises the
 * other managers before entering the login scene. Init also opens a splash ad and registers a
 * listener that opens another ad on wake-up. Heartbeats go out only while the flag set by
 * StartHeart is on; StopHeart and quitting clear it, and OnDestroy ends the thread loop and closes
 * the socket. Each frame, Update turns the Escape key into an exit prompt.
 */
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.Net;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Core.ResourcesBundle;
using Game.Core.Scene;
using Game.Core.Music;
using Game.GameModule;
using LogFramework;
using Game.Module.Login;
using Game.Module.ReLogin;
using UnityEngine;
using System.Threading;

using System.Text;

using System;
using welvabex;

/// <summary>
/// 游戏管理器
/// 用于把游戏所需子功能管理起来，
/// 包括数据、音效、模块等
/// 在首个场景中添加
/// </summary>
public class GameManager : MonoSingleton<GameManager>, IManager
{
    /// <summary>
    /// This is true while the game's own quit dialog is open.
    /// </summary>
    private bool ecsShow = false;
    /// <summary>
    /// Shared with the heartbeat thread: _canSendHeart gates each send and _heartQuit ends the
    /// loop.
    /// </summary>
    private bool _canSendHeart = false;
    private bool _heartQuit = false;
    private GameObject loading_g;
    private bool timestop = false;

    private Thread heartThread;
    protected void Awake()
    {
        base.Awake();
        SupportMultiClick(false);

        DontDestroyOnLoad(this);
        // As a background thread, it does not keep the process alive at exit even while the loop
        // sleeps.
        heartThread = new Thread(PostHeart);
        heartThread.IsBackground = true;
        heartThread.Start();
        MonoSingleton<LogSaverByThread>.Instance.CanShowButton = false;
        LogController.LogEnable(true);
    }

    void Start()
    {
        Init();
    }


    /// <summary>
    /// 支持多点触控
    /// </summary>
    /// <param name="_active"></param>
    public void SupportMultiClick(bool _active)
    {
        Input.multiTouchEnabled = _active;
    }


    public void Init()
    {
        LogController.Log(this, "Init");
        Application.targetFrameRate = AppConst.FrameRate;
        Application.runInBackground = true;

        // 屏幕常亮
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // All five managers are initialised before the login scene is entered below.
        ShieldWordManager.Instance.Init();

        AssetBundleManager.Instance.Init();
        ResourcesManager.Instance.Init();
        MusicManager.Instance.Init();
        ReloginModule.Instance.Init();

        AppSceneManager.Instance.EnterScene(SceneType.LoginScene, false);

        DebugDeviceInfo();
        
        // Only a successful splash ad counts the Um_splash event.
        OpenAdResultCallback openAdResultCallback = delegate (bool isSuccess)
        {
            if (isSuccess)
            {
                LyAnalytics.eventNum(AppConst.Um_splash);
            }
        };
        BelvoLor.openAd(AppConst.Ad_splash, openAdResultCallback);

        // This is registered once at startup; each time it fires it opens the awaken ad and counts
        // Um_awaken_count only on success.
        LyGames.setOnAwakenListener(delegate
        {
            OpenAdResultCallback awakenAdResultCallback = delegate (bool isSuccess)
            {
                if (isSuccess)
                {
                    LyAnalytics.eventNum(AppConst.Um_awaken_count);
                }
            };
            BelvoLor.openAd(AppConst.Ad_awaken, awakenAdResultCallback);
        });

        // The log lines record each module's splitNum before the PVP split and again after the PVE
        // collect.
        GameModuleSingleton<PVEGameModule>.Instance.WeaponSplit(2);

        LogController.Log(this, GameModuleSingleton<PVEGameModule>.Instance.splitNum);
        LogController.Log(this, GameModuleSingleton<PVPGameModule>.Instance.splitNum);
        GameModuleSingleton<PVPGameModule>.Instance.WeaponSplit(5);
        GameModuleSingleton<PVEGameModule>.Instance.CollectWeapon();
        LogController.Log(this, GameModuleSingleton<PVEGameModule>.Instance.splitNum);
        LogController.Log(this, GameModuleSingleton<PVPGameModule>.Instance.splitNum);
    }


    void DebugDeviceInfo()
    {
        StringBuilder deviceInfo = new StringBuilder();
        deviceInfo.AppendLine("设备与系统信息");
        deviceInfo.AppendLine("设备名称：" + SystemInfo.deviceName);//设备名称，唯一
        deviceInfo.AppendLine("设备类型：" + SystemInfo.deviceType);                  //设备类型，手机，手柄等
        deviceInfo.AppendLine("内存：" + SystemInfo.systemMemorySize);
        deviceInfo.AppendLine("操作系统：" + SystemInfo.operatingSystem);
        deviceInfo.AppendLine("设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier);
        deviceInfo.AppendLine("显卡：" + SystemInfo.graphicsDeviceVendor + "_" + SystemInfo.graphicsDeviceName + "_" + SystemInfo.graphicsMemorySize);
        LogController.Log(this, deviceInfo);
    }

    private void Update()
    {
        // Escape is the Android back key; the app quits only after the platform exit dialog
        // reports success, or, where the platform offers none, after the game's own dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (LyGames.isExitGame())
            {
                OpenExitGameCallback callback = delegate (bool isSuccess)
                {
                    if (isSuccess)
                    {
                        Application.Quit();
                    }
                };
                LyGames.openExitGame(callback);
            }
            else
            {
                ShowQuitWindow();
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume every DOTween tween jumps to its end, with callbacks run, instead of
        // continuing from where the pause left it.
        if (!pause)
        {
            DG.Tweening.DOTween.CompleteAll(true);
        }
    }

    private void OnDestroy()
    {
        // The worker leaves its loop only after its current sleep of up to TimeConst.HEART seconds
        // ends.
        _heartQuit = true;
        GameSocket.Instance.CloseSocket();
    }
    //开始心跳包
    public void StartHeart()
    {
        LogController.Log(this, "开始心跳");
        // Sending starts at the worker's next wake-up, so the first heartbeat can come up to
        // TimeConst.HEART (10) seconds later.
        _canSendHeart = true;
    }
    
    /// <summary>
    /// Runs on a background worker thread until the manager is destroyed, every TimeConst.HEART
    /// seconds. Exceptions are logged so the loop survives a failed send.
    /// </summary>
    private void PostHeart()
    {
        while(!_heartQuit)
        {
            try
            {
                if (_canSendHeart)
                {
                    // SendHeart runs on the worker thread, not on Unity's main thread.
                    LoginModule.Instance.SendHeart();
                }
                    // The sleep runs whether or not a heartbeat was sent, so the flag is checked
                    // every 10 seconds; an exception from SendHeart skips this sleep, and the loop
                    // tries again at once.
                    Thread.Sleep(TimeConst.HEART * 1000);

            }
            catch (Exception e)
            {
                LogController.Log(this, "[GameManager] PostHeart() 发送心跳异常：" + e);
 
            }
            
        }
    }
    
    //关闭心跳包
    public void StopHeart()
    {
        LogController.Log(this, "停止心跳");
        _canSendHeart = false;
    }
    private void OnApplicationQuit()
    {
        // This only clears the send flag; the worker loop ends through _heartQuit in OnDestroy.
        StopHeart();
    }

    /// <summary>
    /// Guarded by ecsShow, so a second back key does not open a second dialog.
    /// </summary>
    private void ShowQuitWindow()
    {
        if (ecsShow)
        {
            return;
        }
        ecsShow = true;
        // Confirming quits; cancelling clears ecsShow so the next back key can open the dialog
        // again.
        PopupMessageManager.Instance.ShowDialog("通知", "确定要退出游戏吗？", (_sure) =>
        {
            if (_sure)
            {
                Application.Quit();
            }
            else
            {
                LogController.Log(this, "[ShowQuitWindow]  ==>>取消退出游戏");
                ecsShow = false;
            }
        });
    }
}
