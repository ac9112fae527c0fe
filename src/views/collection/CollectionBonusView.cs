/*
 * Shows a collection bonus item, with the grab group while revealed and the locked group
 * otherwise, and forwards grab and info clicks to the model.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionBonusView : CollectionItemView<ICollectionBonusViewModel>
    {
        public Button m_grabButton;
        public Button m_infoButton;
        public GameObject m_grabGroup;
        public GameObject m_lockedGroup;
        
        protected override void Awake()
        {
            base.Awake();
            m_grabButton.onClick.AddListener( () => this.model.OnGrabClick() );
            m_infoButton.onClick.AddListener( () => this.model.OnInfoClick() );
        }

        protected override void Render()
        {
            base.Render();
            var revealed = this.model.revealed.value;
            m_grabGroup.SetActive( revealed );
            m_lockedGroup.SetActive( !revealed );
            // Grab is clickable only when revealed, matching the visible grab group.
            m_grabButton.interactable = this.model.revealed.value;
        }
    }
}
