/*
 * Shows either a knife reward or a currency reward: Render picks one of two canvas groups
 * depending on whether the knife sprite is null, and the grab button reports its own position to
 * the model.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.storeGrab {
    public sealed class StoreGrabView: UIAnimatedView<IStoreGrabModel> {

        public TMP_Text m_title;
        public Button m_grabButton;
        public TMP_Text m_grabTitle;
        public CanvasGroup m_currencyGroup;
        public ImageSet m_currencyIcon;
        public TMP_Text m_amountText;
        public CanvasGroup m_knifeGroup;
        public Image m_knifeImage;

        protected override void Awake() {
            base.Awake();
            m_grabButton.onClick.AddListener(OnGrabClick);
        }

        protected override void Render() {
            m_title.text = model.title.value;

            var knifeIcon = model.knifeIcon.value;
            var isKnife = knifeIcon != null;
            // Hiding uses alpha plus blocksRaycasts, so the hidden group stays active but ignores
            // pointer input.
            m_currencyGroup.alpha = isKnife ? 0f : 1f;
            m_currencyGroup.blocksRaycasts = !isKnife;
            m_knifeGroup.alpha = isKnife ? 1f : 0f;
            m_knifeGroup.blocksRaycasts = isKnife;
            if (knifeIcon != null) {
                m_knifeImage.sprite = knifeIcon;                
            } else {
                m_amountText.text = model.amount.value;
                m_currencyIcon.SetImage(model.icon.value);
            }
        }

        private void OnGrabClick() {
            // transform.position is a Vector3; the implicit conversion to Vector2 drops z.
            model.OnGrabClick(m_grabButton.transform.position);
        }
    }
}
