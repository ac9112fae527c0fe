/*
 * Base class for app scenes. It keeps the router from construction and the App, which the router
 * supplies through IAppScene.SetApp after creating the scene. Scenes declare header state through
 * three nullable flags, and UpdateHeaderView applies these when the App arrives and again on every
 * resume. Toasts, currency effects and amount freezing all go through the App, so they need SetApp
 * to have run first, or m_app is still null.
 */
using Assets.game.views;
using Assets.game.views.currencies;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes {
  abstract class AppSceneBase<TRouter> : OEPFramework.LoopBehaviour, IAppScene, IScene, IDroppable where TRouter : IRouter {
    private readonly TRouter m_router;
    private App m_app;

    public
    AppSceneBase(TRouter router) {
      m_router = router;
    }

    public TRouter
    router => m_router;

    /// <summary>
    /// Null leaves the header state as the previous scene set it; true or false overrides it.
    /// </summary>
    protected virtual bool?
    backButtonVisible => default;

    protected virtual bool?
    goldVisible => default;

    protected virtual bool?
    ticketsVisible => default;

    void
    IAppScene.SetApp(App app) {
      m_app = app;
      UpdateHeaderView();
    }

    void
    IAppScene.Back() {
      OnBack();
    }

    protected virtual void
    OnBack() {
      router.RouteBack();
    }

    protected void Toast(string message) {
      m_app.currenciesView.Toast(message);
    }

    protected void
    SimulateCurrency(string type, int amount, Vector2 position) {
      // Plays the currency sound each time, after starting the visual effect.
      m_app.currenciesView.SimulateCurrency(type, amount, position);
      
      CodeWriter.Audio.Audio.GetPlayer(Defines.Audio.CURRENCY).Play();
    }

    protected void
    UpdateAmounts() {
      m_app.currenciesModel.UpdateAmounts();
    }
    
    protected void
    FreezeAmounts() {
      m_app.currenciesModel.FreezeAmounts();
    }

    protected virtual void
    OnPause() {
    }

    protected virtual void
    OnResume() {
    }

    /// <summary>
    /// On resume the header is restored before OnResume, because a scene pushed on top may have
    /// changed it while this one was paused.
    /// </summary>
    void
    IScene.SetPaused(bool flag) {
      if (flag) {
        OnPause();
      }
      else {
        UpdateHeaderView();
        OnResume();
      }
    }

    private void 
    UpdateHeaderView() {
      if (backButtonVisible != null) {
        m_app.currenciesModel.SetBackVisible((bool) backButtonVisible);
      }
      
      if (goldVisible != null) {
        m_app.currenciesModel.SetGoldVisible((bool) goldVisible);
      }
      
      if (ticketsVisible != null) {
        m_app.currenciesModel.SetTicketVisible((bool) ticketsVisible);
      }
    }
  }
}
