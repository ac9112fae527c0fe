/*
 * Runs the action immediately, then keeps its atom in the binding.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views {

	static class BindingExtension {

		public static void React(this Binding binding, Action action) {
			var atom = Atom.Action(action);
			atom.Update();
			
			binding += atom;
		}

	}
}
