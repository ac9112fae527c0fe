/*
 * Scene that resolves the authors view into the menu root and shows it on construction. It hides
 * the view while another scene is on top, shows it again on resume, and hides it and returns it to
 * the pool when dropped.
 */
using Assets.game.views.authors;

namespace Assets.game.scenes.authors {
  class AuthorsScene : AppSceneBase<IRouter> {
    private readonly AuthorsView m_view;

    public
    AuthorsScene(IRouter router) : base(router) {
      var model = new AuthorsViewModel();
      
      m_view = UIViews.Resolve<AuthorsView, IAuthorsViewModel>(
        Defines.UI.Authors,
        model,
        UIRoots.menu
      );
      
      m_view.Show();
    }

    protected override void
    OnDrop() {
      base.OnDrop();
      m_view.HideAndDrop();
    }

    protected override void
    OnPause() {
      base.OnPause();
      m_view.Hide();
    }

    protected override void
    OnResume() {
      base.OnResume();
      m_view.Show();
    }
  }
}
