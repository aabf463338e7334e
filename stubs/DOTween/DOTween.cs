// Stand-in for DG.Tweening (DOTween): the tween engine. Tweens run each frame after the Update messages, by
// Time.deltaTime, from the value their target has when they start (after any delay) to the end value.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Headless;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        InOutCubic,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        /// <summary>Tweens any float from its getter to endValue over duration seconds.</summary>
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play(new TweenerCore<float, float, FloatOptions>(null, getter, setter, duration,
                start => x => start + (endValue - start) * x));
        }

        /// <summary>Runs the tween from the next tween update on (a new start after Engine.Reset drops old tweens).</summary>
        internal static T Play<T>(T tween) where T : Tween
        {
            if (!Engine.IsAfterUpdateSubscribed(Update))
            {
                s_tweens.Clear();
                Engine.AfterUpdate += Update;
            }
            if (!s_tweens.Contains(tween)) s_tweens.Add(tween);
            return tween;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in s_tweens.ToArray())
            {
                tween.Step(dt);
            }
            s_tweens.RemoveAll(t => !t.IsActive);
        }
    }

    public abstract class Tween
    {
        // What the tween changes; when it is a destroyed Unity object, the tween stops.
        internal object m_target;
        internal float m_duration, m_delay;
        // Plays in all; -1 for ever.
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onComplete;

        float m_elapsed, m_delayElapsed;
        bool m_started, m_recapture, m_complete, m_killed;

        internal Tween()
        {
        }

        internal bool IsActive
        {
            get { return !m_complete && !m_killed; }
        }

        /// <summary>Reads the start value from the target (again when recapture is set).</summary>
        internal abstract void Startup(bool recapture);

        /// <summary>Sets the target to the value at eased position x (0 = start, 1 = end, beyond for incremental loops).</summary>
        internal abstract void Apply(float x);

        internal void Step(float dt)
        {
            if (!IsActive) return;
            if (m_target is UnityEngine.Object o && o == null)
            {
                m_killed = true;
                return;
            }
            try
            {
                if (!m_started)
                {
                    m_delayElapsed += dt;
                    if (m_delayElapsed < m_delay) return;
                    dt = m_delayElapsed - m_delay;
                    m_started = true;
                    Startup(m_recapture);
                }
                m_elapsed += dt;
                if (m_loops > 0 && m_elapsed >= m_duration * m_loops)
                {
                    m_complete = true;
                    Apply(Position(m_loops - 1, 1f));
                    m_onComplete?.Invoke();
                    return;
                }
                int loop = m_duration > 0f ? (int)(m_elapsed / m_duration) : 0;
                Apply(Position(loop, m_duration > 0f ? (m_elapsed - loop * m_duration) / m_duration : 1f));
            }
            catch (Exception e)
            {
                m_killed = true;
                Debug.LogException(e);
            }
        }

        // The eased position in loop number loop at progress p (0..1) through it.
        float Position(int loop, float p)
        {
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            float x = Eases.Evaluate(m_ease, p);
            return m_loopType == LoopType.Incremental ? loop + x : x;
        }

        /// <summary>Plays the tween again from the start (rewinding the target), or from the target's
        /// current value when fromHere is set.</summary>
        internal void Restart(bool fromHere)
        {
            if (m_started && !fromHere) Apply(0f);
            m_elapsed = m_delayElapsed = 0f;
            m_started = m_complete = m_killed = false;
            m_recapture = fromHere;
            DOTween.Play(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default:
                    return t * (2f - t);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of a T1 value read by a getter and written by a setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> m_getter;
        readonly DOSetter<T1> m_setter;
        // Makes the tween's curve (eased position to value) from the start value.
        readonly Func<T1, Func<float, T1>> m_curveFrom;
        Func<float, T1> m_curve;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, float duration, Func<T1, Func<float, T1>> curveFrom)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_duration = duration;
            m_curveFrom = curveFrom;
        }

        internal override void Startup(bool recapture)
        {
            if (m_curve == null || recapture) m_curve = m_curveFrom(m_getter());
        }

        internal override void Apply(float x)
        {
            m_setter(m_curve(x));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }
}
