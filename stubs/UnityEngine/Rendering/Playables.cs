// Stand-in for UnityEngine.Playables (PlayableAsset, PlayableDirector) and UnityEngine.Timeline.TimelineAsset
// (Unity engine, Timeline): tracks are not evaluated; a director plays an asset for the asset's duration in game time.
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        /// <summary>How long the asset plays, in seconds; without an end of its own, for ever.</summary>
        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }
    }

    public class PlayableDirector : Behaviour
    {
        [SerializeField] PlayableAsset m_PlayableAsset;

        bool m_playing;
        double m_time;
        float m_playedFrom;

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                m_PlayableAsset = value;
                m_playing = false;
                m_time = 0;
            }
        }

        public double duration
        {
            get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0; }
        }

        /// <summary>Playing from Play until the asset's duration has passed; then paused again at the start.</summary>
        public PlayState state
        {
            get
            {
                Advance();
                return m_playing ? PlayState.Playing : PlayState.Paused;
            }
        }

        /// <summary>The playing position in seconds.</summary>
        public double time
        {
            get
            {
                Advance();
                return m_time;
            }
        }

        /// <summary>Plays the asset from the current position.</summary>
        public void Play()
        {
            if (m_PlayableAsset == null || m_playing) return;
            m_playing = true;
            m_playedFrom = Time.time - (float)m_time;
        }

        void Advance()
        {
            if (!m_playing) return;
            m_time = Time.time - m_playedFrom;
            if (m_time >= duration)
            {
                m_playing = false;
                m_time = 0;
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>A timeline of the given fixed duration, for cutscenes in the data.</summary>
    public class TimelineAsset : PlayableAsset
    {
        [SerializeField] double m_FixedDuration;

        public override double duration
        {
            get { return m_FixedDuration; }
        }
    }
}
