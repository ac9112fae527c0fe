/*
 * Exposes preloader loading progress as an observable integer value.
 */
using CodeWriter.Async;

namespace Assets.game.views.preloader {
	public interface IPreloaderViewModel {

        IAtom<int> progress { get; }
	}
}
