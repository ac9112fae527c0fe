/*
 * Store scene navigation to a grab screen; the knife argument defaults to null.
 */
using CodeWriter.Async;

namespace Assets.game.scenes.store {
    internal interface IStoreRouter: IRouter {
        Future OpenStoreGrab(string title, int amount, string type, string knife = null);
    }
}
