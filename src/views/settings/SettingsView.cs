/*
 * Settings screen view: Awake wires each button and the quality slider to the model, and Render
 * copies the model's texts and quality into the widgets. The handlers read model when clicked, not
 * when attached, so a model set after Awake still receives the clicks.
 */
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.settings {
    public sealed class SettingsView: UIAnimatedView<ISettingsViewModel> {

        #region Texts

        [Header("Texts")]
        public TMPro.TMP_Text m_soundText;
        public TMPro.TMP_Text m_effectsText;
        public TMPro.TMP_Text m_langText;
        public TMPro.TMP_Text m_versionInfoText;

        #endregion
        #region Buttons

        [Header("Buttons")]
        public Button m_soundButton;
        public Button m_effectsButton;
        public Button m_langButton;
        public Button m_restoreButton;
        public Button m_authorsButton;
        public Button m_homeButton;
        public Button m_resetAccountButton;

        #endregion
        #region Sliders

        [Header("Sliders")]
        public Slider m_qualitySlider;

        #endregion

        protected override void Awake() {
            base.Awake();
            m_soundButton.onClick.AddListener(() => model.OnSoundClick());
            m_effectsButton.onClick.AddListener(() => model.OnEffectsClick());
            m_langButton.onClick.AddListener(() => model.OnLangClick());
            m_restoreButton.onClick.AddListener(() => model.OnRestoreClick());
            // The authors, home and reset buttons may be left unassigned, and Unity's object bool
            // check skips wiring them; the sound, effects, language and restore buttons and the
            // slider must be assigned or Awake throws.
            if (m_authorsButton) {
                m_authorsButton.onClick.AddListener(() => model.OnAuthorsClick());
            }
            if (m_homeButton) {
                m_homeButton.onClick.AddListener(() => model.OnHomeClick());                
            }
            if (m_resetAccountButton) {
                m_resetAccountButton.onClick.AddListener(() => model.OnResetClick());
            }
            // The slider's float is rounded to the integer quality; for example, 1.6 becomes 2.
            m_qualitySlider.onValueChanged.AddListener(v => model.quality.value = Mathf.RoundToInt(v));
        }

        /// <summary>
        /// Only reads the model; changes flow back through the listeners attached in Awake.
        /// </summary>
        protected override void Render() {
            m_soundText.text = model.sound.value;
            m_effectsText.text = model.effects.value;
            m_langText.text = model.lang.value;
            m_versionInfoText.text = model.versionInfo.value;
            m_qualitySlider.value = model.quality.value;
        }
    }
}
