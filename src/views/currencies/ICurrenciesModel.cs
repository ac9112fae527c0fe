/*
 * Header currency models: back-button and connectivity flags with a back handler, and for gold and
 * tickets each a visibility flag, name, amount and add action.
 */
using CodeWriter.Async;

namespace Assets.game.views.currencies {
    public interface ICurrenciesModel {

        IAtom<bool> backVisible { get; }
        IAtom<bool> badInternet { get; }
        ICurrencyModel goldModel { get; }
        ICurrencyModel ticketModel { get; }
        void OnBackClick();
    }

    public interface ICurrencyModel {

        IAtom<bool> visible { get; }
        IAtom<string> name { get; }
        IAtom<int> amount { get; }

        void OnAddClick();
    }
}
