/*
 * Collection screen with two tabbed pages, knives and sets, switched by its buttons and always
 * opening on knives. Pages are shown by enabling their canvases rather than deactivating them, and
 * only the visible page holds a model. Render updates the new-item badges.
 */
using CodeWriter.ViewFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionView: UIAnimatedView<ICollectionViewModel>
    {
        public Button m_knivesButton;
        public Button m_setsButton;
        public CollectionKnivesView m_knivesView;
        public CollectionSetsView m_setsView;
        public CanvasGroup m_newKnivesGroup;
        public CanvasGroup m_newKnifeSetsGroup;
        public TMP_Text m_newKnives;
        public TMP_Text m_newKnifeSets;

        protected override void Awake()
        {
            base.Awake();
            m_knivesButton.onClick.AddListener( OnOpenKnivesClick );
            m_setsButton.onClick.AddListener( OnOpenSetsClick );
        }

        protected override void Activate()
        {
            base.Activate();
            SetPage( 0 );
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            // Both pages drop their models when the screen closes.
            m_knivesView.ResetModel();
            m_setsView.ResetModel();
        }

        protected override void Render()
        {
            base.Render();
            m_newKnives.text = this.model.newKnives.value;
            m_newKnifeSets.text = this.model.newKnifeSets.value;
            // A badge is hidden with alpha 0 when its text is empty and fully shown otherwise.
            m_newKnivesGroup.alpha = this.model.newKnives.value == string.Empty ? 0 : 1;
            m_newKnifeSetsGroup.alpha = this.model.newKnifeSets.value == string.Empty ? 0 : 1;
        }

        private void OnOpenKnivesClick()
        {
            SetPage( 0 );
        }

        private void OnOpenSetsClick()
        {
            SetPage( 1 );
        }

        private void SetPage( int index )
        {
            // Index 0 is knives and 1 is sets; the open page's button is disabled.
            m_knivesButton.interactable = index != 0;
            m_setsButton.interactable = index != 1;
            m_knivesView.canvas.enabled = index == 0;
            m_setsView.canvas.enabled = index == 1;
            // The hidden page's model is reset, and the shown page gets its sub-model from the
            // screen model.
            if ( index == 0 )
            {
                m_knivesView.SetModel( this.model.knives );
                m_setsView.ResetModel();
            }
            else
            {
                m_knivesView.ResetModel();
                m_setsView.SetModel( this.model.sets );
            }
        }
    }
}
