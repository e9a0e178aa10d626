/*
 * Responds to the app moving to the background and back. On pause it records the server time. On
 * resume it logs the gap and, in the hall, sends a heartbeat through the login module. Both
 * resuming and regaining focus send the player to the login scene with a tip when the device has
 * no network, unless login is already showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LogFramework;
using Game.Core.PopupMessage;
using Game.Core.Scene;
using Game.Core.Net;

//唤醒睡眠管理类
namespace Game.Core.SleepWakeup
{
    public class SleepWakeupManager : MonoSingleton<SleepWakeupManager>
    {
        /// <summary>
        /// Set when the app goes to the background; OnResume logs the gap.
        /// </summary>
        int pauseTimeStamp; //睡眠时间戳

        /// <summary>
        /// Set in OnResume. Subtracting pauseTimeStamp gives the logged gap; for example, a pause
        /// at 1000 and a resume at 1075 log 75.
        /// </summary>
        int resumeTimeStamp; //醒来时间戳

        private const int MaxSleepGap = 60;//短时间内冲睡眠唤醒游戏保护,大于这个时间则重连，小于这个时间则尝试发消息
        int recordZJKFTurnNum=0;
        void Awake()
        {
            // Registers this component as MonoSingleton's static instance.
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
        }

        void OnBRDZGameStart(Event.EventParameters param)
        {
        }

        //手机切后台回前台，或者启动时调用,这个函数会有两次调用，app后台和app启动时手机睡眠唤醒,
        private void OnApplicationPause(bool pause)
        {
            LogController.LogWorning(this, "OnApplicationPause : " + pause+"           " + Application.internetReachability);
            if (pause)
            {
                // Only the pause branch sets this. A resume with no earlier pause logs a gap
                // measured from 0.
                pauseTimeStamp = DateUtils.GetNowServerTime();
            }
            else
            {
                // Runs before the login-scene check, so the timestamp and log happen in every
                // scene.
                OnResume();
                if(MonoSingleton<AppSceneManager>.Instance.CurrentSceneType==SceneType.LoginScene)
                {
                    return;
                }
                // The tip comes after EnterScene, whose first step clears the old UI views.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene, false);
                    Singleton<PopupMessageManager>.Instance.ShowTip("请先联网再游戏", TipPosition.Middle, 0.5f);
                }
            }
        }

        //和OnApplicationPause的手继睡眠触发情况有些不同
        void OnApplicationFocus(bool focus)
        {
            // Regaining focus triggers the same check that OnApplicationPause runs on resume. Both
            // can fire for a single switch, and the second EnterScene is dropped while the first
            // load runs.
            if (!focus)
            {
            }
            else
            {
                if (MonoSingleton<AppSceneManager>.Instance.CurrentSceneType == SceneType.LoginScene)
                {
                    return;
                }
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene, false);
                    Singleton<PopupMessageManager>.Instance.ShowTip("请先联网再游戏", TipPosition.Middle, 0.5f);
                }
            }
        }

        private void OnPause()
        {
        }

        private void OnZJKFPause()
        {
        }

        private void OnBRDZPause()
        {
        }

        //处理手机解锁后的事件
        private void OnResume()
        {
            //记录解锁的时间戳
            resumeTimeStamp = DateUtils.GetNowServerTime();
            LogController.Log(this, "zzz~~~ [SleepWakeupManager] 睡眠唤醒，时间戳:" + resumeTimeStamp + "，时间差:" + (resumeTimeStamp - pauseTimeStamp)+ "，Socket状态："+Singleton<GameSocket>.Instance.Connected );

            //根据不同场景执行不同方法
            switch (MonoSingleton<AppSceneManager>.Instance.CurrentSceneType)
            {
                // Only the hall gets extra handling; login and the game scenes just log.
                case SceneType.LoginScene:
                    break;
                case SceneType.HallScene:
                    Game.Module.Login.LoginModule.Instance.SendHeart();
                    OnHallResume();
                    break;
                default:
                    break;
            }
        }
        //手机解锁后，从睡眠状态重新进入大厅
        private void OnHallResume()
        {

        }



        //手机解锁后，从睡眠状态重新进入紫金宫殿的处理方法
        private void OnZJKFResume()
        {
            StartCoroutine(ResumeZJKF());
        }
        private IEnumerator ResumeZJKF()
        {
            yield return new WaitForEndOfFrame();
            LogController.Log(this, "zzz~~~ [SleepWakeupManager] ResumeZJKF() 熄屏后触发 Dotween.KillAll()");
            DG.Tweening.DOTween.KillAll();
            yield return new WaitForEndOfFrame();
            LogController.Log(this, "zzz~~~ [SleepWakeupManager] ResumeZJKF() 熄屏后触发 EventID.ZJKFSleepWakeup 事件");

        }
    }
}
