/*
 * Authors screen view using only the base show and hide animations.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.authors {

	public sealed class AuthorsView : UIAnimatedView<IAuthorsViewModel> {
		
	}
}
