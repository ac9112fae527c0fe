/*
 * Collection page view for a sets view model, adding no behavior of its own.
 */
using UnityEngine;

namespace Assets.game.views.collection
{
    public sealed class CollectionSetsView : CollectionPageView<ICollectionSetsViewModel>
    {

    }
}
