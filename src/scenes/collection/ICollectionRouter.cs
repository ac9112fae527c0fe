/*
 * Collection scene navigation: knife details, and a store grab screen that returns a future.
 */
using CodeWriter.Async;
using Assets.game.scenes.knifeDetails;

namespace Assets.game.scenes.collection {
    internal interface ICollectionRouter: IRouter {
        void ShowKnifeDetails(KnifeDetailsProps props);
        Future OpenStoreGrab(string title, int amount, string type, string knife);
    }
}
