/*
 * Empty model: the authors view reads no data and has no actions.
 */
using CodeWriter.Async;

namespace Assets.game.views.authors {
	public class AuthorsViewModel : IAuthorsViewModel {

	}

}
