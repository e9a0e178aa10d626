/*
 * Keeps two lookup tables per sound kind inside a singleton: one maps an enum value to a resource
 * path and one maps it to a loaded AudioClip. InitBackgroundMusic and InitAudioClip add only path
 * entries. The two getters read only the clip tables, never the path tables, so a path entry alone
 * never makes a getter return a clip.
 */
using System.Collections.Generic;
using UnityEngine;
using LogFramework;

namespace Game.Core.Music
{
    /// <summary>
    /// Maps sound enums to clip paths and loaded clips. The fill methods are never called, so the
    /// dictionaries start empty.
    /// </summary>
    public class MusicAlbum : Singleton<MusicAlbum>
    {
        public enum BackgroundMusic
        {
            MenuMusic,
            GamePlayMusic
        }
        public enum FxSound
        {
            ButtonClick,
            ToggleClick,
            ShowPanel,
            ClosePanel
        }
        private Dictionary<BackgroundMusic, string> backgroundMusicPaths = null;
        private Dictionary<BackgroundMusic, AudioClip> backgroundMusics = null;

        private Dictionary<FxSound, string> fxSoundPaths = null;
        private Dictionary<FxSound, AudioClip> fxSounds = null;


        public MusicAlbum()
        {
            LogController.Log(this, "MusicAlbum Init");
            backgroundMusicPaths = new Dictionary<BackgroundMusic, string>();
            backgroundMusics = new Dictionary<BackgroundMusic, AudioClip>();

            fxSoundPaths = new Dictionary<FxSound, string>();
            fxSounds = new Dictionary<FxSound, AudioClip>();
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a key already present, so calling this or
        /// InitAudioClip a second time throws on the first entry.
        /// </summary>
        void InitBackgroundMusic()
        {
            backgroundMusicPaths.Add(BackgroundMusic.MenuMusic, "Audios/BackgroundMusics/MenuMusic");
            backgroundMusicPaths.Add(BackgroundMusic.GamePlayMusic, "Audios/BackgroundMusics/GamePlayMusic");
        }

        void InitAudioClip()
        {
            fxSoundPaths.Add(FxSound.ButtonClick, "Audios/FxSounds/ButtonClick");
            fxSoundPaths.Add(FxSound.ToggleClick, "Audios/FxSounds/ToggleClick");
            fxSoundPaths.Add(FxSound.ShowPanel, "Audios/FxSounds/ShowPanel");
            fxSoundPaths.Add(FxSound.ClosePanel, "Audios/FxSounds/ClosePanel");
        }

        /// <summary>
        /// A clip that isn't loaded gives null.
        /// </summary>
        public AudioClip GetBackgroundMusic(BackgroundMusic musicType)
        {
            // Checking ContainsKey first makes an absent key give null instead of the
            // KeyNotFoundException the indexer would throw.
            if (backgroundMusics.ContainsKey(musicType))
            {
                return backgroundMusics[musicType];
            }
            return null;
        }

        public AudioClip GetFxSound(FxSound fxType)
        {
            // Effects use the same pattern: a missing key yields null, not an exception.
            if (fxSounds.ContainsKey(fxType)) 
            {
                return fxSounds[fxType];
            }
            return null;
        }
    }
}
