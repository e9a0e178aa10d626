// Stand-in for the Unity engine: AudioSource as plain state; no sound is output.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        [SerializeField]
        private float m_Volume = 1f;
        private bool playing;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>Playing from Play until Stop (no output here, so a clip does not run out).</summary>
        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Plays a clip over the current one; the source counts as playing until Stop.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                playing = true;
            }
        }
    }
}
