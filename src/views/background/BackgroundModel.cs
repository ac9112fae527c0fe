/*
 * Holds observable ground and shadow visibility flags, set by whoever builds the model.
 */
using CodeWriter.Async;

namespace Assets.game.views.background
{
    public class BackgroundModel: IBackgroundModel
    {
        public IAtom<bool> isGroundVisible { get; set; }
        public IAtom<bool> isShadowVisible { get; set; }
    }
}
