// Stand-in for UIAnimation.UIAnimationAsset (plain replacement): a settings asset describing a
// show or hide animation of a UI view, turned into a tween by CreateTween. It lives in the global
// namespace UIAnimation because UIAnimatedView.cs names it UIAnimation.UIAnimationAsset while
// importing only CodeWriter.Async, CodeWriter.Tweening and UnityEngine namespaces.
// Serialized fields (prefab/asset JSON keys): m_duration (seconds), m_easing (EasingType name or
// int), m_animateAlpha, m_fromAlpha, m_toAlpha (CanvasGroup alpha), m_animateScale, m_fromScale,
// m_toScale (localScale, [x, y, z]).
using CodeWriter.Tweening;
using UnityEngine;

namespace UIAnimation
{
    public class UIAnimationAsset : ScriptableObject
    {
        [SerializeField] private float m_duration = 0.25f;
        [SerializeField] private EasingType m_easing = EasingType.QuadEaseOut;

        [SerializeField] private bool m_animateAlpha = true;
        [SerializeField] private float m_fromAlpha = 0f;
        [SerializeField] private float m_toAlpha = 1f;

        [SerializeField] private bool m_animateScale = false;
        [SerializeField] private Vector3 m_fromScale = Vector3.one;
        [SerializeField] private Vector3 m_toScale = Vector3.one;

        // A new tween animating the group's alpha (when a group is given) and the rect's scale
        // (when a rect is given), each only if enabled in the asset.
        public TweenBase CreateTween(RectTransform rectTransform, CanvasGroup canvasGroup)
        {
            var ease = m_easing.GetEase();
            var tween = Tween.parallel();
            if (m_animateAlpha && canvasGroup != null)
            {
                var group = canvasGroup;
                tween.Add(Tween.fromTo(m_fromAlpha, m_toAlpha, m_duration, ease, a => group.alpha = a));
            }
            if (m_animateScale && rectTransform != null)
            {
                tween.Add(Tween.scaleFromTo(rectTransform, m_fromScale, m_toScale, m_duration, ease));
            }
            if (m_duration > 0f)
            {
                // Keeps the whole duration even when nothing is animated.
                tween.Add(Tween.delay(m_duration));
            }
            return tween;
        }
    }
}
