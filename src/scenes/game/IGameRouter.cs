/*
 * Game scene navigation targets, added to the shared back and alert routing.
 */
namespace Assets.game.scenes.game {
    internal interface IGameRouter: IRouter {
        void OpenMainMenu();
        void OpenRoulette();
        void OpenCollection();
        void OpenSettings();
        void OpenPlayground();
    }
}
