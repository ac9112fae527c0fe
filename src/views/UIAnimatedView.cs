/*
 * Adds optional show and hide animations to a view; without an animation asset it falls back to
 * plain activation and deactivation.
 */
using CodeWriter.Async;
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.game.views {
	public abstract class UIAnimatedView<TModel> : UIView<TModel> {

		[Header("Animation")]
		[SerializeField] private RectTransform m_rectTransform = default;
		[SerializeField] private CanvasGroup m_canvasGroup     = default;

		[SerializeField] private UIAnimation.UIAnimationAsset m_showAnimation = default;
		[SerializeField] private UIAnimation.UIAnimationAsset m_hideAnimation = default;

		[SerializeField] private UnityBoolEvent m_onShown = default;

		private TweenBase m_tween;

		public sealed override Future Show() {
			// The event fires before any animation, with true on show and false on hide.
			m_onShown.Invoke(true);

			if (m_showAnimation == null) {
				return base.Show();
			}

			var tween = m_showAnimation.CreateTween(m_rectTransform, m_canvasGroup);
			// Activation waits for the tween's start and deactivation for its end, so both
			// animations stay visible; the shared m_tween field lets a hide cancel a running show.
			tween.externStart = () => gameObject.SetActive(true);

			return gameObject.StartTweenAsFuture(tween, ref m_tween);
		}

		public sealed override Future Hide() {
			m_onShown.Invoke(false);

			if (m_hideAnimation == null) {
				return base.Hide();
			}

			var tween = m_hideAnimation.CreateTween(m_rectTransform, m_canvasGroup);
			tween.externComplete = () => gameObject.SetActive(false);

			return gameObject.StartTweenAsFuture(tween, ref m_tween);
		}
	}

}
