/*
 * Plain settable models for an alert box; OnClose and OnClick forward to the assigned delegates
 * through TryInvoke, and a button model left null is hidden by the view.
 */
using System;

namespace Assets.game.views.alertBox {

	public class AlertBoxModel : IAlertBoxModel {

		public CodeWriter.Async.IAtom<string> message  { get; set; }
		public IAlertBoxButtonModel            negative { get; set; }
		public IAlertBoxButtonModel            positive { get; set; }
		public CodeWriter.Async.IAtom<string>  title    { get; set; }

		public Action onClose { get; set; }

		public void OnClose() { onClose.TryInvoke(); }
	}

	public class AlertBoxButtonModel : IAlertBoxButtonModel {
		public CodeWriter.Async.IAtom<string> text { get; set; }
		public Action onClick { get; set; }

		public void OnClick() { onClick.TryInvoke(); }
	}
}
