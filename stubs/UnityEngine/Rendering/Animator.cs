// Stand-in for UnityEngine.Animator, AnimationClip and AnimatorClipInfo (Unity engine): nothing is drawn; an animator
// keeps its parameters and plays the clip of its state in game time, sending the clip's animation events (a short
// list kept with the prefab's data) to the scripts on its object as Unity does. Enabling the animator starts its
// default state (the first clip) again; Play, or the trigger or bool a clip names as its way in, starts that clip,
// and at its end the default state is back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    [System.Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] internal AnimationEvent[] m_Events = new AnimationEvent[0];
        [SerializeField] internal string m_EnteredBy;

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
            if (value) Enter(m_Clips.FirstOrDefault(c => c != null && c.m_EnteredBy == name));
        }

        /// <summary>Sets the trigger; it stays set unless a clip is entered by it.</summary>
        public void SetTrigger(string name)
        {
            m_triggers.Add(name);
            AnimationClip clip = m_Clips.FirstOrDefault(c => c != null && c.m_EnteredBy == name);
            if (clip != null) m_triggers.Remove(name);
            Enter(clip);
        }

        public void Play(string stateName)
        {
            m_state = stateName;
            Enter(m_Clips.FirstOrDefault(c => c != null && c.name == stateName));
        }

        AnimationClip m_playing;
        float m_time;

        void Enter(AnimationClip clip)
        {
            if (clip == null) return;
            m_state = clip.name;
            m_playing = clip;
            m_time = -1f;
        }

        /// <summary>Called by the player loop when the animator is enabled: the default state starts again.</summary>
        internal void Restart()
        {
            m_state = null;
            Enter(m_Clips.FirstOrDefault());
        }

        /// <summary>One animation step after Update: the playing clip advances and sends the events it passes.</summary>
        internal void Advance(float deltaTime)
        {
            AnimationClip clip = m_playing;
            if (clip == null || !enabled) return;
            float from = m_time;
            m_time = from < 0f ? 0f : from + deltaTime * m_speed;
            foreach (AnimationEvent e in clip.m_Events.Where(e => e.time > from && e.time <= m_time).ToList())
            {
                foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                {
                    Messages.Send(mb, e.functionName, e.intParameter);
                }
            }
            if (m_playing == clip && m_time >= clip.length)
            {
                m_playing = null;
                m_state = null;
            }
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
