/*
 * Renders an alert box model: title and message always, and each of the two optional buttons only
 * when the model has it.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.alertBox {
	public class AlertBoxView : UIAnimatedView<IAlertBoxModel> {

		public Button m_closeButton;

		[Header("Texts")]
		public TMP_Text m_title;
		public TMP_Text m_message;

		[Header("Positive")] 
		public GameObject m_positiveRoot;
		public Button     m_positioveButton;
		public TMP_Text   m_positiveText;

		[Header("Negative")] 
		public GameObject m_negativeRoot;
		public Button     m_negativeButton;
		public TMP_Text   m_negativeText;


		protected override void Awake() {
			base.Awake();

			// Listeners look up model at click time, so they act on whichever model is set when
			// clicked.
			m_closeButton.onClick.AddListener(() => model.OnClose());
			m_positioveButton.onClick.AddListener(() => model.positive.OnClick());
			m_negativeButton.onClick.AddListener(() => model.negative.OnClick());
		}

		protected override void Render() {
			m_title.text   = model.title.value;
			m_message.text = model.message.value;

			bool hasPositive = model.positive != null;
			// A null button model hides its whole root, so its text is read only when the button
			// exists.
			m_positiveRoot.SetActive(hasPositive);
			if (hasPositive) {
				m_positiveText.text = model.positive.text.value;
			}

			bool hasNegative = model.negative != null;
			m_negativeRoot.SetActive(hasNegative);
			if (hasNegative) {
				m_negativeText.text = model.negative.text.value;
			}
		}
	}
}
