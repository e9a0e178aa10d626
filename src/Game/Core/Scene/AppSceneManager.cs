/*
 * Switches between game scenes. EnterScene refuses new requests while a load is running. It clears
 * the UI, posts SceneExit for the outgoing scene type, builds the scene object for the requested
 * type, shows a loading screen and starts an asynchronous load. The coroutine passes load progress
 * to the loading module and lets the scene activate once progress reaches 0.89. It then clears
 * isLoading, calls CreateView on the scene object and frees unused assets. DontDestroyOnLoad keeps
 * this manager and its state alive across loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using LogFramework;
using Game.Core.Canvas;

namespace Game.Core.Scene
{
    /// <summary>
    /// 场景管理类
    /// </summary>
    public class AppSceneManager : MonoSingleton<AppSceneManager>
    {
        /// <summary>
        /// Holds the default SceneType value until the first EnterScene. SleepWakeupManager also
        /// reads it.
        /// </summary>
        private SceneType currentSceneType;
        public SceneType CurrentSceneType
        {
            get
            {
                return currentSceneType;
            }
        }
        /// <summary>
        /// Replaced on every EnterScene; its CreateView runs only after the new Unity scene has
        /// loaded.
        /// </summary>
        public SceneBase currentScene { get; private set; }

        private GameObject sceneManagerGO; //场景管理器根节点

        // 异步加载场景.
        public AsyncOperation async;

        //标记位，当前是否正在加载场景
        private bool isLoading;

        private void Awake()
        {
            // Registers this component as MonoSingleton's static instance.
            base.Awake();
        }

        /// <summary>
        /// 初始化操作.
        /// </summary>
        /// <returns>空.</returns>
        void Start()
        {
            // Keeps this object alive through LoadSceneAsync, so the running coroutine and the
            // stored scene state survive the switch.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// 进入场景.
        /// </summary>
        /// <param name="type">场景的类型.</param>
        public void EnterScene(SceneType type, bool isReEnterGame = false)
        {
            // isLoading is cleared only in AsyncLoadScene after the new scene is active. Any
            // EnterScene call in between is dropped with a warning.
            if (isLoading)
            {
                Debug.LogWarning("[AppSceneManager]场景加载未完成，请稍后再试");
                return;
            }
            // Restores normal time speed so the next scene does not inherit a slowed or paused
            // timeScale.
            Time.timeScale = 1;
            isLoading = true;
            //清空所有的UI视图
            Singleton<UICanvasManager>.Instance.ThrowOldViewToGarbage();
            //如果从回放界面退出，回到PVP对战，要重新赋值玩家id
            if (currentSceneType == SceneType.RewardGameScene)
            {
                Game.Core.GameData.GameDataManager.Instance.PersonaId = Game.Core.GameData.GameDataManager.Instance.RewardPersonaId;
            }
            //派发场景退出的事件
            Singleton<Event.EventBus>.Instance.Post(Event.EventID.SceneExit, new Event.EventParameters(currentSceneType));
            //根据指定类型生成场景对象
            switch (type)
            {
                // Each call creates a new scene object. The four game types all load the same
                // GameScene and differ only in CreateView.
                case SceneType.LoginScene:
                    currentScene = new LoginScene();
                    break;
                case SceneType.HallScene:
                    currentScene = new HallScene();
                    break;
                case SceneType.PVEGameScene:
                    currentScene = new PVEGameScene();
                    break;
                case SceneType.PVPGameScene:
                    currentScene = new PVPGameScene();
                    break;
                case SceneType.GuideScene:
                    currentScene = new GuideScene();
                    break;
                case SceneType.RewardGameScene:
                    currentScene = new RewardScene();
                    break;
            }

            //记录当前场景类型
            currentSceneType = type;

            // StartCoroutine runs AsyncLoadScene up to its first yield at once. The first
            // ChangeProgress call therefore happens inside this EnterScene call, after
            // ShowLoading.
            ShowLoading(isReEnterGame, type);

            // The scene is loaded by sceneName; scenePath plays no part here.
            StartCoroutine(AsyncLoadScene(currentScene.sceneName));

        }

        private void ShowLoading(bool isReEnterGame, SceneType _type)
        {
            // A re-entry skips the loading screen, though the coroutine still sends progress
            // updates.
            if (isReEnterGame) return;
            Game.Module.Loading.LoadingType loadingType = Game.Module.Loading.LoadingType.Normal;
            // Example: PVPGameScene gives Match, HallScene or LoginScene gives Progress. The
            // initial Normal value is always overwritten.
            if (_type == SceneType.PVPGameScene || _type == SceneType.PVEGameScene || _type == SceneType.RewardGameScene || _type == SceneType.GuideScene)
            {
                loadingType = Game.Module.Loading.LoadingType.Match;
            }
            else
            {
                loadingType = Game.Module.Loading.LoadingType.Progress;
            }
            Singleton<Game.Module.Loading.LoadingModule>.Instance.ShowLoading(loadingType);
        }
        /// <summary>
        /// 异步加载场景.
        /// </summary>
        /// <returns>迭代器.</returns>
        /// <param name="sceneName">场景名称.</param>
        IEnumerator AsyncLoadScene(string sceneName)
        {
            async = SceneManager.LoadSceneAsync(sceneName);
            async.allowSceneActivation = false;
            while (!async.allowSceneActivation)
            {
                Singleton<Game.Module.Loading.LoadingModule>.Instance.ChangeProgress(async.progress);
                // Unity holds progress at 0.9 while activation is blocked, so 0.89 catches that
                // point. Setting the flag ends the loop after this frame's wait.
                if (async.progress >= 0.89f)
                {
                    async.allowSceneActivation = true;
                }
                yield return new WaitForEndOfFrame();
            }
            // Waits until activation has finished before building the view.
            yield return async;
            yield return new WaitForEndOfFrame();
            LogController.Log(this, "异步加载场景完成，调用 " + currentSceneType + " 的currentScene.CreateView()", ColorType.Green);
            // Cleared before CreateView, so an EnterScene call made from inside CreateView is
            // accepted.
            isLoading = false;
            currentScene.CreateView();
            // Runs after the view is built: frees assets left from the old scene, then forces a
            // managed garbage collection.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();


        }

    }
}
