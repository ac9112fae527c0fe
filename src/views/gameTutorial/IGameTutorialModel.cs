/*
 * Supplies the observable text shown by the game tutorial.
 */
using CodeWriter.Async;

namespace Assets.game.views.gameTutorial {
    public interface IGameTutorialModel {

        IAtom<string> text { get; }
    }
}
