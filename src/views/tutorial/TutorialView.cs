/*
 * Tutorial view that forwards the next button's clicks to the model's OnNextClick, reading the
 * model at click time.
 */
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.game.views.tutorial {
    public sealed class TutorialView: UIAnimatedView<ITutorialViewModel> {

        public Button m_nextButton;

        protected override void Awake() {
            base.Awake();
            m_nextButton.onClick.AddListener(OnNextClick);
        }

        private void OnNextClick() {
            model.OnNextClick();
        }
    }
}
