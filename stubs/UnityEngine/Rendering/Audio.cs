// Stand-in for UnityEngine.AudioClip, AudioSource and UnityEngine.Audio.AudioMixer (Unity engine): no sound is
// output; a source knows what it plays and for how long, a mixer keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        AudioClip()
        {
        }

        /// <summary>The clip's length in seconds (a blank placeholder clip has none).</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    /// <summary>Playback runs on the player's clock (Time.realtimeSinceStartup), which timeScale does not slow,
    /// and lasts a clip's length divided by the pitch.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;

        bool m_playing;
        float m_playStart, m_playLength;
        float m_oneShotsEnd;
        AudioClip m_lastOneShot;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        /// <summary>Turning looping off lets the clip play to the end of the current round, then stop.</summary>
        public bool loop
        {
            get { return m_Loop; }
            set
            {
                if (m_Loop && !value && m_playing && m_playLength > 0f)
                {
                    float rounds = (float)System.Math.Floor((Now - m_playStart) / m_playLength);
                    m_playStart += rounds * m_playLength;
                }
                m_Loop = value;
            }
        }

        /// <summary>Whether the clip or a one-shot is still playing.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_playing && !m_Loop && Now - m_playStart >= m_playLength) m_playing = false;
                return m_playing || Now < m_oneShotsEnd;
            }
        }

        static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        float LengthOf(AudioClip clip)
        {
            return m_Pitch == 0f ? float.PositiveInfinity : clip.length / Mathf.Abs(m_Pitch);
        }

        bool CanPlay()
        {
            if (enabled && gameObject != null && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (m_audioClip == null || !CanPlay()) return;
            m_playing = true;
            m_playStart = Now;
            m_playLength = LengthOf(m_audioClip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null || !CanPlay()) return;
            m_lastOneShot = clip;
            m_oneShotsEnd = Mathf.Max(m_oneShotsEnd, Now + LengthOf(clip));
        }

        /// <summary>Stops the clip and the one-shots.</summary>
        public void Stop()
        {
            m_playing = false;
            m_oneShotsEnd = 0f;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset: its exposed parameters (volumes in decibels) by name.</summary>
    public class AudioMixer : Object
    {
        [SerializeField] Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Parameters.TryGetValue(name, out value);
        }
    }
}
