// Stand-in for UnityEngine.Animator, AnimationClip and AnimatorClipInfo (Unity engine): animation is not played
// back; an animator keeps its parameters and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length;

        AnimationClip()
        {
        }

        /// <summary>The clip's length in seconds.</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip m_Clip;
        readonly float m_Weight;

        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            m_Clip = clip;
            m_Weight = weight;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float weight
        {
            get { return m_Weight; }
        }
    }

    public sealed class Animator : Behaviour
    {
        // The clips of the controller's states, each state named after its clip; the first is the default state.
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];

        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_triggers = new HashSet<string>();
        string m_state;
        float m_speed = 1f;

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        public float GetFloat(string name)
        {
            m_floats.TryGetValue(name, out float value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            m_ints[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        /// <summary>Sets the trigger; it stays set, as no state machine is run to consume it.</summary>
        public void SetTrigger(string name)
        {
            m_triggers.Add(name);
        }

        public void Play(string stateName)
        {
            m_state = stateName;
        }

        /// <summary>The clip of the current state (the one last played, else the default state), or none when
        /// the animator has no clip of that name.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string state = m_state ?? (m_Clips.Length > 0 && m_Clips[0] != null ? m_Clips[0].name : null);
            foreach (AnimationClip clip in m_Clips)
            {
                if (clip != null && clip.name == state) return new[] { new AnimatorClipInfo(clip, 1f) };
            }
            return new AnimatorClipInfo[0];
        }
    }
}
