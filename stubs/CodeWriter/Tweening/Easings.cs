// Stand-in for CodeWriter.Tweening's easings (plain replacement): TweenEase, Easings, EasingType
// and GetEase(). A TweenEase maps linear progress 0..1 to eased progress (ease(0) = 0,
// ease(1) = 1); null means linear.
namespace CodeWriter.Tweening
{
    public delegate float TweenEase(float t);

    // Only the curves the game's code names: Linear and BackEaseOut (ButtonAnimator), QuadEaseOut
    // (UIAnimationAsset's default); no prefab or asset names an easing.
    public static class Easings
    {
        private const float Back = 1.70158f;

        public static readonly TweenEase Linear = t => t;

        public static readonly TweenEase QuadEaseOut = t => t * (2f - t);

        public static readonly TweenEase BackEaseOut = t => { var u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; };
    }

    // Serialized easing choice (prefab JSON may give the name or the int value).
    public enum EasingType
    {
        Linear = 0,
        QuadEaseOut = 2
    }

    public static class EasingTypeExtensions
    {
        // The Easings entry of the same name; unknown values give Linear.
        public static TweenEase GetEase(this EasingType type)
        {
            switch (type)
            {
                case EasingType.QuadEaseOut: return Easings.QuadEaseOut;
                default: return Easings.Linear;
            }
        }
    }
}
