// Stand-in for DG.Tweening (DOTween): the shortcut extensions that start a tween on a Unity object (transform,
// rigidbody, sprite renderer, UI graphic and text) and the settings chained on a tween.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.position,
                v => target.position = new Vector3(target.position.x, v.y, target.position.z),
                duration, start => AlongY(start, endValue, snapping)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.localPosition,
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z),
                duration, start => AlongY(start, endValue, snapping)));
        }

        /// <summary>Scales by up to punch more than the start and swings back to the start, vibrato times, each
        /// swing weaker; elasticity (0..1) is how far a swing goes past the start the other way.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            int swings = Math.Max(1, vibrato);
            elasticity = Mathf.Clamp01(elasticity);
            return DOTween.Play(new TweenerCore<Vector3, Vector3, VectorOptions>(target,
                () => target.localScale,
                v => target.localScale = v,
                duration, start => x => start + punch * Punch(Mathf.Clamp01(x), swings, elasticity)));
        }

        // The swing at position x: 0 at the start and end, peaks at 1, -elasticity, ... shrinking linearly.
        static float Punch(float x, int swings, float elasticity)
        {
            float s = x * (swings + 1);
            int i = Math.Min((int)s, swings);
            return Peak(i, swings, elasticity) + (Peak(i + 1, swings, elasticity) - Peak(i, swings, elasticity)) * (s - i);
        }

        static float Peak(int k, int swings, float elasticity)
        {
            if (k <= 0 || k > swings) return 0f;
            return (k % 2 == 1 ? 1f : -elasticity) * (swings - k + 1) / swings;
        }

        static Func<float, Vector3> AlongY(Vector3 start, float endValue, bool snapping)
        {
            return x => new Vector3(start.x, Snap(start.y + (endValue - start.y) * x, snapping), start.z);
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }

    public static class DOTweenModulePhysics2D
    {
        /// <summary>Moves the body with MovePosition, so the move lands on the physics steps.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Play(new TweenerCore<Vector2, Vector2, VectorOptions>(target,
                () => target.transform.position,
                target.MovePosition,
                duration, start => x =>
                {
                    Vector2 v = start + (endValue - start) * x;
                    return new Vector2(ShortcutExtensions.Snap(v.x, snapping), ShortcutExtensions.Snap(v.y, snapping));
                }));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Color, Color, ColorOptions>(target,
                () => target.color, v => target.color = v, duration, ColorTo(endValue)));
        }

        /// <summary>Tweens only the alpha; the other channels stay as they are.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Color, Color, ColorOptions>(target,
                () => target.color, v => target.color = WithAlpha(target.color, v.a), duration, AlphaTo(endValue)));
        }

        internal static Func<Color, Func<float, Color>> ColorTo(Color endValue)
        {
            return start => x => start + (endValue - start) * x;
        }

        internal static Func<Color, Func<float, Color>> AlphaTo(float endValue)
        {
            return start => x => WithAlpha(start, start.a + (endValue - start.a) * x);
        }

        internal static Color WithAlpha(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }
    }

    /// <summary>UI graphics: images and TextMesh Pro texts (both are Graphics).</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Color, Color, ColorOptions>(target,
                () => target.color, v => target.color = v, duration, DOTweenModuleSprite.ColorTo(endValue)));
        }

        /// <summary>Tweens only the alpha; the other channels stay as they are.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Color, Color, ColorOptions>(target,
                () => target.color, v => target.color = DOTweenModuleSprite.WithAlpha(target.color, v.a), duration,
                DOTweenModuleSprite.AlphaTo(endValue)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        /// <summary>Plays the tween loops times in all (-1: for ever; 0 counts as 1).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }
    }
}
