/*
 * Panel model: list key, header title and revealed text, reveal flag, and the observable array of
 * item models the panel lays out.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;

namespace Assets.game.views.collection
{
    public class CollectionPanelViewModel: ICollectionPanelViewModel
    {
        public string key { get; set; }
        public IAtom<string> title { get; set; }
        public IAtom<bool> revealed { get; set; }
        public IAtom<string> revealedTitle { get; set; }
        public IAtom<ICollectionItemViewModel[]> items { get; set; }
    }
}
