/*
 * Top-bar view combining gold and ticket sub-views, a back button, a bad-internet marker and a
 * toast relay. Activate hands each sub-view its own model and sets the back button's visibility
 * from backVisible inside bind.React. Deactivate resets both sub-views, and Render only toggles
 * the bad-internet marker.
 */
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.currencies
{
    public sealed class CurrenciesView : UIView<ICurrenciesModel>
    {
        public Button m_backButton;
        public CurrencyView m_goldView;
        public CurrencyView m_ticketView;
        public GameObject m_badInternet;

        public CurrencyView gold { get { return m_goldView; } }
        public CurrencyView ticket { get { return m_ticketView; } }

        /// <summary>
        /// A concrete non-generic subclass lets Unity serialize the string event, so listeners can
        /// be assigned in the inspector.
        /// </summary>
        [System.Serializable]
        public class ToastEvent : UnityEvent<string> { }
        public ToastEvent m_onToast = new ToastEvent();

        protected override void Awake()
        {
            base.Awake();

            m_backButton.onClick.AddListener(OnBackClick);
        }

        protected override void Activate()
        {
            m_goldView.SetModel(model.goldModel);
            m_ticketView.SetModel(model.ticketModel);

            bind.React(() =>
            {
                var backVisible = model.backVisible.value;
                m_backButton.gameObject.SetActive(backVisible);
            });
        }

        protected override void Deactivate()
        {
            m_goldView.ResetModel();
            m_ticketView.ResetModel();
        }

        protected override void Render()
        {
            m_badInternet.SetActive(model.badInternet.value);
        }

        /// <summary>
        /// Toast only raises m_onToast; what appears on screen depends on its listeners.
        /// </summary>
        public void Toast(string text)
        {
            m_onToast.Invoke(text);
        }

        public void SimulateCurrency(string item, int amount, Vector3 position)
        {
            // Item names must match exactly, and any other string emits nothing.
            switch (item)
            {
                case "gold":
                    m_goldView.Simulate(amount, position);
                    break;

                case "ticket":
                    m_ticketView.Simulate(amount, position);
                    break;
            }
        }

        private void OnBackClick()
        {
            model.OnBackClick();
        }
    }
}
