/*
 * Shows one currency amount and pops its text with a scale tween whenever the amount changes. It
 * hides itself through a canvas group and emits particles for simulated gains.
 */
using CodeWriter.Async;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.currencies
{
    public sealed class CurrencyView : UIView<ICurrencyModel>
    {
        private const string m_amountFormat = "{0}";

        public CanvasGroup m_group;
        public TMP_Text m_amount;
        public Button m_addButton;
        public ParticleSystem m_particles;
        public float m_animScale = 1.1f;
        public float m_animDuration = 0.2f;
        TweenBase m_amountTween;

        protected override void Awake()
        {
            base.Awake();

            if (m_addButton)
            {
                m_addButton.onClick.AddListener(OnAddClick);
            }
        }

        protected override void Activate()
        {
            base.Activate();

            bind.React(() =>
            {
                m_amount.text = string.Format(m_amountFormat, model.amount.value);
                // Completing the previous pop snaps it to its end before the next one starts, so
                // rapid changes don't fight over the scale.
                if(m_amountTween != null) m_amountTween.Complete();
                // With the defaults the text shrinks from 1.1 to 1 over 0.2 s.
                m_amountTween = Tween.scaleFromTo(m_amount.transform, Vector3.one * m_animScale, Vector3.one, m_animDuration);
                gameObject.StartTween(m_amountTween);
            });
        }

        protected override void Render()
        {
            var visible = model.visible.value;
            // Zero alpha with raycasts off hides the view and stops clicks without deactivating
            // the object.
            m_group.alpha = visible ? 1 : 0;
            m_group.blocksRaycasts = visible;
        }

        public void Simulate(int count, Vector3 position)
        {
            // Only x and y move, and the emitter keeps its own z.
            position.z = m_particles.transform.position.z;
            m_particles.transform.position = position;
            m_particles.Emit(count);
        }

        private void OnAddClick()
        {
            model.OnAddClick();
        }
    }
}
