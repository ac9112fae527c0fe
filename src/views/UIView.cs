/*
 * Base view bound to one model until reset: SetModel stores the model, wraps Render in an atom,
 * calls Activate and renders at once if the object is active. Enabling re-renders and disabling
 * deactivates the render atom; ResetModel undoes all of this, calling Deactivate and disposing the
 * lazily created binding.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using CodeWriter.Async;

namespace Assets.game.views {

	public abstract class UIView<TModel> : UIBehaviour, IView<TModel> {

		private bool    m_hasModel = false;
		private TModel  m_model;
		private Atom    m_render;
		private Binding m_binding;
		private RectTransform m_rect;
		
		public TModel model => m_model;

		public Binding bind => m_binding ?? (m_binding = new Binding());

		public RectTransform rectTransform => m_rect ?? (m_rect = GetComponent<RectTransform>());
		
		public void SetModel(TModel model) {
			if (model == null) {
				throw new ArgumentNullException(nameof(model));
			}

			// A second SetModel without ResetModel in between throws, so a view must be reset
			// before it takes another model.
			if (m_hasModel) {
				throw new Exception($"Trying to set model {model.GetType().Name} to already used view {GetType().Name}");
			}
			
			m_hasModel = true;
			m_model    = model;
			m_render   = Atom.Action(Render);

			Activate();

			if (isActiveAndEnabled && gameObject.activeSelf) {
				m_render.Update();
			}
		}

		public void ResetModel() {
			// Returns at once when no model is set, so repeated resets do nothing.
			if (!m_hasModel) {
				return;
			}

			Deactivate();

			m_hasModel = false;
			m_render.Deactivate();
			m_model    = default(TModel);
			m_render   = null;

			if (m_binding != null) {
				m_binding.Dispose();
				m_binding = null;
			}
		}

		public void ForceRender() {
			// Before SetModel there is no atom and nothing renders.
			if (m_render != null) {
				m_render.ForceUpdate();
			}
		}

		public virtual Future Show() {
			return Future.Sync(() => gameObject.SetActive(true));
		}

		public virtual Future Hide() {
			return Future.Sync(() => gameObject.SetActive(false));
		}
		
		protected override void OnEnable() {
			base.OnEnable();

			if (m_render != null) {
				m_render.Update();
			}
		}

		protected override void OnDisable() {
			base.OnDisable();

			if (m_render != null) {
				m_render.Deactivate();
			}
		}

		protected virtual void Render() {}
		protected virtual void Activate() {}
		protected virtual void Deactivate() {}

		GameObject IView.gameObject => gameObject;

	}

}
