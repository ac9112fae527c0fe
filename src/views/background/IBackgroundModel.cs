/*
 * Observable flags that toggle the background's ground and shadow.
 */
using CodeWriter.Async;

namespace Assets.game.views.background {
    public interface IBackgroundModel {

        IAtom<bool> isGroundVisible { get; }
        IAtom<bool> isShadowVisible { get; }
    }
}
