/*
 * Plays a three-phase show and hide animation on a CanvasGroup. Awake records the group's anchored
 * position and scale, then builds one tween sequence: an in phase, a hold delay and an out phase.
 * The in and out phases each fade alpha, move and scale the group in parallel with a single
 * easing. Play restarts that prebuilt sequence. The sequence is built only once, in Awake, so
 * inspector changes made later are not picked up.
 */
using CodeWriter.Tweening;
using UnityEngine;

namespace Assets.common.ui {
    public class PerfectAnimator : MonoBehaviour {
        public CanvasGroup m_group;

        public EasingType m_inEasing;
        public EasingType m_outEasing;

        [Header("Duration")]
        public float m_inDuration = 1f;
        public float m_duration = 1f;
        public float m_outDuration = 1f;

        [Header("Alpha")]
        public float m_startAlpha = 0f;
        public float m_middleAlpha = 1f;
        public float m_endAlpha = 0f;

        [Header("Scale")]
        public Vector3 m_startScale = Vector3.one;
        public Vector3 m_middleScale = Vector3.one;
        public Vector3 m_endScale = Vector3.one;

        /// <summary>
        /// These are offsets added to the position recorded in Awake. A rest position of (100, 0)
        /// and a start offset of (0, -50) make the in phase begin at (100, -50).
        /// </summary>
        [Header("Position (offset)")]
        public Vector2 m_startPosition = Vector2.zero;
        public Vector2 m_middlePosition = Vector2.zero;
        public Vector2 m_endPosition = Vector2.zero;

        private TweenSequence m_tween;
        private Vector2 m_initialPosition;
        private Vector3 m_initialScale;

        // Use this for initialization
        private void Awake() {
            // The explicit cast throws InvalidCastException unless m_group sits on a
            // RectTransform, and a null m_group fails here too.
            var rt = (RectTransform)m_group.transform;
            m_initialPosition = rt.anchoredPosition;
            m_initialScale = rt.localScale;
            InitializeTween();
        }

        private void InitializeTween() {
            var rt = (RectTransform)m_group.transform;

            m_tween = Tween.sequence();
            // A phase whose duration is exactly 0 is left out of the sequence. With m_inDuration
            // 0, the group does not animate in and the sequence starts at the hold.
            if (m_inDuration != 0) {
                var ease = m_inEasing.GetEase();
                var inTween = Tween.parallel(
                    Tween.fromTo(m_startAlpha, m_middleAlpha, m_inDuration, ease, SetAlpha),
                    Tween.moveRectFromTo(rt, m_initialPosition + m_startPosition, m_initialPosition + m_middlePosition, m_inDuration, ease),
                    Tween.scaleFromTo(rt, Vector3.Scale(m_initialScale, m_startScale), Vector3.Scale(m_initialScale, m_middleScale), m_inDuration, ease)
                );
                m_tween.Add(inTween);
            }
            if (m_duration != 0) {
                var middleTween = Tween.delay(m_duration);
                m_tween.Add(middleTween);
            }
            if (m_outDuration != 0) {
                var ease = m_outEasing.GetEase();
                var outTween = Tween.parallel(
                    Tween.fromTo(m_middleAlpha, m_endAlpha, m_outDuration, ease, SetAlpha),
                    Tween.moveRectFromTo(rt, m_initialPosition + m_middlePosition, m_initialPosition + m_endPosition, m_outDuration, ease),
                    Tween.scaleFromTo(rt, Vector3.Scale(m_initialScale, m_middleScale), Vector3.Scale(m_initialScale, m_endScale), m_outDuration, ease)
                );
                m_tween.Add(outTween);
            }
        }

        /// <summary>
        /// Cancels the sequence before starting it again, so repeated calls restart from the in
        /// phase instead of stacking.
        /// </summary>
        [ContextMenu("Play")]
        public void Play() {
            m_tween.Cancel();
            gameObject.StartTween(m_tween);
        }

        private void SetAlpha(float a) {
            m_group.alpha = a;
        }
    }
}
