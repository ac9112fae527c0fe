/*
 * Displays one store offer: Awake attaches the buy button to the model's click handler, which is
 * looked up at click time, and Render copies the amount and price texts into their labels.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.store {
    public sealed class StoreItemView: UIView<IStoreItemModel> {

        public TMP_Text m_amount;
        public TMP_Text m_price;
        public Button m_buyButton;

        protected override void Awake() {
            base.Awake();
            m_buyButton.onClick.AddListener(() => model.OnBuyClick());
        }

        protected override void Render() {
            m_amount.text = model.amount.value;
            m_price.text = model.price.value;
        }
    }
}
