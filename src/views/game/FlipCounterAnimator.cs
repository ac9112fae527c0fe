/*
 * Animates a counter label for consecutive flips. It is hidden on enable and first shown at the
 * second flip, with scale and opacity rising with the count. It is then highlighted on success or
 * faded out on a fail or perfect flip. Every animation goes through DoTween, which cancels the one
 * running tween before starting the next. Tweens that end hidden call Empty on both completion and
 * cancel, so an interrupted fade still leaves the label reset. Awake records the text color that
 * Empty restores.
 */
using CodeWriter.Localization;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class FlipCounterAnimator : MonoBehaviour
    {
        public CanvasGroup m_group;
        public TMP_Text m_text;

        public string m_localizationKey = "FLIP_COUNT";

        [Header("Show/Hide")]
        public float m_showDuration = 0.1f;
        public float m_hideDuration = 0.2f;

        [Header("Scales")]
        public Vector3[] m_scales = new Vector3[]
        {
            new Vector3(1.0f, 1.00f, 1.0f),
            new Vector3(1.1f, 1.10f, 1.0f),
            new Vector3(1.2f, 1.20f, 1.0f)
        };

        [Header("Alpha")]
        public float[] m_alphas = new float[]
        {
            0.2f,
            0.5f,
            0.8f
        };

        [Header("Transition")]
        public Vector3 m_transitionScale = new Vector3(1.3f, 1.30f, 1.0f);
        public float m_transitionDuration = 0.05f;
        public float m_transitionAlpha = 0.1f;

        [Header("Success")]
        public Vector3 m_successScale = new Vector3(1.5f, 1.50f, 1.0f);
        public float m_successAlpha = 1.0f;
        public float m_successDelay = 0.5f;
        public Color m_successColor = Color.yellow;

        private Color m_initialColor;
        /// <summary>
        /// Starts idle so the first DoTween has something to cancel.
        /// </summary>
        private TweenBase m_tween = Tween.idle();

        void Awake()
        {
            m_initialColor = m_text.color;
        }

        void OnEnable()
        {
            Empty();
        }

        public void OnFlip(int count)
        {
            // A single flip shows nothing, and the label first appears at two.
            if (count == 1) return;

            var text = Localization.Localize(m_localizationKey, "num", count);
            // With the defaults, count 2 gives scale 1.1 and alpha 0.5.
            var scale = m_scales[Mathf.Clamp(count - 1, 0, m_scales.Length - 1)];
            var alpha = m_alphas[Mathf.Clamp(count - 1, 0, m_alphas.Length - 1)];

            if (count == 2)
            {
                // The running tween is cancelled first: its cancel (Empty) would clear the text.
                m_tween.Cancel();
                m_text.text = text;

                var tParallel = Tween.parallel(
                    Tween.scaleTo(m_group.transform, scale, m_showDuration),
                    Tween.fromTo(m_group.alpha, alpha, m_showDuration, null, (v) => m_group.alpha = v)
                );

                DoTween(tParallel);
            }
            else
            {
                // For count 3 with the defaults, 1.2 times 1.3 gives a 1.56 pulse. The label dips
                // to the transition alpha, swaps its text at that low point, then settles at the
                // step's own scale and alpha.
                var transitionScale = Vector3.Scale(scale, m_transitionScale);

                var tSequence = Tween.sequence(
                    Tween.parallel(
                        Tween.scaleTo(m_group.transform, transitionScale, m_transitionDuration),
                        Tween.fromTo(m_group.alpha, m_transitionAlpha, m_transitionDuration, null, (v) => m_group.alpha = v)
                    ),
                    Tween.invoke(() => m_text.text = text),
                    Tween.parallel(
                        Tween.scaleTo(m_group.transform, scale, m_transitionDuration),
                        Tween.fromTo(m_transitionAlpha, alpha, m_transitionDuration, null, (v) => m_group.alpha = v)
                    )
                );

                DoTween(tSequence);
            }
        }

        public void OnFailFlip()
        {
            DoEmptyTween();
        }

        public void OnSuccessFlip()
        {
            // The success scale is relative to the current one, so a 1.2 label grows to 1.8.
            var scale = Vector3.Scale(m_group.transform.localScale, m_successScale);

            var tSequence = Tween.sequence
            (
                Tween.parallel
                (
                    Tween.scaleTo(m_group.transform, scale, m_showDuration), 
                    Tween.fromTo(m_group.alpha, m_successAlpha, m_showDuration, null, (v) => m_group.alpha = v), 
                    Tween.fromTo(m_text.color, m_successColor, m_showDuration, null, (v) => m_text.color = v)
                ), 
                Tween.delay(m_successDelay), 
                Tween.fromTo(m_successAlpha, 0, m_hideDuration, null, (v) => m_group.alpha = v)
            );

            // Calling Empty on both paths restores the color and text even when a new flip
            // interrupts the celebration.
            tSequence.externComplete = Empty;
            tSequence.externCancel = Empty;

            DoTween(tSequence);
        }

        public void OnPerfectFlip()
        {
            DoEmptyTween();
        }

        private void DoEmptyTween()
        {
            // Fades from the current alpha to zero, then resets the label.
            var tFromTo = Tween.fromTo(m_group.alpha, 0, m_hideDuration, null, (v) => m_group.alpha = v);
            tFromTo.externComplete = Empty;
            tFromTo.externCancel = Empty;

            DoTween(tFromTo);
        }

        private void Empty()
        {
            // Zero x and y make the next scaleTo grow the label from nothing.
            m_group.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            m_group.alpha = 0.0f;
            m_text.text = string.Empty;
            m_text.color = m_initialColor;
        }

        private void DoTween(TweenBase tween)
        {
            // Cancelling first may run the old tween's Empty before the new tween starts.
            m_tween.Cancel();
            m_tween = tween;
            gameObject.StartTween(m_tween);

        }
    }
}
