/*
 * Every scene object supplies its type, Unity scene name and path, a CreateView hook that
 * AppSceneManager calls after loading, and its music.
 */
using Game.Core.Event;

namespace Game.Core.Scene
{
    public abstract class SceneBase
    {
        public abstract SceneType sceneType { get; }

        public abstract string scenePath { get; }

        public abstract string sceneName { get; }

        public abstract void CreateView();

        public abstract void PlaySceneMusic();
    }
}
