/*
 * Plays background music and sound effects through two AudioSource components on one persistent
 * GameObject made in the singleton's constructor. Volumes are read from PlayerPrefs at
 * construction. The Set methods change and save them, while the ChangeVolume and VolumeMute events
 * on the EventBus change the sources without saving. Clips are either loaded by path through
 * ResourcesManager and played in its callback, or taken from ZJKFAlbum by type and played at once.
 */
using Game.Core.Const;
using Game.Core.Event;
using Game.Core.Resource;
using Game.Core.ResourcesBundle;
using UnityEngine;

namespace Game.Core.Music
{

    public class MusicManager : Singleton<MusicManager>, IManager
    {
        private AudioSource musicSource;
        private AudioSource fxSource;
        private GameObject musicManagerGO;

        public MusicManager()
        {

            // musicManagerGO is always null when the constructor runs, so this block always
            // creates the object; DontDestroyOnLoad keeps both sources alive across scene loads.
            if (musicManagerGO == null)
            {
                musicManagerGO = new GameObject("[MusicManager]");
                UnityEngine.Object.DontDestroyOnLoad(musicManagerGO);
                musicSource = musicManagerGO.AddComponent<AudioSource>();
                fxSource = musicManagerGO.AddComponent<AudioSource>();
                musicSource.loop = false;
                musicSource.playOnAwake = false;
                fxSource.loop = false;
                fxSource.playOnAwake = false;
            }
            LogFramework.LogController.Log(this, " Init");
            EventBus.Instance.Register(EventID.ChangeVolume, OnVolumeChange);
            EventBus.Instance.Register(EventID.VolumeMute, OnVolumeMute);

            // With no stored key, the default of 1 gives full volume on first launch.
            BackgroundMusicVolume = PlayerPrefs.GetFloat(AppConst.bgMusic, 1);
            FXVolume = PlayerPrefs.GetFloat(AppConst.audio, 1);
        }

        public float BackgroundMusicVolume
        {
            get { return musicSource.volume; }
            set { musicSource.volume = value; }
        }

        public float FXVolume
        {
            get { return fxSource.volume; }
            set { fxSource.volume = value; }
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="clipPath"></param>
        public void PlayMusic(string clipPath, bool loop = true)
        {
            // The clip is assigned and played only inside the load callback; loop is set after
            // Play, which still applies to the clip now playing.
            ResourcesManager.Instance.LoadAsset(clipPath, (AudioClip clip) =>
            {
                musicSource.clip = clip;
                musicSource.Play();
                musicSource.loop = loop;
            }, false, true);

        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="clipPath"></param>
        public void PlayFxSound(string clipPath, bool loop = false)
        {
            ResourcesManager.Instance.LoadAsset(clipPath, (AudioClip clip) =>
            {

                // PlayOneShot lets several effects overlap on the single fxSource without
                // replacing its clip.
                fxSource.PlayOneShot(clip);
            }, false, true);

        }

        public void PlayFxSound(AudioClip clip, bool loop = false)
        {
            fxSource.PlayOneShot(clip);
        }

        /// <summary>
        /// isMale chooses the male or female clip table in ZJKFAlbum for the same niuType.
        /// </summary>
        public void PlayZJKFNiuTypeAudio(int niuType, bool isMale)
        {
            AudioClip clip;
            if (isMale)
            {
                clip = ZJKFAlbum.Instance.GetNiuAudioMale(niuType);
            }
            else
            {
                clip = ZJKFAlbum.Instance.GetNiuAudioFemale(niuType);
            }

            fxSource.PlayOneShot(clip);
        }
        public void PlayZJKFFxAudio(ZJKFFxSounds fx)
        {
            AudioClip clip = ZJKFAlbum.Instance.GetFxSounds(fx);
            fxSource.PlayOneShot(clip);
        }
        /// <summary>
        /// 停止背景音乐播放
        /// </summary>
        public void StopBackgroundMusic()
        {
            musicSource.Stop();
        }

        #region 事件响应函数
        void OnVolumeChange(EventParameters parameters)
        {
            // Index 0 is the music volume and index 1 the effects volume; unlike SetMusicVolume
            // and SetAudioVolume, this does not write PlayerPrefs, so the next launch returns to
            // the saved values.
            float musicVolume = parameters.GetData<float>(0);
            float fxVolume = parameters.GetData<float>(1);

            musicSource.volume = musicVolume;
            fxSource.volume = fxVolume;
        }
        /// <summary>
        /// 静音
        /// </summary>
        /// <param name="parameters"></param>
        void OnVolumeMute(EventParameters parameters)
        {
            // Mute is separate from volume, so unmuting restores the volumes already set.
            bool isMute = parameters.GetData<bool>(0);
            musicSource.mute = isMute;
            fxSource.mute = isMute;
        }

        void OnSleepWakeup(EventParameters parameters)
        {
            if (fxSource.isPlaying)
            {
                fxSource.Stop();
            }
        }

        #endregion


        /// <summary>
        /// 设置游戏音乐音量
        /// </summary>
        /// <param name="_volume"></param>
        public void SetMusicVolume(float _volume)
        {
            BackgroundMusicVolume = _volume;
            // Saved at once under the bgMusic key, which the constructor reads on the next run.
            PlayerPrefs.SetFloat(AppConst.bgMusic, _volume);

        }
        /// <summary>
        /// 设置音效音量
        /// </summary>
        /// <param name="_volume"></param>
        public void SetAudioVolume(float _volume)
        {
            FXVolume = _volume;
            PlayerPrefs.SetFloat(AppConst.audio, _volume);
        }
        /// <summary>
        /// GameManager calls this during startup; all setup happens in the constructor.
        /// </summary>
        public void Init()
        {



        }
    }
}
