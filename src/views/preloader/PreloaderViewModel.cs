/*
 * Holds the integer loading progress that PreloaderView eases its slider toward.
 */
using CodeWriter.Async;

namespace Assets.game.views.preloader
{
    public class PreloaderViewModel : IPreloaderViewModel
    {
        public IAtom<int> progress { get; set; }
    }
}
