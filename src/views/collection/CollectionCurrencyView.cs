/*
 * Shows a currency reward: the amount as text and one icon chosen by the type string.
 */
using TMPro;
using UnityEngine;

namespace Assets.game.views.collection
{
    public sealed class CollectionCurrencyView : CollectionItemView<ICollectionCurrencyViewModel>
    {
        public TMP_Text m_amount;
        public GameObject m_gold;
        public GameObject m_ticket;

        protected override void Render()
        {
            base.Render();
            m_amount.text = this.model.amount.value.ToString();
            // Only gold and ticket light an icon; any other type string shows neither.
            m_gold.SetActive( this.model.type.value == "gold" );
            m_ticket.SetActive( this.model.type.value == "ticket" );
        }
    }
}
