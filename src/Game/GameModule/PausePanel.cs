/*
 * Pause menu that stops the game clock while it is open and lets the player resume, return to the
 * hall scene, or switch music and sound effects on and off. Start finds its buttons and icons by
 * child path, shows the icons for the current volumes, wires the clicks, calls BelvoLor.openAd
 * with the pause ad id and then sets Time.timeScale to zero. Resuming sets the time scale back to
 * one and destroys the panel.
 */
using DG.Tweening;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.Music;
using Game.Core.Scene;
using LogFramework;
using welvabex;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GameModule{
    public class PausePanel : MonoBehaviour ,IPanel {

        private Button goonBtn;
        private Button musicBtn;
        private Button audioBtn;
        private Button mainBtn;
        private Image musicImage;
        private Image audioImage;
        public Sprite[] musics;
        public Sprite[] audios;
        void Start () {

            goonBtn = transform.Find("background/continue").GetComponent<Button>();
            mainBtn = transform.Find("background/main").GetComponent<Button>();
            musicBtn = transform.Find("background/music").GetComponent<Button>();
            audioBtn = transform.Find("background/audio").GetComponent<Button>();
            musicImage = transform.Find("background/music").GetComponent<Image>();
            audioImage = transform.Find("background/audio").GetComponent<Image>();

            // Each volume is used directly as a sprite index, so musics and audios need an entry
            // for every value the volume can hold; the toggles below only set 0 and 1.
            musicImage.sprite = musics[(int)Singleton<MusicManager>.Instance.BackgroundMusicVolume];
            audioImage.sprite = audios[(int)Singleton<MusicManager>.Instance.FXVolume];

            goonBtn.onClick.AddListener(GoonBtn);
            mainBtn.onClick.AddListener(MainBtn);
            musicBtn.onClick.AddListener(ChangeMusicVolume);
            audioBtn.onClick.AddListener(ChangeAudioVolume);

            // Only a successful ad result reports the pause count to LyAnalytics; the game is
            // paused whatever the ad does.
            OpenAdResultCallback pauseCallback = (bool isSuccess) =>
            {
                if (isSuccess)
                {
                    LyAnalytics.eventNum(AppConst.Um_pause_count);
                }
            };
            BelvoLor.openAd(AppConst.Ad_pause, pauseCallback);
            Time.timeScale = 0;
        }

        private void GoonBtn()
        {
            // Time.timeScale is global, so resuming must put it back to 1 or the game stays frozen
            // after the panel is gone.
            Time.timeScale = 1;
            Destroy(gameObject);
        }

        private void MainBtn()
        {
            MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.HallScene);
        }

        public void HidePanel(bool destroyAfterAnimation = true)
        {

        }

        public void ShowPanel()
        {

        }

        /// <summary>
        /// Any nonzero volume counts as on and is switched to 0, zero goes to 1, and the icon is
        /// set to match the new value; ChangeAudioVolume does the same for effects.
        /// </summary>
        private void ChangeMusicVolume()
        {
            if (Singleton<MusicManager>.Instance.BackgroundMusicVolume == 0)
            {
                Singleton<MusicManager>.Instance.SetMusicVolume(1);
                musicImage.sprite = musics[1];
            }
            else
            {
                Singleton<MusicManager>.Instance.SetMusicVolume(0);
                musicImage.sprite = musics[0];
            }
        }

        private void ChangeAudioVolume()
        {
            if (Singleton<MusicManager>.Instance.FXVolume == 0)
            {
                Singleton<MusicManager>.Instance.SetAudioVolume(1);
                audioImage.sprite = audios[1];
            }
            else
            {
                Singleton<MusicManager>.Instance.SetAudioVolume(0);
                audioImage.sprite = audios[0];
            }
        }
    }
}
