/*
 * Scene that resolves an alert view into the overlay root and shows it. The positive and negative
 * buttons are built only for non-empty labels. A non-cancellable alert ignores both the close
 * action and the back action. invokeCallback sets m_cancellable to true before calling back, so
 * after any button fires, later close or back requests are honoured. For example, with cancellable
 * false, back does nothing; pressing Positive runs the callback, and the alert is then treated as
 * cancellable. Dropping the scene hides the view and then returns it to the pool.
 */
using System;
using Assets.game.views.alertBox;
using CodeWriter.Async;

namespace Assets.game.scenes.alertBox {
  class AlertBoxScene : AppSceneBase<IRouter> {
    private readonly AlertBoxView m_view;
    private bool m_cancellable;
    
    public
    AlertBoxScene(
      IRouter router,
      string title, 
      string message, 
      bool cancellable,
      string positive = null,
      string negative = null,
      Action<AlertBoxButton> callback = null
    ) : base(router) {
      m_cancellable = cancellable;

      var invokeCallback = new Action<AlertBoxButton>(button => {
        m_cancellable = true;
        callback?.Invoke(button);
      });
      
      var model =
          new AlertBoxModel {
            title = Atom.Value(title),
            message = Atom.Value(message),
            onClose = () => {
              // Blocks closing a non-cancellable alert until one of its buttons has been pressed.
              if(!m_cancellable) return;
              invokeCallback(AlertBoxButton.Close);
            }
          };

      if (!string.IsNullOrEmpty(positive)) {
        model.positive = new AlertBoxButtonModel {
          text = Atom.Value(positive),
          onClick = () => {
            invokeCallback(AlertBoxButton.Positive);
          }
        };
      }

      if (!string.IsNullOrEmpty(negative)) {
        model.negative = new AlertBoxButtonModel {
          text = Atom.Value(negative),
          onClick = () => {
            invokeCallback(AlertBoxButton.Negative);
          }
        };
      }

      m_view = UIViews.Resolve<AlertBoxView, IAlertBoxModel>(Defines.UI.AlertBox, model, UIRoots.overlay);
      m_view.Show();
    }

    protected override void
    OnDrop() {
      base.OnDrop();
      
      m_view.HideAndDrop();
    }

    protected override void
    OnBack() {
      // Back is swallowed under the same rule as the close action.
      if (!m_cancellable) return;
      base.OnBack();
    }
  }
}
