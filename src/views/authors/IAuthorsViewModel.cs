namespace Assets.game.views.authors {
	/// <summary>
	/// Empty marker: the authors view renders nothing from its model.
	/// </summary>
	public interface IAuthorsViewModel {

	}

}
