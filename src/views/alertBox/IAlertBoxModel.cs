/*
 * Alert box model: observable title and message, two buttons each with its own text and click
 * handler, and a close handler.
 */
using CodeWriter.Async;

namespace Assets.game.views.alertBox {
    public interface IAlertBoxButtonModel {
        IAtom<string> text { get; }
        void OnClick();
    }

    public interface IAlertBoxModel {

        IAtom<string> title { get; }
        IAtom<string> message { get; }
        IAlertBoxButtonModel positive { get; }
        IAlertBoxButtonModel negative { get; }

        void OnClose();
    }
}
