/*
 * Scene object for the hall. It loads HallScene, and in CreateView turns off multi-click,
 * initialises the threaded log saver and the hall module, and checks the canvas. It then starts
 * the hall music and runs the background and main-menu steps. Unlike the game scenes, it does not
 * call LoadingModule.
 */
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Music;
using LogFramework;
using Game.Core.PopupMessage;
using Game.Module.Hall;
namespace Game.Core.Scene
{
    public class HallScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.HallScene;
            }
        }
        public override string scenePath
        {
            get
            {
                return "Scenes/HallScene";
            }
        }
        public override string sceneName
        {
            get
            {
                return "HallScene";
            }
        }
        public override void CreateView()
        {
            MonoSingleton<GameManager>.Instance.SupportMultiClick(false);
            // Runs on every entry to the hall, so both Init calls repeat each time a game returns
            // here.
            LogSaverByThread.Instance.Init();
            Singleton<HallModule>.Instance.Init();
            LogController.Log(this, "[HallScene] CreateView");
            Singleton<UICanvasManager>.Instance.CheckCanvasExist();
            PlaySceneMusic();
            ShowBackground();
            ShowMainMenu();
        }

        //播放场景音乐
        public override void PlaySceneMusic()
        {
            string path = "Audios/Musics/hallMusic";
            Singleton<MusicManager>.Instance.PlayMusic(path, true);
        }

        //展示背景图
        private void ShowBackground()
        {

        }

        //展示主菜单
        private void ShowMainMenu()
        {

        }
    }
}
