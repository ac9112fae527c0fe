/*
 * Main menu navigation: playground, roulette, collection, settings, knife details, and a store
 * grab screen whose knife argument is optional.
 */
using CodeWriter.Async;
using Assets.game.scenes.knifeDetails;

namespace Assets.game.scenes.main {
    internal interface IMainMenuRouter: IRouter {
        void OpenPlayground();
        void OpenRoulette();
        void OpenCollection();
        void OpenSettings();
        void ShowKnifeDetails(KnifeDetailsProps props);
        Future OpenStoreGrab(string title, int amount, string icon, string knife = null);
    }
}
