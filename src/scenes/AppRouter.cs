/*
 * Manages navigation between the app's scenes. Each Open method either pushes a scene over the
 * current one (PushScene) or replaces the scene (SetScene). It passes a factory lambda, so the
 * base Router builds the scene and OnCreated then hands that scene the App. OpenStoreGrab and
 * Alert return futures that complete from the onClose callback. Callers therefore resume when the
 * pushed scene is closed, not at the moment a button is clicked.
 */
using Assets.game.logic.tutorial;
using Assets.game.scenes.alertBox;
using Assets.game.scenes.authors;
using Assets.game.scenes.collection;
using Assets.game.scenes.game;
using Assets.game.scenes.knifeDetails;
using Assets.game.scenes.main;
using Assets.game.scenes.roulette;
using Assets.game.scenes.settings;
using Assets.game.scenes.store;
using Assets.game.scenes.storeGrab;
using CodeWriter.Async;
using CodeWriter.Unity;

namespace Assets.game.scenes {
  class AppRouter : Router<IAppScene>, IGameRouter, IMainMenuRouter, IRouletteRouter, ISettingsRouter, ICollectionRouter, IStoreRouter, IRouter {
    private readonly App m_app;

    public
    AppRouter(App app) {
      m_app = app;
    }

    public bool
    currentSceneIsStore => activeSceneType == typeof(StoreScene);

    protected override void
    OnCreated(IAppScene scene) {
      base.OnCreated(scene);

      scene.SetApp(m_app);
    }

    public void
    OpenAuthors() {
      PushScene(() => new AuthorsScene(router: this));
    }

    public void
    OpenCollection() {
      PushScene(() => new CollectionScene(this));
    }

    public void
    OpenMainMenu() {
      SetScene(() => new MainMenuScene(this));
    }

    /// <summary>
    /// The tutorial state is read inside the factory, so it is checked when the scene is built
    /// rather than when this method is called.
    /// </summary>
    public void
    OpenPlayground() {
      SetScene(() => {
        var tutorial = Locator.Resolve<Tutorial>();

        return tutorial.Get(Defines.Tutorial.Game).completed
            ? new GameScene(this)
            : new TutorialGameScene(this);
      });
    }

    public void
    OpenRoulette() {
      PushScene(() => new RouletteScene(this));
    }

    public void
    OpenSettings() {
      PushScene(() => new SettingsScene(this));
    }

    public void
    OpenStore() {
      PushScene(() => new StoreScene(this));
    }

    public void
    ShowKnifeDetails(KnifeDetailsProps props) {
      PushScene(() => new KnifeDetailsScene(this, props), false);
    }

    public Future
    OpenStoreGrab(string title, int amount, string icon, string knife = null) {
      var completer = new Completer();

      // Grabbing only routes back; closing the scene is what completes the returned future through
      // onClose.
      void onGrab() {
        RouteBack();
      }
      PushScene(() =>new StoreGrabScene(this, title, amount, icon, knife, onGrab), onClose: () => completer.Complete());
      return completer.future;
    }

    public Future<AlertButton>
    Alert(string title, string message, bool cancellable, string positive = null, string negative = null) {
      var completer = new Completer<AlertButton>();
      // Stays Cancel if the alert closes without a button callback having set it first.
      var result = AlertButton.Cancel;

      PushScene(() => new AlertBoxScene(this, title, message, cancellable, positive, negative, 
        button => {
          switch (button) {
            case AlertBoxButton.Positive:
              result = AlertButton.Positive;
              break;
            case AlertBoxButton.Negative:
              result = AlertButton.Negative;
              break;
            case AlertBoxButton.Close:
              result = AlertButton.Cancel;
              break;
          }

          // Runs after result is set, so the onClose completion triggered by closing sees the
          // chosen button.
          RouteBack();
        }), 
        false,
        onClose: () => completer.Complete(result)
      );

      return completer.future;
    }

    /// <summary>
    /// Explicit interface implementation that forwards to the base Router's RouteBack.
    /// </summary>
    void IRouter.RouteBack() => RouteBack();
  }
}
