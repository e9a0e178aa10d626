using Game.Core.Resource;
using UnityEngine;

namespace Game.Core.Music
{
    /// <summary>
    /// The card game's sound effects.
    /// </summary>
    public enum ZJKFFxSounds
    {
    }

    /// <summary>
    /// Loads the card game's voice and effect clips by name.
    /// </summary>
    public class ZJKFAlbum : Singleton<ZJKFAlbum>
    {
        public AudioClip GetNiuAudioMale(int niuType)
        {
            return Load("Audios/ZJKF/Male/niu_" + niuType);
        }

        public AudioClip GetNiuAudioFemale(int niuType)
        {
            return Load("Audios/ZJKF/Female/niu_" + niuType);
        }

        public AudioClip GetFxSounds(ZJKFFxSounds fx)
        {
            return Load("Audios/ZJKF/FxSounds/" + fx);
        }

        private AudioClip Load(string path)
        {
            AudioClip clip = null;
            ResourcesManager.Instance.LoadAsset(path, (AudioClip c) => clip = c, false, true);
            return clip;
        }
    }
}
