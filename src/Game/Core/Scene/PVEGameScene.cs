/*
 * Scene object for player-versus-environment play. It loads the shared GameScene and, once loaded,
 * turns off multi-click, checks the canvas and starts the game music. It then asks
 * GameModuleDataManager for the current game module and shows that module's scene.
 */
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Music;
using LogFramework;
using Game.Core.PopupMessage;
using Game.Core.GameData;
using Game.Module.Loading;
using Game.GameModule;

namespace Game.Core.Scene
{
    public class PVEGameScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.PVEGameScene;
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
            LogController.Log(this, "[PVEGameScene] CreateView");
            Singleton<UICanvasManager>.Instance.CheckCanvasExist();
            // Music starts before the module builds its scene; GuideScene and RewardScene show the
            // scene first and play music last.
            PlaySceneMusic();
            //创建游戏对象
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
