namespace Assets.game.views.collection
{
    /// <summary>
    /// Any cell of a panel (knife, bonus or currency), matched to its view by key.
    /// </summary>
    public interface ICollectionItemViewModel: IHasKey
    {
    }

    /// <summary>
    /// A cell view taking any item model; CollectionItemView casts it to its own model type.
    /// </summary>
    public interface ICollectionItemView: IView<ICollectionItemViewModel>
    {
    }

    public interface ICollectionKnivesViewModel: ICollectionPageViewModel
    {
    }

    public interface ICollectionSetsViewModel: ICollectionPageViewModel
    {
    }
}
