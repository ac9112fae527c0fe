/*
 * Roulette scene navigation: store, playground, and a store grab screen that returns a future.
 */
using CodeWriter.Async;

namespace Assets.game.scenes.roulette {
    internal interface IRouletteRouter: IRouter {
        void OpenStore();
        void OpenPlayground();
        Future OpenStoreGrab(string title, int amount, string icon, string knife);
    }
}
