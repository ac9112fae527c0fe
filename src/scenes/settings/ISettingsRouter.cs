/*
 * Settings scene navigation to the authors screen or to settings.
 */
namespace Assets.game.scenes.settings {
    internal interface ISettingsRouter: IRouter {
        void OpenAuthors();
        void OpenSettings();
    }
}
