/*
 * Settable store offer model whose buy click forwards to an optional onBuy action, which is a
 * no-op when that action is null.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.store {
    public class StoreItemModel: IStoreItemModel {

        #region IStoreItemModel

        public IAtom<string> amount { get; set; }
        public IAtom<string> price { get; set; }
        public Action onBuy { get; set; }

        public void OnBuyClick() {
            onBuy.TryInvoke();
        }

        #endregion
    }
}
