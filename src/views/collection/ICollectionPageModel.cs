/*
 * View models for the collection screens: knife, bonus and currency entries all extend
 * ICollectionItemViewModel and carry a key, so a panel's items array can mix them, while panels,
 * pages and the top-level model group them and expose text for new knives and sets.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collection {
    public enum CollectionViewSeparatorType {
        Plus, Equals
    }

    /// <summary>
    /// A knife card: sprite, rarity, speeds, ownership and novelty flags, price and skill icon,
    /// with open, select and buy actions.
    /// </summary>
    public interface ICollectionKnifeViewModel: ICollectionItemViewModel, IHasKey {

        IAtom<Sprite> sprite { get; }
        IAtom<string> rarity { get; }
        IAtom<int[]> speeds { get; }
        IAtom<bool> revealed { get; }
        IAtom<bool> active { get; }
        IAtom<bool> canBuy { get; }
        IAtom<string> price { get; }
        IAtom<bool> isNew { get; }
        IAtom<Sprite> skillIcon { get; }
        void OnOpenClick();
        void OnSelectClick();
        void OnBuyClick();
    }

    /// <summary>
    /// A panel: its title, a revealed title and revealed flag, and the mixed items it shows.
    /// </summary>
    public interface ICollectionPanelViewModel: IHasKey {

        IAtom<string> title { get; }
        IAtom<string> revealedTitle { get; }
        IAtom<bool> revealed { get; }
        IAtom<ICollectionItemViewModel[]> items { get; }
    }

    public interface ICollectionBonusViewModel: ICollectionItemViewModel, IHasKey {

        IAtom<bool> revealed { get; }
        void OnGrabClick();
        void OnInfoClick();
    }

    public interface ICollectionCurrencyViewModel: ICollectionItemViewModel, IHasKey {

        IAtom<int> amount { get; }
        IAtom<string> type { get; }
    }

    public interface ICollectionViewModel {

        ICollectionKnivesViewModel knives { get; }
        ICollectionSetsViewModel sets { get; }
        IAtom<string> newKnives { get; }
        IAtom<string> newKnifeSets { get; }
    }

    public interface ICollectionPageViewModel {
        IAtom<ICollectionPanelViewModel[]> panels { get; }
    }
}
