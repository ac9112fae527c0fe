// Stand-in for CodeWriter.Tweening's easings (plain replacement): TweenEase, Easings, EasingType
// and GetEase(). A TweenEase maps linear progress 0..1 to eased progress (ease(0) = 0,
// ease(1) = 1); null means linear.
using System;

namespace CodeWriter.Tweening
{
    public delegate float TweenEase(float t);

    public static class Easings
    {
        private const float Back = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2);

        public static readonly TweenEase Linear = t => t;

        public static readonly TweenEase QuadEaseIn = t => t * t;
        public static readonly TweenEase QuadEaseOut = t => t * (2f - t);
        public static readonly TweenEase QuadEaseInOut = t => t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;

        public static readonly TweenEase CubicEaseIn = t => t * t * t;
        public static readonly TweenEase CubicEaseOut = t => { var u = t - 1f; return u * u * u + 1f; };
        public static readonly TweenEase CubicEaseInOut = t => t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;

        public static readonly TweenEase SineEaseIn = t => 1f - (float)Math.Cos(t * HalfPi);
        public static readonly TweenEase SineEaseOut = t => (float)Math.Sin(t * HalfPi);
        public static readonly TweenEase SineEaseInOut = t => -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);

        public static readonly TweenEase BackEaseIn = t => t * t * ((Back + 1f) * t - Back);
        public static readonly TweenEase BackEaseOut = t => { var u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; };
        public static readonly TweenEase BackEaseInOut = t =>
        {
            const float s = Back * 1.525f;
            var u = t * 2f;
            if (u < 1f)
            {
                return 0.5f * (u * u * ((s + 1f) * u - s));
            }
            u -= 2f;
            return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
        };

        public static readonly TweenEase ElasticEaseOut = t =>
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
        };

        public static readonly TweenEase BounceEaseOut = t =>
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        };
    }

    // Serialized easing choice (prefab JSON may give the name or the int value).
    public enum EasingType
    {
        Linear = 0,
        QuadEaseIn = 1,
        QuadEaseOut = 2,
        QuadEaseInOut = 3,
        CubicEaseIn = 4,
        CubicEaseOut = 5,
        CubicEaseInOut = 6,
        SineEaseIn = 7,
        SineEaseOut = 8,
        SineEaseInOut = 9,
        BackEaseIn = 10,
        BackEaseOut = 11,
        BackEaseInOut = 12,
        ElasticEaseOut = 13,
        BounceEaseOut = 14
    }

    public static class EasingTypeExtensions
    {
        // The Easings entry of the same name; unknown values give Linear.
        public static TweenEase GetEase(this EasingType type)
        {
            switch (type)
            {
                case EasingType.QuadEaseIn: return Easings.QuadEaseIn;
                case EasingType.QuadEaseOut: return Easings.QuadEaseOut;
                case EasingType.QuadEaseInOut: return Easings.QuadEaseInOut;
                case EasingType.CubicEaseIn: return Easings.CubicEaseIn;
                case EasingType.CubicEaseOut: return Easings.CubicEaseOut;
                case EasingType.CubicEaseInOut: return Easings.CubicEaseInOut;
                case EasingType.SineEaseIn: return Easings.SineEaseIn;
                case EasingType.SineEaseOut: return Easings.SineEaseOut;
                case EasingType.SineEaseInOut: return Easings.SineEaseInOut;
                case EasingType.BackEaseIn: return Easings.BackEaseIn;
                case EasingType.BackEaseOut: return Easings.BackEaseOut;
                case EasingType.BackEaseInOut: return Easings.BackEaseInOut;
                case EasingType.ElasticEaseOut: return Easings.ElasticEaseOut;
                case EasingType.BounceEaseOut: return Easings.BounceEaseOut;
                default: return Easings.Linear;
            }
        }
    }
}
