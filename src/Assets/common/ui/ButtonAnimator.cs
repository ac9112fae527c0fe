/*
 * Shrinks a UI element when it is pressed and springs it back when released, by running scale
 * tweens from the pointer-down and pointer-up callbacks. Down records the current scale as the
 * rest scale, and up returns to that stored value. The durations, press factor and easings are
 * static, so every button shares them.
 */
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.common.ui {
    /// <summary>
    /// Animates the clicking event of a button.
    /// </summary>
    public sealed class ButtonAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        private static float m_pressDuration = 0.08f;
        private static float m_releaseDuration = 0.15f;
        /// <summary>
        /// Multiplied per axis with the rest scale. A rest scale of (2, 2, 1) presses to (1.8, 1.8,
        /// 0.9).
        /// </summary>
        private static Vector3 m_pressedScale = Vector3.one * 0.9f;

        private static TweenEase m_pressEase = Easings.Linear;
        private static TweenEase m_releaseEase = Easings.BackEaseOut;

        private Vector3 m_initialScale;
        private TweenBase m_tween = Tween.idle();

        public void OnPointerDown(PointerEventData eventData) {
            // create and start new tween
            m_tween.Complete();
            // Complete() on the previous tween runs before this read, so the rest scale is taken
            // after that tween has been told to finish rather than in the middle of it.
            m_initialScale = transform.localScale;
            m_tween = Tween.scaleFromTo(transform, transform.localScale, Vector3.Scale(m_initialScale, m_pressedScale), m_pressDuration, m_pressEase);
            gameObject.StartTween(m_tween, TweenStartMode.KeepExisting);
        }

        public void OnPointerUp(PointerEventData eventData) {
            // create and start new tween
            m_tween.Cancel();
            m_tween = Tween.scaleFromTo(transform, transform.localScale, m_initialScale, m_releaseDuration, m_releaseEase);
            gameObject.StartTween(m_tween, TweenStartMode.Cancel);
        }
    }
}
