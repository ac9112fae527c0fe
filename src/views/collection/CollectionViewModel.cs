/*
 * Screen model: the two page models plus badge texts for new knives and new sets, which the view
 * hides when empty.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;

namespace Assets.game.views.collection
{
    public class CollectionViewModel: ICollectionViewModel
    {
        public ICollectionKnivesViewModel knives { get; set; }
        public ICollectionSetsViewModel sets { get; set; }
        public IAtom<string> newKnifeSets { get; set; }
        public IAtom<string> newKnives { get; set; }
    }
}
