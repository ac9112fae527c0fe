/*
 * Draws a speed toggle button. Awake wires its click to the model and remembers the authored
 * anchored position. Render swaps the icon by the active flag and reorders siblings so the active
 * button draws on top. SetOpened animates position, group alpha and description alpha together
 * over m_hideDuration. SpeedModel forwards the click to its assignable onSpeedClick action.
 */
using CodeWriter.Async;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class SpeedView : UIView<ISpeedModel>
    {
        public float    m_disableAlpha = 0.5f;
        public float    m_hideDuration = 0.2f;
        public CanvasGroup   m_group;
        public Button   m_button;
        public ImageSet m_toggleIcon;
        public TMP_Text m_desctiption;

        Vector2         m_initialPosition;

        protected override void Awake ()
        {
            base.Awake();

            m_button.onClick.AddListener(OnClick);
            // This is the target position that SetOpened(true) returns to.
            m_initialPosition = rectTransform.anchoredPosition;
        }

        protected override void Render()
        {
            bool enabled = model.enabled.value;
            bool active = model.active.value;

            m_toggleIcon.SetImage(active ? "normal" : "disable");

            if (active)
            {
                // Last sibling draws on top, so the active button covers the others when they
                // collapse to the same spot.
                rectTransform.SetAsLastSibling();
            }
            else
            {
                rectTransform.SetAsFirstSibling();
            }
        }

        public void SetOpened(bool open)
        {
            bool active = model.active.value;
            bool enabled = model.enabled.value;
            // Open and enabled gives 1, open and disabled gives m_disableAlpha (0.5 by default).
            // Closed gives 1 if active and 0 otherwise, so only the active button stays visible
            // when collapsed.
            float alpha = open ? (enabled ? 1f : m_disableAlpha) : (active ? 1 : 0);
            // Closing moves the button to anchored zero; opening moves it back to where it was
            // placed.
            Vector2 position = open ? m_initialPosition : Vector2.zero;
            // All three tweens start from the current values, so calling this mid-animation
            // continues from where things are.
            var tween = Tween.parallel(
                    Tween.moveRectFromTo(rectTransform, rectTransform.anchoredPosition, position, m_hideDuration),
                    Tween.fromTo(m_group.alpha, alpha, m_hideDuration, null,
                    (val) => m_group.alpha = val),
                    Tween.fromTo(m_desctiption.alpha, open ? 1f : 0f, m_hideDuration, null,
                    val => m_desctiption.alpha = val));

            gameObject.StartTween(tween);
        }

        private void OnClick()
        {
            model.OnSpeedClick();
        }
    }

    public class SpeedModel : ISpeedModel
    {
        public IAtom<bool> active { get; set; }
        public IAtom<bool> enabled { get; set; }
        public System.Action onSpeedClick { get; set; }

        public void OnSpeedClick()
        {
            onSpeedClick.TryInvoke();
        }
    }
}
