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
            return fromTo(() => from, () => to, duration, ease, setter);
        }

        public static TweenBase fromTo(Func<float> from, Func<float> to, float duration, TweenEase ease, Action<float> setter)
        {
            return new ValueTween<float>(Required(from, "from"), Required(to, "to"), (a, b, k) => a + (b - a) * k,
                Required(setter, "setter"), duration, ease);
        }

        public static TweenBase fromTo(Color from, Color to, float duration, TweenEase ease, Action<Color> setter)
        {
            return new ValueTween<Color>(() => from, () => to, (a, b, k) => new Color(
                a.r + (b.r - a.r) * k,
                a.g + (b.g - a.g) * k,
                a.b + (b.b - a.b) * k,
                a.a + (b.a - a.a) * k), Required(setter, "setter"), duration, ease);
        }

        // anchoredPosition from -> to.
        public static TweenBase moveRectFromTo(RectTransform rectTransform, Vector2 from, Vector2 to, float duration, TweenEase ease = null)
        {
            return MoveRect(rectTransform, from, to, duration, ease);
        }

        // anchoredPosition from its value at start -> to.
        public static TweenBase moveRectTo(RectTransform rectTransform, Vector2 to, float duration, TweenEase ease = null)
        {
            return MoveRect(rectTransform, null, to, duration, ease);
        }

        // localScale from -> to.
        public static TweenBase scaleFromTo(Transform transform, Vector3 from, Vector3 to, float duration, TweenEase ease = null)
        {
            return Scale(transform, from, to, duration, ease);
        }

        // localScale from its value at start -> to.
        public static TweenBase scaleTo(Transform transform, Vector3 to, float duration, TweenEase ease = null)
        {
            return Scale(transform, null, to, duration, ease);
        }

        // localRotation (Space.Self) or rotation (Space.World) from its value at start -> to.
        public static TweenBase rotateTo(Transform transform, Quaternion to, float duration, Space space)
        {
            var target = Required(transform, "transform");
            if (space == Space.World)
            {
                return new ValueTween<Quaternion>(() => target.rotation, () => to, QuaternionMath.Slerp,
                    q => target.rotation = q, duration, null);
            }
            return new ValueTween<Quaternion>(() => target.localRotation, () => to, QuaternionMath.Slerp,
                q => target.localRotation = q, duration, null);
        }

        // A null from starts at the current anchoredPosition.
        private static TweenBase MoveRect(RectTransform rectTransform, Vector2? from, Vector2 to, float duration, TweenEase ease)
        {
            var target = Required(rectTransform, "rectTransform");
            return new ValueTween<Vector2>(() => from ?? target.anchoredPosition, () => to, (a, b, k) => a + (b - a) * k,
                v => target.anchoredPosition = v, duration, ease);
        }

        // A null from starts at the current localScale.
        private static TweenBase Scale(Transform transform, Vector3? from, Vector3 to, float duration, TweenEase ease)
        {
            var target = Required(transform, "transform");
            return new ValueTween<Vector3>(() => from ?? target.localScale, () => to, (a, b, k) => a + (b - a) * k,
                v => target.localScale = v, duration, ease);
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
