/*
 * Settable implementation of IRouletteModel: the atoms and the roller are assigned from outside,
 * and each play click forwards to an optional Action.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.roulette {
    public class RouletteModel: IRouletteModel {

        #region IRouletteModel

        public IAtom<bool> canAdsRoll { get; set; }

        public IAtom<string> goldFee { get; set; }

        public IAtom<bool> goldRollInteractable { get; set; }

        public IRouletteRollerModel roller { get; set; }

        public IAtom<string> ticketFee { get; set; }

        public IAtom<bool> ticketRollInteractable { get; set; }

        /// <summary>
        /// If this is left null, the click is a no-op, because TryInvoke checks for null.
        /// </summary>
        public Action onGoldPlay { get; set; }

        public Action onTicketPlay { get; set; }

        public void OnGoldPlay() {
            onGoldPlay.TryInvoke();
        }

        public void OnTicketPlay() {
            onTicketPlay.TryInvoke();
        }

        #endregion
    }
}
