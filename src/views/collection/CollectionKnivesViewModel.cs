/*
 * Knives page model: the observable list of panels the page stacks.
 */
using CodeWriter.Async;

namespace Assets.game.views.collection
{
    public class CollectionKnivesViewModel: ICollectionKnivesViewModel
    {
        public IAtom<ICollectionPanelViewModel[]> panels { get; set; }
    }
}
