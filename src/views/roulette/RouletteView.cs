/*
 * Roulette screen. Awake wires the ticket and gold play buttons to the model. Activate gives
 * model.roller to the roller view and Deactivate resets it, so the roller's lifetime follows this
 * view. Render copies the fee texts, sets both buttons' interactability and switches the ad
 * sprites on the play button.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette
{
    public sealed class RouletteView : UIAnimatedView<IRouletteModel>
    {
        public RouletteRollerView m_roller;
        public TMP_Text m_ticketFeeText;
        public TMP_Text m_goldFeeText;
        public Button m_playTicketButton;
        public Button m_playGoldButton;
        public RouletteAdButtonSpriteSwap m_adButtonSpriteSwap;

        protected override void Awake()
        {
            base.Awake();
            m_playTicketButton.onClick.AddListener(OnPlayTicketClick);
            m_playGoldButton.onClick.AddListener(OnPlayGoldClick);
        }

        protected override void Activate()
        {
            m_roller.SetModel(model.roller);
        }

        protected override void Deactivate()
        {
            m_roller.ResetModel();
        }

        protected override void Render()
        {
            m_goldFeeText.text = model.goldFee.value;
            m_ticketFeeText.text = model.ticketFee.value;

            m_playGoldButton.interactable = model.goldRollInteractable.value;
            m_playTicketButton.interactable = model.ticketRollInteractable.value;

            // Swap returns early when the state is unchanged, so calling it on every Render
            // re-saves no defaults.
            m_adButtonSpriteSwap.Swap(model.canAdsRoll.value);
        }

        private void OnPlayTicketClick()
        {
            model.OnTicketPlay();
        }

        private void OnPlayGoldClick()
        {
            model.OnGoldPlay();
        }
    }
}
