/*
 * Bridges typed item views to the non-generic ICollectionItemView so that a panel's single pool
 * can hold every item kind.
 */
using CodeWriter.ViewFramework;

namespace Assets.game.views.collection
{
    public abstract class CollectionItemView<TModel>: 
        UIView<TModel>, ICollectionItemView where TModel: ICollectionItemViewModel
    {
        ICollectionItemViewModel IView<ICollectionItemViewModel>.model { get { return this.model; } }
        
        public void SetModel( ICollectionItemViewModel model )
        {
            // A model of a different item type makes this cast throw InvalidCastException.
            base.SetModel( (TModel)model );
        }
    }
}
