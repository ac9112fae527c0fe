/*
 * Store offer model: amount and price texts with a buy handler.
 */
using CodeWriter.Async;

namespace Assets.game.views.store {
    public interface IStoreItemModel {

        IAtom<string> amount { get; }
        IAtom<string> price { get; }

        void OnBuyClick();
    }
}
