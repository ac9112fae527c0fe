/*
 * Store screen model exposing the array of offer models.
 */
using CodeWriter.Async;

namespace Assets.game.views.store {
    public interface IStoreModel {

        IStoreItemModel[] items { get; }
    }
}
