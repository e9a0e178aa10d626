/*
 * Scene object for login. It loads LoginScene and, in CreateView, turns off multi-click,
 * initialises the login module and stops the background music instead of starting a track.
 */
using UnityEngine;
using Game.Core.Canvas;
using Game.Core.Music;
using LogFramework;
using Game.Module.Login;
using Game.Core.PopupMessage;
namespace Game.Core.Scene
{
    public class LoginScene : SceneBase
    {
        public override SceneType sceneType
        {
            get
            {
                return SceneType.LoginScene;
            }
        }
        public override string scenePath
        {
            get
            {
                return "Scenes/LoginScene";
            }
        }
        public override string sceneName
        {
            get
            {
                return "LoginScene";
            }
        }
        public override void CreateView()
        {
            MonoSingleton<GameManager>.Instance.SupportMultiClick(false);
            Singleton<LoginModule>.Instance.Init();
            // CreateView does not call PlaySceneMusic, so entering login leaves no music playing.
            Singleton<MusicManager>.Instance.StopBackgroundMusic();
        }


        //播放场景音乐
        public override void PlaySceneMusic()
        {
            string path = "Audios/Musics/GameMusic.mp3";
            Singleton<MusicManager>.Instance.PlayMusic(path, true);
        }
    }
}
