/*
 * Knives page, using the shared page layout with no additions.
 */
namespace Assets.game.views.collection
{
    public sealed class CollectionKnivesView: CollectionPageView<ICollectionKnivesViewModel>
    {
        
    }
}
