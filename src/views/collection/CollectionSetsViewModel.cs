/*
 * Plain view model holding one observable array of collection panel models.
 */
using CodeWriter.Async;

namespace Assets.game.views.collection
{
    public class CollectionSetsViewModel : ICollectionSetsViewModel
    {
        public IAtom<ICollectionPanelViewModel[]> panels { get; set; }
    }
}
