/*
 * Scene-level contracts: app scenes receive the App and handle Back, and routers navigate back or
 * show an alert whose future resolves to the pressed button.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.scenes {
    internal interface IAppScene: IScene, IDroppable {

        void SetApp(App app);
        void Back();
    }

    internal enum AlertButton {
        Cancel = 0, Positive = 1, Negative = 2
    }

    internal interface IRouter {

        void RouteBack();
        Future<AlertButton> Alert(string title, string message, bool cancellable, string positive = null, string negative = null);
    }
}
