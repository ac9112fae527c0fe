/*
 * Tutorial model that exposes only the next-step click handler.
 */
using CodeWriter.Async;

namespace Assets.game.views.tutorial {
    public interface ITutorialViewModel {

        void OnNextClick();
    }
}
