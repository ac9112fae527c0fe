/*
 * Starts a tween on a game object and returns a future that resolves when the tween finishes or is
 * cancelled, so callers cannot tell the two outcomes apart.
 */
using UnityEngine;

using OEPFramework;


using CodeWriter.Tweening;
using CodeWriter.Async;
using GtwGameObjectExtensions = CodeWriter.Tweening.GameObjectExtensions;

namespace Assets.game.views {
	public static class GameObjectExtensions {

		public static Future StartTweenAsFuture(this GameObject go, TweenBase tween, TweenStartMode startMode = TweenStartMode.Restart) {
			var sequence = Tween.sequence(tween);
			var completer = new Completer();
			sequence.externComplete = () => completer.Complete();
			sequence.externCancel = () => completer.Complete();
			
			go.StartTween(sequence, startMode);
			return completer.future;
		}

		/// <summary>
		/// Cancels the tween held in currentTween and stores the new one there, so one slot, such
		/// as a view's show and hide field, runs one tween at a time.
		/// </summary>
		public static Future StartTweenAsFuture(this GameObject go, TweenBase tween, ref TweenBase currentTween, TweenStartMode startMode = TweenStartMode.Restart) {
			if (currentTween != null) {
				currentTween.Cancel();
			}

			var sequence = Tween.sequence(tween);
			currentTween = sequence;

			var completer = new Completer();
			sequence.externComplete = () => completer.Complete();
			sequence.externCancel = () => completer.Complete();

			go.StartTween(sequence, startMode);	
			return completer.future;
		}
	}

}
