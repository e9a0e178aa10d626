/*
 * Scene object for the guide mode. It loads the shared GameScene and, once loaded, turns off
 * multi-click, makes sure the UI canvas exists and calls LoadingModule.CanDispear. It then shows
 * the guide module's scene and starts the game music.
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
    public class GuideScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.GuideScene;
            }
        }
        public override string scenePath
        {
            get
            {
                // AppSceneManager loads by sceneName, not by this path.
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
            LogController.Log(this, " CreateView");
            Singleton<UICanvasManager>.Instance.CheckCanvasExist();
            Singleton<LoadingModule>.Instance.CanDispear();
            // Unlike PVE and PVP, which get their module from GameModuleDataManager, this scene
            // always uses the GuideGameModule singleton.
            GameModuleSingleton<GuideGameModule>.Instance.ShowScene();
            PlaySceneMusic();
        }

        //播放场景音乐
        public override void PlaySceneMusic()
        {
            string path = "Audios/Musics/gameMusic";
            Singleton<MusicManager>.Instance.PlayMusic(path, true);
        }
    }
}
