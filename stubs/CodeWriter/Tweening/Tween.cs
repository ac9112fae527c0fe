// Stand-in for CodeWriter.Tweening's Tween factory (plain replacement). Durations are seconds of
// unscaled time; a null ease is linear. Start values of the *To tweens (and of the Func<float>
// fromTo) are read when the tween starts, so a tween built once can be replayed.
using System;
using UnityEngine;

namespace CodeWriter.Tweening
{
    public static class Tween
    {
        // A tween that does nothing and ends as soon as it is started.
        public static TweenBase idle()
        {
            return new InvokeTween(null);
        }

        public static TweenSequence sequence(params TweenBase[] tweens)
        {
            return new TweenSequence(tweens);
        }

        public static TweenParallel parallel(params TweenBase[] tweens)
        {
            return new TweenParallel(tweens);
        }

        public static TweenBase delay(float seconds)
        {
            return new DelayTween(seconds);
        }

        // Runs the action when reached, taking no time.
        public static TweenBase invoke(Action action)
        {
            return new InvokeTween(action);
        }

        public static TweenBase fromTo(float from, float to, float duration, TweenEase ease, Action<float> setter)
        {
            return new FloatTween(() => from, () => to, duration, ease, Required(setter, "setter"));
        }

        public static TweenBase fromTo(Func<float> from, Func<float> to, float duration, TweenEase ease, Action<float> setter)
        {
            return new FloatTween(Required(from, "from"), Required(to, "to"), duration, ease, Required(setter, "setter"));
        }

        public static TweenBase fromTo(Color from, Color to, float duration, TweenEase ease, Action<Color> setter)
        {
            return new ColorTween(from, to, duration, ease, Required(setter, "setter"));
        }

        // anchoredPosition from -> to.
        public static TweenBase moveRectFromTo(RectTransform rectTransform, Vector2 from, Vector2 to, float duration, TweenEase ease = null)
        {
            return new MoveRectTween(Required(rectTransform, "rectTransform"), from, to, duration, ease);
        }

        // anchoredPosition from its value at start -> to.
        public static TweenBase moveRectTo(RectTransform rectTransform, Vector2 to, float duration, TweenEase ease = null)
        {
            return new MoveRectTween(Required(rectTransform, "rectTransform"), null, to, duration, ease);
        }

        // localScale from -> to.
        public static TweenBase scaleFromTo(Transform transform, Vector3 from, Vector3 to, float duration, TweenEase ease = null)
        {
            return new ScaleTween(Required(transform, "transform"), from, to, duration, ease);
        }

        // localScale from its value at start -> to.
        public static TweenBase scaleTo(Transform transform, Vector3 to, float duration, TweenEase ease = null)
        {
            return new ScaleTween(Required(transform, "transform"), null, to, duration, ease);
        }

        // localRotation (Space.Self) or rotation (Space.World) from its value at start -> to.
        public static TweenBase rotateTo(Transform transform, Quaternion to, float duration, Space space)
        {
            return new RotateTween(Required(transform, "transform"), to, duration, space);
        }

        private static T Required<T>(T value, string name) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            return value;
        }
    }
}
