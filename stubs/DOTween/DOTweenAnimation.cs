// Stand-in for DG.Tweening.DOTweenAnimation (DOTween Pro): a component holding one tween set up in the inspector
// (what to animate, the end value, duration, ease, delay, loops), played on Start when autoPlay is set and
// replayed by DORestart.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            Move,
            LocalMove,
            Scale,
            Color,
            Fade,
            PunchScale
        }

        public AnimationType animationType;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true;
        // The end value: a position or scale (or, for PunchScale, the punch), a colour, or an alpha.
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        public float endValueFloat;
        // PunchScale's vibrato and elasticity.
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1f;

        Tween m_tween;

        void Start()
        {
            if (autoPlay) DORestart(false);
        }

        /// <summary>Plays the tween again from its start value; with fromHere, from the current value.</summary>
        public void DORestart(bool fromHere)
        {
            if (m_tween == null)
            {
                m_tween = Create();
                if (m_tween == null) return;
                m_tween.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay);
            }
            else
            {
                m_tween.Restart(fromHere);
            }
        }

        Tween Create()
        {
            Transform t = transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(t, () => t.position, v => t.position = v, duration, To(endValueV3)));
                case AnimationType.LocalMove:
                    return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(t, () => t.localPosition, v => t.localPosition = v, duration, To(endValueV3)));
                case AnimationType.Scale:
                    return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(t, () => t.localScale, v => t.localScale = v, duration, To(endValueV3)));
                case AnimationType.PunchScale:
                    return t.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
            }
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            Graphic graphic = GetComponent<Graphic>();
            if (animationType == AnimationType.Color)
            {
                if (sprite != null) return sprite.DOColor(endValueColor, duration);
                if (graphic != null) return graphic.DOColor(endValueColor, duration);
            }
            else
            {
                if (sprite != null) return sprite.DOFade(endValueFloat, duration);
                if (graphic != null) return graphic.DOFade(endValueFloat, duration);
            }
            Debug.LogWarning(name + ": DOTweenAnimation " + animationType + " has no SpriteRenderer or Graphic to animate");
            return null;
        }

        static System.Func<Vector3, System.Func<float, Vector3>> To(Vector3 endValue)
        {
            return start => x => start + (endValue - start) * x;
        }
    }
}
