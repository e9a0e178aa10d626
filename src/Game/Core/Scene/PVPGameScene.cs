/*
 * Scene object for player-versus-player play. It loads the shared GameScene and, once loaded,
 * turns off multi-click, checks the canvas and starts the game music. It then shows the scene of
 * whichever module GameModuleDataManager reports as current.
 */
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Music;
using LogFramework;
using Game.Core.PopupMessage;
using Game.Core.GameData;
using Game.GameModule;
using Game.Module.Loading;
namespace Game.Core.Scene
{
    public class PVPGameScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.PVPGameScene;
            }
        }
        public override string scenePath
        {
            get
            {
                return "Scenes/GameScene";
            }
        }
        public override string sceneName
        {
            get
            {
                return "GameScene";
            }
        }
        public override void CreateView()
        {
            MonoSingleton<GameManager>.Instance.SupportMultiClick(false);
            LogController.Log(this, "[PVPGameScene] CreateView");
            Singleton<UICanvasManager>.Instance.CheckCanvasExist();
            PlaySceneMusic();
            // Same module lookup as PVEGameScene; the two differ only in sceneType and log text.
            GameModuleDataManager.Instance.CurrentGameModule().ShowScene();
        }

        //播放场景音乐
        public override void PlaySceneMusic()
        {
            string path = "Audios/Musics/gameMusic";
            Singleton<MusicManager>.Instance.PlayMusic(path, true);
        }
    }
}
