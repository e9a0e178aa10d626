/*
 * Scene object for the RewardGameScene type. It loads the shared GameScene and, once loaded, turns
 * off multi-click, checks the canvas and calls LoadingModule.CanDispear. It then shows the
 * RewardGameModule singleton's scene and plays the game music.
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
    public class RewardScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.RewardGameScene;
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
            LogController.Log(this, " CreateView");
            Singleton<UICanvasManager>.Instance.CheckCanvasExist();
            Singleton<LoadingModule>.Instance.CanDispear();
            // When leaving this scene type, AppSceneManager.EnterScene copies RewardPersonaId into
            // PersonaId.
            GameModuleSingleton<RewardGameModule>.Instance.ShowScene();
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
