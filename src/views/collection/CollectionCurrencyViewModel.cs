/*
 * Currency item model holding the list key, an observable amount, and the type string the view
 * matches to an icon.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;

namespace Assets.game.views.collection
{
    public class CollectionCurrencyViewModel: ICollectionCurrencyViewModel
    {
        public string key { get; set; }
        public IAtom<int> amount { get; set; }
        public IAtom<string> type { get; set; }
    }
}
